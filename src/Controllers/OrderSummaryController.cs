/*
 * Serves the checkout steps for signed-in users: the cart contents with the configured payment
 * gateway, the shipping choice kept in session for OrderController.PlaceOrder, and the results
 * sent back by payment gateways. Each payment response action finds the order whose
 * PurchaseOrderNumber equals the returned reference and updates its payment status. It then
 * inserts a tblPaymentSummary row, with OrderId 0 when no order matched, and redirects to
 * PaymentSummary's Index with that row as route values. The iPay88 and revPay actions copy gateway
 * fields from a bound PaymentModel. The two PayDollar actions take query parameters and set the
 * status themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Data.Entity;
using System.Data.SqlClient;

using System.Web.Mvc;

using TapsDataAccess.Model;

using Taps5.Areas.FrontTaps.Models.Lookup;

using System.Web.Configuration;

using DevExpress.XtraReports.UI;
using EasyEmailForMandrill;

using Taps5.Models.Lookup;
using System.Security.Cryptography;
using System.Net.Mail;

namespace Taps5.Controllers
{
    /// <summary>
    /// Authorize on the class makes every action require a signed-in user, and the lookups by
    /// User.Identity.Name depend on that.
    /// </summary>
    [Authorize]
    public class OrderSummaryController : Controller
    {

        /// <summary>
        /// Shape of the JSON that UserDetail returns.
        /// </summary>
        public class UserDetailModel
        {
            public string UserName { get; set; }
            public string UserEmail { get; set; }
            public string Contact { get; set; }
        }

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Returns the current login name and the email from that user's membership row. Contact is
        /// always the fixed text "123456".
        /// </summary>
        public ActionResult UserDetail()
        {
            using (var db = new TapsEntities())
            {

                aspnet_Users User = db.aspnet_Users.Where(x => x.UserName == this.User.Identity.Name).FirstOrDefault();
                UserDetailModel UserDetail = new UserDetailModel();
                UserDetail.UserName = this.User.Identity.Name;
                UserDetail.UserEmail = User.aspnet_Membership.Email;
                UserDetail.Contact = "123456";
                return Json(UserDetail, JsonRequestBehavior.AllowGet);

            }   
          
        }

        /// <summary>
        /// Matches the order by RefNo, stores TransId as its authorization code and Status
        /// converted to an int as PaymentStatusId, and saves it before adding the summary row. The
        /// summary row is written even when no order matches, and then carries OrderId 0 and a null
        /// PaymentMethod.
        /// </summary>
        public ActionResult iPay88PaymentResponce(PaymentModel objPaymentModel)
        {
            tblPaymentSummary objtblPaymentSummary = new tblPaymentSummary();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            using (var db = new TapsEntities())
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName.ToLower() == this.User.Identity.Name.ToLower()).FirstOrDefault().UserId;
                string BillNo = objPaymentModel.RefNo;
                    tblOrder objTblOrder = db.tblOrders.Where(x => x.PurchaseOrderNumber == BillNo).FirstOrDefault();
                    #region Order
                    int OrderId = 0;
                    if (objTblOrder != null)
                    {

                        objTblOrder.PurchaseOrderNumber = objPaymentModel.RefNo;
                        objTblOrder.AuthorizationTransactionCode = objPaymentModel.TransId;
                        objTblOrder.PaymentStatusId = Convert.ToInt32(objPaymentModel.Status);
                        db.Entry(objTblOrder).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                        OrderId = objTblOrder.id;
                    }
                    #endregion
                    objtblPaymentSummary.RefNo = objPaymentModel.RefNo;
                    objtblPaymentSummary.TxnAmt = objPaymentModel.Amount;
                    objtblPaymentSummary.TxnCur = objPaymentModel.Currency;
                    objtblPaymentSummary.Remark = objPaymentModel.Remark;
                    objtblPaymentSummary.TxnId = objPaymentModel.TransId;
                    objtblPaymentSummary.AuthCode = objPaymentModel.AuthCode;
                    objtblPaymentSummary.TxnStatus = objPaymentModel.Status;
                    objtblPaymentSummary.ErrDesc = objPaymentModel.ErrDesc;
                    objtblPaymentSummary.Signature = objPaymentModel.Signature;
                    objtblPaymentSummary.OrderId = OrderId;
                    objtblPaymentSummary.CreatedDate = DateTime.Now;
                    objtblPaymentSummary.PaymentMethod = objTblOrder != null ? objTblOrder.PaymentMethodSystemName : null;

                    #region PaymentSumary
                    db.tblPaymentSummaries.Add(objtblPaymentSummary);
                    db.SaveChanges();
                    #endregion
               
            }

            // RedirectToAction turns the summary object's properties into route values, so
            // PaymentSummary's Index receives the recorded fields in the URL.
            return RedirectToAction("Index", "PaymentSummary", objtblPaymentSummary);
        }

        /// <summary>
        /// Same flow as iPay88PaymentResponce, but it reads TxnId and TxnStatus instead of TransId
        /// and Status. It also stores the merchant, model, version and settlement fields in the
        /// summary.
        /// </summary>
        public ActionResult revPayPaymentResponce(PaymentModel objPaymentModel)
        {
            tblPaymentSummary objtblPaymentSummary = new tblPaymentSummary();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            using (var db = new TapsEntities())
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName.ToLower() == this.User.Identity.Name.ToLower()).FirstOrDefault().UserId;
                string BillNo = objPaymentModel.RefNo;
                tblOrder objTblOrder = db.tblOrders.Where(x => x.PurchaseOrderNumber == BillNo).FirstOrDefault();
                #region Order
                int OrderId = 0;
                if (objTblOrder != null)
                {

                    objTblOrder.PurchaseOrderNumber = objPaymentModel.RefNo;
                    objTblOrder.AuthorizationTransactionCode = objPaymentModel.TxnId;
                    objTblOrder.PaymentStatusId = Convert.ToInt32(objPaymentModel.TxnStatus);
                    db.Entry(objTblOrder).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    OrderId = objTblOrder.id;
                }
                #endregion
                objtblPaymentSummary.MerchantId = objPaymentModel.MerchantId;
                objtblPaymentSummary.TxnModel = objPaymentModel.TxnModel;
                objtblPaymentSummary.RefNo = objPaymentModel.RefNo;
                objtblPaymentSummary.TxnCur = objPaymentModel.TxnCur;
                objtblPaymentSummary.TxnAmt = objPaymentModel.TxnAmt;
                objtblPaymentSummary.TxnDesc = objPaymentModel.TxnDesc;
                objtblPaymentSummary.TxnId = objPaymentModel.TxnId;
                objtblPaymentSummary.TxnStatus = objPaymentModel.TxnStatus;
                objtblPaymentSummary.ErrDesc = objPaymentModel.ErrDesc;
                objtblPaymentSummary.Version = objPaymentModel.Version;
                objtblPaymentSummary.Signature = objPaymentModel.Signature;
                objtblPaymentSummary.SettlementCur = objPaymentModel.SettlementCur;
                objtblPaymentSummary.SettlementAmt = objPaymentModel.SettlementAmt;

                objtblPaymentSummary.PaymentMethod = objTblOrder != null ? objTblOrder.PaymentMethodSystemName : null;

                #region PaymentSumary
                objtblPaymentSummary.OrderId = OrderId;
                objtblPaymentSummary.CreatedDate = DateTime.Now;
                db.tblPaymentSummaries.Add(objtblPaymentSummary);
                db.SaveChanges();
                #endregion

            }

            return RedirectToAction("Index", "PaymentSummary", objtblPaymentSummary);
        }

        /// <summary>
        /// Success callback for PayDollar, and only Ref and Cur are read from the parameters. The
        /// order gets PaymentStatusId 1. The summary records status "1" and method "paydollar",
        /// uses Ref as both RefNo and TxnId, and uses the stored OrderTotal as both TxnAmt and
        /// SettlementAmt instead of the Amt parameter.
        /// </summary>
        public ActionResult paydollarPaymentResponce(string successcode, string Ref, string PayRef, string Amt, string Cur, string prc, string src, string Ord, string Holder, string AuthId, string TxTime, string errMsg)
        {
            tblPaymentSummary objtblPaymentSummary = new tblPaymentSummary();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            using (var db = new TapsEntities())
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName.ToLower() == this.User.Identity.Name.ToLower()).FirstOrDefault().UserId;
                string BillNo = Ref;
                tblOrder objTblOrder = db.tblOrders.Where(x => x.PurchaseOrderNumber == BillNo).FirstOrDefault();
                #region Order
                int OrderId = 0;
                if (objTblOrder != null)
                {

                    objTblOrder.PurchaseOrderNumber = Ref;
                    objTblOrder.PaymentStatusId = 1;
                    db.Entry(objTblOrder).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    OrderId = objTblOrder.id;
                }
                #endregion
                // The order total is turned into text for the summary's amount fields, and both
                // stay null when no order matched.
                string orderTotal = objTblOrder != null ? objTblOrder.OrderTotal.ToString() : null;
                objtblPaymentSummary.RefNo = Ref;
                objtblPaymentSummary.TxnAmt = orderTotal;
                objtblPaymentSummary.TxnId = Ref;
                objtblPaymentSummary.TxnStatus = "1";
                objtblPaymentSummary.TxnCur = Cur;
                objtblPaymentSummary.SettlementAmt = orderTotal;
                objtblPaymentSummary.PaymentMethod = "paydollar";

                #region PaymentSumary
                objtblPaymentSummary.OrderId = OrderId;
                objtblPaymentSummary.CreatedDate = DateTime.Now;
                db.tblPaymentSummaries.Add(objtblPaymentSummary);
                db.SaveChanges();
                #endregion

            }

            return RedirectToAction("Index", "PaymentSummary", objtblPaymentSummary);
        }

        /// <summary>
        /// Failure counterpart of paydollarPaymentResponce. It is the same except that
        /// PaymentStatusId and TxnStatus are both set to 0.
        /// </summary>
        public ActionResult paydollarPaymentResponcefailed(string successcode, string Ref, string PayRef, string Amt, string Cur, string prc, string src, string Ord, string Holder, string AuthId, string TxTime, string errMsg)
        {
            tblPaymentSummary objtblPaymentSummary = new tblPaymentSummary();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            using (var db = new TapsEntities())
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName.ToLower() == this.User.Identity.Name.ToLower()).FirstOrDefault().UserId;
                string BillNo = Ref;
                tblOrder objTblOrder = db.tblOrders.Where(x => x.PurchaseOrderNumber == BillNo).FirstOrDefault();
                #region Order
                int OrderId = 0;
                if (objTblOrder != null)
                {

                    objTblOrder.PurchaseOrderNumber = Ref;
                    objTblOrder.PaymentStatusId = 0;
                    db.Entry(objTblOrder).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    OrderId = objTblOrder.id;
                }
                #endregion
                string orderTotal = objTblOrder != null ? objTblOrder.OrderTotal.ToString() : null;
                objtblPaymentSummary.RefNo = Ref;
                objtblPaymentSummary.TxnAmt = orderTotal;
                objtblPaymentSummary.TxnId = Ref;
                objtblPaymentSummary.TxnStatus = "0";
                objtblPaymentSummary.TxnCur = Cur;
                objtblPaymentSummary.SettlementAmt = orderTotal;
                objtblPaymentSummary.PaymentMethod = "paydollar";

                #region PaymentSumary
                objtblPaymentSummary.OrderId = OrderId;
                objtblPaymentSummary.CreatedDate = DateTime.Now;
                db.tblPaymentSummaries.Add(objtblPaymentSummary);
                db.SaveChanges();
                #endregion

            }

            return RedirectToAction("Index", "PaymentSummary", objtblPaymentSummary);
        }
        [HttpGet]
        public ActionResult SetDeliveryAddres(int id)
        {
            Session["AuthorizeWorkshop"] = null;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            Session["DeliveryAddress"] = id.ToString();


            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult SetAuthorizeWorkshop(int id)
        {
            Session["DeliveryAddress"] = null;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            Session["AuthorizeWorkshop"] = id.ToString();

        

            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the user's cart lines and the PaymentGateway app setting. When the login name is
        /// empty, the reply is an empty object.
        /// </summary>
        public ActionResult GetOrderSummary()
        {
            using (var db = new TapsEntities())
            {
              
                Dictionary<string, object> dictionary = new Dictionary<string, object>();

                List<OrderSummaryList> lstOSL = new List<OrderSummaryList>();

                if (this.User.Identity.Name != string.Empty)
                {
                    string Payment = WebConfigurationManager.AppSettings["PaymentGateway"];

                    Guid UserId = db.aspnet_Users.Where(x => x.UserName == this.User.Identity.Name).FirstOrDefault().UserId;

                    // StockQty carries the cart quantity and SalePrice the cart's unit price.
                    // RegularPrice, MovingAvgPrice and the descriptive fields come from the
                    // product.
                    lstOSL = db.tblShoppingCarts.Where(x => x.idUser == UserId).Select(x => new OrderSummaryList
                    {
                        id = x.id,

                        Name = x.tblProductMgmt.Name,
                        StockQty = x.Qauntity,
                        RegularPrice = x.tblProductMgmt.RegularPrice,
                        SalePrice = x.UnitPrice,
                        MovingAvgPrice = x.tblProductMgmt.MovingAvgPrice,
                        Warranty = x.tblProductMgmt.Warranty,
                        Condition = x.tblProductMgmt.Condition,

                        Description = x.tblProductMgmt.Description
                    }).ToList();

                    dictionary["lstShoppingCart"] = lstOSL;
                    dictionary["PaymentGateway"] = Payment;
                }
                return Json(dictionary, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
