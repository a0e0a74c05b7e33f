/*
 * Backs the admin order screens. JSON endpoints list orders and their items, and write edited
 * amounts or statuses back through a TapsEntities context. The invoice actions fill a DataTable
 * from SQL text run by GetData and bind it to the Invoice report, either for the _DocumentViewer
 * partial or for export. Each action opens its own context, so requests share no state.
 * UpdateOrderStatusWithItem calls UpdateOrderItem, which opens a second context for each order.
 * The single-order viewer rewrites the order's shipping, subtotal and total and saves them before
 * it queries, so viewing that invoice changes stored figures.
 */
using DevExpress.Web.Mvc;
using DevExpress.XtraReports.UI;
using System.Reflection;
using System.Net.Mail;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using System.Web.Mvc;
using System.Web.Security;
using System.Linq;
using System.Security.Cryptography;
using System.Globalization;
using Taps5.Models;
using Taps5.Areas.FrontTaps.Controllers;
using Taps5.Areas.TapsAdmin.Models.Lookup;
using Taps5.Reports;
using Taps5.Areas.TapsAdmin.Models;

namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// This role check covers every action in the class, including those that carry no attribute of
    /// their own, such as the report document and JSON actions.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class OrderController : Controller
    {
        /// <summary>
        /// Builds a DataTable with one column per public instance property of T and one row per
        /// item. An empty list gives a table with columns and no rows.
        /// </summary>
        public static DataTable ToDataTable<T>(List<T> items)
        {
            DataTable dataTable = new DataTable(typeof(T).Name);

            //Get all the properties
            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in Props)
            {
                // Columns are added by name only, so each takes the DataTable default type of
                // string, and property values are stored in that column type.
                dataTable.Columns.Add(prop.Name);
            }
            foreach (T item in items)
            {
                // Values are filled in the same Props order used for the columns, which keeps each
                // value under its own column.
                var values = new object[Props.Length];
                for (int i = 0; i < Props.Length; i++)
                {
                    //inserting property values to datatable rows
                    values[i] = Props[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        [Authorize(Roles = "Admin")]
        public ActionResult Index()
        {
            return View();
        }

        [Authorize(Roles = "Admin")]
        public ActionResult OrderInvoiceReport()
        {
            return View();
        }

        /// <summary>
        /// Recalculates and saves one order's amounts, then queries that order with its items,
        /// products and user name for the invoice viewer. ReportName is accepted but not read here.
        /// </summary>
        public ActionResult DocumentViewerOrderInvoiceReportDocument(string OrderId, string ReportName)
        {


            ///////// For Rate Changes in Selected Order//////////////
            int ToRateChange = 6;
            // With these two values an OrderTotal of 200 gives a shipping amount of 200 * 6 / 100
            // = 12.
            int FromRateChange = 100;
            XtraReport report = new Taps5.Reports.Invoice();
            // Convert.ToInt32 throws on non-numeric text before any database work, and only the
            // parsed integer reaches the SQL built below.
            int idOrder = Convert.ToInt32(OrderId);
            DataTable dt = new DataTable();
            string sQLSTMT = string.Empty;
            TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities();
            // objOrder and objOrderDetails are the same tracked entity, so edits through either
            // are saved together. If no order has this id, both are null and the next line throws,
            // since nothing here catches it.
            TapsDataAccess.Model.tblOrder objOrderDetails = db.tblOrders.Where(x => x.id == idOrder).FirstOrDefault();
            TapsDataAccess.Model.tblOrder objOrder = objOrderDetails;

            // Shipping excluding tax is set to 6 percent of the stored OrderTotal, whatever the
            // stored shipping figure was.
            objOrder.OrderShippingExclTax = (objOrderDetails.OrderTotal * ToRateChange) / FromRateChange;
            // Example: a subtotal including tax of 180 and shipping including tax of 20, with the
            // 12 above, give 180 + 20 - 12 = 188.
            objOrder.OrderSubtotalExclTax = (objOrder.OrderSubtotalInclTax + objOrder.OrderShippingInclTax) - objOrder.OrderShippingExclTax; ;
            objOrder.PaymentMethodAdditionalFeeInclTax = objOrder.PaymentMethodAdditionalFeeInclTax ?? 0;
            // A null fee is stored back as 0, so the sum below never meets a null fee.
            decimal ShippingMethodAddionalFee = objOrder.PaymentMethodAdditionalFeeInclTax ?? 0;
            objOrder.PaymentMethodAdditionalFeeInclTax = ShippingMethodAddionalFee;
            // With fee and tax both zero, the example gives 12 + 188 = 200, the same total as
            // before. A nonzero fee or tax is added on top of the stored total, and because this
            // runs on every view, the next view takes 6 percent of that new total.
            objOrder.OrderTotal = objOrder.OrderShippingExclTax + objOrder.OrderSubtotalExclTax + objOrder.PaymentMethodAdditionalFeeInclTax + (objOrder.OrderTax ?? 0);
            db.Entry(objOrderDetails).State = System.Data.Entity.EntityState.Modified;
            db.SaveChanges();

            // The items are marked Modified without any edits, so SaveChanges issues an UPDATE
            // writing each item's current values back unchanged.
            foreach (var item in db.tblOrderItems.Where(x => x.OrderId == idOrder).ToList())
            {
                db.Entry(item).State = System.Data.Entity.EntityState.Modified;
            }
            db.SaveChanges();

            // tblOrder is inner-joined to aspnet_Users, so an order whose CustomerId matches no
            // user returns no rows. The left joins keep an order that has no items or products.
            sQLSTMT = "SELECT tor.*,tori.*,pr.*,au.UserName FROM tblOrder tor Left Join tblOrderItem tori on tor.id = tori.OrderId Left Join tblProductMgmt pr  ON tori.ProductId = pr.id " +
                        "  inner join aspnet_Users au on au.UserId = tor.CustomerId WHERE tor.id = " + idOrder + "";


            // sQLSTMT was just assigned non-empty text, so this branch runs for each request.
            if (sQLSTMT != string.Empty)
            {
                GetData getdata = new GetData();
                dt = getdata.getDatatable(sQLSTMT);
            }
            // The report is still bound when no rows come back. It then renders empty, and
            // ViewBag.Massage carries the notice.
            if (dt.Rows.Count <= 0)
                ViewBag.Massage = "No Data returned";
            report.DataAdapter = dt;
            report.DataSource = dt;

            // The _DocumentViewer partial picks up the report from ViewData["Report"].
            ViewData["Report"] = report;

            ViewBag.Title = "Invoice";
            return PartialView("_DocumentViewer");
        }

        /// <summary>
        /// Export counterpart of the single-order viewer. It does not recalculate amounts, but it
        /// saves the order and its items unchanged before running the same query.
        /// </summary>
        public ActionResult ExportDocumentViewerOrderInvoiceReportDocument(string OrderId)
        {
            XtraReport report = new Taps5.Reports.Invoice();
            int idOrder = Convert.ToInt32(OrderId);
            DataTable dt = new DataTable();
            string sQLSTMT = string.Empty;
            using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
            {
                TapsDataAccess.Model.tblOrder objOrder = db.tblOrders.Where(x => x.id == idOrder).FirstOrDefault();
                // A missing order makes objOrder null, and db.Entry then throws.
                db.Entry(objOrder).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();

                foreach (var item in db.tblOrderItems.Where(x => x.OrderId == idOrder).ToList())
                {
                    db.Entry(item).State = System.Data.Entity.EntityState.Modified;
                }
                db.SaveChanges();
            }

            sQLSTMT = "SELECT tor.*,tori.*,pr.*,au.UserName FROM tblOrder tor Left Join tblOrderItem tori on tor.id = tori.OrderId Left Join tblProductMgmt pr  " +
                        "ON tori.ProductId = pr.id   inner join aspnet_Users au on au.UserId = tor.CustomerId WHERE tor.id = " + idOrder + "";


            if (sQLSTMT != string.Empty)
            {
                GetData getdata = new GetData();
                dt = getdata.getDatatable(sQLSTMT);
            }
            if (dt.Rows.Count <= 0)
                ViewBag.Massage = "No Data returned";
            report.DataAdapter = dt;
            report.DataSource = dt;

            ViewData["Report"] = report;


            ViewBag.Title = "Invoice";
            // Returns the report as an export result instead of the viewer partial, so the
            // ViewData and ViewBag values set above play no part in this response.
            return DevExpress.Web.Mvc.DocumentViewerExtension.ExportTo(report);
        }

        [Authorize(Roles = "Admin")]
        public ActionResult SelectedOrderInvoiceReport()
        {
            return View();
        }

        /// <summary>
        /// Queries several orders at once from a comma list of ids, with user, profile, shipping
        /// location and billing address data, for the viewer. It writes nothing to the database.
        /// </summary>
        public ActionResult DocumentViewerSelectedOrderInvoiceReportDocument(string OrderId, string ReportName)
        {
            XtraReport report = new Taps5.Reports.Invoice();
            DataTable dt = new DataTable();
            string sQLSTMT = string.Empty;
            // Orders with OrderStatusId 1 or 4 are left out. Unlike the single-order query, the
            // user join here is a LEFT join, so an order without a matching user still appears.
            // The shipping and billing country and state names get aliases so they do not clash
            // with columns brought in by the * selections.
            sQLSTMT = "SELECT tor.*,tori.*,au.*,tui.*,tcm.Country as ShippCountry,tsm.Name as ShippState,tbm.*,tsm1.Name as BillState,tcm1.Country as BillCountry " +
                " FROM tblOrder tor Left Join tblOrderItem tori on tor.id = tori.OrderId" +
                " Left Join aspnet_Users au ON tor.CustomerId = au.UserId" +
                " LEFT JOIN tblUserInformation tui ON tui.idUser = au.UserId Left Join tblCountryMgmt tcm ON tor.ShippidCountry = tcm.id" +
                " LEFT JOIN tblCountryStateMgmt tsm ON tor.ShippidState = tsm.id LEFT JOIN tblBillingAddress tbm ON tor.BillingAddressId = tbm.id" +
                " LEFT JOIN tblCountryStateMgmt tsm1 ON tbm.idState = tsm1.id LEFT JOIN tblCountryMgmt tcm1 ON tbm.idCountry = tcm1.id" +
                " WHERE tor.OrderStatusId != 1 and tor.OrderStatusId != 4 and tor.id IN( " + ToIdList(OrderId) + ")";
            if (sQLSTMT != string.Empty)
            {
                GetData getdata = new GetData();
                dt = getdata.getDatatable(sQLSTMT);
            }
            if (dt.Rows.Count <= 0)
                ViewBag.Massage = "No Data returned";
            report.DataAdapter = dt;
            report.DataSource = dt;

            ViewData["Report"] = report;

            ViewBag.Title = "Invoice";
            return PartialView("_DocumentViewer");
        }

        /// <summary>
        /// Export counterpart of DocumentViewerSelectedOrderInvoiceReportDocument. It runs the
        /// identical query and returns ExportTo output.
        /// </summary>
        public ActionResult ExportDocumentViewerSelectedOrderInvoiceReportDocument(string OrderId, string ReportName)
        {
            XtraReport report = new Taps5.Reports.Invoice();
            DataTable dt = new DataTable();
            string sQLSTMT = string.Empty;
            sQLSTMT = "SELECT tor.*,tori.*,au.*,tui.*,tcm.Country as ShippCountry,tsm.Name as ShippState,tbm.*,tsm1.Name as BillState,tcm1.Country as BillCountry " +
                " FROM tblOrder tor Left Join tblOrderItem tori on tor.id = tori.OrderId" +
                " Left Join aspnet_Users au ON tor.CustomerId = au.UserId" +
                " LEFT JOIN tblUserInformation tui ON tui.idUser = au.UserId Left Join tblCountryMgmt tcm ON tor.ShippidCountry = tcm.id" +
                " LEFT JOIN tblCountryStateMgmt tsm ON tor.ShippidState = tsm.id LEFT JOIN tblBillingAddress tbm ON tor.BillingAddressId = tbm.id" +
                " LEFT JOIN tblCountryStateMgmt tsm1 ON tbm.idState = tsm1.id LEFT JOIN tblCountryMgmt tcm1 ON tbm.idCountry = tcm1.id" +
                " WHERE tor.OrderStatusId != 1 and tor.OrderStatusId != 4 and tor.id IN( " + ToIdList(OrderId) + ")";
            if (sQLSTMT != string.Empty)
            {
                GetData getdata = new GetData();
                dt = getdata.getDatatable(sQLSTMT);
            }
            if (dt.Rows.Count <= 0)
                ViewBag.Massage = "No Data returned";
            report.DataAdapter = dt;
            report.DataSource = dt;

            ViewData["Report"] = report;


            ViewBag.Title = "Invoice";
            return DevExpress.Web.Mvc.DocumentViewerExtension.ExportTo(report);
        }

        /// <summary>
        /// Turns a comma list into the text for the SQL IN clause, keeping only parts that parse as
        /// integers. Example: " 3, x,12" becomes "3,12". Null or an all-invalid list gives an empty
        /// string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> idList = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                int value;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    idList.Add(value.ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", idList);
        }

        /// <summary>
        /// Copies only the subtotal, shipping, tax and total from the posted order onto the stored
        /// one. Any other posted fields are ignored.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateOrderInfo(TapsDataAccess.Model.tblOrder objOrderDetail)
        {
            Dictionary<string, object> jsonResult = new Dictionary<string, object>();
            try
            {
                using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
                {
                    // If the posted id matches no order, objOrder is null, and the exception lands
                    // in the catch below.
                    TapsDataAccess.Model.tblOrder objOrder = db.tblOrders.Where(x => x.id == objOrderDetail.id).FirstOrDefault();
                    objOrder.OrderSubtotalInclTax = objOrderDetail.OrderSubtotalInclTax;
                    objOrder.OrderShippingInclTax = objOrderDetail.OrderShippingInclTax;
                    objOrder.OrderTax = objOrderDetail.OrderTax;
                    objOrder.OrderTotal = objOrderDetail.OrderTotal;
                    db.Entry(objOrder).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    jsonResult["success"] = 1; jsonResult["message"] = "Order Info Updated successfully";
                }
            }
            catch (Exception ex)
            { jsonResult["error"] = 2; jsonResult["message"] = ex.Message.ToString(); }
            return Json(jsonResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves a posted item's quantity, unit price and line price, then recomputes the parent
        /// order's subtotal and total from all of its items.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateOrderDetailInfo(TapsDataAccess.Model.tblOrderItem objOrderDetail)
        {
            Dictionary<string, object> jsonResult = new Dictionary<string, object>();
            try
            {
                using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
                {
                    // A missing item makes objOrderItem null, and the resulting exception becomes
                    // the error response.
                    TapsDataAccess.Model.tblOrderItem objOrderItem = db.tblOrderItems.Where(x => x.id == objOrderDetail.id).FirstOrDefault();
                    objOrderItem.Quantity = objOrderDetail.Quantity;
                    objOrderItem.UnitPriceInclTax = objOrderDetail.UnitPriceInclTax;
                    objOrderItem.PriceInclTax = objOrderDetail.PriceInclTax;
                    db.Entry(objOrderItem).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();

                    // success is set before the totals are recomputed, so an exception in that
                    // later step returns success, error and the error message together.
                    jsonResult["success"] = 1; jsonResult["message"] = "Order Detail Info Updated successfully";

                    // The sum runs after the item has been saved, so it already includes the new
                    // line price. It is null only when no line price in the order has a value, and
                    // then the order is left as it was.
                    decimal? AllSalesAmmount = db.tblOrderItems.Where(x => x.OrderId == objOrderItem.OrderId).Sum(u => u.PriceInclTax);
                    if (AllSalesAmmount.HasValue)
                    {
                        decimal SubTotalAmmount = Convert.ToDecimal(AllSalesAmmount);
                        TapsDataAccess.Model.tblOrder objOrders = db.tblOrders.Where(x => x.id == objOrderItem.OrderId).FirstOrDefault();
                        decimal Shippmentamm = 0;
                        decimal Taxamm = 0;
                        if (objOrders.OrderShippingInclTax.HasValue)
                        {
                            Shippmentamm = Convert.ToDecimal(objOrders.OrderShippingInclTax);
                        }
                        if (objOrders.OrderTax.HasValue)
                        {
                            Taxamm = Convert.ToDecimal(objOrders.OrderTax);
                        }
                        // Example: lines of 50 and 30, shipping of 10 and tax of 5 give a subtotal
                        // of 80 and a total of 95. A null shipping or tax counts as 0.
                        decimal FinalAmmount = SubTotalAmmount + Shippmentamm + Taxamm;
                        objOrders.OrderSubtotalInclTax = SubTotalAmmount;
                        objOrders.OrderTotal = FinalAmmount;
                        db.Entry(objOrders).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                        jsonResult["SubTotal"] = SubTotalAmmount; jsonResult["OrderTotal"] = FinalAmmount;
                    }
                }
            }
            catch (Exception ex)
            { jsonResult["error"] = 2; jsonResult["message"] = ex.Message.ToString(); }
            return Json(jsonResult, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Lists orders as JSON by one of three filters, newest first. A date range applies only
        /// when both dates are given; otherwise Status decides.
        /// </summary>
        public ActionResult GetAllOrder(int? Status, string StartDate, string EndDate)
        {
            DateTime sDate = new DateTime();
            DateTime eDate = new DateTime();
            CultureInfo provider = new CultureInfo("en-US");
            if (!string.IsNullOrEmpty(StartDate))
            {
                // Dates must match MM-dd-yyyy exactly, or ParseExact throws. Nothing here catches
                // that.
                sDate = DateTime.ParseExact(StartDate, "MM-dd-yyyy", provider);
            }
            if (!string.IsNullOrEmpty(EndDate))
            {
                eDate = DateTime.ParseExact(EndDate, "MM-dd-yyyy", provider);
                // Adding 24 hours moves the end to midnight after the given day, so orders from
                // that whole day are included.
                eDate = eDate.AddHours(24);
            }
            List<OrderList> listorderlist = new List<OrderList>();
            List<TapsDataAccess.Model.tblOrder> objorderlist = new List<TapsDataAccess.Model.tblOrder>();
            using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
            {
                if (!string.IsNullOrEmpty(StartDate) && !string.IsNullOrEmpty(EndDate))
                {
                    objorderlist = db.tblOrders.Where(x => x.CreatedOnUtc >= sDate && x.CreatedOnUtc <= eDate).OrderByDescending(x => x.CreatedOnUtc).ToList();
                }
                else if (Status == null)
                {
                    // With no range and no status, the filter covers the seven days up to
                    // DateTime.Now, compared against the CreatedOnUtc values.
                    DateTime CurrentDate = DateTime.Now;
                    DateTime Last7Day = CurrentDate.AddDays(-7);
                    objorderlist = db.tblOrders.Where(x => x.CreatedOnUtc >= Last7Day && x.CreatedOnUtc <= CurrentDate).OrderByDescending(x => x.CreatedOnUtc).ToList();
                }
                else
                {
                    // Status 0 returns every order, and any other value returns only orders with
                    // that status id.
                    if (Status == 0)
                    {
                        objorderlist = db.tblOrders.OrderByDescending(x => x.CreatedOnUtc).ToList();
                    }
                    else
                    {
                        objorderlist = db.tblOrders.Where(x => x.OrderStatusId == Status).OrderByDescending(x => x.CreatedOnUtc).ToList();
                    }
                }
                // This projection runs in memory after ToList. CustomerName issues a separate user
                // query for each order and needs a matching user, or FirstOrDefault().UserName
                // throws. The tblOrderStatu navigation also needs the context that is still open
                // inside this using block.
                listorderlist = objorderlist.Select(x => new OrderList
                {
                    id = x.id,
                    CustomerId = x.CustomerId,
                    CustomerName = db.aspnet_Users.Where(y => y.UserId == x.CustomerId).FirstOrDefault().UserName,
                    CreatedOnUtc = x.CreatedOnUtc,
                    PaymentMethodSystemName = x.PaymentMethodSystemName,
                    OrderSubtotalInclTax = x.OrderSubtotalInclTax,
                    OrderShippingInclTax = x.OrderShippingInclTax,
                    PaymentMethodAdditionalFeeInclTax = x.PaymentMethodAdditionalFeeInclTax ?? 0,
                    OrderTax = x.OrderTax,
                    OrderTotal = x.OrderTotal,
                    OrderStatusId = x.OrderStatusId,
                    Status = x.tblOrderStatu.OrderStatus,
                    BillingAddress = x.BillingAddress + ", " + x.BillingCity + ", " + x.BillingState + ", " + x.BillingCountry + ". Phone No - " + x.BillingContactNo,
                    ShippingAddress = x.ShippingAddress + ", " + x.ShippingCity + ", " + x.ShippingState + ", " + x.ShippingCountry + ". Phone No - " + x.ShippingContactNo,
                }).ToList();
            }
            return Json(listorderlist, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the items of one order as JSON, adding the customer's email and name and the
        /// vendor's user name.
        /// </summary>
        public JsonResult GetOrderDetailById(int id)
        {
            List<OrderItemList> objOrderList = new List<OrderItemList>();
            using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
            {
                // The customer id is read first, so the email and name lookups below can compare
                // against a plain value. A missing order makes FirstOrDefault null, and this line
                // throws.
                Guid customerid = db.tblOrders.Where(x => x.id == id).FirstOrDefault().CustomerId;
                // The whole Select stays on the query, so Entity Framework turns it, including the
                // membership and user lookups, into SQL.
                objOrderList = db.tblOrderItems.Where(x => x.OrderId == id).Select(x => new OrderItemList
                {
                    id = x.id,
                    PriceInclTax = x.PriceInclTax,
                    idOrderStatus = x.idOrderStatus,
                    Status = x.tblOrderStatu.OrderStatus,
                    UnitPriceInclTax = x.UnitPriceInclTax,
                    Quantity = x.Quantity,
                    ProductName = x.tblProductMgmt.Name,
                    OrderId = x.OrderId,
                    PhoneNo = x.tblOrder.ShippingContactNo,
                    OrderShippingInclTax = x.tblOrder.OrderShippingInclTax,
                    CustomerEmail = db.aspnet_Membership.FirstOrDefault(y => y.UserId == customerid).Email,
                    CustomerName = db.aspnet_Users.FirstOrDefault(y => y.UserId == customerid).UserName,
                    BillingAddress = x.tblOrder.BillingAddress + ", " + x.tblOrder.BillingCity + ", " + x.tblOrder.BillingState + ", " + x.tblOrder.BillingCountry + ".",
                    ShippingAddress = x.tblOrder.ShippingAddress + ", " + x.tblOrder.ShippingCity + ", " + x.tblOrder.ShippingState + ", " + x.tblOrder.ShippingCountry + ".",
                    Vendor = x.tblProductMgmt.tblVendor.aspnet_Users.UserName
                }).ToList();

            }
            return Json(objOrderList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Here id is the new status, and updateIds is the order whose status and item statuses it
        /// sets. Returns true, or the exception message as JSON.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateOrderStatus(int id, int updateIds)
        {
            try
            {
                using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
                {
                    TapsDataAccess.Model.tblOrder objOrder = db.tblOrders.Where(x => x.id == updateIds).FirstOrDefault();
                    objOrder.OrderStatusId = id;
                    db.Entry(objOrder).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    // Each item is saved on its own, so a failure partway leaves the items before
                    // it already updated.
                    foreach (var item in db.tblOrderItems.Where(x => x.OrderId == updateIds).ToList())
                    {
                        item.idOrderStatus = id;
                        db.Entry(item).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                    }
                }
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) { return Json(ex.Message.ToString(), JsonRequestBehavior.AllowGet); }
        }

        /// <summary>
        /// Sets StatusId on every order whose id is in the array, then on those orders' items.
        /// Orders already at status 20 are skipped along with their items.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateOrderStatusWithItem(int[] id, int StatusId)
        {
            try
            {
                using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
                {
                    // An empty array matches no orders, and the action still returns true.
                    foreach (var order in db.tblOrders.Where(x => id.Contains(x.id) && x.OrderStatusId != 20).ToList())
                    {

                        order.OrderStatusId = StatusId;
                        db.Entry(order).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                        // UpdateOrderItem opens its own context, so the item updates happen
                        // outside this context.
                        UpdateOrderItem(order.id, StatusId);
                    }
                }
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) { return Json(ex.Message.ToString(), JsonRequestBehavior.AllowGet); }
        }

        /// <summary>
        /// Gives every item of order id the status StatusId, saving after each one. It is called
        /// from UpdateOrderStatusWithItem and can also be posted to as an action.
        /// </summary>
        [HttpPost]
        public void UpdateOrderItem(int id, int StatusId)
        {
            using (TapsDataAccess.Model.TapsEntities db = new TapsDataAccess.Model.TapsEntities())
            {
                foreach (var OrderItemDetail in db.tblOrderItems.Where(x => x.OrderId == id).ToList())
                {
                    OrderItemDetail.idOrderStatus = StatusId;
                    db.Entry(OrderItemDetail).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                }
            }
        }


    }
}
