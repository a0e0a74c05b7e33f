/*
 * Drives the back office's order screens over HTTP, using orders placed and paid the way a
 * storefront customer would. PlaceOrder creates a product, buys it with a fresh signed-in client,
 * posts the iPay88 payment callback and returns the order id. Orders, Lists, Body and Rows then
 * read the admin order list and parse report HTML. The admin client is signed in from the
 * constructor, and each test places its own orders so it can find them by id among other rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class OrderAdminTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own admin session.
        /// </summary>
        readonly Site admin = new Site();
        /// <summary>
        /// The order list's StartDate and EndDate take month-day-year text; the invariant culture
        /// keeps this format fixed on any machine.
        /// </summary>
        readonly string today = DateTime.Now.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);

        public OrderAdminTests()
        {
            admin.SignInAs("Admin");
        }

        /// <summary>Places an order as the storefront does (sale price 135) and pays it through the iPay88 callback; returns the order id.</summary>
        int PlaceOrder()
        {
            string name = "Part " + Guid.NewGuid().ToString("N");
            Assert.Equal(1, (int)admin.Json("/FrontTaps/Product/CreateProduct", "Name", name, "idComponent", "1", "RegularPrice", "100", "idForVehicleSave", "0")["success"]);
            // The product is found again by its unique name to get its id.
            int product = (int)admin.Json("/FrontTaps/Product/GetAllProductBySearch", "q", name)[0]["id"];
            var customer = new Site();
            customer.SignInAs(null);
            Assert.Equal(1, (int)customer.Json("/Cart/AddtoCart", "id", product.ToString())["success"]);
            customer.Json("/Address/CreateDeliveryAddress", "Name", "Ali", "ContactNo", "0123", "idState", "1", "idCity", "1", "Address", "1 Jalan");
            var address = customer.Json("/Address/GetAllDeliveryAddress")[0]["id"];
            // The address chosen here becomes the delivery address before the order is placed.
            customer.Get("/OrderSummary/SetDeliveryAddres?id=" + address);
            var order = customer.Json("/Order/PlaceOrder", "PaymentMethod", "iPay88");
            // The callback sends the bill number, 135.00 MYR and Status 1, and a redirect marks it
            // as accepted. The payment test later reads these values back.
            Assert.Equal(HttpStatusCode.Found, customer.Post("/OrderSummary/iPay88PaymentResponce", "RefNo", (string)order["BillNo"], "Amount", "135.00", "Currency", "MYR", "TransId", "T" + order["OrderId"], "Status", "1").StatusCode);
            return (int)order["OrderId"];
        }

        JToken Orders(string status, string start = "", string end = "")
        {
            // Blank dates are still sent as fields, unlike a call that leaves them out entirely.
            return admin.Json("/FrontTaps/Order/GetAllOrder", "Status", status, "StartDate", start, "EndDate", end);
        }

        static string Body(System.Net.Http.HttpResponseMessage answer)
        {
            // Blocks on the async read to get the body as text.
            return answer.Content.ReadAsStringAsync().Result;
        }

        bool Lists(JToken orders, int id)
        {
            return orders.Any(o => (int)o["id"] == id);
        }

        /// <summary>The rows of a report table (viewer or export), each as column name -> text.</summary>
        static List<Dictionary<string, string>> Rows(string html)
        {
            // Splitting on "<tr>" puts the text before the table in parts[0], the header row in
            // parts[1] and one data row in each later part. Cell i is keyed by header i. The
            // patterns need bare th/td tags with each cell on one line, because . does not cross a
            // line break.
            var parts = html.Split(new[] { "<tr>" }, StringSplitOptions.None);
            var head = Regex.Matches(parts[1], "<th>(.*?)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            return parts.Skip(2).Select(p => Regex.Matches(p, "<td>(.*?)</td>").Cast<Match>().Select((m, i) => new { k = head[i], v = m.Groups[1].Value })
                .ToDictionary(c => c.k, c => c.v)).ToList();
        }

        [Fact]
        public void OrderListFiltersByStatusAndDateAndShowsDetail()
        {
            int id = PlaceOrder();
            Assert.Contains("<h2>Orders</h2>", admin.GetText("/FrontTaps/Order/Index"));
            var customer = new Site();
            customer.SignInAs(null);
            // A signed-in customer without admin rights is redirected to the login page.
            Assert.Contains("/Account/Login", customer.Get("/FrontTaps/Order/Index").Headers.Location.ToString());

            var order = Orders("", today, today).First(o => (int)o["id"] == id);
            Assert.Equal("New", (string)order["Status"]);
            Assert.Equal(135m, (decimal)order["OrderTotal"]);
            // The state 1 and city 1 given in PlaceOrder appear here as Selangor and Shah Alam.
            Assert.StartsWith("1 Jalan, Shah Alam, Selangor, Malaysia", (string)order["ShippingAddress"]);
            string yesterday = DateTime.Now.AddDays(-1).ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
            // Yesterday's range leaves out today's order.
            Assert.False(Lists(Orders("", yesterday, yesterday), id));
            Assert.True(Lists(Orders(""), id));
            // A blank status, 0 and 1 all list the new order; 5 does not.
            Assert.True(Lists(Orders("0"), id));
            Assert.True(Lists(Orders("1"), id));
            // The same call with no date fields at all.
            Assert.True(Lists(admin.Json("/FrontTaps/Order/GetAllOrder", "Status", "1"), id));
            Assert.False(Lists(Orders("5"), id));

            var item = admin.Json("/FrontTaps/Order/GetOrderDetailById", "id", id.ToString()).Single();
            Assert.StartsWith("Part ", (string)item["ProductName"]);
            Assert.Equal(1, (int)item["Quantity"]);
            Assert.Equal("New", (string)item["Status"]);
            Assert.Equal("0123", (string)item["PhoneNo"]);
            // For the same order, the list's CustomerName equals the detail's CustomerEmail.
            Assert.Equal((string)order["CustomerName"], (string)item["CustomerEmail"]);
        }

        [Fact]
        public void OrderUpdatesRecomputeTotalsAndSetStatusesExceptOnClosedOrders()
        {
            int id = PlaceOrder(), closed = PlaceOrder();
            var customer = new Site();
            customer.SignInAs(null);
            // Posts from a non-admin are redirected and change nothing, as kept shows. A GET to
            // the status update gives 404.
            Assert.Equal(HttpStatusCode.Found, customer.Post("/FrontTaps/Order/UpdateOrderInfo", "id", id.ToString(), "OrderTax", "1", "OrderTotal", "1").StatusCode);
            Assert.Equal(HttpStatusCode.Found, customer.Post("/FrontTaps/Order/UpdateOrderStatus", "id", "4", "updateIds", id.ToString()).StatusCode);
            Assert.Equal(HttpStatusCode.Found, customer.Post("/FrontTaps/Order/GetAllOrder", "Status", "0").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, admin.Get("/FrontTaps/Order/UpdateOrderStatus?id=4&updateIds=" + id).StatusCode);
            var kept = Orders("0").First(o => (int)o["id"] == id);
            Assert.Equal("New/135", kept["Status"] + "/" + kept["OrderTotal"]);
            Assert.Equal(1, (int)admin.Json("/FrontTaps/Order/UpdateOrderInfo", "id", id.ToString(), "OrderSubtotalInclTax", "135", "OrderShippingInclTax", "15", "OrderTax", "50", "OrderTotal", "200")["success"]);
            var order = Orders("0").First(o => (int)o["id"] == id);
            Assert.Equal(15m, (decimal)order["OrderShippingInclTax"]);
            Assert.Equal(200m, (decimal)order["OrderTotal"]);

            var item = admin.Json("/FrontTaps/Order/GetOrderDetailById", "id", id.ToString()).Single();
            var answer = admin.Json("/FrontTaps/Order/UpdateOrderDetailInfo", "id", (string)item["id"], "Quantity", "2", "UnitPriceInclTax", "135", "PriceInclTax", "270");
            // Quantity 2 at 135 makes the 270 sub-total; 335 equals 270 plus the stored 15
            // shipping and 50 tax.
            Assert.Equal(270m, (decimal)answer["SubTotal"]);
            Assert.Equal(335m, (decimal)answer["OrderTotal"]);
            Assert.Equal(2, (int)admin.Json("/FrontTaps/Order/GetOrderDetailById", "id", id.ToString()).Single()["Quantity"]);

            // The second order gets status 20. The combined update below, sent with both ids and
            // status 5, moves only the first order to Delivered, while the other keeps 20.
            Assert.True((bool)admin.Json("/FrontTaps/Order/UpdateOrderStatus", "id", "20", "updateIds", closed.ToString()));
            Assert.Equal(20, (int)admin.Json("/FrontTaps/Order/GetOrderDetailById", "id", closed.ToString()).Single()["idOrderStatus"]);
            Assert.True((bool)admin.Json("/FrontTaps/Order/UpdateOrderStatusWithItem", "id", id.ToString(), "id", closed.ToString(), "StatusId", "5"));
            Assert.True(Lists(Orders("5"), id));
            Assert.Equal("Delivered", (string)admin.Json("/FrontTaps/Order/GetOrderDetailById", "id", id.ToString()).Single()["Status"]);
            Assert.True(Lists(Orders("20"), closed));
            Assert.Equal(20, (int)admin.Json("/FrontTaps/Order/GetOrderDetailById", "id", closed.ToString()).Single()["idOrderStatus"]);
        }

        [Fact]
        public void InvoiceViewerStoresSixPercentShippingAndSelectedInvoicesLeaveOutNewAndCancelledOrders()
        {
            // Three orders: id is edited and later delivered, fresh stays New, and cancelled is
            // set to status 4.
            int id = PlaceOrder(), fresh = PlaceOrder(), cancelled = PlaceOrder();
            Assert.Contains("<h2>Order Invoice Report</h2>", admin.GetText("/FrontTaps/Order/OrderInvoiceReport"));
            Assert.Contains("<h2>Selected Order Invoice Report</h2>", admin.GetText("/FrontTaps/Order/SelectedOrderInvoiceReport"));
            admin.Json("/FrontTaps/Order/UpdateOrderInfo", "id", id.ToString(), "OrderSubtotalInclTax", "135", "OrderShippingInclTax", "15", "OrderTax", "50", "OrderTotal", "200");

            // Viewer: shipping = 6% of 200 = 12, subtotal = 135 + 15 - 12 = 138, total = 12 + 138 + fee 0 + tax 50.
            var row = Rows(admin.GetText("/FrontTaps/Order/DocumentViewerOrderInvoiceReportDocument?OrderId=" + id)).Single();
            Assert.Equal(12m, decimal.Parse(row["OrderShippingExclTax"], CultureInfo.InvariantCulture));
            Assert.Equal(138m, decimal.Parse(row["OrderSubtotalExclTax"], CultureInfo.InvariantCulture));
            Assert.Equal(200m, decimal.Parse(row["OrderTotal"], CultureInfo.InvariantCulture));
            // The export returns the same table as an attachment named Invoice.html.
            var export = admin.Get("/FrontTaps/Order/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id);
            Assert.Equal("Invoice.html", export.Content.Headers.ContentDisposition.FileName);
            row = Rows(Body(export)).Single();
            Assert.Equal(200m, decimal.Parse(row["OrderTotal"], CultureInfo.InvariantCulture));
            Assert.Equal(12m, decimal.Parse(row["OrderShippingExclTax"], CultureInfo.InvariantCulture));
            // The stored total is still 200 after viewing, so the 6% split is only shown in the
            // report.
            Assert.Equal(200m, (decimal)Orders("0").First(o => (int)o["id"] == id)["OrderTotal"]);
            // viewing again leaves the stored amounts as they were
            row = Rows(admin.GetText("/FrontTaps/Order/DocumentViewerOrderInvoiceReportDocument?OrderId=" + id)).Single();
            Assert.Equal("12/138/200", string.Join("/", new[] { "OrderShippingExclTax", "OrderSubtotalExclTax", "OrderTotal" }.Select(k => decimal.Parse(row[k], CultureInfo.InvariantCulture).ToString("0"))));
            // a storefront order keeps its total: 135 sub-total, no shipping
            row = Rows(admin.GetText("/FrontTaps/Order/DocumentViewerOrderInvoiceReportDocument?OrderId=" + fresh)).Single();
            Assert.Equal(135m, decimal.Parse(row["OrderTotal"], CultureInfo.InvariantCulture));

            admin.Json("/FrontTaps/Order/UpdateOrderStatusWithItem", "id", id.ToString(), "StatusId", "5");
            admin.Json("/FrontTaps/Order/UpdateOrderStatusWithItem", "id", cancelled.ToString(), "StatusId", "4");
            string list = id + "," + fresh + "," + cancelled;
            // Of the three ids, only the delivered order is listed: fresh is still New and
            // cancelled has status 4.
            Assert.Equal(new[] { id.ToString() }, Rows(admin.GetText("/FrontTaps/Order/DocumentViewerSelectedOrderInvoiceReportDocument?OrderId=" + list)).Select(r => r["OrderId"]));
            export = admin.Get("/FrontTaps/Order/ExportDocumentViewerSelectedOrderInvoiceReportDocument?OrderId=" + list);
            Assert.Equal("Invoice.html", export.Content.Headers.ContentDisposition.FileName);
            Assert.Equal(new[] { id.ToString() }, Rows(Body(export)).Select(r => r["OrderId"]));
        }

        [Fact]
        public void PaymentTransactionsListTheStoredGatewayPayments()
        {
            int id = PlaceOrder();
            Assert.Contains("<h2>Payment Transaction</h2>", admin.GetText("/FrontTaps/PaymentTransaction/PaymentTransaction"));
            // Single asserts there is exactly one payment row for the order.
            var payment = admin.Json("/FrontTaps/PaymentTransaction/GetAllPaymentTransaction").Single(p => (int)p["OrderId"] == id);
            // RefNo is the bill number PlaceOrder sent, "BillNo" plus the order id. TxnAmt keeps
            // the posted text "135.00".
            Assert.Equal("BillNo" + id, (string)payment["RefNo"]);
            Assert.Equal("135.00", (string)payment["TxnAmt"]);
            Assert.Equal("iPay88", (string)payment["PaymentMethod"]);
            Assert.NotEqual(JTokenType.Null, payment["CreatedDate"].Type);
            var customer = new Site();
            customer.SignInAs(null);
            Assert.Contains("/Account/Login", customer.Get("/FrontTaps/PaymentTransaction/GetAllPaymentTransaction").Headers.Location.ToString());
        }
    }
}
