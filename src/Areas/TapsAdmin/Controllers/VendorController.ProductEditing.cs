/*
 * Lets the logged-in vendor add and update product listings tied to vehicle make, model, trim and
 * year rows, and clear those rows. AddVendorProduct and UpdateVendorProduct share one flow. They
 * resolve the vendor from User.Identity.Name and require existing non-deleted products for the
 * component. They reject a price above the MaxPrice of a matching existing listing, then derive
 * MovingAvgPrice, MaxPrice and SalePrice from the CostPrice app setting. Finally they write the
 * product, its meta rows and one vehicle row per year. UpdateVendorProduct first calls
 * DeleteVendorProduct to drop the old vehicle and meta rows, then re-adds them. SendMailToVendor
 * emails a vendor from file templates, and every action opens its own TapsEntities context.
 */
#region --Using--
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using TapsDataAccess.Model;
using Taps5.Models;
using System.Web.Mvc.Ajax;
using Taps5.Areas.TapsAdmin.Models;
using EasyEmailForMandrill;
using EasyEmailForMandrill.Constants;

#endregion
namespace Taps5.Areas.TapsAdmin.Controllers
{
    public partial class VendorController : Controller
    {
        /// <summary>
        /// Creates a new listing for the logged-in vendor and answers with JSON. The reply is true
        /// on success, false when the user has no vendor record, "No Product Found" when the
        /// component has no non-deleted products, or a message string on a price rejection or any
        /// exception.
        /// </summary>
        [HttpPost]
        public ActionResult AddVendorProduct(VendorProductList objVendorProduct)
        {
            using (TapsEntities dbcontext = new TapsEntities())
            {
                try
                {
                    // Vendor is matched by the membership user name of the current request, so an
                    // unauthenticated or non-vendor user gets false.
                    var vendor = dbcontext.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
                    if (vendor != null)
                    {
                        // At least one live product for the component is required, and the first
                        // one supplies the Description copied to the new product.
                        var componentProducts = dbcontext.tblProductMgmts.Where(x => x.idComponent == objVendorProduct.idComponent && x.IsDeleted == false).ToList();
                        if (componentProducts.Count > 0)
                        {
                            int IdProductTransmissionTrim;
                            tblProductMgmt objProductMgmt = new tblProductMgmt();

                            // The request's idModelTrimTransmission is used here as the id of a
                            // tblModelTrimEngineTransmissionYears row, not of a
                            // tblModelTrimEngineTransmission row.
                            var CheckTransmissiontrim = dbcontext.tblModelTrimEngineTransmissionYears.Where(x => x.id == objVendorProduct.idModelTrimTransmission).FirstOrDefault();
                            // Starts as a fresh entity, so if no year row is found it stays
                            // non-null and IdProductTransmissionTrim takes its unset id.
                            tblModelTrimEngineTransmission objModelTrimEngineTransmission = new tblModelTrimEngineTransmission();

                            if (CheckTransmissiontrim != null)
                            {
                                objModelTrimEngineTransmission = dbcontext.tblModelTrimEngineTransmissions.Where(x => x.idModel == CheckTransmissiontrim.idModel && x.idTrim == CheckTransmissiontrim.idTrim && x.idEngine == CheckTransmissiontrim.idEngine && x.idTransmission == CheckTransmissiontrim.idTransmission).FirstOrDefault();
                            }

                            // Null only when the year row exists but no combination row matches
                            // its model, trim, engine and transmission. A new one is inserted and
                            // saved at once so its generated id can be used.
                            if (objModelTrimEngineTransmission == null)
                            {
                                tblModelTrimEngineTransmission objModelTrimEngineTransmissionNew = new tblModelTrimEngineTransmission();
                                objModelTrimEngineTransmissionNew.idEngine = CheckTransmissiontrim.idEngine;
                                objModelTrimEngineTransmissionNew.idModel = CheckTransmissiontrim.idModel;
                                objModelTrimEngineTransmissionNew.idTransmission = CheckTransmissiontrim.idTransmission;
                                objModelTrimEngineTransmissionNew.idTrim = CheckTransmissiontrim.idTrim;
                                dbcontext.tblModelTrimEngineTransmissions.Add(objModelTrimEngineTransmissionNew);
                                dbcontext.SaveChanges();
                                IdProductTransmissionTrim = objModelTrimEngineTransmissionNew.id;
                            }
                            else
                            {
                                IdProductTransmissionTrim = objModelTrimEngineTransmission.id;
                            }

                            // Collects every year attached to the same four-part combination, not
                            // just the requested row. For example, rows for 2012, 2013 and 2014
                            // give three year entities.
                            var years = (from y in dbcontext.tblModelTrimEngineTransmissionYears where y.idModel == CheckTransmissiontrim.idModel && y.idTrim == CheckTransmissiontrim.idTrim && y.idEngine == CheckTransmissiontrim.idEngine && y.idTransmission == CheckTransmissiontrim.idTransmission select y.tblYearMgmt).ToList();
                            List<int?> myyears = new List<int?>();
                            foreach (tblYearMgmt item in years)
                            {
                                myyears.Add(item.id);
                            }
                            List<decimal> myMaxPrice = new List<decimal>();
                            List<int> myProductVehicleId = new List<int>();
                            // AsEnumerable pulls the whole tblProductVehicles table and filters in
                            // memory. A Make, Model or trim id of 0 acts as a wildcard, and
                            // Convert.ToInt32 turns a null idModelYear into 0 before the year
                            // check.
                            var matchingVehicles = (dbcontext.tblProductVehicles.AsEnumerable().Where(x =>(x.idMake == objVendorProduct.Make || objVendorProduct.Make == 0) && (x.idMakeModel == objVendorProduct.Model || objVendorProduct.Model == 0) && (x.idModelTrimTransmission == IdProductTransmissionTrim || IdProductTransmissionTrim == 0) && myyears.Contains(Convert.ToInt32(x.idModelYear))).OrderBy(x => x.tblProductMgmt.idVendor).Distinct()).ToList();
                            
                            if (matchingVehicles.Count() > 0)
                            {
                                for (int i = 0; i < matchingVehicles.Count(); i++)
                                {
                                    int? tempmodelForId = 0;
                                    
                                    // Only rows whose idVendor equals the vendor id sent in the
                                    // request are checked, not the logged-in vendor's id.
                                    if ((matchingVehicles[i].idVendor) == objVendorProduct.idVendor)
                                    {
                               
                                        if (myyears.Contains(Convert.ToInt32(matchingVehicles[i].idModelYear)))
                                        {
                                            // A Model of -1 compares against the model of the
                                            // existing product's component, and any other value is
                                            // compared directly.
                                            if (objVendorProduct.Model == -1)
                                            {
                                                tempmodelForId = matchingVehicles[i].tblProductMgmt.tblComponentModel.idMakeModel;
                                            }
                                            else
                                            {
                                                tempmodelForId = objVendorProduct.Model;
                                            }
                                            // Rejects when an existing listing with the same make,
                                            // model, trim and component has a MaxPrice below the
                                            // new price. For example, MaxPrice 144 with ItemPrice
                                            // 150 is rejected, while ItemPrice 140 passes.
                                            if (matchingVehicles[i].idMake == objVendorProduct.Make && matchingVehicles[i].idMakeModel == tempmodelForId && matchingVehicles[i].idModelTrimTransmission == IdProductTransmissionTrim && matchingVehicles[i].tblProductMgmt.MaxPrice < objVendorProduct.ItemPrice && objVendorProduct.idComponent == matchingVehicles[i].tblProductMgmt.idComponent)
                                            {
                                                return Json("Your Regular Price is Higher then Maximum Price. Please Re-Insert Regular Price Which is Less then Maximum Price.", JsonRequestBehavior.AllowGet);
                                            }
                                        }
                                    }
                                }

                                // MaxPrice is ItemPrice times CostPrice squared. With ItemPrice
                                // 100 and a CostPrice of 1.2, MovingAvgPrice is 120 and MaxPrice
                                // is 144. A missing setting converts from null to 0.
                                decimal CostPrice = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                objProductMgmt.MovingAvgPrice = objVendorProduct.ItemPrice * CostPrice;
                                objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * CostPrice;
                            }
                            else
                            {
                                decimal CostPrice = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                                objProductMgmt.MovingAvgPrice = objVendorProduct.ItemPrice * CostPrice;
                                objProductMgmt.MaxPrice = objProductMgmt.MovingAvgPrice * CostPrice;
                            }

                            objProductMgmt.idComponent = objVendorProduct.idComponent;
                            objProductMgmt.idVendor = vendor.id;
                            objProductMgmt.ManageStock = true;
                            objProductMgmt.Name = objVendorProduct.ProductName;
                            objProductMgmt.ImageUrl = objVendorProduct.ImageUrl;
                            // Name comes from the request, but Description is copied from the
                            // first existing component product.
                            objProductMgmt.Description = componentProducts[0].Description;
                            objProductMgmt.Condition = objVendorProduct.Condition;
                            objProductMgmt.StockQty = objVendorProduct.Quantity;
                            objProductMgmt.RegularPrice = objVendorProduct.ItemPrice;

                            // Adds a 30 percent markup to the vendor's price, so 100 becomes 130;
                            // this does not use MovingAvgPrice.
                            decimal MyPrice = objVendorProduct.ItemPrice + ((objVendorProduct.ItemPrice * 30) / 100);

                            objProductMgmt.SalePrice = MyPrice;
                            objProductMgmt.DeliveryPrice = objVendorProduct.DeliveryPrice;
                            objProductMgmt.Warranty = objVendorProduct.Warranty;
                            objProductMgmt.IsPosted = objVendorProduct.IsPosted;
                            objProductMgmt.IsDeleted = false;
                            objProductMgmt.CreatedBy = User.Identity.Name;
                            objProductMgmt.CreatedDate = DateTime.Now;

                            dbcontext.tblProductMgmts.Add(objProductMgmt);
                            // Saving here fills objProductMgmt.id with the generated key that the
                            // meta and vehicle rows below need.
                            dbcontext.SaveChanges();

                            int idProduct = objProductMgmt.id;

                            // ItemAge is expected as "key:value", so "Age:5" stores key "Age" and
                            // value "5". With "a:b:c" the value is "b", and a string with no colon
                            // throws, which the catch returns as its message.
                            if (objVendorProduct.ItemAge != null)
                            {
                                tblProductMetaMgmt objMetaMgmt = new tblProductMetaMgmt();
                                objMetaMgmt.idProduct = idProduct;
                                string[] myStr = objVendorProduct.ItemAge.Split(':');
                                objMetaMgmt.MetaKey = myStr[0];
                                objMetaMgmt.MetaValue = myStr[1];
                                dbcontext.tblProductMetaMgmts.Add(objMetaMgmt);
                                dbcontext.SaveChanges();
                            }
                            // ProductNo uses the same "key:value" format and split as ItemAge.
                            if (objVendorProduct.ProductNo != null)
                            {
                                tblProductMetaMgmt objMetaMgmt1 = new tblProductMetaMgmt();
                                objMetaMgmt1.idProduct = idProduct;
                                string[] myStr1 = objVendorProduct.ProductNo.Split(':');
                                objMetaMgmt1.MetaKey = myStr1[0];
                                objMetaMgmt1.MetaValue = myStr1[1];
                                dbcontext.tblProductMetaMgmts.Add(objMetaMgmt1);
                                dbcontext.SaveChanges();
                            }

                            // Adds one vehicle row per year found for the combination, and all of
                            // them are saved together after the loop.
                            foreach (var item in years)
                            {
                                tblProductVehicle objNewProductVehicle = new tblProductVehicle();
                                objNewProductVehicle.idProduct = idProduct;
                                objNewProductVehicle.idMake = objVendorProduct.Make;
                                objNewProductVehicle.idMakeModel = objVendorProduct.Model;
                                // A trim id of 0 or less is stored as null rather than as an id.
                                if (IdProductTransmissionTrim > 0)
                                {
                                    objNewProductVehicle.idModelTrimTransmission = IdProductTransmissionTrim;
                                }
                                else
                                {
                                    objNewProductVehicle.idModelTrimTransmission = null;
                                }

                                objNewProductVehicle.idModelYear = item.id;
                                dbcontext.tblProductVehicles.Add(objNewProductVehicle);
                            }

                            dbcontext.SaveChanges();
                            return Json(true, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            return Json("No Product Found", JsonRequestBehavior.AllowGet);
                        }
                    }
                    else
                    {
                        return Json(false, JsonRequestBehavior.AllowGet);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including from database calls, is sent back as its message
                    // string with the same JSON shape as other errors.
                    return Json(ex.Message, JsonRequestBehavior.AllowGet);
                }
            }
        }

        /// <summary>
        /// Rewrites an existing listing owned by the logged-in vendor, then replaces its vehicle
        /// and meta rows. It answers with JSON true, "No Product Found", a price-rejection message,
        /// or an exception message.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateVendorProduct(VendorProductList objVendorProduct)
        {
            // SalePrice is set to 135 percent of MovingAvgPrice, computed as salePricePercent /
            // percentage.
            int salePricePercent = 135;
            int percentage = 100; 
            using (TapsEntities dbcontext = new TapsEntities())
            {
                try
                {
                    var componentProducts = dbcontext.tblProductMgmts.Where(x => x.idComponent == objVendorProduct.idComponent && x.IsDeleted == false).ToList();
                    var product = dbcontext.tblProductMgmts.Where(x => x.id == objVendorProduct.idProduct).FirstOrDefault();
                    var objvendor = dbcontext.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
                    // The check only passes when the product belongs to the logged-in vendor and
                    // the component has live products; otherwise the reply is "No Product Found".
                    if (componentProducts.Count > 0 && product.idVendor == objvendor.id)
                    {
                        // Year must be "start-end"; for example, "2010-2015" selects the years
                        // whose YearName parses to 2010 through 2015 inclusive. All years are
                        // loaded and filtered in memory.
                        var years = (from y in dbcontext.tblYearMgmts.AsEnumerable() where Convert.ToInt32(y.YearName) >= Convert.ToInt32(objVendorProduct.Year.Split('-')[0]) && Convert.ToInt32(y.YearName) <= Convert.ToInt32(objVendorProduct.Year.Split('-')[1]) select y).ToList();
                        List<int?> myyears = new List<int?>();
                        foreach (tblYearMgmt item in years)
                        {
                            myyears.Add(item.id);
                        }
                        List<decimal> myMaxPrice = new List<decimal>();
                        List<int> myProductVehicleId = new List<int>();
                        foreach (var item in componentProducts)
                        {
                            myProductVehicleId.Add(item.id);
                        }
                        // Unlike adding, the request's idModelTrimTransmission is used directly as
                        // the trim id here, and 0 matches any trim.
                        var matchingVehicles = (dbcontext.tblProductVehicles.AsEnumerable().Where(x => (x.idMake == objVendorProduct.Make || objVendorProduct.Make == 0) && (x.idMakeModel == objVendorProduct.Model || objVendorProduct.Model == 0) && (x.idModelTrimTransmission == objVendorProduct.idModelTrimTransmission || objVendorProduct.idModelTrimTransmission == 0) && myyears.Contains(Convert.ToInt32(x.idModelYear))).OrderBy(x => x.tblProductMgmt.idVendor).Distinct()).ToList();

                        if (matchingVehicles.Count() > 0)
                        {
                            for (int i = 0; i < matchingVehicles.Count(); i++)
                            {
                                int? tempmodelForId = 0;

                                if ((matchingVehicles[i].idVendor) == objVendorProduct.idVendor)
                                {

                                    if (myyears.Contains(Convert.ToInt32(matchingVehicles[i].idModelYear)))
                                    {
                                        // Here a Model of 0, rather than -1, switches the
                                        // comparison to the existing product's component model.
                                        if (objVendorProduct.Model == 0)
                                        {
                                            tempmodelForId = matchingVehicles[i].tblProductMgmt.tblComponentModel.idMakeModel;
                                        }
                                        else
                                        {
                                            tempmodelForId = objVendorProduct.Model;
                                        }
                                        // This rejection does not compare component ids, so a
                                        // matching listing for any component can block the new
                                        // price.
                                        if (matchingVehicles[i].idMake == objVendorProduct.Make && matchingVehicles[i].idMakeModel == tempmodelForId && matchingVehicles[i].idModelTrimTransmission == objVendorProduct.idModelTrimTransmission && matchingVehicles[i].tblProductMgmt.MaxPrice < objVendorProduct.ItemPrice)
                                        {
                                            return Json("Your Regular Price is Higher then Maximum Price. Please Re-Insert Regular Price Which is Less then Maximum Price.", JsonRequestBehavior.AllowGet);
                                        }
                                    }
                                }
                            }

                            // With ItemPrice 100 and a CostPrice of 1.2, MovingAvgPrice is 120,
                            // MaxPrice is 144 and SalePrice is 120 × 135 / 100 = 162.
                            decimal CostPrice = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                            product.MovingAvgPrice = objVendorProduct.ItemPrice * CostPrice;
                            product.MaxPrice = product.MovingAvgPrice  * CostPrice;
                            product.SalePrice = Convert.ToDecimal(product.MovingAvgPrice * salePricePercent / percentage);
                        }
                        else
                        {
                            decimal CostPrice = Convert.ToDecimal(ConfigurationManager.AppSettings["CostPrice"]);
                            product.MovingAvgPrice = objVendorProduct.ItemPrice * CostPrice;
                            product.MaxPrice = product.MovingAvgPrice  * CostPrice;
                            product.SalePrice = Convert.ToDecimal(product.MovingAvgPrice * salePricePercent / percentage);
                        }

                        // DeleteVendorProduct uses its own context and commits at once, removing
                        // this product's vehicle and meta rows for the vendor. It must run before
                        // the new rows are added, or it would remove them too.
                        DeleteVendorProduct(objVendorProduct.idProduct);
                        product.idComponent = objVendorProduct.idComponent;
                        product.idVendor = objvendor.id;
                        product.ManageStock = true;
                        // Name is reset from the first component product instead of the request.
                        product.Name = componentProducts[0].Name;
                        product.ImageUrl = objVendorProduct.ImageUrl;
                        product.Description = componentProducts[0].Description;
                        product.Condition = objVendorProduct.Condition;
                        product.StockQty = objVendorProduct.Quantity;
                        product.RegularPrice = objVendorProduct.ItemPrice;
                        product.DeliveryPrice = objVendorProduct.DeliveryPrice;
                        product.Warranty = objVendorProduct.Warranty;
                        product.IsPosted = objVendorProduct.IsPosted;
                        product.IsDeleted = false;
                        product.CreatedBy = User.Identity.Name;
                        // CreatedBy and CreatedDate are overwritten with the current user and
                        // local server time on each update.
                        product.CreatedDate = DateTime.Now;

                        // Marking the entity Modified makes EF write every column, not only the
                        // changed ones.
                        dbcontext.Entry(product).State = EntityState.Modified;
                        dbcontext.SaveChanges();

                        // Meta rows are rebuilt from the submitted list, so a null list leaves the
                        // product with no meta rows after the delete above.
                        if (objVendorProduct.ProductMetaMgmt != null)
                        {
                            foreach (var mymetamgmt in objVendorProduct.ProductMetaMgmt)
                            {
                                tblProductMetaMgmt objMetaMgmt = new tblProductMetaMgmt();
                                objMetaMgmt.idProduct = objVendorProduct.idProduct;
                                objMetaMgmt.MetaKey = mymetamgmt.MetaKey;
                                objMetaMgmt.MetaValue = mymetamgmt.MetaValue;
                                dbcontext.tblProductMetaMgmts.Add(objMetaMgmt);
                            }
                            dbcontext.SaveChanges();
                        }

                        // Re-runs the same year-range query as above and adds one vehicle row per
                        // year. The trim id is stored as sent, including 0.
                        foreach (var item in (from y in dbcontext.tblYearMgmts.AsEnumerable() where Convert.ToInt32(y.YearName) >= Convert.ToInt32(objVendorProduct.Year.Split('-')[0]) && Convert.ToInt32(y.YearName) <= Convert.ToInt32(objVendorProduct.Year.Split('-')[1]) select y).ToList())
                        {
                            tblProductVehicle objProductVehicle = new tblProductVehicle();
                            objProductVehicle.idProduct = objVendorProduct.idProduct;
                            objProductVehicle.idMake = objVendorProduct.Make;
                            objProductVehicle.idMakeModel = objVendorProduct.Model;
                            objProductVehicle.idModelYear = item.id;
                            objProductVehicle.idModelTrimTransmission = objVendorProduct.idModelTrimTransmission;

                            dbcontext.tblProductVehicles.Add(objProductVehicle);
                        }

                        dbcontext.SaveChanges();
                        return Json(true, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json("No Product Found", JsonRequestBehavior.AllowGet);
                    }
                }
                catch (Exception ex)
                {
                    return Json(ex.Message, JsonRequestBehavior.AllowGet);
                }
            }
        }

        /// <summary>
        /// Emails a vendor that a product's moving price changed, using HTML and plain-text
        /// templates.
        /// </summary>
        [HttpPost]
        public void SendMailToVendor(int? vendorId, string ProductName)
        {
            using (TapsEntities dbcontext = new TapsEntities())
            {
                // The vendor's membership record is found through the vendor's idUser, and it
                // supplies the address and user name.
                var objVendor = dbcontext.tblVendors.Where(x => x.id == vendorId).FirstOrDefault();
                var objVendorMembership = dbcontext.aspnet_Membership.Where(x => x.UserId == objVendor.idUser).FirstOrDefault();

                // Each EmailContent pairs a brace token with the value for the templates.
                List<EmailContent> emailbody = new List<EmailContent>();
                emailbody.Add(new EmailContent("{UserName}", objVendorMembership.aspnet_Users.UserName));
                emailbody.Add(new EmailContent("{Subject}", "Moving Price Has Change"));
                emailbody.Add(new EmailContent("{Product}", ProductName));

                // Template paths are resolved under the application root with Server.MapPath.
                string templatePath = Server.MapPath("~/EmailTeamplate/MovingPrice.html");
                string plainTemplatePath = Server.MapPath("~/EmailTeamplate/MovingPrice.txt");

                // Passes the vendor's membership email, the DefaultEmailFrom app setting, the
                // subject and both template files.
                SMTPEmail email = new SMTPEmail(objVendorMembership.Email, ConfigurationManager.AppSettings["DefaultEmailFrom"].ToString(), "Moving Price Has Change", plainTemplatePath, templatePath, TemplatePathType.FilePath);
                email.AddContent(emailbody);
                email.Send();
            }
        }

        /// <summary>
        /// Removes a product's vehicle and meta rows, but not the product row itself. It is limited
        /// to products whose idVendor equals the id from GetVendorId.
        /// </summary>
        [HttpPost]
        public void DeleteVendorProduct(int? idProduct)
        {
            using (TapsEntities dbcontext = new TapsEntities())
            {
                // Filtering both queries on this id confines the deletion to that vendor's
                // products; another vendor's product id removes nothing.
                int VendorId = GetVendorId(dbcontext);
                var result = dbcontext.tblProductVehicles.Where(x => x.idProduct == idProduct && x.tblProductMgmt.idVendor == VendorId).ToList();
                // Vehicle rows are deleted and saved first, then meta rows, and each save runs
                // only when rows were found.
                if (result.Count > 0)
                {
                    foreach (tblProductVehicle obj in result)
                    {
                        dbcontext.Entry(obj).State = EntityState.Deleted;
                    }
                    dbcontext.SaveChanges();
                }

                var objMeta = dbcontext.tblProductMetaMgmts.Where(x => x.idProduct == idProduct && x.tblProductMgmt.idVendor == VendorId).ToList();
                if (objMeta.Count > 0)
                {
                    foreach (tblProductMetaMgmt obj in objMeta)
                    {
                        dbcontext.Entry(obj).State = EntityState.Deleted;
                    }
                    dbcontext.SaveChanges();
                }
            }
        }         
    }
}
