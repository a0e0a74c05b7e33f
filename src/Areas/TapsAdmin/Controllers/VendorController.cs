/*
 * Serves the vendor pages of the admin area to users in the Vendor role. Page actions return the
 * order view and its partial pages, and four JSON actions return component categories only when
 * the client's copy is out of date. The remaining actions list the signed-in vendor's order items
 * and change their status or serial number. Each data action opens its own TapsEntities context,
 * which is disposed when its using block ends. The category actions compare a client-sent
 * timestamp with the tblUpdations row for tblComponentCategoryMgmt, while the order actions map
 * the user name to an aspnet_Users UserId and then to that vendor's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using System.Data;
using System.Data.Entity;
using Newtonsoft.Json;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using Taps5.Areas.TapsAdmin.Models;



namespace Taps5.Areas.TapsAdmin.Controllers
{
    [Authorize(Roles = "Vendor")]
    public partial class VendorController : Controller
    {

        /// <summary>
        /// Loading the Vendor Order Page Initially 
        /// </summary>
        /// <returns> Returns Order view</returns>
        public ActionResult Order()
        {
            // Returns a full view, so it renders with the layout, while the other page actions
            // return bare partial views.
            return View();
        }

        /// <summary>
        /// To display the Vendor Sales reports (partial page)
        /// </summary>
        /// <returns>Return the partial page _SalesReport</returns>
        public ActionResult SalesReport()
        {
            return PartialView("_SalesReport");
        }


        /// <summary>
        /// Loading the Vendor Inventory Page
        /// </summary>
        /// <returns> Returns Inventory partial page</returns>
        public ActionResult Inventory()
        {
            return PartialView("_Inventory");
        }

        /// <summary>
        /// Display the AddItem partial page
        /// </summary>
        public ActionResult AddItem()
        {
            return PartialView("_AddItem");
        }
        
        //To Get all Categories based on the LastUpdateTime
        // Input - Updated Date
        // OutPut - returns list or not(if no update) 
        public JsonResult FilterCategoryByBodyGroup(string UpdatedDate)
        {
            // An empty list is the reply for "no change", so the client can keep its cached
            // categories when it gets an empty array.
            List<ComponentCategoryMgmtList> Filterlist = new List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {
                // With no UpdatedDate the value stays DateTime.MinValue, which formats as 1/1/0001
                // 00:00:00, so it cannot match a real stored time and the full list is sent.
                DateTime dt = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    // The text must match the pattern exactly: two-digit month, day, four-digit
                    // year, then a 24-hour time, all separated by spaces. Any other shape makes
                    // ParseExact throw FormatException, and nothing here catches it.
                    dt = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }
                // Both timestamps go through the same format string, so they are compared as text
                // to the whole second. Fractional seconds in the stored value are dropped, and the
                // "/" separator comes from the current culture on both sides.
                var clientUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", dt);
                // The category timestamp is read from the single tblUpdations row keyed by the
                // table name, and FirstOrDefault takes the first match.
                var lastUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime);

                if (clientUpdate.Equals(lastUpdate))
                {
                    return Json(Filterlist, JsonRequestBehavior.AllowGet);
                }
                // There is no Where clause here, so every component category is returned whatever
                // its category name. AsEnumerable moves the projection into memory, so the
                // tblUpdations lookup inside runs once per row. Each row carries the current table
                // timestamp, the same value the comparison above checks.
                Filterlist = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").AsEnumerable().Select(x =>
                  new ComponentCategoryMgmtList
                  {
                      id = x.id,
                      idParent = x.idParent,
                      idCategory = x.idCategory,
                      Name = x.Name,
                      Seq = x.Seq,
                      CategoryName = x.tblCategoryMgmt.Name,
                      UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                  }).ToList();
            }

            return Json(Filterlist, JsonRequestBehavior.AllowGet);
        }

        //To Get Category by ElectricalGroup Based on the LastUpdateTime
        // Input - Updated Date
        // OutPut - returns list or not(if no update) 
        public JsonResult FilterCategoryByElectricalGroup(string UpdatedDate)
        {
            // Same freshness check as the previous action, against the same tblUpdations row. An
            // update to that table marks all four category lists as stale together.
            List<ComponentCategoryMgmtList> Filterlist = new List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {
                
                 DateTime dt = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    // A string in any other layout throws here, before the database comparison
                    // runs.
                    dt = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }
                var clientUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", dt);
                var lastUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime);

                if (clientUpdate.Equals(lastUpdate))
                {
                    return Json(Filterlist, JsonRequestBehavior.AllowGet);
                }
                // The filter runs in memory with C# string equality, so the category name must
                // match "Electrical Group" exactly, including case and spacing.
                Filterlist = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").AsEnumerable().Where(x => x.tblCategoryMgmt.Name == "Electrical Group").Select(x =>
                  new ComponentCategoryMgmtList
                  {
                      id = x.id,
                      idParent = x.idParent,
                      idCategory = x.idCategory,
                      Name = x.Name,
                      Seq = x.Seq,
                      CategoryName = x.tblCategoryMgmt.Name,
                      UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                  }).ToList();
            }

            return Json(Filterlist, JsonRequestBehavior.AllowGet);
        }

        //To Get Category by Engine, Fuel Group Based on the LastUpdateTime
        // Input - Updated Date
        // OutPut - returns list or not(if no update) 
        public JsonResult FilterCategoryByEngine(string UpdatedDate)
        {
            // Same pattern again; only the category-name filter differs.
            List<ComponentCategoryMgmtList> Filterlist = new List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {

                DateTime dt = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    dt = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }
                var clientUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", dt);
                var lastUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime);

                if (clientUpdate.Equals(lastUpdate))
                {
                    return Json(Filterlist, JsonRequestBehavior.AllowGet);
                }
                
               // Only rows whose category is named exactly "Engine, Fuel Group" are kept.
               Filterlist = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").AsEnumerable().Where(x => x.tblCategoryMgmt.Name == "Engine, Fuel Group").Select(x =>
                  new ComponentCategoryMgmtList
                  {
                      id = x.id,
                      idParent = x.idParent,
                      idCategory = x.idCategory,
                      Name = x.Name,
                      Seq = x.Seq,
                      CategoryName = x.tblCategoryMgmt.Name,
                      UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                  }).ToList();
            }

            return Json(Filterlist, JsonRequestBehavior.AllowGet);
        }


        //To Get Category by PowerTrain, Chassis Group Based on the LastUpdateTime
        // Input - Updated Date
        // OutPut - returns list or not(if no update) 
        public JsonResult FilterCategoryByPowerTrain(string UpdatedDate)
        {
            // Same pattern again; only the category-name filter differs.
            List<ComponentCategoryMgmtList> Filterlist = new List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {

                 DateTime dt = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    dt = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }
                var clientUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", dt);
                var lastUpdate = String.Format("{0:d/M/yyyy HH:mm:ss}", db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime);

                if (clientUpdate.Equals(lastUpdate))
                {
                    return Json(Filterlist, JsonRequestBehavior.AllowGet);
                }
                // Only rows whose category is named exactly "Power Train, Chassis Group" are kept.
                Filterlist = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").AsEnumerable().Where(x => x.tblCategoryMgmt.Name == "Power Train, Chassis Group").Select(x =>
                  new ComponentCategoryMgmtList
                  {
                      id = x.id,
                      idParent = x.idParent,
                      idCategory = x.idCategory,
                      Name = x.Name,
                      Seq = x.Seq,
                      CategoryName = x.tblCategoryMgmt.Name,
                      UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                  }).ToList();
            }

            return Json(Filterlist, JsonRequestBehavior.AllowGet);
        }



        /// <summary>
        /// To get all the order of the vendor based on his vendorid.
        /// </summary>
        /// <returns>return the json of the order list.</returns>
        [HttpGet]
        public ActionResult GetOrderByVendorId()
        {
            // Serialised as {"error":1,"message":"..."} when the signed-in user has no vendor
            // record.
            Dictionary<string, object> error = new Dictionary<string, object>();
            List<OrderList> orderlist = new List<OrderList>();

            using (var db = new TapsEntities())
            {
                // Maps the authenticated user name to its membership UserId, which is the key
                // tblVendors uses in idUser.
                var UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                // A user in the Vendor role may still have no tblVendors row, so the null case is
                // handled below.
                var vendor = db.tblVendors.Where(x => x.idUser == UserId).FirstOrDefault();
                if (vendor != null)
                {
                    var VendorId = vendor.id;
                    // The query has no AsEnumerable, so the whole projection, including the
                    // tblOrder null test, is translated to one SQL query. Only items whose product
                    // belongs to this vendor are returned. PickupAddress comes from the vendor's
                    // billing address, not from the order.
                    orderlist = db.tblOrderItems.Where(x => x.tblProductMgmt.idVendor == VendorId).Select(x => new OrderList
                    {
                        id=x.id,
                        idProduct = x.ProductId,
                        OrderId = x.tblOrder.id,
                        Status = x.tblOrderStatu.OrderStatus,
                        ProductName = x.tblProductMgmt.Name,
                        Condition = x.tblProductMgmt.Condition,
                        CustomerName = x.tblOrder != null ? x.tblOrder.BillingCustomerName : string.Empty,
                        Quantity = x.Quantity,
                        Warranty = x.tblProductMgmt.Warranty,
                        PriceInclTax = x.PriceInclTax,
                        CreatedOnUtc = x.tblOrder.CreatedOnUtc,
                        BillingAddress = x.tblOrder.BillingAddress,
                        ShippingAddress=x.tblOrder.ShippingAddress,
                        PickupAddress=x.tblProductMgmt.tblVendor.BillingAddress1,
                        SerialNumber = x.SerialNumber,
                    }).ToList();

                    // The success reply is a JSON array, while the failure reply is an object, so
                    // the client can tell them apart by shape.
                    return Json(orderlist, JsonRequestBehavior.AllowGet);
                }
                // Reached only when no vendor row exists for the user.
                error["error"] = 1;
                error["message"] = "Please Contact Administrator";
                return Json(error, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// To Update the Vendor Order Status onchange Event
        /// </summary>
        /// <param name="id">Status Id</param>
        /// <param name="updateIds">Order Item Ids</param>
        /// <returns>return true as json, or the error text</returns>
        [HttpPost]
        public ActionResult UpdateVendorOrderStatus(int id, int[] updateIds)
        {
            try
            {
                using (var db = new TapsEntities())
                {
                    // Both ownership and the status change rely on this UserId.
                    var UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                    // Each id is loaded and saved on its own, so if a later id fails, the items
                    // saved before it keep their new status.
                    foreach (var item in updateIds) 
                    { 
                        // The filter on the vendor's idUser means an item belonging to another
                        // vendor comes back as null. The assignment below then throws, and the
                        // catch turns that into an error reply.
                        tblOrderItem orderitem = db.tblOrderItems.Where(x => x.id == item && x.tblProductMgmt.tblVendor.idUser == UserId).FirstOrDefault();
                        orderitem.idOrderStatus = id;
                        // Marking the entity Modified makes SaveChanges write all of its columns,
                        // not just idOrderStatus.
                        db.Entry(orderitem).State = EntityState.Modified;
                        db.SaveChanges();
                   }
                    
                    

                }
                // A success sends the literal true, while a failure sends the exception text as a
                // JSON string, both with the normal response status.
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Every exception from the loop, including a failed lookup or save, ends up here.
                return Json(ex.Message, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// To Update the Vendor Order SerialNumber
        /// </summary>
        /// <param name="id">Order Item Id</param>
        /// <param name="SerialNumber">Serial Number</param>
        /// <returns>return true as json</returns>
        [HttpPost]
        public ActionResult UpdateVendorOrderSerialNumber(int id, string SerialNumber)
        {
            // No try/catch here, unlike the status update, so exceptions reach the MVC pipeline.
            using (var db = new TapsEntities())
            {
                var UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                // The same ownership filter as the status update: an id outside this vendor's
                // items yields null.
                tblOrderItem orderitem = db.tblOrderItems.Where(x => x.id == id && x.tblProductMgmt.tblVendor.idUser == UserId).FirstOrDefault();
                // Stores the value as given; an empty string is saved as empty text, not as null.
                orderitem.SerialNumber = SerialNumber;
                db.Entry(orderitem).State = EntityState.Modified;
                db.SaveChanges();
            }
            return Json(true, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// To Delete the Vendor Order SerialNumber
        /// </summary>
        /// <param name="id">Order Item Id</param>
        /// <returns>return true as json</returns>
        [HttpPost]
        public ActionResult DeleteVendorOrderSerialNumber(int id)
        {
            // Clears the serial number rather than deleting the order item row.
            using (var db = new TapsEntities())
            {
                var UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                // Scoped to the signed-in vendor's items, like the other update actions.
                tblOrderItem orderitem = db.tblOrderItems.Where(x => x.id == id && x.tblProductMgmt.tblVendor.idUser == UserId).FirstOrDefault();
                // Null is written, which leaves the column empty and differs from an empty string
                // stored by the update action.
                orderitem.SerialNumber = null;
                db.Entry(orderitem).State = EntityState.Modified;
                db.SaveChanges();
            }
            return Json(true, JsonRequestBehavior.AllowGet);
        }
    }
}
