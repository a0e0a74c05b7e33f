/*
 * Serves the logistics admin page: one action returns the order-item grid as JSON and another sets
 * one status on a batch of order items. Each opens its own short-lived TapsEntities context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Taps5.Areas.TapsAdmin.Models;
using TapsDataAccess.Model;
using System.Data.Entity;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    /// <summary>
    /// Every action here requires the signed-in user to be in the Logistic role.
    /// </summary>
    [Authorize(Roles="Logistic")]
    public class LogisticController : Controller
    {
        // GET: TapsAdmin/Logistic
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult GetOrderItems()
        {
            List<OrderList> orderitems = new List<OrderList>();
            using (TapsEntities entities = new TapsEntities())
            {
                var userId = entities.aspnet_Users.Where(x => x.UserName == this.User.Identity.Name).FirstOrDefault().UserId;
                // Projects every order item, unfiltered, into OrderList rows, following navigation
                // properties to pull order, status and vendor fields.
                orderitems = entities.tblOrderItems.Select(x => new OrderList
                {
                    id = x.id,
                    OrderId = x.tblOrder.id,
                    Status = x.tblOrderStatu.OrderStatus,
                    CreatedOnUtc = x.tblOrder.CreatedOnUtc,
                    PriceInclTax = x.PriceInclTax,
                    BillingAddress = x.tblOrder.BillingAddress,
                    ShippingAddress = x.tblOrder.ShippingAddress,
                    PickupAddress = x.tblProductMgmt.tblVendor.BillingAddress1
                }).ToList();
            }
            // AllowGet is needed because MVC's Json result rejects GET requests by default.
            return Json(orderitems, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult UpdateOrderStatus(int id, int[] updateIds)
        {
            try
            {
                using (TapsEntities entities = new TapsEntities())
                {
                    foreach (var element in updateIds)
                    {
                        // An unknown id leaves orderitem null, so the next line throws and the
                        // catch answers with the message, saving nothing.
                        var orderitem = entities.tblOrderItems.Where(x => x.id == element).FirstOrDefault();
                        orderitem.idOrderStatus = id;

                        entities.Entry(orderitem).State = EntityState.Modified;
                    }
                    // One SaveChanges commits all status changes together.
                    entities.SaveChanges();
                }
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(ex.Message, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
