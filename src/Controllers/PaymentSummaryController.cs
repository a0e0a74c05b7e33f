/*
 * Builds the payment result page shown after checkout. It loads the signed-in user's order and
 * that order's items from the database, then copies the order totals into a CustomerOrderSummary.
 * It overlays the transaction fields posted back in the PaymentSummaryList and picks the
 * transaction id according to the payment method. The view gets one line per order item, each
 * carrying its product's name, prices, vendor and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Areas.FrontTaps.Models.Lookup;

namespace Taps5.Controllers
{
    public class PaymentSummaryController : Controller
    {
        public ActionResult Index(PaymentSummaryList objPaymentSummary)
        {
            CustomerOrderSummary AddObj = new CustomerOrderSummary();
            using (TapsEntities dbEntities = new TapsEntities())
            {
                // Resolves the signed-in user's id from the membership table so that the order
                // query below only matches orders belonging to this user.
                Guid UserId = dbEntities.aspnet_Users.Where(x => x.UserName == User.Identity.Name).Select(x => x.UserId).FirstOrDefault();
                tblOrder objOrderDetail = dbEntities.tblOrders.Where(x => x.id == objPaymentSummary.OrderId && x.CustomerId == UserId).FirstOrDefault();
                List<tblOrderItem> objOrderItemDetail = dbEntities.tblOrderItems.Where(x => x.OrderId == objPaymentSummary.OrderId).ToList();
                // When no order has this id and this owner, the action returns 404, and the item
                // list fetched above is not used.
                if (objOrderDetail == null)
                {
                    return HttpNotFound();
                }

                AddObj.CustomerId = objOrderDetail.CustomerId;
                AddObj.CreatedOnUtc = objOrderDetail.CreatedOnUtc;
                AddObj.OrderSubtotalExclTax = objOrderDetail.OrderSubtotalExclTax;
                AddObj.OrderSubtotalInclTax = objOrderDetail.OrderSubtotalInclTax;
                AddObj.OrderTotal = objOrderDetail.OrderTotal;

                AddObj.RefNo = objPaymentSummary.RefNo;
                AddObj.Amount = objPaymentSummary.Amount;
                AddObj.Currency = objPaymentSummary.TxnCur;
                AddObj.Remark = objPaymentSummary.Remark;
                AddObj.TransId = objPaymentSummary.TransId;
                AddObj.AuthCode = objPaymentSummary.AuthCode;
                AddObj.Status = objPaymentSummary.TxnStatus;
                AddObj.ErrDesc = objPaymentSummary.ErrDesc;
                AddObj.Signature = objPaymentSummary.Signature;
                AddObj.PaymentMethod = objPaymentSummary.PaymentMethod;

                // In every branch Amount comes from TxnAmt. The payment method only decides
                // TransId: revPay and iPay88 take TxnId, and any other value, including null,
                // takes RefNo.
                if(objPaymentSummary.PaymentMethod == "revPay")
                {
                    AddObj.Amount = objPaymentSummary.TxnAmt;
                    AddObj.TransId = objPaymentSummary.TxnId;
                    AddObj.ErrDesc = objPaymentSummary.ErrDesc;
                }
                else if(objPaymentSummary.PaymentMethod == "iPay88")
                {
                    AddObj.Amount = objPaymentSummary.TxnAmt;
                    AddObj.TransId = objPaymentSummary.TxnId;
                    AddObj.ErrDesc = objPaymentSummary.ErrDesc;
                }
                else
                {
                    AddObj.Amount = objPaymentSummary.TxnAmt;
                    AddObj.TransId = objPaymentSummary.RefNo;
                    AddObj.ErrDesc = objPaymentSummary.ErrDesc;
                    AddObj.Status = objPaymentSummary.TxnStatus;
                }

                // Each order item becomes one summary line. Product fields are read through the
                // item's product navigation while the context is still open, so this loop has to
                // stay inside the using block.
                AddObj.ItemList = new List<OrderItemListSummary>();
                foreach (var item in objOrderItemDetail)
                {
                    OrderItemListSummary itemSummary = new OrderItemListSummary();

                    itemSummary.id = item.id;
                    itemSummary.Name = item.tblProductMgmt.Name;
                    itemSummary.RegularPrice = item.tblProductMgmt.RegularPrice;
                    itemSummary.SalePrice = item.tblProductMgmt.SalePrice;
                    itemSummary.MovingAvgPrice = item.tblProductMgmt.MovingAvgPrice;
                    itemSummary.idVendor = item.tblProductMgmt.idVendor;
                    itemSummary.Description = item.tblProductMgmt.Description;
                    itemSummary.Quantity = item.Quantity;
                    AddObj.ItemList.Add(itemSummary);
                }
            }
            return View(AddObj);
        }
    }
}
