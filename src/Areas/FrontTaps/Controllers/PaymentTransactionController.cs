/*
 * Lists every payment summary record as JSON for an admin screen, newest first. Each action
 * carries its own Admin role check, because the class itself has none. The listing opens a context
 * for the single query and copies each row into a PaymentSummaryList before returning it.
 */
using TapsDataAccess.Model;
using Taps5.Areas.FrontTaps.Models.Lookup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Taps5.Areas.FrontTaps.Controllers
{
    public class PaymentTransactionController : Controller
    {
        /// <summary>
        /// Authorization is set per action, so any action added to this class is open unless it
        /// gets its own attribute.
        /// </summary>
        [Authorize(Roles = "Admin")]
        public ActionResult PaymentTransaction()
        {
            return View();
        }

        [Authorize(Roles = "Admin")]
        public JsonResult GetAllPaymentTransaction()
        {
            var objpaymentTransactionList = new List<PaymentSummaryList>();
            // The context is disposed as soon as the list is built. ToList inside the block
            // ensures the rows are loaded before disposal.
            using(TapsEntities db = new TapsEntities())
            {
                // Sorting by CreatedDate descending puts the most recent transaction first. Rows
                // with equal dates come back in whatever order the database returns them.
                objpaymentTransactionList = (from x in db.tblPaymentSummaries
                                             orderby x.CreatedDate descending
                                             select new PaymentSummaryList
                                             {
                                                 id = x.id,
                                                 MerchantId = x.MerchantId,
                                                 TxnModel = x.TxnModel,
                                                 RefNo = x.RefNo,
                                                 TxnAmt = x.TxnAmt,
                                                 TxnCur = x.TxnCur,
                                                 TxnDesc = x.TxnDesc,
                                                 TxnId = x.TxnId,
                                                 TxnStatus = x.TxnStatus,
                                                 ErrDesc = x.ErrDesc,
                                                 Version = x.Version,
                                                 Signature = x.Signature,
                                                 SettlementAmt = x.SettlementAmt,
                                                 SettlementCur = x.SettlementCur,
                                                 OrderId = x.OrderId,
                                                 CreatedDate = x.CreatedDate,
                                                 PaymentMethod = x.PaymentMethod,
                                                 Remark = x.Remark,
                                                 AuthCode = x.AuthCode
                                             }).ToList();
            }
            // AllowGet is required for MVC to send JSON in reply to a GET request.
            return Json(objpaymentTransactionList, JsonRequestBehavior.AllowGet);
        }
    }
}
