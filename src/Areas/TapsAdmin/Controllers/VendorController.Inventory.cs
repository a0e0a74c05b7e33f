/*
 * Vendor inventory endpoints: a paged product listing enriched with vehicle fitment and meta rows,
 * bulk posting and soft-deletion of products, a reCAPTCHA check, and an Excel export of order
 * items. The listing, status, delete and export actions find the vendor row whose linked user name
 * matches the signed-in identity, either inline or through GetVendorId. They then touch only
 * products whose idVendor equals that id. Every helper opens its own TapsEntities context. So
 * building one listing page runs the vehicle, meta, engine and transmission lookups again for
 * every product row.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq; using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using Taps5.Models; using Taps5.Areas.TapsAdmin.Models;
using Taps5.Areas.TapsAdmin.Models.Classes;
using TapsDataAccess.Model;
using System.Security.Claims;
using OfficeOpenXml;
using Taps5.Models.Lookup;
using Newtonsoft.Json;
using System.Configuration;
using System.Dynamic;
using System.Web.Script.Serialization;
using System.Net;
using System.Data;
#endregion

namespace Taps5.Areas.TapsAdmin.Controllers
{
    [Authorize(Roles = "Vendor")]
    public partial class VendorController : Controller
    {
        /// <summary>
        /// Returns JSON with the pager, the page of products and the total count, or plain false
        /// when the current user has no vendor row. page defaults to 1 when null.
        /// </summary>
        public JsonResult FetchInventoryProducts(int? page)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            List<VendorProductList> items = new List<VendorProductList>();

            using (TapsEntities db = new TapsEntities())
            {
                // The vendor is matched through the linked aspnet_Users name, so the caller never
                // supplies a vendor id.
                var objVendor = db.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
                if (objVendor != null)
                {
                    int VendorId = objVendor.id;
                    //get total count of products
                    LookUpController lookUp = new LookUpController();
                    // The total used by the pager comes from LookUpController rather than from the
                    // query below, so both must count the same set of products for paging to line
                    // up.
                    var total = lookUp.GetTotalInventory(VendorId);
                    int pageSize = 10;
                    //get pager object    
                    var pager = new Pager(total, page ?? 1, pageSize);

                    //getting the vendor's products from DB
                    items = db.tblProductMgmts.AsEnumerable().Where(x => x.idVendor == VendorId && x.IsDeleted == false).Skip(pager.LowerBound).Take(pageSize).Select((x, index) => new VendorProductList()
                    {
                        RowNo = index + 1,
                        idProduct = x.id,
                        ProductName= x.Name,
                        Condition = x.Condition,
                        Warranty = x.Warranty,
                        Quantity = x.StockQty,
                        ItemPrice = x.SalePrice,
                        ImageUrl = x.ImageUrl,
                        SKU = x.SKU,
                        no = 5,
                        ComponentName = x.tblComponentCategoryMgmt.Name,
                        idComponent = x.idComponent,
                        ProductVehicle = GetProductVehicleList(x.id),
                        ProductMetaMgmt=GetProductMetaMgmt(x.id),
                        DeliveryPrice=x.DeliveryPrice,
                        Status = x.IsPosted == true ? "Posted" : "On-hold",
                        CreatedBy = x.CreatedBy,
                        CreatedDate = x.CreatedDate,
                        ModifiedBy = x.ModifiedBy,
                        ModifiedDate = x.ModifiedDate
                    }).ToList();
                    db.Database.CommandTimeout = 600;
                    result["pager"] = pager;//Page Data
                    result["list"] = items;//Data
                    result["total"] = total;//Total
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // A missing vendor yields a bare false instead of the dictionary, so callers
                    // must check the result type.
                    return Json(false, JsonRequestBehavior.AllowGet);
                }              
            }
        }

        /// <summary>
        /// Builds the make, model, trim, year, engine and transmission names for each vehicle
        /// linked to a product. A null or 0 idProduct returns null, not an empty list, and that
        /// null is stored in ProductVehicle by the listing.
        /// </summary>
        public List<ProductVehicleList>GetProductVehicleList(int? idProduct)
        {
            List<ProductVehicleList> objReturn = new List<ProductVehicleList>();
            using (TapsEntities db = new TapsEntities())
            {
                // Folding null into 0 lets one comparison reject both missing and zero ids.
                idProduct = idProduct ?? 0;
                if (idProduct != 0)
                {
                    // Each missing navigation falls back to an empty name, and a missing trim link
                    // to trim id 0. Engine and transmission each run a separate lookup per vehicle
                    // row, with that same trim fallback.
                    objReturn = db.tblProductVehicles.AsEnumerable().Where(x => x.idProduct == idProduct).Select(x => new ProductVehicleList()
                    {
                        idMake = x.idMake,
                        MakeName = x.tblMakeMgmt != null ? x.tblMakeMgmt.Make : string.Empty,
                        idMakeModel = x.idMakeModel,
                        ModelName = x.tblModelMgmt != null ? x.tblModelMgmt.Name : string.Empty ,
                        idModelTrim = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.idTrim : 0,
                        TrimName = x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.tblTrimMgmt != null ? x.tblModelTrimEngineTransmission.tblTrimMgmt.Trim : string.Empty : string.Empty,
                        idModelYear = x.idModelYear,
                        Year = x.tblYearMgmt != null ?  x.tblYearMgmt.Year : string.Empty,
                        EngineName = GetEngineName(x.idMakeModel, x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.idTrim : 0, x.idModelYear),
                        TransmissionName = GetTransmissionName(x.idMakeModel, x.tblModelTrimEngineTransmission != null ? x.tblModelTrimEngineTransmission.idTrim : 0, x.idModelYear)

                    }).ToList();

                    return objReturn;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up the engine name for a model, trim and year combination. It returns an empty
        /// string when no row matches. If several rows match, it uses the first one the database
        /// returns.
        /// </summary>
        public string GetEngineName(int? idModel,int? idTrim,int? idYear)
        {
            using (TapsEntities db = new TapsEntities())
            {
                var objEng = db.tblModelTrimEngineTransmissionYears.Where(x => x.idModel == idModel && x.idTrim == idTrim && x.idYear == idYear).FirstOrDefault();
                if(objEng!=null)
                {
                    // Assumes a matched row always has its tblEngine navigation loaded. A null
                    // link would throw here.
                    return objEng.tblEngine.Name;
                }
                return string.Empty;
               
            }
        }
        /// <summary>
        /// Same lookup as GetEngineName on the same table and keys, but it returns the transmission
        /// name. The listing therefore queries this table twice per vehicle.
        /// </summary>
        public string GetTransmissionName(int? idModel, int? idTrim, int? idYear)
        {
            using (TapsEntities db = new TapsEntities())
            {
                var objTransmission = db.tblModelTrimEngineTransmissionYears.Where(x => x.idModel == idModel && x.idTrim == idTrim && x.idYear == idYear).FirstOrDefault();
                if (objTransmission != null)
                {
                    return objTransmission.tblTransmission.Name;
                }
                return string.Empty;

            }
        }

        //get tblProductMeta 
        public List<ProductMetaMgmtList> GetProductMetaMgmt(int? idProduct)
        {
            List<ProductMetaMgmtList> objReturn = new List<ProductMetaMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                idProduct = idProduct ?? 0;
                if (idProduct != 0)
                {
                    return objReturn = db.tblProductMetaMgmts.Where(x=>x.idProduct==idProduct).Select(x=>new ProductMetaMgmtList()
                    {
                        id=x.id,
                        idProduct=x.idProduct,
                        MetaKey=x.MetaKey,
                        MetaValue=x.MetaValue,
                })
                    .ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Gives 0 when the signed-in user has no vendor row. Callers then filter products on
        /// idVendor 0 rather than stopping.
        /// </summary>
        private int GetVendorId(TapsEntities db)
        {
            var objVendor = db.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
            return objVendor != null ? objVendor.id : 0;
        }

        /// <summary>
        /// Sets IsPosted to Status on each listed product that belongs to the current vendor. It
        /// returns true, or the exception text, as JSON.
        /// </summary>
        [HttpPost]
        public ActionResult ProductStatusChange(int[] updateIds, bool Status)
        {
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    int VendorId = GetVendorId(db);
                    // A null updateIds throws here, and the catch below returns that message.
                    foreach (int item in updateIds)
                    {
                        var vendorUpdate = db.tblProductMgmts.Where(x => x.id == item && x.idVendor == VendorId).FirstOrDefault();
                        // Ids that do not exist or belong to another vendor are skipped silently,
                        // so true comes back even when nothing changed.
                        if (vendorUpdate == null)
                        {
                            continue;
                        }
                        vendorUpdate.IsPosted = Status;
                        vendorUpdate.ModifiedBy = this.User.Identity.Name;
                        vendorUpdate.ModifiedDate = DateTime.Now;
                        db.Entry(vendorUpdate).State = System.Data.Entity.EntityState.Modified;
                        // Saving inside the loop commits each product on its own. If a later id
                        // fails, the earlier ones stay updated even though the caller gets an
                        // error message.
                        db.SaveChanges();
                    }
                }

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Failures come back as a JSON string with a normal response, so the client must
                // tell true apart from a message.
                return Json(ex.Message, JsonRequestBehavior.AllowGet);

            }
        }
        /// <summary>
        /// Soft-deletes the current vendor's products: it marks them deleted and unposted, and
        /// removes their shopping cart and wish list offer rows. Product rows stay in
        /// tblProductMgmts.
        /// </summary>
        [HttpPost]
        public JsonResult DeleteInventoryProduct(int[] idProducts)
        {
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    int VendorId = GetVendorId(db);
                    foreach (var idProduct in idProducts)
                    {
                        var objDel = db.tblProductMgmts.Where(x => x.id == idProduct && x.idVendor == VendorId).FirstOrDefault();
                        if (objDel == null)
                        {
                            // As in ProductStatusChange, other vendors' or unknown ids are skipped
                            // without error.
                            continue;
                        }
                        // Cart and wish list rows are removed for every customer holding this
                        // product, so the deleted product drops out of those lists.
                        db.tblShoppingCarts.RemoveRange(db.tblShoppingCarts.Where(c => c.idProduct == idProduct));
                        db.tblWishListOffers.RemoveRange(db.tblWishListOffers.Where(c => c.idProduct == idProduct));
                        objDel.ModifiedBy = this.User.Identity.Name;
                        objDel.ModifiedDate = DateTime.Now;
                        objDel.IsDeleted = true;
                        // Clearing IsPosted along with IsDeleted leaves the row unposted as well
                        // as hidden by the IsDeleted filter of the listing.
                        objDel.IsPosted = false;
                        db.Entry(objDel).State = System.Data.Entity.EntityState.Modified;
                        // Per-item save, so a failure partway leaves earlier products deleted.
                        db.SaveChanges();
                    }
                }
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(ex.Message, JsonRequestBehavior.AllowGet);

            }
        }

        /// <summary>
        /// Sends the client's reCAPTCHA token to the siteverify endpoint and reports the outcome as
        /// data 1 for success and 2 for failure, plus a Message.
        /// </summary>
        public JsonResult ValidateCaptcha(string str)
        {
            Dictionary<string, object> response = new Dictionary<string, object>();
            string EncodedResponse = str;
            string Secret = "YOUR_RECAPTCHA_SECRET_KEY";
            var client = new System.Net.WebClient();
            // The base address comes from the RecaptchaBaseUrl app setting, with the API path
            // appended, so the setting must end with a slash.
            var GoogleReply = client.DownloadString(string.Format(ConfigurationManager.AppSettings["RecaptchaBaseUrl"] + "recaptcha/api/siteverify?secret={0}&response={1}", Secret, EncodedResponse));
            var captchaResponse = JsonConvert.DeserializeObject<CaptchaResponse>(GoogleReply);
            // An empty Success string skips validation and returns only Message "Valid" with no
            // data key. A null Success passes this test, and Convert.ToBoolean turns null into
            // false, so it takes the failure branch.
            if (captchaResponse.Success != string.Empty)
                if (captchaResponse.ErrorCodes != null || !Convert.ToBoolean(captchaResponse.Success))
                {
                    // Only the first error code decides the message, and a failure without codes
                    // gets the default one; an empty ErrorCodes array throws here.
                    switch (captchaResponse.ErrorCodes == null ? string.Empty : captchaResponse.ErrorCodes[0].ToLower())
                    {
                        // Each known error code maps to its own message. The comparison uses the
                        // lower-cased first code.
                        case ("missing-input-secret"):
                            response["Message"] = "The secret parameter is missing.";
                            break;
                        case ("invalid-input-secret"):
                            response["Message"] = "The secret parameter is invalid or malformed.";
                            break;

                        case ("missing-input-response"):
                            response["Message"] = "Please Enter Captcha.";
                            break;
                        case ("invalid-input-response"):
                            response["Message"] = "The response parameter is invalid or malformed.";
                            break;

                        default:
                            response["Message"] = "Error occured. Please try again";
                            break;
                    }

                    // Set for every failure, including the default message, after the switch has
                    // chosen the text.
                    response["data"] = 2;//Captcha not validated 
                }
                else
                {
                    // Reached only when ErrorCodes is null and Success parses as true.
                    response["data"] = 1;
                    response["Message"] = "Success";
                }

            else
                response["Message"] = "Valid";

            return Json(response, JsonRequestBehavior.AllowGet);

        }



        /// <summary>
        /// Writes the current vendor's selected order items to an Excel file and streams it as
        /// Order.xlsx. updateIds is a comma-separated list of order item ids, such as "12,15".
        /// </summary>
        public void GetOrderExcel(string updateIds)
        {
            using (TapsEntities db = new TapsEntities())
            {
                ExcelPackage Ep = new ExcelPackage();
                Ep.Workbook.Worksheets.Add("sheet1");
                ExcelWorksheet Sheet = Ep.Workbook.Worksheets[1];
                int[] orderItemIds = new int[0];
                if (updateIds != null)
                {
                    string[] idTexts = updateIds.Split(',');

                     // int.Parse throws on any empty or non-numeric piece. Inputs like "12,,15" or
                     // a trailing comma stop the export before anything is written.
                     orderItemIds = idTexts.Select(int.Parse).ToArray();
                }
                
                int VendorId = GetVendorId(db);
                var items = new List<OrderList>();
                // orderItemIds stays empty when updateIds is null, so no order item matches. The
                // vendor filter limits the export to order items of this vendor's own products.
                items = db.tblOrderItems.Where(x=>orderItemIds.Contains(x.id) && x.tblProductMgmt.idVendor == VendorId).Select(x => new OrderList()
                {
                    id=x.id,
                    idProduct=x.ProductId,
                    OrderId = x.tblOrder.id ,
                    Status=x.tblOrderStatu.OrderStatus,
                    ProductName = x.tblProductMgmt.Name,
                    Condition=x.tblProductMgmt.Condition,
                    CustomerName = x.tblOrder.BillingCustomerName,
                    Quantity = x.Quantity,
                    Warranty = x.tblProductMgmt.Warranty,
                    PriceInclTax = x.PriceInclTax,
                    CreatedOnUtc = x.tblOrder.CreatedOnUtc,
                    BillingAddress = x.tblOrder.BillingAddress,
                    ShippingAddress = x.tblOrder.ShippingAddress,
                    PickupAddress = x.tblProductMgmt.tblVendor.BillingAddress1,
                    SerialNumber=x.SerialNumber
                    
                }).ToList();

                // With no matching items, no workbook is sent, and only the flush below runs,
                // giving an empty response.
                if (items.Count > 0)
                {
                    // Row 1 holds the bold 14-point headers, so data starts on row 2.
                    int rowIndex = 2;
                    Sheet.Cells[1, 1].Value = "Status";
                    Sheet.Cells[1, 1].Style.Font.Bold = true;
                    Sheet.Cells[1, 1].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 1].Style.Font.Size = 14;
                    Sheet.Column(1).AutoFit(30, 1);

                    Sheet.Cells[1, 2].Value = "Date and Time";
                    Sheet.Cells[1, 2].Style.Font.Bold = true;
                    Sheet.Cells[1, 2].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 2].Style.Font.Size = 14;
                    Sheet.Column(2).AutoFit(30, 1);


                    Sheet.Cells[1, 3].Value = "Quantity";
                    Sheet.Cells[1, 3].Style.Font.Bold = true;
                    Sheet.Cells[1, 3].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 3].Style.Font.Size = 14;
                    Sheet.Column(3).AutoFit();


                    Sheet.Cells[1, 4].Value = "Product Name";
                    Sheet.Cells[1, 4].Style.Font.Bold = true;
                    Sheet.Cells[1, 4].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 4].Style.Font.Size = 14;
                    Sheet.Column(4).AutoFit(30, 1);

                    Sheet.Cells[1, 5].Value = "Condition";
                    Sheet.Cells[1, 5].Style.Font.Bold = true;
                    Sheet.Cells[1, 5].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 5].Style.Font.Size = 14;
                    Sheet.Column(5).AutoFit();

                    Sheet.Cells[1, 6].Value = "Customer Name and Address";
                    Sheet.Cells[1, 6].Style.Font.Bold = true;
                    Sheet.Cells[1, 6].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 6].Style.Font.Size = 14;
                    Sheet.Column(6).AutoFit();

                    // This column is filled from the order item's SerialNumber.
                    Sheet.Cells[1, 7].Value = "Product Number";
                    Sheet.Cells[1, 7].Style.Font.Bold = true;
                    Sheet.Cells[1, 7].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 7].Style.Font.Size = 14;
                    Sheet.Column(7).AutoFit();

                    Sheet.Cells[1, 8].Value = "Price";
                    Sheet.Cells[1, 8].Style.Font.Bold = true;
                    Sheet.Cells[1, 8].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 8].Style.Font.Size = 14;
                    Sheet.Column(8).AutoFit();

                    Sheet.Cells[1, 9].Value = "Order Id";
                    Sheet.Cells[1, 9].Style.Font.Bold = true;
                    Sheet.Cells[1, 9].Style.Font.Name = "Times New Roman";
                    Sheet.Cells[1, 9].Style.Font.Size = 14;
                    Sheet.Column(9).AutoFit();

                    foreach (var item in items)
                    {

                        // The cells of each row are written left to right with columnIndex++, so
                        // their order must match the nine headers above.
                        int columnIndex = 1;
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.Status;
                        // columnIndex is not advanced here, so the date format is set on column 2
                        // just before the order creation time is stored there.
                        Sheet.Cells[rowIndex, columnIndex].Style.Numberformat.Format = "dd/mm/yyyy hh:mm AM/PM";
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.CreatedOnUtc;
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.Quantity;
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.ProductName;
                        // Example: condition "Used" with warranty 3 gives "Used - 3 month(s)".
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.Condition + " - " + item.Warranty + " month(s)";
                        // Uses the shipping address; the billing address is loaded but not
                        // written.
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.CustomerName + " - " + item.ShippingAddress;
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.SerialNumber;
                        // The price is written as text with a prefix, e.g. 150.00 becomes "RM
                        // 150.00", so Excel will not treat it as a number.
                        Sheet.Cells[rowIndex, columnIndex++].Value = "RM " + item.PriceInclTax;
                        Sheet.Cells[rowIndex, columnIndex++].Value = item.OrderId;
                        rowIndex++;
                    }


                    Byte[] fileBytes = Ep.GetAsByteArray();

                    // A generic binary content type plus an attachment disposition makes the
                    // browser download the bytes as Order.xlsx. Content-Length is taken from the
                    // serialized workbook.
                    Response.ContentType = "application/octet-stream";
                    Response.AddHeader("Content-Length", fileBytes.Length.ToString());
                    Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0};", "Order.xlsx"));
                    Response.BinaryWrite(fileBytes);
                }
                // Runs whether or not a file was written, and sends whatever has been buffered.
                Response.Flush();
            }
        }


    }
}
