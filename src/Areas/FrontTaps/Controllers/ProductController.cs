#region Namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using System.Configuration;
using Taps5.Models.Lookup;
using System.Data;
using OfficeOpenXml;
using EasyEmailForMandrill;
#endregion
namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// MVC treats every public method of a controller as an action, so this role check covers the
    /// helper methods below as well as the endpoints.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class ProductController : Controller
    {
        /// <summary>
        /// Only the four product meta endpoints use this instance. Every other method declares its
        /// own local db, which hides this field, either in a using block or, in ImportExcel, as a
        /// local that is disposed at the end.
        /// </summary>
        private TapsEntities db = new TapsEntities();
        /// <summary>
        /// These view actions pass no model. ImportExcel redirects back to ProductMgmt and leaves
        /// its outcome in TempData for this view to show.
        /// </summary>
        public ActionResult ProductMgmt()
        {
            return View();
        }
        public ActionResult ProductVehicle()
        {
            return View();
        }
        public ActionResult ProductImages()
        {
            return View();
        }

        #region JsonResult

        /// <summary>
        /// Returns the id and name of every product that is not soft-deleted, with no ordering and
        /// no paging. ToList materializes the rows before the context is disposed, so serialization
        /// after the using block does not touch the database.
        /// </summary>
        public JsonResult GetAllProductDrop()
        {
            var result = new List<ProductNameList>();
            using (var db = new TapsEntities())
            {
                result = db.tblProductMgmts.Where(x => x.IsDeleted == false).Select(x => new ProductNameList()
                {
                    id = x.id,
                    Name = x.Name,
                }).ToList();
                db.Database.CommandTimeout = 999999;
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        #region Product Management

        /// <summary>
        /// Answers with a dictionary keyed pager, list and total, so the client can draw page links
        /// from the total and the pager. Both branches page 10 rows at a time and sort by name. The
        /// only difference is the name filter, which is applied to the count and to the rows alike.
        /// </summary>
        public JsonResult GetAllProduct(int? page, string SearchText)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            var result = new List<ProductMgmtList>();
            using (var db = new TapsEntities())
            {
                // Null and empty both mean no filter. A string of spaces still takes the search
                // branch and matches only names that contain those spaces.
                if (SearchText == string.Empty || SearchText == null)
                {
                    // The count comes from a separate context and query, so it can differ from the
                    // listed rows if products change between the two calls.
                    int totalProduct = GetTotalProduct();
                    int pageSize = 10;
                    // When the client sends no page, page 1 is used. objPaging.LowerBound supplies
                    // the number of rows that Skip passes over.
                    Paging objPaging = new Paging(totalProduct, page ?? 1, pageSize);
                    // LINQ to Entities needs OrderBy before Skip, and removing it makes the query
                    // throw. Category is read through the component category navigation inside the
                    // SQL projection, so a product without a linked category yields a null
                    // category rather than an exception.
                    result = db.tblProductMgmts.Where(x => x.IsDeleted == false).OrderBy(x => x.Name).Skip(objPaging.LowerBound)
                        .Take(pageSize).Select(x => new ProductMgmtList()
                        {
                            id = x.id,
                            Name = x.Name,
                            idComponent = x.idComponent,
                            Description = x.Description,
                            ImageUrl = x.ImageUrl,
                            SKU = x.SKU,
                            SKUImageUrl = x.SKUImageUrl,
                            RegularPrice = x.RegularPrice,
                            SalePrice = x.SalePrice,
                            MaxPrice=x.MaxPrice,
                            MinPrice=x.MinPrice,
                            AvgPrice=x.AvgPrice,
                            ManageStock = x.ManageStock,
                            StockQty = x.StockQty,
                            StockStatus = x.StockStatus,
                            Warranty = x.Warranty,
                            Condition = x.Condition,
                            AllowBackOrder = x.AllowBackOrder,
                            SoldIndividually = x.SoldIndividually,
                            Weight = x.Weight,
                            VolumeL = x.VolumeL,
                            VolumeW = x.VolumeW,
                            VolumeH = x.VolumeH,
                            idVendor=x.idVendor,
                            Category=x.tblComponentCategoryMgmt.Name,
                            SalePriceDateFrom=x.SalePriceDateFrom,
                            SalePriceDateTo=x.SalePriceDateTo,
                            MovingAvgPrice=x.MovingAvgPrice,
                            IsPosted=x.IsPosted
                        }).ToList();
                    db.Database.CommandTimeout = 999999;
                    // The Paging object itself is serialized, so the client receives whatever
                    // public properties it exposes.
                    _dictionary["pager"] = objPaging;
                    _dictionary["list"] = result;
                    _dictionary["total"] = totalProduct;
                }
                else
                {
                    // This count uses the same predicate as the query below it. If either one
                    // changes, the total and the page contents stop agreeing.
                    int totalProduct = GetTotalProductBySearch(SearchText);
                    int pageSize = 10;
                    Paging objPaging = new Paging(totalProduct, page ?? 1, pageSize);
                    // The match is a case-insensitive substring test, because both sides are
                    // lower-cased in SQL. For example, a search for "pump" finds "Water PUMP Kit".
                    // Soft-deleted products are still excluded.
                    result = db.tblProductMgmts.Where(x => x.IsDeleted == false && x.Name.ToLower().Contains(SearchText.ToLower())).OrderBy(x => x.Name).Skip(objPaging.LowerBound)
                        .Take(pageSize).Select(x => new ProductMgmtList()
                        {
                            id = x.id,
                            Name = x.Name,
                            idComponent = x.idComponent,
                            Description = x.Description,
                            ImageUrl = x.ImageUrl,
                            SKU = x.SKU,
                            SKUImageUrl = x.SKUImageUrl,
                            RegularPrice = x.RegularPrice,
                            SalePrice = x.SalePrice,
                            MaxPrice=x.MaxPrice,
                            MinPrice=x.MinPrice,
                            AvgPrice=x.AvgPrice,
                            ManageStock = x.ManageStock,
                            StockQty = x.StockQty,
                            StockStatus = x.StockStatus,
                            Warranty = x.Warranty,
                            Condition = x.Condition,
                            AllowBackOrder = x.AllowBackOrder,
                            SoldIndividually = x.SoldIndividually,
                            Weight = x.Weight,
                            VolumeL = x.VolumeL,
                            VolumeW = x.VolumeW,
                            VolumeH = x.VolumeH,
                            idVendor = x.idVendor,
                            Category = x.tblComponentCategoryMgmt.Name,
                            SalePriceDateFrom = x.SalePriceDateFrom,
                            SalePriceDateTo = x.SalePriceDateTo,
                            MovingAvgPrice=x.MovingAvgPrice,
                            IsPosted=x.IsPosted
                        }).ToList();
                    db.Database.CommandTimeout = 999999;
                    _dictionary["pager"] = objPaging;
                    _dictionary["list"] = result;
                    _dictionary["total"] = totalProduct;
                }
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns at most the first 10 live products by name whose name contains q, with id and
        /// name only and no paging. The result is returned from inside the using block, which works
        /// because ToList has already run.
        /// </summary>
        public JsonResult GetAllProductBySearch(string q)
        {
            var result = new List<ProductNameList>();
            using (var db = new TapsEntities())
            {
                result = db.tblProductMgmts.Where(x => x.IsDeleted == false && x.Name.ToLower().Contains(q.ToLower())).OrderBy(x => x.Name).Take(10).Select(x => new ProductNameList()
                {
                    id = x.id,
                    Name = x.Name
                }).ToList();
                db.Database.CommandTimeout = 999999;
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Counts only live products. This is the total that the unfiltered branch of GetAllProduct
        /// pages over.
        /// </summary>
        public int GetTotalProduct()
        {
            using (var db = new TapsEntities())
            {
                return db.tblProductMgmts.Where(x => x.IsDeleted == false).Count();
            }
        }
        /// <summary>
        /// This must stay in step with the search predicate in GetAllProduct, or the pager total
        /// will not match the listed rows.
        /// </summary>
        public int GetTotalProductBySearch(string SearchText)
        {
            using (var db = new TapsEntities())
            {
                var totalRecords = db.tblProductMgmts.Where(x => x.IsDeleted == false && x.Name.ToLower().Contains(SearchText.ToLower())).Count();
                db.Database.CommandTimeout = 999999;
                return totalRecords;
            }           
        }
        /// <summary>
        /// Unlike the list endpoints, this lookup does not filter on IsDeleted, so a soft-deleted
        /// product can still be fetched. It also omits Category, MovingAvgPrice and IsPosted. When
        /// the id is unknown, detail is null and MVC's JsonResult writes no body.
        /// </summary>
        public JsonResult FetchProductById(int id)
        {
            var detail = new ProductMgmtList();
            using (var db = new TapsEntities())
            {
                detail = db.tblProductMgmts.Where(x => x.id == id).Select(x => new ProductMgmtList()
                {
                    id = x.id,
                    idComponent = x.idComponent,
                    Name = x.Name,
                    Description = x.Description,
                    ImageUrl = x.ImageUrl,
                    SKU = x.SKU,
                    SalePriceDateFrom=x.SalePriceDateFrom,
                    SalePriceDateTo=x.SalePriceDateTo,
                    SKUImageUrl = x.SKUImageUrl,
                    SalePrice = x.SalePrice,
                    MaxPrice=x.MaxPrice,
                    MinPrice=x.MinPrice,
                    AvgPrice=x.AvgPrice,
                    RegularPrice = x.RegularPrice,
                    ManageStock = x.ManageStock,
                    StockQty = x.StockQty,
                    StockStatus = x.StockStatus,
                    Warranty = x.Warranty,
                    Condition = x.Condition,
                    AllowBackOrder = x.AllowBackOrder,
                    SoldIndividually = x.SoldIndividually,
                    Weight = x.Weight,
                    VolumeL = x.VolumeL,
                    VolumeW = x.VolumeW,
                    VolumeH = x.VolumeH,
                    idVendor=x.idVendor
                }).FirstOrDefault();
            }
            // The whole product row is serialized, including prices, so the client gets the stored
            // MaxPrice and SalePrice along with the other fields.
            return Json(detail, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Inserts a new product after a duplicate-name check and the moving price check, derives
        /// its prices, and can copy vehicle fitments from another product given by
        /// idForVehicleSave. Its codes are -1 for a duplicate name and 2 for a price rejection or
        /// an exception.
        /// </summary>
        public JsonResult CreateProduct(tblProductMgmt objProductMgmt,int idForVehicleSave)
        {
            // The sale price is MovingAvgPrice × 135 / 100. Because MovingAvgPrice is a decimal,
            // the division is not truncated: a MovingAvgPrice of 200 gives a SalePrice of 270.
            int CS = 135;
            int Rate = 100;
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                                // Only id 0 is handled. A posted product with any other id leaves
                                // the dictionary empty, so the client receives neither a success
                                // nor an error key.
                                if (objProductMgmt.id == 0)
                                {
                                    // Only live products count as duplicates, so the name of a
                                    // soft-deleted product can be reused. Equality follows the
                                    // database collation.
                                    if (db.tblProductMgmts.Any(u => u.Name == objProductMgmt.Name && u.IsDeleted == false))
                                    {
                                        //error
                                        _dictionary["error"] = -1;
                                        _dictionary["message"] = "Product is already Exist";
                                    }
                                    else if (CheckMovingAvgPrice(objProductMgmt))
                                    {
                                        // The same CostPrice factor is applied twice, so MaxPrice
                                        // is RegularPrice × CostPrice². For example, with
                                        // CostPrice 1.2 and RegularPrice 100, MovingAvgPrice is
                                        // 120, MaxPrice is 144 and SalePrice is 162. If the
                                        // setting is absent, Convert.ToDecimal of a null string
                                        // gives 0 and all three prices become 0.
                                        decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                        objProductMgmt.MovingAvgPrice = objProductMgmt.RegularPrice * Price;
                                        objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                        objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);                                       
                                        // New products start live and posted.
                                        // CalculateMovingAvgPrice is the method that can later set
                                        // IsPosted to false.
                                        objProductMgmt.IsDeleted = false;
                                        objProductMgmt.IsPosted = true;
                                        db.tblProductMgmts.Add(objProductMgmt);
                                        // This SaveChanges has to come first, because it fills
                                        // objProductMgmt.id with the database-generated key that
                                        // the copied fitments need.
                                        db.SaveChanges();
                                        int ProductId = objProductMgmt.id;
                                        // A value of 0 means no fitments are copied. Any other
                                        // value is read as the id of the product whose fitments
                                        // are duplicated.
                                        if (idForVehicleSave != 0)
                                        {
                                            // Each source fitment is copied with the same make,
                                            // model, trim-transmission and year keys, but pointed
                                            // at the new product.
                                            var listProductVehicle = db.tblProductVehicles.Where(x => x.idProduct == idForVehicleSave).ToList();
                                            if(listProductVehicle.Count>0)
                                            {
                                                foreach(var item in listProductVehicle)
                                                {
                                                    tblProductVehicle objtblProductVehicle = new tblProductVehicle();
                                                    objtblProductVehicle.idProduct = ProductId;
                                                    objtblProductVehicle.idMake = item.idMake;
                                                    objtblProductVehicle.idMakeModel = item.idMakeModel;
                                                    objtblProductVehicle.idModelTrimTransmission = item.idModelTrimTransmission;
                                                    objtblProductVehicle.idModelYear = item.idModelYear;
                                                    db.tblProductVehicles.Add(objtblProductVehicle);
                                                }
                                                // This is a second, separate save. If it fails, the
                                                // product from the first save stays stored while the
                                                // client receives error 2.
                                                db.SaveChanges();
                                            }
                                        }
                                        _dictionary["success"] = 1;
                                        _dictionary["message"] = "Product Created successfully";
                                    }
                                    else
                                    {
                                        _dictionary["error"] = 2;
                                        _dictionary["message"] = "Your Regular Price is Higher then Moving Average Price. Please Re-Insert Regular Price Which is Less then Moving Average Price.";
                                    }                                   
                                }
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                // The exception text goes back to the client unchanged. Its code 2 is the same as
                // the price rejection, so only the message tells the two apart.
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Replaces an existing product row with the posted values once the moving price check
        /// passes. Prices are always recomputed here from the posted RegularPrice.
        /// </summary>
        public ActionResult UpdateProduct(tblProductMgmt objProductMgmt)
        {
            int CS = 135;
            int Rate = 100;
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                        // A posted id of 0 is treated as a product that does not exist, and no
                        // lookup is made to confirm that a non-zero id exists.
                        if (objProductMgmt.id != 0)
                        {
                            // For a stored product, the check reads its current first fitment from
                            // the database. Its own stored MaxPrice can therefore take part in the
                            // comparison.
                            if (CheckMovingAvgPrice(objProductMgmt))
                            {
                                decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                // These are the same formulas as CreateProduct. Any MovingAvgPrice
                                // that CalculateMovingAvgPrice set from the vendor median is
                                // overwritten by RegularPrice × CostPrice.
                                objProductMgmt.MovingAvgPrice = objProductMgmt.RegularPrice * Price;
                                objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);        
                                objProductMgmt.IsDeleted = false;
                                // Resetting IsPosted to true posts a product again, even one that
                                // CalculateMovingAvgPrice had unposted.
                                objProductMgmt.IsPosted = true;
                                // Attaching the entity as Modified marks every mapped column as
                                // changed. Any field the client does not post, such as CreatedBy,
                                // is therefore stored as its default.
                                db.Entry(objProductMgmt).State = System.Data.Entity.EntityState.Modified;
                                db.SaveChanges();
                                //ok
                                _dictionary["success"] = 1;
                                _dictionary["message"] = "Product Updated successfully";
                            }
                            else
                            {
                                _dictionary["error"] = 2;
                                _dictionary["message"] = "Your Regular Price is Higher then Moving Average Price. Please Re-Insert Regular Price Which is Less then Moving Average Price.";
                            }
                        }
                        else
                        {
                            _dictionary["error"] = 2;
                            _dictionary["message"] = "Specified Product is Not There. you can`t update.";
                        }
                    
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Performs a soft delete by setting IsDeleted, and only when no meta row and no vehicle
        /// fitment refers to the product. Image rows are not checked. Its codes are -1 for a
        /// product that still has references and 2 for an exception.
        /// </summary>
        public JsonResult DeleteProduct(int id)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    // Both lists are loaded in full, although only their counts decide the
                    // outcome.
                    var productMetas = db.tblProductMetaMgmts.Where(x => x.idProduct == id).ToList();
                    var productVehicles = db.tblProductVehicles.Where(x => x.idProduct == id).ToList();
                    if (productMetas.Count > 0 || productVehicles.Count > 0)
                    {
                        _dictionary["error"] = -1;
                        _dictionary["message"] = "This Record Can't Deleted, It Contain References to other data";
                    }
                    else
                    {
                        // For an unknown id, objProduct is null. The next line then throws, and
                        // the catch reports error 2 with the exception message.
                        tblProductMgmt objProduct = db.tblProductMgmts.Where(x => x.id == id).FirstOrDefault();
                        objProduct.IsDeleted = true;
                        db.Entry(objProduct).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                        //ok
                        _dictionary["success"] = 1;
                        _dictionary["message"] = "Product Deleted successfully";
                    }
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }
        #region Moving Price
        /// <summary>
        /// Returns false when any live product with the same component has a fitment that matches
        /// the candidate's first fitment and a MaxPrice below the candidate's RegularPrice. In
        /// every other case it returns true. CreateProduct, UpdateProduct and
        /// CalculateMovingAvgPrice rely on the same matching rule.
        /// </summary>
        public bool CheckMovingAvgPrice(tblProductMgmt objProductMgmt)
        {
            try
            {
                using (var db = new TapsEntities())
                {
                    // These are the candidate's siblings: live products with the same component.
                    // The candidate itself is included once it is stored and not deleted.
                    var Product = db.tblProductMgmts.Where(x => x.idComponent == objProductMgmt.idComponent && x.IsDeleted == false).ToList();
                    // Only the first fitment row is compared, so a product with several fitments
                    // is judged by one of them. For a new product, whose id is 0, this normally
                    // finds nothing, and the method returns true.
                    var ProductVehicle = db.tblProductVehicles.Where(x => x.idProduct == objProductMgmt.id).FirstOrDefault();
                    // When no live product shares the component, there is nothing to compare
                    // against and the price is accepted.
                    if (Product.Count > 0)
                    {
                        List<int> idProductsForMatch = new List<int>();
                        foreach (var item in Product)
                        {
                            idProductsForMatch.Add(item.id);
                        }
                        if (ProductVehicle != null)
                        {
                            // AsEnumerable pulls every fitment row into memory before filtering by
                            // sibling id, so the cost grows with the whole fitment table rather
                            // than with the number of siblings.
                            List<tblProductVehicle> listProductVehichle = db.tblProductVehicles.AsEnumerable().Where(x => idProductsForMatch.Contains(Convert.ToInt32(x.idProduct))).ToList();
                            if (listProductVehichle.Count > 0)
                            {
                                for (int i = 0; i < listProductVehichle.Count; i++)
                                {
                                    // A fitment matches only when all four keys (make, model,
                                    // trim-transmission and year) are equal. A sibling that
                                    // differs only in year does not constrain the price.
                                    if (listProductVehichle[i].idMake == ProductVehicle.idMake &&
                                     listProductVehichle[i].idMakeModel == ProductVehicle.idMakeModel &&
                                     listProductVehichle[i].idModelTrimTransmission == ProductVehicle.idModelTrimTransmission &&
                                     ProductVehicle.idModelYear == listProductVehichle[i].idModelYear)
                                    {
                                        // The sibling's MaxPrice is read through its navigation
                                        // property. For example, a MaxPrice of 150 rejects a
                                        // RegularPrice of 160 but accepts 150, because equal is
                                        // not less.
                                        if (listProductVehichle[i].tblProductMgmt.MaxPrice < objProductMgmt.RegularPrice)
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                // This is reached when matching fitments exist but none of them has a MaxPrice
                // below the regular price.
                return true;
            }
            catch (Exception)
            {
                // Any exception, including a database failure, counts as a rejection. Callers then
                // report the price message instead of the real error.
                return false;
            }
        }
        /// <summary>
        /// Takes comma-separated product ids. For each one it finds the products that share its
        /// component and first fitment, sets its MovingAvgPrice to the median RegularPrice of those
        /// that have a vendor, and derives MaxPrice and SalePrice from that median. A second pass
        /// then unposts matched products whose RegularPrice exceeds their MaxPrice and mails their
        /// vendors. No transaction is used, so a failure part way leaves earlier saves in place.
        /// </summary>
        public JsonResult CalculateMovingAvgPrice(string ProductIds)
        {
            int CS = 135;
            int Rate = 100;
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    // Null or empty input is rejected with code 2 before any query runs.
                    if (!string.IsNullOrEmpty(ProductIds))
                    {
                        // The input "3,7,12" becomes [3, 7, 12]. Surrounding spaces are accepted,
                        // but an empty item such as "3,,7" makes int.Parse throw, and the catch
                        // reports the message.
                        int[] ids = ProductIds.Split(new[] { ',' }).Select(int.Parse).ToArray();
                        // This list gathers every matched product across all the selected ids, so
                        // the second pass handles them together after the loop.
                        List<int> listIdProducts = new List<int>();
                        foreach (int id in ids)
                        {
                            // For an unknown id, objProductMgmt is null and the next query throws.
                            // Changes already saved for earlier ids stay.
                            var objProductMgmt = db.tblProductMgmts.Where(x => x.id == id).FirstOrDefault();
                            var Product = db.tblProductMgmts.Where(x => x.idComponent == objProductMgmt.idComponent && x.IsDeleted == false).ToList();
                            var ProductVehicle = db.tblProductVehicles.Where(x => x.idProduct == id).FirstOrDefault();
                            // When the selected product is soft-deleted and no live product shares
                            // its component, nothing is recalculated for that id and no fallback
                            // is applied.
                            if (Product.Count > 0)
                            {
                                List<int> idProductsForMatch = new List<int>();
                                foreach (var item in Product)
                                {
                                    idProductsForMatch.Add(item.id);
                                }
                                if (ProductVehicle != null)
                                {
                                    List<tblProductVehicle> listProductVehichle = db.tblProductVehicles.AsEnumerable().Where(x => idProductsForMatch.Contains(Convert.ToInt32(x.idProduct))).ToList();
                                    // Only prices from products that have a vendor go into the
                                    // median. Products without one are still collected into
                                    // listIdProducts.
                                    List<decimal> listRegularPriceAllVendor = new List<decimal>();
                                    if (listProductVehichle.Count > 0)
                                    {
                                        for (int i = 0; i < listProductVehichle.Count; i++)
                                        {
                                            if (listProductVehichle[i].idMake == ProductVehicle.idMake &&
                                             listProductVehichle[i].idMakeModel == ProductVehicle.idMakeModel &&
                                             listProductVehichle[i].idModelTrimTransmission == ProductVehicle.idModelTrimTransmission &&
                                             ProductVehicle.idModelYear == listProductVehichle[i].idModelYear)
                                            {
                                                // A null or 0 vendor id excludes the product's
                                                // RegularPrice from the median.
                                                if (listProductVehichle[i].tblProductMgmt.idVendor != 0 && listProductVehichle[i].tblProductMgmt.idVendor != null)
                                                {
                                                    listRegularPriceAllVendor.Add(listProductVehichle[i].tblProductMgmt.RegularPrice);
                                                }
                                                // Every matching product is queued for the second
                                                // pass, including the selected product itself when
                                                // its fitment matches.
                                                listIdProducts.Add(Convert.ToInt32(listProductVehichle[i].idProduct));
                                            }
                                        }
                                        // With at least one vendor price, the selected product's
                                        // MovingAvgPrice becomes the median of those prices.
                                        if (listRegularPriceAllVendor.Count > 0)
                                        {
                                            listIdProducts = listIdProducts.Distinct().ToList();
                                            decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                            // The median is read from this sorted copy, and the
                                            // source list keeps its original order.
                                            List<decimal> orderedPrice = listRegularPriceAllVendor.OrderBy(x => x).ToList();
                                            // For an even count, the median is the mean of the two
                                            // middle values. For example, 10, 20, 30, 40 gives m1
                                            // = 2 and m2 = 1, so the median is (30 + 20) / 2 = 25.
                                            if (listRegularPriceAllVendor.Count % 2 == 0)
                                            {
                                                int totalCount = listRegularPriceAllVendor.Count;
                                                var m1 = listRegularPriceAllVendor.Count / 2;
                                                var m2 = m1 - 1;
                                                decimal MediumValue;
                                                if (totalCount % 2 == 0)
                                                    MediumValue = ((orderedPrice.ElementAt(m1) + orderedPrice.ElementAt(m2)) / 2);
                                                else
                                                    MediumValue = (orderedPrice.ElementAt(m1));
                                                // Nothing is saved in this branch. Because the
                                                // entity was loaded by this context, the SaveChanges
                                                // calls in the second pass write these values, and
                                                // that pass always runs here because listIdProducts
                                                // is non-empty.
                                                objProductMgmt.MovingAvgPrice = MediumValue;
                                                objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                                objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);
                                            }
                                            else
                                            {
                                                // For an odd count, the median is the middle value.
                                                // For example, 10, 20, 30 gives index 3 / 2 = 1, so
                                                // the median is 20.
                                                var mIndex = orderedPrice.Count / 2;
                                                decimal mValue = orderedPrice[mIndex];
                                                objProductMgmt.MovingAvgPrice = mValue;
                                                objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                                objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);
                                            }
                                        }
                                        else
                                        {
                                            // When no matching product has a vendor, the price
                                            // falls back to the same RegularPrice × CostPrice
                                            // formula used by create and update, and it is saved
                                            // at once.
                                            decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                            objProductMgmt.MovingAvgPrice = objProductMgmt.RegularPrice * Price;
                                            objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                            objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);
                                            db.Entry(objProductMgmt).State = System.Data.Entity.EntityState.Modified;
                                            db.SaveChanges();
                                        }
                                    }
                                    else
                                    {
                                        // No fitment row belongs to any sibling, so the same
                                        // fallback applies.
                                        decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                        objProductMgmt.MovingAvgPrice = objProductMgmt.RegularPrice * Price;
                                        objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                        objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);
                                        db.Entry(objProductMgmt).State = System.Data.Entity.EntityState.Modified;
                                        db.SaveChanges();
                                    }
                                }
                                else
                                {
                                    // The selected product has no fitment at all, so it cannot be
                                    // matched and gets the fallback prices.
                                    decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                    objProductMgmt.MovingAvgPrice = objProductMgmt.RegularPrice * Price;
                                    objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * Price;
                                    objProductMgmt.SalePrice = Convert.ToDecimal((objProductMgmt.MovingAvgPrice * CS) / Rate);
                                    db.Entry(objProductMgmt).State = System.Data.Entity.EntityState.Modified;
                                    db.SaveChanges();
                                }
                            }
                        }
                        // The second pass runs once over every product matched by any selected id.
                        if (listIdProducts.Count > 0)
                        {
                            // Distinct means a product matched from several selected ids is
                            // checked and mailed only once.
                            listIdProducts = listIdProducts.Distinct().ToList();
                            for (int i = 0; i < listIdProducts.Count; i++)
                            {
                                decimal Price = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                // AsEnumerable reads the whole product table on each iteration.
                                // The context still returns the tracked instance, so values set
                                // earlier in this request on the same product are seen here.
                                var objProduct = db.tblProductMgmts.AsEnumerable().Where(x => x.id == listIdProducts[i]).FirstOrDefault();
                                // The comparison uses the product's stored MaxPrice. For example,
                                // a RegularPrice of 160 against a MaxPrice of 150 unposts the
                                // product and mails its vendor. Otherwise MaxPrice and SalePrice
                                // are re-derived from the current MovingAvgPrice, which for
                                // products other than the selected ones is still their stored
                                // value.
                                if (objProduct.RegularPrice > objProduct.MaxPrice)
                                {
                                    objProduct.IsPosted = false;
                                    db.Entry(objProduct).State = System.Data.Entity.EntityState.Modified;
                                    db.SaveChanges();
                                    // The mail is sent after the unposting is saved. If sending
                                    // throws, the catch reports error 2 even though the product
                                    // stays unposted.
                                    SendMailToVendor(objProduct.idVendor, objProduct.Name);
                                }
                                else
                                {
                                    objProduct.MovingAvgPrice = objProduct.MovingAvgPrice;
                                    objProduct.MaxPrice = objProduct.MovingAvgPrice * Price;
                                    objProduct.SalePrice = Convert.ToDecimal((objProduct.MovingAvgPrice * CS) / Rate);
                                    db.Entry(objProduct).State = System.Data.Entity.EntityState.Modified;
                                    db.SaveChanges();
                                }
                            }
                        }
                        // ok
                        _dictionary["success"] = 1;
                        // Success is reported even when some ids were skipped because they matched
                        // nothing.
                        _dictionary["message"] = "Moving Average Price Calculated Successfully";
                    }
                    else
                    {
                        _dictionary["error"] = 2;
                        _dictionary["message"] = "Please select at least one checkbox for calculate moving average price.";
                    }
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Emails the vendor's membership user, using the MovingPrice templates with the user name,
        /// subject and product name filled in. When there is no vendor, no membership user or no
        /// email address, nothing is sent and no error is raised.
        /// </summary>
        public void SendMailToVendor(int? vendorId,string ProductName)
        {
            using (var db = new TapsEntities())
            {
                var objVendor = db.tblVendors.Where(x => x.id == vendorId).FirstOrDefault();
                // The vendor is linked to a membership user through idUser, and that user's email
                // is the recipient.
                var user = objVendor == null ? null : db.aspnet_Membership.Where(x => x.UserId == objVendor.idUser).FirstOrDefault();
                if (user != null && !string.IsNullOrEmpty(user.Email))
                {
                    List<EmailContent> ListEmailContent = new List<EmailContent>();
                    // Each EmailContent pairs a template placeholder with the value that replaces
                    // it.
                    ListEmailContent.Add(new EmailContent("{UserName}", user.aspnet_Users.UserName));
                    ListEmailContent.Add(new EmailContent("{Subject}", "Moving Price Has Change"));
                    ListEmailContent.Add(new EmailContent("{Product}", ProductName));
                    // Server.MapPath needs the current request, so this method works only while an
                    // action is being handled.
                    string HtmlPath = Server.MapPath("~/EmailTeamplate/MovingPrice.html");
                    string TextPath = Server.MapPath("~/EmailTeamplate/MovingPrice.txt");
                    // If the DefaultEmailFrom app setting is missing, ToString on null throws.
                    var smptMail = new SMTPEmail(user.Email, ConfigurationManager.AppSettings["DefaultEmailFrom"].ToString(), "Moving Price Has Change", TextPath, HtmlPath);
                    smptMail.AddContent(ListEmailContent);
                    smptMail.Send();
                }
            }
        }

        #endregion Moving Price

        #endregion

        #region Product Meta

        /// <summary>
        /// Lists every meta row of a product, with the product name read through the navigation
        /// property. This uses the shared controller context.
        /// </summary>
        public JsonResult GetAllProductMetaList(int id)
        {
            var detail = db.tblProductMetaMgmts.Where(x => x.idProduct == id).Select(x => new ProductMetaMgmtList()
            {
                id = x.id,
                MetaKey = x.MetaKey,
                MetaValue = x.MetaValue,
                ProductName = x.tblProductMgmt.Name,
            }).ToList();
            return Json(detail, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Adds a meta row unless the same key, value and product already exist, or unless no
        /// product was chosen. The duplicate check runs first, so a request with product 0 and an
        /// existing key/value pair gets the duplicate message. The same key with a different value
        /// is allowed.
        /// </summary>
        public JsonResult CreateProductMeta(tblProductMetaMgmt ObjProductMeta)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                    if (db.tblProductMetaMgmts.Any(x => x.MetaKey == ObjProductMeta.MetaKey && x.MetaValue == ObjProductMeta.MetaValue && x.idProduct == ObjProductMeta.idProduct ))
                    {
                        //error
                        _dictionary["error"] = -1;
                        _dictionary["message"] = "Product Meta already Exist";
                    }
                    else if (ObjProductMeta.idProduct != 0)
                    {
                        // The row is added to the shared controller context.
                        db.tblProductMetaMgmts.Add(ObjProductMeta);
                        db.SaveChanges();
                        //ok
                        _dictionary["success"] = 1;
                        _dictionary["message"] = "Product Meta Created successfully";
                    }
                    else
                    {
                        _dictionary["error"] = -1;
                        _dictionary["message"] = "Please Select the Product";
                    }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Overwrites a meta row after the same key, value and product check used on create. The
        /// check does not exclude the row being edited, so resubmitting a row with its current key
        /// and value returns the "already Exist" answer.
        /// </summary>
        public JsonResult UpdateProductMeta(tblProductMetaMgmt ObjProductMeta)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                if (db.tblProductMetaMgmts.Any(x => x.MetaKey == ObjProductMeta.MetaKey && x.MetaValue == ObjProductMeta.MetaValue && x.idProduct == ObjProductMeta.idProduct))
                {
                    //error
                    _dictionary["error"] = -1;
                    _dictionary["message"] = "Product Meta already Exist";
                }
                else
                {
                    // Attaching as Modified writes every column from the posted object, including
                    // idProduct.
                    db.Entry(ObjProductMeta).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    //ok
                    _dictionary["success"] = 1;
                    _dictionary["message"] = "Product Meta Updated successfully";
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Hard-deletes the meta row. For an unknown id, Meta is null, Entry throws, and error 2 is
        /// returned.
        /// </summary>
        public JsonResult DeleteProductMeta(int id)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                    var Meta = db.tblProductMetaMgmts.Where(x => x.id == id).FirstOrDefault();
                    db.Entry(Meta).State = System.Data.Entity.EntityState.Deleted;
                    db.SaveChanges();
                    //ok
                    _dictionary["success"] = 1;
                    _dictionary["message"] = "Product Meta Deleted successfully";
                
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region Product Vehicle

        /// <summary>
        /// Pages through vehicle fitments 10 at a time. Without a search the order is by id and
        /// paging happens in SQL. With a search, rows are filtered across product, make, model,
        /// trim and year, and paging happens in memory.
        /// </summary>
        public JsonResult GetAllProductVehicle(int? page, string SearchText)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            var result = new List<ProductVehicleList>();
            using (var db = new TapsEntities())
            {
                if (SearchText == string.Empty || SearchText == null)
                {
                    int totalProductVehicle = GetTotalProductVehicle();
                    int pageSize = 10;
                    Paging objPaging = new Paging(totalProductVehicle, page ?? 1, pageSize);
                    // The null checks in this projection are translated to SQL, so a fitment with
                    // a missing related record shows an empty string instead of failing.
                    result = db.tblProductVehicles.OrderBy(x => x.id).Skip(objPaging.LowerBound).Take(pageSize).Select(x => new ProductVehicleList()
                    {
                        id = x.id,
                        idProduct = x.idProduct,
                        ProductName = x.tblProductMgmt != null ? x.tblProductMgmt.Name : string.Empty,
                        MakeName = x.tblMakeMgmt != null ? x.tblMakeMgmt.Make : string.Empty,
                        ModelName = x.tblModelMgmt != null ? x.tblModelMgmt.Name : string.Empty,
                        TrimName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblTrimMgmt != null ? x.tblModelTrimEngineTransmission.tblTrimMgmt.Trim : string.Empty : string.Empty,
                        Year = x.tblYearMgmt != null ? x.tblYearMgmt.Year : string.Empty,
                        EngineName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblEngine != null ? x.tblModelTrimEngineTransmission.tblEngine.Name : string.Empty : string.Empty,
                        TransmissionName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblTransmission != null ? x.tblModelTrimEngineTransmission.tblTransmission.Name : string.Empty : string.Empty
                    }).ToList();

                    _dictionary["pager"] = objPaging;
                    _dictionary["list"] = result;
                    _dictionary["total"] = totalProductVehicle;
                }
                else
                {
                    // The count uses the same five-field predicate as the query below, so the
                    // pager total matches the filtered rows.
                    int totalProductVehicle = GetTotalSearchVehicle(SearchText);
                    int pageSize = 10;
                    Paging objPaging = new Paging(totalProductVehicle, page ?? 1, pageSize);
                    // After AsEnumerable, every matching row is projected in memory before Skip
                    // and Take, so large match sets are loaded in full. The OR covers product
                    // name, make, model, trim and year text, all compared case-insensitively.
                    result = db.tblProductVehicles.Where(x => x.tblProductMgmt.Name.ToLower().Contains(SearchText.ToLower()) || x.tblMakeMgmt.Make.ToLower().Contains(SearchText.ToLower()) || x.tblModelMgmt.Name.ToLower().Contains(SearchText.ToLower()) || x.tblModelTrimEngineTransmission.tblTrimMgmt.Trim.ToLower().Contains(SearchText.ToLower()) || x.tblYearMgmt.Year.ToLower().Contains(SearchText.ToLower())).AsEnumerable().Select(x => new ProductVehicleList
                    {
                        id = x.id,
                        idProduct = x.idProduct,
                        ProductName = x.tblProductMgmt != null ? x.tblProductMgmt.Name : string.Empty,
                        MakeName = x.tblMakeMgmt != null ? x.tblMakeMgmt.Make : string.Empty,
                        ModelName = x.tblModelMgmt != null ? x.tblModelMgmt.Name : string.Empty,
                        TrimName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblTrimMgmt != null ? x.tblModelTrimEngineTransmission.tblTrimMgmt.Trim : string.Empty : string.Empty,
                        Year = x.tblYearMgmt != null ? x.tblYearMgmt.Year : string.Empty,
                        EngineName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblEngine != null ? x.tblModelTrimEngineTransmission.tblEngine.Name : string.Empty : string.Empty,
                        TransmissionName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblTransmission != null ? x.tblModelTrimEngineTransmission.tblTransmission.Name : string.Empty : string.Empty
                    }).ToList().Skip(objPaging.LowerBound).Take(pageSize).ToList();
                    _dictionary["pager"] = objPaging;
                    _dictionary["list"] = result;
                    _dictionary["total"] = totalProductVehicle;
                }
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }
       
        /// <summary>
        /// Counts every fitment row, because fitments have no soft-delete flag.
        /// </summary>
        public int GetTotalProductVehicle()
        {
            using (var db = new TapsEntities())
            {
                return db.tblProductVehicles.Count();
            }
        }
        /// <summary>
        /// This predicate must match the search in GetAllProductVehicle, or the pager total will
        /// drift from the listed rows.
        /// </summary>
        public int GetTotalSearchVehicle(string SearchText)
        {
            using (var db = new TapsEntities())
            {
                return db.tblProductVehicles.Where(x => x.tblProductMgmt.Name.ToLower().Contains(SearchText.ToLower()) || x.tblMakeMgmt.Make.ToLower().Contains(SearchText.ToLower()) || x.tblModelMgmt.Name.ToLower().Contains(SearchText.ToLower()) || x.tblModelTrimEngineTransmission.tblTrimMgmt.Trim.ToLower().Contains(SearchText.ToLower()) || x.tblYearMgmt.Year.ToLower().Contains(SearchText.ToLower())).Count();
            }
        }
        /// <summary>
        /// Returns the raw keys of one fitment. The trim id is read through its trim-transmission
        /// combination, since the fitment row does not store a trim directly. An unknown id gives a
        /// null payload.
        /// </summary>
        public JsonResult FetchProductVehicleById(int id)
        {
            var detail = new ProductVehicleList();
            using (var db = new TapsEntities())
            {
                detail = db.tblProductVehicles.Where(x => x.id == id).Select(x => new ProductVehicleList()
                {
                    id = x.id,
                    idProduct = x.idProduct,
                    idMake = x.idMake,
                    idMakeModel = x.idMakeModel,
                    idModelTrim = x.tblModelTrimEngineTransmission.idTrim,
                    idModelTrimTransmission = x.idModelTrimTransmission,
                    idModelYear = x.idModelYear
                }).FirstOrDefault();
            }
            return Json(detail, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Inserts the fitment when its id is 0 and otherwise overwrites the row with that id.
        /// There is no duplicate check, so identical fitments can be stored twice.
        /// CheckMovingAvgPrice considers only a product's first fitment.
        /// </summary>
        public JsonResult CreateProductVehicle(tblProductVehicle objProductVehicle)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    if (objProductVehicle.id == 0)
                    {
                        db.tblProductVehicles.Add(objProductVehicle);
                        db.SaveChanges();
                        //ok
                        _dictionary["success"] = 1;
                        _dictionary["message"] = "Product Vehicle Created successfully";
                    }
                    else
                    {
                        db.Entry(objProductVehicle).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                        //ok
                        _dictionary["success"] = 1;
                        _dictionary["message"] = "Product Vehicle Updated successfully";
                    }
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Hard-deletes one fitment. For an unknown id, Entry(null) throws and error 2 is returned.
        /// </summary>
        public JsonResult DeleteProductVehicle(int id)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    tblProductVehicle objProductVehicle = db.tblProductVehicles.Where(x => x.id == id).FirstOrDefault();
                    db.Entry(objProductVehicle).State = System.Data.Entity.EntityState.Deleted;
                    db.SaveChanges();
                    //ok
                    _dictionary["success"] = 1;
                    _dictionary["message"] = "Product Vehicle Deleted successfully";
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }
        #endregion

        /// <summary>
        /// Lists a product's image links, with the product name and the media file name read
        /// through navigation properties.
        /// </summary>
        public JsonResult GetProductImage(int id)
        {
            using (var db = new TapsEntities())
            {
                var list = new List<ProductImageList>();
                list = db.tblProductImages.Where(x => x.idProduct == id).Select(x => new ProductImageList { id = x.id, idMedia=x.idMedia, idProduct=x.idProduct, ProductName=x.tblProductMgmt.Name, MediaImage=x.tblMediaMgmt.FileName }).ToList();
                return Json(list, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Links each media id to the product, skipping pairs that already exist. Each insert is
        /// saved on its own, so a failure part way keeps the earlier links. A null idMedia makes
        /// the loop throw, and the catch returns error 2.
        /// </summary>
        public JsonResult AddImage(int idProduct, int[] idMedia)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    // Save records whether at least one link was added. With an empty idMedia, the
                    // dictionary stays empty.
                    Boolean Save = false;
                    foreach(var item in idMedia)
                    {
                        tblProductImage productImage = new tblProductImage();
                        // Each media id is checked on its own, so a duplicate does not stop the
                        // ones after it.
                        if (db.tblProductImages.Where(x => x.idProduct == idProduct && x.idMedia == item).Count() > 0)
                        {
                            //Exist
                            _dictionary["error"] = -1;
                            _dictionary["message"] = "Product Image already Exist";
                        }
                        else
                        {
                            productImage.idProduct = idProduct;
                            productImage.idMedia = item;
                            db.tblProductImages.Add(productImage);
                            db.SaveChanges();
                            //ok
                            Save = true;
                        }
                    }
                    // A mixed request carries both keys. For example, [5, 6] where 5 is already
                    // linked returns error -1 and success 1, and the message is the later "Added
                    // successfully".
                    if(Save==true)
                    {
                        _dictionary["success"] = 1;
                        _dictionary["message"] = "Product Image Added successfully";
                    }
                }
            }
            catch (Exception ex)
            {
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Hard-deletes one image link. For an unknown id, Entry(null) throws and error 2 is
        /// returned.
        /// </summary>
        public JsonResult DeleteProductImage(int id)
        {
            Dictionary<string, Object> _dictionary = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    var objProductImage = db.tblProductImages.Where(x => x.id == id).FirstOrDefault();
                    db.Entry(objProductImage).State = System.Data.Entity.EntityState.Deleted;
                    db.SaveChanges();
                    //ok
                    _dictionary["success"] = 1;
                    _dictionary["message"] = "Product Image Deleted successfully";
                }
            }
            catch (Exception ex)
            {
                //error
                _dictionary["error"] = 2;
                _dictionary["message"] = ex.Message;
            }
            return Json(_dictionary, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Form Post
        /// <summary>
        /// Imports products and vehicle data from an uploaded workbook. Sheet names the worksheet,
        /// and RowNumber is the 1-based header row. The result goes into TempData, and the action
        /// always redirects to ProductMgmt.
        /// </summary>
        [HttpPost]
        public ActionResult ImportExcel(HttpPostedFileBase file, string Sheet, int RowNumber)
        {
            // This local context hides the controller field and is disposed manually at the end,
            // so it is not disposed when an exception escapes before that point.
            var db = new TapsEntities();
            // The file is read from Request.Files rather than the file parameter. A request
            // without a "file" part makes this line throw outside the try block, and a zero-length
            // file just redirects with no message.
            if (Request.Files["file"].ContentLength > 0)
            {
                string fileExtension = System.IO.Path.GetExtension(Request.Files["file"].FileName);
                // The extension comparison is case-sensitive, so a name ending in ".XLSX" is
                // rejected as not being Excel.
                if (fileExtension == ".xls" || fileExtension == ".xlsx" || fileExtension == ".xlsm")
                {
                    try
                    {
                        // The upload is stored under ~/FileUploads/ with the client's file name.
                        // Any earlier file with the same name is deleted first, so the new copy
                        // replaces it.
                        string fileLocation = Server.MapPath("~/FileUploads/") + System.IO.Path.GetFileName(Request.Files["file"].FileName);
                        if (System.IO.File.Exists(fileLocation))
                        {
                            System.IO.File.Delete(fileLocation);
                        }
                        Request.Files["file"].SaveAs(fileLocation);
                        // The workbook is read from the saved copy on disk, not from the request
                        // stream.
                        using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(fileLocation)))
                        {
                            ExcelWorkbook excelWorkBook = excelPackage.Workbook;
                            if (excelWorkBook != null && excelWorkBook.Worksheets.Count > 0)
                            {
                                // An unknown sheet name gives null, which is reported as an
                                // invalid sheet name. A workbook with no sheets at all skips this
                                // block and redirects without any message.
                                ExcelWorksheet worksheet = excelWorkBook.Worksheets[Sheet];
                                if (worksheet != null)
                                {
                                    //Get Column names.
                                    int column = 1;
                                    System.Data.DataTable dt = new System.Data.DataTable();
                                    List<ColumnNameList> ColumnName = new List<ColumnNameList>();
                                    // Header cells are read left to right from column 1 and stop
                                    // at the first empty cell, so a gap in the header row ends the
                                    // column list.
                                    if (worksheet.Cells[RowNumber, column].Value != "" && worksheet.Cells[RowNumber, column].Value != null)
                                    {
                                        do
                                        {
                                            // Each header becomes a DataTable column. A repeated
                                            // header makes Columns.Add throw, and the catch
                                            // reports that exception.
                                            dt.Columns.Add((worksheet.Cells[RowNumber, column].Value).ToString());
                                            // Headers from column 15 onward are also recorded in
                                            // ColumnName.
                                            if (column > 14)
                                            {
                                                ColumnNameList objcol = new ColumnNameList();
                                                objcol.ColumnName = (worksheet.Cells[RowNumber, column].Value).ToString();
                                                ColumnName.Add(objcol);
                                            }
                                            column++;
                                        }
                                        while (worksheet.Cells[RowNumber, column].Value != "" && worksheet.Cells[RowNumber, column].Value != null);

                                        // Data starts on the row below the header.
                                        RowNumber = RowNumber + 1;
                                        column = 1;
                                        // A data row is read while column 1, column 2 or column 13
                                        // has a value. For example, a row where only column 13 is
                                        // filled is still imported into the table.
                                        if (!(worksheet.Cells[RowNumber, column].Value == "" || worksheet.Cells[RowNumber, column].Value == null)
                                        || !(worksheet.Cells[RowNumber, column + 12].Value == "" || worksheet.Cells[RowNumber, column + 12].Value == null)
                                        || !(worksheet.Cells[RowNumber, column + 1].Value == "" || worksheet.Cells[RowNumber, column + 1].Value == null))
                                        {
                                            do
                                            {
                                                System.Data.DataRow row = dt.NewRow();
                                                // Each row copies exactly as many cells as there are
                                                // headers. Empty cells become "", and any other
                                                // value is turned into a string.
                                                for (int i = 0; i < dt.Columns.Count; i++)
                                                {
                                                    if (worksheet.Cells[RowNumber, i + 1].Value == null)
                                                    {
                                                        row[i] = "";
                                                    }
                                                    else
                                                        row[i] = (worksheet.Cells[RowNumber, i + 1].Value).ToString();
                                                }
                                                dt.Rows.Add(row);
                                                RowNumber++;
                                            }
                                            while (!(worksheet.Cells[RowNumber, column].Value == "" || worksheet.Cells[RowNumber, column].Value == null)
                                            || !(worksheet.Cells[RowNumber, column + 12].Value == "" || worksheet.Cells[RowNumber, column + 12].Value == null)
                                            || !(worksheet.Cells[RowNumber, column + 1].Value == "" || worksheet.Cells[RowNumber, column + 1].Value == null));
                                        }
                                    }

                                    #region Save Data
                                    // All the SaveChanges calls below run inside this transaction.
                                    // They become permanent only at Commit, and the catch rolls
                                    // them back, so a failure in any row undoes the whole import.
                                    var transaction = db.Database.BeginTransaction();
                                    // The loop body reads row 0 before it checks the count, so a
                                    // sheet with headers but no data rows throws and is rolled
                                    // back.
                                    int rowIndex = 0;
                                    do
                                    {
                                        // Columns are looked up by header text. A sheet that lacks
                                        // any of Make, Model, Trim, Engine, Transmission, Product
                                        // Name, Component, Price or Selling Price throws on the
                                        // first row.
                                        string Make = dt.Rows[rowIndex]["Make"].ToString();
                                        string Model = dt.Rows[rowIndex]["Model"].ToString();
                                        string Trim = dt.Rows[rowIndex]["Trim"].ToString();
                                        string Engine = dt.Rows[rowIndex]["Engine"].ToString();
                                        string Transmission = dt.Rows[rowIndex]["Transmission"].ToString();
                                        // Every imported product gets this same Condition value,
                                        // whatever the sheet contains.
                                        string Condition = "GQUP";
                                        string Product = dt.Rows[rowIndex]["Product Name"].ToString();
                                        // The description is filled from the Product Name column
                                        // as well.
                                        string Description = dt.Rows[rowIndex]["Product Name"].ToString();
                                        string Component = dt.Rows[rowIndex]["Component"].ToString();
                                        string Price = dt.Rows[rowIndex]["Price"].ToString();
                                        string SellingPrice = dt.Rows[rowIndex]["Selling Price"].ToString();
                                        decimal intPrice = 0;
                                        decimal intSelling = 0;
                                        int ProductId = 0;
                                        // A blank price imports as 0. Text that is not a number
                                        // makes Convert.ToDecimal throw under the current culture,
                                        // which rolls back the import.
                                        if (Price != "" && Price != null)
                                        {
                                            intPrice = Convert.ToDecimal(Price);
                                        }
                                        if(SellingPrice != "" && SellingPrice != null)
                                        {
                                            intSelling = Convert.ToDecimal(SellingPrice);
                                        }
                                        // The product is found by exact name with no IsDeleted
                                        // filter, so importing a soft-deleted product's name
                                        // updates that row and makes it live again.
                                        var RecordProduct = db.tblProductMgmts.Where(x => x.Name == Product).FirstOrDefault();
                                        // The component must already exist, matched
                                        // case-insensitively. If it does not, FirstOrDefault
                                        // returns null, reading id throws, and the whole import is
                                        // rolled back.
                                        var idComponent = db.tblComponentCategoryMgmts.Where(x => x.Name.ToLower() == Component.ToLower()).FirstOrDefault().id;
                                        if (RecordProduct == null)
                                        {
                                            var objtblProductMgmt = new tblProductMgmt();
                                            objtblProductMgmt.Name = Product;
                                            objtblProductMgmt.Description = Description;
                                            objtblProductMgmt.Condition = Condition;
                                            objtblProductMgmt.idComponent = idComponent;
                                            objtblProductMgmt.RegularPrice = intPrice;
                                            objtblProductMgmt.SalePrice = intSelling;
                                            objtblProductMgmt.IsDeleted = false;
                                            // Every imported product is assigned this same fixed
                                            // vendor id.
                                            objtblProductMgmt.idVendor = 4;
                                            objtblProductMgmt.CreatedBy = User.Identity.Name;
                                            objtblProductMgmt.CreatedDate = DateTime.Now;
                                            db.tblProductMgmts.Add(objtblProductMgmt);
                                            // Saving here fills the generated id that the fitment
                                            // rows below need.
                                            db.SaveChanges();
                                            ProductId = objtblProductMgmt.id;
                                        }
                                        else
                                        {
                                            RecordProduct.Name = Product;
                                            RecordProduct.Description = Description;
                                            RecordProduct.Condition = Condition;
                                            RecordProduct.Name = Product;
                                            RecordProduct.idComponent = idComponent;
                                            RecordProduct.RegularPrice = intPrice;
                                            RecordProduct.SalePrice = intSelling;
                                            RecordProduct.IsDeleted = false;
                                            RecordProduct.idVendor = 4;
                                            RecordProduct.ModifiedBy = User.Identity.Name;
                                            RecordProduct.ModifiedDate = DateTime.Now;
                                            // Price fields are overwritten with the sheet values,
                                            // and MovingAvgPrice and MaxPrice are left as they
                                            // were.
                                            db.Entry(RecordProduct).State = System.Data.Entity.EntityState.Modified;
                                            db.SaveChanges();
                                            ProductId = RecordProduct.id;
                                        }
                                        #region Vehicle
                                        int idMake = 0;
                                        int idModel = 0;
                                        int idTrim = 0;
                                        int idEngine = 0;
                                        int idTransmission = 0;

                                        // Makes are never created. A make that is not found
                                        // exactly throws, which rolls back the import.
                                        idMake = db.tblMakeMgmts.Where(x => x.Make == Make).FirstOrDefault().id;

                                        // Models are matched by name alone, not by name and make.
                                        // A model name that exists under another make reuses that
                                        // model. A new model gets this make and Seq 250.
                                        if (db.tblModelMgmts.Any(x => x.Name == Model) == true)
                                        {
                                            idModel = db.tblModelMgmts.Where(x => x.Name == Model).FirstOrDefault().id;
                                        }
                                        else
                                        {
                                            var NewModel = new tblModelMgmt();
                                            NewModel.Name = Model;
                                            NewModel.idMake = idMake;
                                            NewModel.Seq = 250;
                                            NewModel.CreatedBy = User.Identity.Name;
                                            NewModel.CreatedDate = DateTime.Now;
                                            db.tblModelMgmts.Add(NewModel);
                                            db.SaveChanges();
                                            idModel = NewModel.id;
                                        }

                                        // Trims are matched by name and created when missing, with
                                        // no link to a make or model.
                                        if (db.tblTrimMgmts.Any(x => x.Trim == Trim) == true)
                                        {
                                            idTrim = db.tblTrimMgmts.Where(x => x.Trim == Trim).FirstOrDefault().id;
                                        }
                                        else
                                        {
                                            var NewTrim = new tblTrimMgmt();
                                            NewTrim.Trim = Trim;
                                            NewTrim.CreatedBy = User.Identity.Name;
                                            NewTrim.CreatedDate = DateTime.Now;
                                            db.tblTrimMgmts.Add(NewTrim);
                                            db.SaveChanges();
                                            idTrim = NewTrim.id;
                                        }

                                        // Engines follow the same rule: matched by name and
                                        // created when missing.
                                        if (db.tblEngines.Any(x => x.Name == Engine) == true)
                                        {
                                            idEngine = db.tblEngines.Where(x => x.Name == Engine).FirstOrDefault().id;
                                        }
                                        else
                                        {
                                            var NewEngine = new tblEngine();
                                            NewEngine.Name = Engine;
                                            NewEngine.CreatedBy = User.Identity.Name;
                                            NewEngine.CreatedDate = DateTime.Now;
                                            db.tblEngines.Add(NewEngine);
                                            db.SaveChanges();
                                            idEngine = NewEngine.id;
                                        }

                                            // Transmissions are compared after trimming spaces on
                                            // both sides, and they must already exist. Otherwise
                                            // reading id on null throws and the import is rolled
                                            // back.
                                            idTransmission = db.tblTransmissions.Where(x => x.Name.Trim() == Transmission.Trim()).FirstOrDefault().id;

                                            #region Product Vehicle
                                            // The model, trim, engine and transmission combination
                                            // is reused when present and created otherwise, so
                                            // re-importing a row does not add a second
                                            // combination.
                                            var objModelTrimEngineTransmission = db.tblModelTrimEngineTransmissions.Where(x => x.idModel == idModel && x.idTrim == idTrim && x.idEngine == idEngine && x.idTransmission == idTransmission).FirstOrDefault();
                                            if (objModelTrimEngineTransmission == null)
                                            {
                                                tblModelTrimEngineTransmission objMdoelTrimEngineTansmission = new tblModelTrimEngineTransmission();
                                                objMdoelTrimEngineTansmission.idModel = idModel;
                                                objMdoelTrimEngineTansmission.idTrim = idTrim;
                                                objMdoelTrimEngineTansmission.idEngine = idEngine;
                                                objMdoelTrimEngineTansmission.idTransmission = idTransmission;
                                                db.tblModelTrimEngineTransmissions.Add(objMdoelTrimEngineTansmission);
                                                db.SaveChanges();
                                                objModelTrimEngineTransmission = objMdoelTrimEngineTansmission;
                                            }

                                            // Fitments are created only with year id 31, and only
                                            // when an identical one is absent. Importing the same
                                            // row twice therefore adds no duplicate fitment.
                                            if (db.tblProductVehicles.Where(x => x.idProduct == ProductId && x.idMake == idMake && x.idMakeModel == idModel && x.idModelTrimTransmission == objModelTrimEngineTransmission.id && x.idModelYear == 31).FirstOrDefault() == null)
                                            {
                                                tblProductVehicle objProductVehicle = new tblProductVehicle();
                                                objProductVehicle.idProduct = ProductId;
                                                objProductVehicle.idMake = idMake;
                                                objProductVehicle.idMakeModel = idModel;
                                                objProductVehicle.idModelTrimTransmission = objModelTrimEngineTransmission.id;
                                                objProductVehicle.idModelYear = 31;
                                                db.tblProductVehicles.Add(objProductVehicle);
                                                db.SaveChanges();
                                            }

                                            // The combination-per-year row follows the same rule,
                                            // fixed to year id 31 and created only once.
                                            if (db.tblModelTrimEngineTransmissionYears.Where(x => x.idModel == idModel && x.idTrim == idTrim && x.idEngine == idEngine && x.idTransmission == idTransmission && x.idYear == 31).FirstOrDefault() == null)
                                            {
                                                tblModelTrimEngineTransmissionYear objMdoelTrimEngineTansmissionYear = new tblModelTrimEngineTransmissionYear();
                                                objMdoelTrimEngineTansmissionYear.idModel = idModel;
                                                objMdoelTrimEngineTansmissionYear.idTrim = idTrim;
                                                objMdoelTrimEngineTansmissionYear.idEngine = idEngine;
                                                objMdoelTrimEngineTansmissionYear.idTransmission = idTransmission;
                                                objMdoelTrimEngineTansmissionYear.idYear = 31;
                                                objMdoelTrimEngineTansmissionYear.idModelTrimTransmission = objModelTrimEngineTransmission.id;
                                                db.tblModelTrimEngineTransmissionYears.Add(objMdoelTrimEngineTansmissionYear);
                                                db.SaveChanges();
                                            }
                                            #endregion
                                        #endregion
                                        // The loop stops at the end of the table or at the first
                                        // row whose Make is empty. Rows after such a row are not
                                        // saved, even if the read loop captured them.
                                        rowIndex++;
                                    }
                                    while (dt.Rows.Count != rowIndex && !string.IsNullOrEmpty(dt.Rows[rowIndex]["Make"].ToString()));
                                    // Commit makes every row's inserts and updates permanent
                                    // together.
                                    transaction.Commit();

                                    // TempData survives the redirect, so ProductMgmt can show this
                                    // result once. Success is stored under the key "success" with
                                    // the value 2.
                                    TempData["success"] = 2;
                                    TempData["message"] = "File Import Successfully";
                                    #endregion
                                }
                                else
                                {
                                    TempData["error"] = 1;
                                    TempData["message"] = "Please enter valid sheet name.";
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure before BeginTransaction leaves CurrentTransaction null, and
                        // the null-conditional call then skips the rollback.
                        db.Database.CurrentTransaction?.Rollback();
                        TempData["error"] = 1;
                        TempData["message"] = ex.Message.ToString();
                    }
                }
                else
                {
                    TempData["error"] = 1;
                    TempData["message"] = "Import file is not Excel File";
                }
            }
            // The context is disposed after both the success path and any caught exception.
            db.Dispose();
            return RedirectToAction("ProductMgmt", "Product");
        }

        #endregion
    }
}
