/*
 * Returns a signed-in customer's order history as JSON and turns that customer's shopping cart
 * into a stored order. PlaceOrder reads the shipping choice that OrderSummaryController left in
 * session and writes the order header. It then moves each cart line into an order item, totals the
 * items and writes back the total, a bill number and any workshop commission. All of PlaceOrder's
 * writes share one transaction, committed at the end or rolled back on an exception. The returned
 * bill number is what the payment response actions later match against PurchaseOrderNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using Taps5.Areas.FrontTaps.Models.Lookup;

using Taps5.Models.Lookup;

using TapsDataAccess.Model;


namespace Taps5.Controllers
{
    public class OrderController : Controller
    {
        #region Orders
        public ActionResult Order()
        {
            return View();
        }
        /// <summary>
        /// Resolves the login name to its aspnet_Users GUID, which falls back to Guid.Empty when no
        /// row matches, and returns only orders with that CustomerId. CustomerName is filled from
        /// BillingContactNo and ShippingAddressName from ShippingAddress.
        /// </summary>
        public JsonResult GetAllOrederList()
        {
            List<OrderList> olist = new List<OrderList>();
            using (var db = new TapsEntities())
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).Select(x => x.UserId).FirstOrDefault();
                // The projection reads the status text through the tblOrderStatu navigation, so
                // each entry carries both OrderStatusId and its Status name.
                olist = db.tblOrders.Include("tblOrderStatu").Where(x => x.CustomerId == UserId).Select(x => new OrderList
                {
                    id = x.id,
                    OrderStatusId = x.OrderStatusId,
                    PaidDateUtc = x.PaidDateUtc,
                    OrderTotal = x.OrderTotal,
                    BillingAddress = x.BillingAddress,
                    CustomerName = x.BillingContactNo,
                    ShippingAddressName = x.ShippingAddress,
                    Status = x.tblOrderStatu.OrderStatus

                }).ToList();
            }

            return Json(olist, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Replies with OrderId, BillNo, Amount and success = 1, or with error = 2 and the
        /// exception message. The context is created by hand rather than in a using block so the
        /// catch can roll back its transaction before finally disposes it.
        /// </summary>
        public JsonResult PlaceOrder(string PaymentMethod)
        {
            #region Closed Bonus Percentage Code
            // These two values give a 20 percent workshop commission: a total of 150 yields (150 *
            // 20) / 100 = 30.
            int Commission = 20;
            int Percentage = 100;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<OrderSummaryList> ordersummarylist = new List<OrderSummaryList>();
            PaymentSummaryList paymentsumarylist = new PaymentSummaryList();

            tblDeliveryAddress deliveryAddress = new tblDeliveryAddress();
            tblWorkshopMgmt workshop = new tblWorkshopMgmt();

            TapsEntities db = new TapsEntities();
            try
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;



                tblOrder model = new tblOrder();

                // The delivery address is looked up only among rows owned by this user. Its
                // session key is cleared so the next order does not reuse it.
                if(Session["DeliveryAddress"] !=null)
                {
                    int idDeliveryAddress = Convert.ToInt32(Session["DeliveryAddress"]);
                    deliveryAddress = db.tblDeliveryAddresses.Where(x => x.id == idDeliveryAddress && x.idUser == UserId).FirstOrDefault();

                    model.ShippingAddress = deliveryAddress.Address;
                    model.ShippingCity = deliveryAddress.tblStateCityMgmt.Name;
                    model.ShippingState = deliveryAddress.tblCountryStateMgmt.Name;
                    model.ShippingCountry = deliveryAddress.tblCountryStateMgmt.tblCountryMgmt.Country;

                    model.ShippingCustomerName = deliveryAddress.Name;
                    model.ShippingContactNo = deliveryAddress.ContactNo;

                    Session["DeliveryAddress"] = null;


                }

                // Runs after the address block, so a workshop choice overwrites the shipping
                // fields if both keys are set. Its key stays set until the commission step reads
                // it.
                if (Session["AuthorizeWorkshop"] != null)
                {
                    int idWorkshop = Convert.ToInt16(Session["AuthorizeWorkshop"]);
                    workshop = db.tblWorkshopMgmts.Where(x => x.id == idWorkshop ).FirstOrDefault();

                    model.ShippingAddress = workshop.Address;
                    model.ShippingCity = workshop.tblStateCityMgmt.Name;
                    model.ShippingState = workshop.tblCountryStateMgmt.Name;
                    model.ShippingCountry = workshop.tblCountryStateMgmt.tblCountryMgmt.Country;

                    model.ShippingCustomerName = workshop.Name;
                    model.ShippingContactNo = workshop.ContactNumber;
                    model.AuthorizeWorkId = idWorkshop;
                    
                }


                model.CustomerId = UserId;
                model.OrderStatusId = 1;
                model.CreatedOnUtc = DateTime.Now;
                #region Address
                
                model.BillingAddress = "";
                model.BillingCustomerName = model.ShippingCustomerName;
                #endregion

                model.PaymentMethodSystemName = PaymentMethod;
                model.StoreId = new Guid("5c9b350e-dfd0-420a-8c48-acc02e274537");

                // Every SaveChanges from here on runs inside this transaction, so the header, the
                // items and the cart deletions are committed together.
                var transaction = db.Database.BeginTransaction();
                db.tblOrders.Add(model);
                // Saving the header first makes the database assign model.id, which the items and
                // the bill number need. For id 42 the bill number is "BillNo42".
                db.SaveChanges();
                int OrderId = model.id;

                string PurchaseOrderNumber = "BillNo" + OrderId;



                #region Add OrderItems
                List<tblShoppingCart> CartList = db.tblShoppingCarts.Where(x => x.idUser == UserId).ToList();
                decimal? total = 0;

                // Each cart line becomes one item priced as quantity times unit price, so 3 at
                // 12.50 gives 37.50. The cart line is then deleted, emptying the cart as it is
                // converted.
                foreach (tblShoppingCart Cart in CartList)
                {
                    tblOrderItem OrderItem = new tblOrderItem();
                    OrderItem.OrderId = OrderId;
                    OrderItem.ProductId = Cart.idProduct;
                    OrderItem.idOrderStatus = 1;
                    OrderItem.Quantity = Cart.Qauntity;
                    OrderItem.UnitPriceInclTax = Cart.UnitPrice;
                    OrderItem.PriceInclTax = (decimal)Cart.Qauntity * Cart.UnitPrice;
                    OrderItem.ItemWeight = Cart.tblProductMgmt.Weight.ToString(); ;

                    db.tblOrderItems.Add(OrderItem);
                    db.SaveChanges();

                    #region Remove Cart Items
                    db.Entry(Cart).State = System.Data.Entity.EntityState.Deleted;
                    db.SaveChanges();
                    #endregion
                }



                total = db.tblOrderItems.Where(x => x.OrderId == OrderId).Sum(y => y.PriceInclTax);

                #endregion

                #region Update Purchase Order Number With Order ID
                // A query on the same context returns the already tracked header, so the values
                // set below also show through model, which Amount reads.
                tblOrder UpdatePurchaseIOrder = db.tblOrders.Where(x => x.id == OrderId).FirstOrDefault();
                // Commission is recorded only for a workshop order placed by a user with no roles
                // at all. The workshop key is cleared either way.
                if (Session["AuthorizeWorkshop"] != null)
                {
                    var roles = System.Web.Security.Roles.GetRolesForUser(User.Identity.Name);

                    if (roles != null && roles.Length == 0)
                    {
                        UpdatePurchaseIOrder.AuthorizeWorkshopCommission = (total * Commission) / Percentage;
                    }

                    Session["AuthorizeWorkshop"] = null;
                }
                

                UpdatePurchaseIOrder.PurchaseOrderNumber = PurchaseOrderNumber;
                UpdatePurchaseIOrder.OrderTotal = total;
                UpdatePurchaseIOrder.OrderSubtotalInclTax = total;
                UpdatePurchaseIOrder.OrderShippingInclTax = 0;
                db.Entry(UpdatePurchaseIOrder).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();
                transaction.Commit();

                dictionary["OrderId"] = OrderId;
                dictionary["BillNo"] = PurchaseOrderNumber;
                dictionary["Amount"] = model.OrderTotal;
                dictionary["success"] = 1;
                #endregion
            }
            catch (Exception ex)
            {
                // CurrentTransaction is null when the failure came before BeginTransaction, and
                // the null-conditional then skips the rollback.
                db.Database.CurrentTransaction?.Rollback();
                dictionary["error"] = 2;
                dictionary["message"] = ex.Message.ToString();
            }
            finally
            {
                db.Dispose();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);

            #endregion
        }
        #endregion
    }
}
