/*
 * Lets the signed-in vendor submit component and vehicle recommendations and list their saved but
 * unposted products as JSON. Each action finds the vendor whose linked membership user name equals
 * the current identity name. If no vendor matches, the add actions answer false and the fetch
 * action answers an empty list. The two add actions store a new record with Flag set to false and
 * answer true or false, turning any exception into false. The fetch action builds the product list
 * from one query, then runs several more queries per product to fill in vehicle fitment, year
 * range, engine, meta entries and a year-level vehicle id.
 */
using Taps5.Areas.TapsAdmin.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using Taps5.Models;
using Taps5.Helpers;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    public partial class VendorController : Controller
    {
        /// <summary>
        /// Saves a component recommendation built from the posted name and remark, owned by the
        /// current vendor.
        /// </summary>
        [HttpPost]
        public ActionResult AddRecommandComponent(string RecommendComponent,string ComponentRemark)
        {
            try
            {
                using (TapsEntities _db = new TapsEntities())
                {
                    // FirstOrDefault yields null when no vendor row is linked to the current user
                    // name, which routes to the false branch below.
                    var objVendor = _db.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
                    if (objVendor != null)
                    {
                        tblRecommendedComponent objmodel = new tblRecommendedComponent();
                        objmodel.ComponentName = RecommendComponent;
                        objmodel.Remark = ComponentRemark;
                        objmodel.idVendor = objVendor.id;
                        // Every new recommendation is stored with Flag false; the vehicle action
                        // below does the same.
                        objmodel.Flag = false;
                        _db.tblRecommendedComponents.Add(objmodel);
                        _db.SaveChanges();
                        return Json(true, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json(false, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure during lookup or save is reported to the caller only as false, with
                // no detail.
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Binds the whole recommendation entity from the posted form, then overwrites idVendor and
        /// Flag, so values posted for those two fields are replaced.
        /// </summary>
        [HttpPost]
        public ActionResult AddRecommandVehicle(tblRecommendedVehicle objRecommandVehicle)
        {
            try
            {
                using (TapsEntities _db = new TapsEntities())
                {
                    var objVendor = _db.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
                    if (objVendor != null)
                    {
                        objRecommandVehicle.idVendor = objVendor.id;
                        objRecommandVehicle.Flag = false;
                        _db.tblRecommendedVehicles.Add(objRecommandVehicle);
                        _db.SaveChanges();
                        return Json(true, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json(false, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the vendor's products that are neither posted nor deleted, each enriched with
        /// fitment details and meta entries.
        /// </summary>
        [HttpGet]
        public ActionResult FetchSaveProcessByVendorId()
        {
            List<VendorProductList> lst = new List<VendorProductList>();
            using (TapsEntities _db = new TapsEntities())
            {
                var objVendor = _db.tblVendors.Where(x => x.aspnet_Users.UserName == User.Identity.Name).FirstOrDefault();
                if (objVendor != null)
                {
                    int VendorId = objVendor.id;
                    lst = (from x in _db.tblProductMgmts
                               where x.idVendor == VendorId && x.IsPosted == false && x.IsDeleted == false
                               select new VendorProductList
                               {

                                   idProduct = x.id,

                                   ProductName = x.Name,
                                   Condition = x.Condition,
                                   Warranty = x.Warranty,
                                   Quantity = x.StockQty,
                                   ImageUrl = x.ImageUrl,
                                   ItemPrice = x.RegularPrice,
                                   ComponentName = x.tblComponentCategoryMgmt.Name,
                                   idComponent = x.idComponent,
                                   DeliveryPrice = x.DeliveryPrice,
                                   IsPosted = x.IsPosted,

                               }).ToList();
                    // Entity Framework reads CommandTimeout in seconds, so each command that
                    // follows may run for up to ten minutes.
                    _db.Database.CommandTimeout = 600;
                    for (int i = 0; i < lst.Count; i++)
                    {
                        int? idProduct = lst[i].idProduct;
                        // All fitment rows for this product are read, but only the first supplies
                        // make, model, trim, trim-engine-transmission id and engine; all rows feed
                        // the year range.
                        List<tblProductVehicle> lstTblProductVehicle = _db.tblProductVehicles.Where(x => x.idProduct == idProduct).ToList();
                        if (lstTblProductVehicle.Count > 0)
                        {
                            lst[i].Make = lstTblProductVehicle[0].idMake; 
                            lst[i].Model = lstTblProductVehicle[0].idMakeModel;
                            // Trim falls back to 0 when the first fitment row has no linked
                            // trim-engine-transmission record.
                            lst[i].Trim = (lstTblProductVehicle[0].tblModelTrimEngineTransmission != null) ? lstTblProductVehicle[0].tblModelTrimEngineTransmission.idTrim : 0;
                            // The value is boxed before conversion, so a null id becomes 0 through
                            // Convert.ToInt32(object).
                            lst[i].idModelTrimTransmission  = Convert.ToInt32(lstTblProductVehicle[0].idModelTrimTransmission);
                         
                            // tblYear is not passed in tblProductVehicles so get the yearfrom & yearto from _db.tblYearMgmts
                            List<tblYearMgmt> fitmentYears = new List<tblYearMgmt>();
                            // AsEnumerable pulls the whole year table into memory and joins it
                            // with the fitment rows by YearId. For example, rows for 2012, 2014
                            // and 2013 give YearFrom 2012 and YearTo 2014.
                            fitmentYears = (from tblY in _db.tblYearMgmts.AsEnumerable()
                                          join veh in lstTblProductVehicle
                                              on tblY.YearId equals veh.YearId
                                          select tblY).ToList();

                            lst[i].YearFrom = Convert.ToInt32(fitmentYears.Min(x => x.Year));
                            lst[i].YearTo = Convert.ToInt32(fitmentYears.Max(x => x.Year));

                            // Looks up, in memory, the record matching the first row's
                            // trim-engine-transmission id and takes its engine name. The lookup
                            // runs twice, and the result is an empty string when no record
                            // matches.
                            lst[i].EngineName = (_db.tblModelTrimEngineTransmissions.AsEnumerable().Where(m => m.id == lstTblProductVehicle[0].idModelTrimTransmission).FirstOrDefault() != null) ?
                                                    _db.tblModelTrimEngineTransmissions.AsEnumerable().Where(x => x.id == lstTblProductVehicle[0].idModelTrimTransmission).FirstOrDefault().tblEngine.Name : string.Empty;

                            string Make = (lstTblProductVehicle[0].tblMakeMgmt != null) ? lstTblProductVehicle[0].tblMakeMgmt.Make : string.Empty;

                            string Model = (lstTblProductVehicle[0].tblModelMgmt != null) ? lstTblProductVehicle[0].tblModelMgmt.Name : string.Empty;

                            string Trim = (lstTblProductVehicle[0].tblModelTrimEngineTransmission != null) ? (lstTblProductVehicle[0].tblModelTrimEngineTransmission.tblTrimMgmt != null) ? lstTblProductVehicle[0].tblModelTrimEngineTransmission.tblTrimMgmt.Trim : string.Empty : string.Empty;

                            // Joins make, model, trim, engine, YearFrom and YearTo with single
                            // spaces. A missing part leaves two spaces side by side, for example
                            // "Make Model  Engine 2012 2014" when the trim is missing.
                            lst[i].VehicleName = Make + " " + Model + " " + Trim + " " + lst[i].EngineName + " " + lst[i].YearFrom + " " + lst[i].YearTo;

                        }


                        // Meta entries are loaded for every product, whether or not it has fitment
                        // rows.
                        List<ProductMetaMgmtList> lstProductMetaMgmtList = new List<ProductMetaMgmtList>();

                        lstProductMetaMgmtList = (from x in _db.tblProductMetaMgmts
                                                  where x.idProduct == idProduct
                                                  select new ProductMetaMgmtList
                                                  {
                                                      idProduct = x.idProduct,
                                                      MetaKey = x.MetaKey,
                                                      MetaValue = x.MetaValue,
                                                  }).ToList();

                        lst[i].ProductMetaMgmt = lstProductMetaMgmtList;
                        // Vehicle takes the id of the first year-level row for the product's
                        // trim-engine-transmission id, or 0 when none exists. The table is loaded
                        // into memory for the check and again for the value.
                        lst[i].Vehicle = (_db.tblModelTrimEngineTransmissionYears.AsEnumerable().Where(x=>x.idModelTrimTransmission==lst[i].idModelTrimTransmission).FirstOrDefault()!=null)?_db.tblModelTrimEngineTransmissionYears.AsEnumerable().Where(x => x.idModelTrimTransmission == lst[i].idModelTrimTransmission).FirstOrDefault().id:0;
                    }

                }
            }

            // The list goes out even when empty, and AllowGet permits returning JSON to this GET
            // request.
            return Json(lst, JsonRequestBehavior.AllowGet);
        }

       
    }
}
