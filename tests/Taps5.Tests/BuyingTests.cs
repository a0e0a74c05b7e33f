/*
 * Integration tests that drive the storefront's buying flow over HTTP: carts, wish lists with
 * vendor offers, delivery addresses, authorised workshops, order placement, payment gateway
 * callbacks and invoice reports. A single back-office session seeds products and workshops under
 * freshly generated names, so lookups by name find exactly the row a test created. Every test
 * signs in its own customer sessions and checks isolation by having a second session act on the
 * first one's ids. Helpers parse JSON replies, follow a gateway callback's redirect to the payment
 * summary, and read cells out of report HTML tables. Every seeded product is posted with a regular
 * price of 100, and the assertions expect a sale price of 135 for a plain customer and 108 for the
 * Workshop role.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class BuyingTests
    {
        /// <summary>
        /// One back-office session shared by every test in the class; it is created once, when the
        /// type initialises, and is used only for seeding and for admin-only calls.
        /// </summary>
        static readonly Site Admin = SignedIn("Admin");

        /// <summary>
        /// Starts a new session signed in with the given role; a null role gives a plain customer.
        /// </summary>
        static Site SignedIn(string role)
        {
            var site = new Site();
            // Only the Vendor role gets a second argument, "V" followed by a fresh 32-hex-digit
            // Guid on each call; every other role passes null.
            site.SignInAs(role, role == "Vendor" ? "V" + Guid.NewGuid().ToString("N") : null);
            return site;
        }

        static string Unique(string prefix)
        {
            // Prefix plus the first 10 hex digits of a new Guid, for example "P" + "3f2a9c01bd",
            // which gives 11 characters; the tests rely on these names being unique for their
            // Single() lookups.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A product through the back office (regular price 10, so sale price 135); returns its id.</summary>
        static string Product(string name, string condition = "Used")
        {
            // Creates the product with regular price 100, component id 1 and weight 2; the
            // condition defaults to "Used" and is overridden only by the wish-list test.
            Admin.Post("/FrontTaps/Product/CreateProduct", "Name", name, "idComponent", "1", "RegularPrice", "100", "Condition", condition, "Weight", "2", "idForVehicleSave", "0");
            // The search by name must return exactly one hit, otherwise Single() throws; the
            // unique name is what guarantees that.
            return (string)Admin.Json("/FrontTaps/Product/GetAllProductBySearch", "q", name).Single()["id"];
        }

        /// <summary>A verified workshop in Johor Bahru through the back office; returns its id.</summary>
        static string Workshop(string name)
        {
            // Johor Bahru is city 5 in state 4, as later assertions confirm. The workshop is
            // posted as verified, so it shows up in customer searches straight away.
            Admin.Post("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", "1 Jalan Tun, Johor Bahru", "ContactNumber", "071234", "idCountry", "10", "idState", "4", "idCity", "5", "Verified", "true");
            // Reads the whole admin list and picks the row by exact name, because this endpoint
            // takes no search term.
            return (string)Admin.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshoplist").Single(x => (string)x["Name"] == name)["id"];
        }

        static JToken Get(Site site, string path)
        {
            // Parses the raw body text of a GetText call as JSON, for the endpoints these tests
            // read as text rather than through Json.
            return JToken.Parse(site.GetText(path));
        }

        /// <summary>The first row's value of a column in a report table.</summary>
        static string Cell(string html, string column)
        {
            // Header texts in document order; the pattern matches only bare <th> tags without
            // attributes, and .*? does not cross line breaks.
            var heads = Regex.Matches(html, "<th>(.*?)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // Indexes into all <td> matches from the start of the page, so it reads the first row
            // only. With headers [Id, Name, Price] and column "Name", the index is 1 and it
            // returns the second cell. An unknown column gives IndexOf -1, and the indexer then
            // throws.
            return Regex.Matches(html, "<td>(.*?)</td>")[heads.IndexOf(column)].Groups[1].Value;
        }

        /// <summary>Posts a gateway's callback and follows its redirect to the payment summary.</summary>
        static string Paid(Site site, string path, params string[] fields)
        {
            var answer = site.Post(path, fields);
            // Every gateway callback must answer with a 302 redirect, never a page of its own.
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            // OriginalString keeps the relative Location exactly as the server sent it, so the
            // prefix check works without resolving it against a base address.
            Assert.StartsWith("/PaymentSummary/Index", answer.Headers.Location.OriginalString);
            // The redirect is fetched with the same session, because the summary page is served
            // only to the order's owner.
            return site.GetText(answer.Headers.Location.OriginalString);
        }

        [Fact]
        public void CartAddsFetchesChangesAndDeletes()
        {
            // Two products, so the cart holds two distinct lines.
            string p1 = Product(Unique("P")), p2 = Product(Unique("P"));
            var site = SignedIn(null);
            Assert.Contains("Shopping Cart", site.GetText("/Cart/ShoppingCart"));
            // Adding from a listing gives quantity 1, while adding from the detail page takes an
            // explicit quantity (3 here).
            Assert.Equal(1, (int)site.Json("/Cart/AddtoCart", "id", p1)["success"]);
            Assert.Equal(1, (int)site.Json("/Cart/AddtoCartFromDetail", "id", p2, "Qty", "3")["success"]);
            var cart = site.Json("/Cart/FetchCart");
            var line1 = cart.Single(x => (string)x["idProduct"] == p1);
            Assert.Equal(135m, (decimal)line1["SalePrice"]);
            Assert.Equal(1, (int)line1["Qauntity"]);
            Assert.Equal(3, (int)cart.Single(x => (string)x["idProduct"] == p2)["Qauntity"]);

            // Quantity changes and deletes address cart lines by the cart line's own id, not by
            // the product id.
            Assert.Equal(1, (int)site.Json("/Cart/SaveQtyofItem", "id", (string)line1["id"], "Qauntity", "5")["success"]);
            Assert.Equal(5, (int)site.Json("/Cart/FetchCart").Single(x => (string)x["idProduct"] == p1)["Qauntity"]);
            // Several lines are deleted in one call, posted as indexed form fields objCart[0].id
            // and objCart[1].id; after that the cart must be empty.
            Assert.Equal(1, (int)site.Json("/Cart/DeleteCartItem", "objCart[0].id", (string)cart[0]["id"], "objCart[1].id", (string)cart[1]["id"])["success"]);
            Assert.Empty(site.Json("/Cart/FetchCart"));

            // a guest's cart: its products by id, then saved to the user's cart at sign-in
            var items = site.Json("/Cart/GetCartItems", "ids", p1, "ids", p2);
            // The reply order is not asserted, so ids are sorted numerically; matching {p1, p2}
            // assumes p1, created first, has the smaller id.
            Assert.Equal(new[] { p1, p2 }, items.Select(x => (string)x["id"]).OrderBy(x => int.Parse(x)));
            // Both products cost 135, so the first item holds whatever order the reply comes in.
            Assert.Equal(135m, (decimal)items[0]["SalePrice"]);
            // Saving a guest cart takes product ids with quantities and creates fresh lines in the
            // signed-in user's cart.
            Assert.Equal(1, (int)site.Json("/Cart/SaveUsersCartItems", "objCart[0].id", p1, "objCart[0].Qauntity", "2")["success"]);
            var saved = site.Json("/Cart/FetchCart").Single();
            Assert.Equal(p1, (string)saved["idProduct"]);
            Assert.Equal(2, (int)saved["Qauntity"]);
        }

        [Fact]
        public void CartPricesWorkshopsAt80PercentRefusesRepeatsAndKeepsOthersItems()
        {
            // Each product reaches the cart by a different path, so both paths are checked for the
            // workshop price.
            string p1 = Product(Unique("P")), p2 = Product(Unique("P"));
            var workshop = SignedIn("Workshop");
            workshop.Json("/Cart/AddtoCart", "id", p1);
            workshop.Json("/Cart/SaveUsersCartItems", "objCart[0].id", p2, "objCart[0].Qauntity", "1");
            var cart = workshop.Json("/Cart/FetchCart");
            // The Workshop role pays 80% of the customer price: 135 × 0.8 = 108.
            Assert.All(cart, x => Assert.Equal(108m, (decimal)x["SalePrice"]));
            Assert.Equal(2, cart.Count());

            // Re-adding a product already in the cart is refused with error 2 rather than raising
            // the quantity.
            var again = workshop.Json("/Cart/AddtoCart", "id", p1);
            Assert.Equal(2, (int)again["error"]);
            Assert.Equal("Product is already Added to Cart.", (string)again["message"]);
            // The detail-page add is refused the same way, even for p2, which came in through
            // SaveUsersCartItems.
            Assert.Equal(2, (int)workshop.Json("/Cart/AddtoCartFromDetail", "id", p2, "Qty", "4")["error"]);

            var other = SignedIn(null);
            string id = (string)cart[0]["id"];
            // A stranger's quantity change on the workshop's line id is answered as if the line
            // did not exist.
            var qty = other.Json("/Cart/SaveQtyofItem", "id", id, "Qauntity", "9");
            Assert.Equal("Cart item not found.", (string)qty["message"]);
            // The stranger's delete has no effect; the next lines confirm both lines remain and
            // the quantity is still 1.
            other.Json("/Cart/DeleteCartItem", "objCart[0].id", id);
            var kept = workshop.Json("/Cart/FetchCart");
            Assert.Equal(2, kept.Count());
            Assert.Equal(1, (int)kept.Single(x => (string)x["id"] == id)["Qauntity"]);
        }

        [Fact]
        public void WishListTakesOffersAndMovesToCart()
        {
            // A unique condition string keeps this wish from matching products seeded by other
            // tests or other runs.
            string condition = Unique("C"), name = Unique("P"), p = Product(name, condition);
            // Links the product to make 1 and model 1, the same ids the wish names below.
            Admin.Post("/FrontTaps/Product/CreateProductVehicle", "idProduct", p, "idMake", "1", "idMakeModel", "1");
            var site = SignedIn(null);
            Assert.Contains("Wish List", site.GetText("/WishList/WishList"));
            Assert.Equal(1, (int)site.Json("/WishList/AddtoWishList", "idComponent", "1", "idMakeModel", "1", "Condition", condition)["success"]);
            var wish = Get(site, "/WishList/FetchWishListById").Single();
            Assert.Equal("Proton", (string)wish["MakeName"]);
            Assert.Equal("Saga", (string)wish["MakeModel"]);
            Assert.Equal("Bumper", (string)wish["ComponentName"]);
            string wid = (string)wish["id"];

            var vendor = SignedIn("Vendor");
            // The vendor makes two offers on one wish: first price 90, then price 80.
            Assert.Equal(1, (int)vendor.Json("/WishList/SendOffer", "idWishlist", wid, "idProduct", p, "Price", "90", "DeliveryPrice", "5", "Warranty", "3")["success"]);
            vendor.Json("/WishList/SendOffer", "idWishlist", wid, "idProduct", p, "Price", "80", "DeliveryPrice", "6", "Warranty", "2");
            // The vendor-side listing reports the first offer's price and product, 90, not the
            // later 80.
            var all = vendor.Json("/WishList/FetchAllWishList").Single(x => (string)x["id"] == wid);
            Assert.Equal(name, (string)all["Product"].Single()["Name"]);
            Assert.Equal(90m, (decimal)all["Price"]);
            Assert.Equal(p, (string)all["idProduct"]);
            var offers = site.Json("/Account/GetWishlistOfferById").Single(x => (string)x["id"] == wid)["WishlistOffer"];
            // The customer sees every offer, in ascending price order.
            Assert.Equal(new[] { 80m, 90m }, offers.Select(x => (decimal)x["Price"]));

            // Moving an offer to the cart uses the offer's unit price, 80, instead of the
            // product's 135, and removes the wish.
            Assert.Equal(1, (int)site.Json("/Cart/AddtoCartFromWishList", "idProduct", p, "idWishList", wid, "unitPrice", "80")["success"]);
            var line = site.Json("/Cart/FetchCart").Single();
            Assert.Equal(p, (string)line["idProduct"]);
            Assert.Equal(80m, (decimal)line["SalePrice"]);
            Assert.Empty(Get(site, "/WishList/FetchWishListById"));
            // A cash-on-delivery order totals the single 80-priced line.
            Assert.Equal(80m, (decimal)site.Json("/Order/PlaceOrder", "PaymentMethod", "COD")["Amount"]);

            site.Json("/WishList/AddtoWishList", "idComponent", "2", "idMakeModel", "1", "Condition", condition);
            site.Json("/WishList/AddtoWishList", "idComponent", "3", "idMakeModel", "1", "Condition", condition);
            var two = Get(site, "/WishList/FetchWishListById");
            // The vendor tries both delete endpoints on the customer's wishes; both fail, and the
            // count stays 2.
            vendor.Json("/WishList/DeleteWishListItem", "id", (string)two[0]["id"]);
            Assert.Equal("WishList not found.", (string)vendor.Json("/Account/DeleteWishList", "id", (string)two[1]["id"])["message"]);
            Assert.Equal(2, Get(site, "/WishList/FetchWishListById").Count());
            // The owner can delete through either endpoint.
            Assert.Equal(1, (int)site.Json("/WishList/DeleteWishListItem", "id", (string)two[0]["id"])["success"]);
            Assert.Equal(1, (int)site.Json("/Account/DeleteWishList", "id", (string)two[1]["id"])["success"]);
            Assert.Empty(Get(site, "/WishList/FetchWishListById"));
        }

        [Fact]
        public void DeliveryAddressesAndAuthorisedWorkshops()
        {
            var site = SignedIn(null);
            Assert.Contains("Delivery Address", site.GetText("/Address/DeliveryAddress"));
            // Without an id this endpoint creates an address; given an id it updates that address
            // instead.
            Assert.Equal(1, (int)site.Json("/Address/CreateDeliveryAddress", "Name", "Ali", "ContactNo", "0123", "idState", "1", "idCity", "2", "Address", "1 Jalan")["success"]);
            var address = site.Json("/Address/GetAllDeliveryAddress").Single();
            Assert.Equal("Selangor", (string)address["StateName"]);
            Assert.Equal("Petaling Jaya", (string)address["CityName"]);
            string aid = (string)address["id"];
            var edit = site.Json("/Address/CreateDeliveryAddress", "id", aid, "Name", "Abu", "ContactNo", "0123", "idState", "4", "idCity", "5", "Address", "2 Jalan");
            Assert.Equal("Address Updated successfully", (string)edit["message"]);
            var read = site.Json("/Address/GetAddressById", "idAddress", aid);
            Assert.Equal("Abu", (string)read["Name"]);
            Assert.Equal("Johor Bahru", (string)read["CityName"]);
            // another user can neither read, change nor delete it
            var other = SignedIn(null);
            // A non-owner reading the address by id gets an empty body, not an error payload.
            Assert.Equal("", other.Post("/Address/GetAddressById", "idAddress", aid).Content.ReadAsStringAsync().Result);
            Assert.Equal(2, (int)other.Json("/Address/CreateDeliveryAddress", "id", aid, "Name", "Eve", "ContactNo", "9", "idState", "1", "idCity", "2", "Address", "3 Jalan")["error"]);
            Assert.Equal(2, (int)other.Json("/Address/DeleteDeliveryAddress", "id", aid)["error"]);
            // Even the owner gets 404 from a GET to the delete endpoint, and the address survives,
            // as the next assertion shows.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/Address/DeleteDeliveryAddress?id=" + aid).StatusCode);
            Assert.Equal("Abu", (string)site.Json("/Address/GetAllDeliveryAddress").Single()["Name"]);
            Assert.Equal(1, (int)site.Json("/Address/DeleteDeliveryAddress", "id", aid)["success"]);
            Assert.Empty(site.Json("/Address/GetAllDeliveryAddress"));

            string name = Unique("WS"), id = Workshop(name);
            Assert.Contains("Authorise Workshop", site.GetText("/AuthoriseWorkshop/AuthoriseWorkshop"));
            // The search is posted in lower case and still matches, so the name search ignores
            // case.
            Assert.Equal(id, (string)site.Json("/AuthoriseWorkshop/GetAllWorkshopsByName", "Wname", name.ToLower()).Single()["id"]);
            Assert.Contains(site.Json("/AuthoriseWorkshop/GetAllWorkshops"), x => (string)x["id"] == id);
            Assert.Contains(site.Json("/AuthoriseWorkshop/GetAllWorkshopsByState", "id", "4"), x => (string)x["id"] == id);
            Assert.Contains(site.Json("/AuthoriseWorkshop/FilterWorkshopeList", "stateId", "4", "cityId", "5"), x => (string)x["id"] == id);
            // The same state with a different city excludes the workshop, so the filter applies
            // both state and city.
            Assert.DoesNotContain(site.Json("/AuthoriseWorkshop/FilterWorkshopeList", "stateId", "4", "cityId", "4"), x => (string)x["id"] == id);
            Assert.Equal(5, (int)site.Json("/AuthoriseWorkshop/GetWorkshopById", "id", id)["idCity"]);
            Assert.Contains(site.Json("/AuthoriseWorkshop/GetStateByCountryId", "id", "10"), x => (string)x["Name"] == "Johor");
            Assert.Equal(name, (string)site.Json("/Address/FetchWorkshopById", "id", id).Single()["Name"]);
            Assert.Equal(name, (string)site.Json("/Address/FetchWorkshopByIdShop", "id", id)["Name"]);
            var map = site.Json("/Address/GetTapsAuthorizedWorkShopById", "id", id);
            Assert.Equal(name, (string)map["Title"]);
            // The map entry carries a fixed latitude for this workshop, whose address is in Johor
            // Bahru.
            Assert.Equal(1.4927, (double)map["Latitude"]);
            Assert.Contains(site.Json("/Address/GetTapsAuthorizedWorkShop"), x => (string)x["idAuthorizeWorkshop"] == id);

            // a submitted workshop is stored unverified and listed only once confirmed
            string asked = Unique("WS");
            // A customer submission omits the country; the stored row below nevertheless has
            // country id 10 and Verified false.
            Assert.Equal(1, (int)site.Json("/AuthoriseWorkshop/SubmitWorkshope", "Name", asked, "Address", "3 Jalan", "idState", "4", "idCity", "5")["success"]);
            Assert.Empty(site.Json("/AuthoriseWorkshop/GetAllWorkshopsByName", "Wname", asked));
            var stored = Admin.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshoplist").Single(x => (string)x["Name"] == asked);
            Assert.False((bool)stored["Verified"]);
            Assert.Equal(10, (int)stored["idCountry"]);
            // A customer's confirmation changes nothing; only the admin's confirmation makes the
            // workshop searchable.
            site.Post("/Address/ConfirmSelectedWorkshop", "Id", (string)stored["id"]);
            Assert.Empty(site.Json("/AuthoriseWorkshop/GetAllWorkshopsByName", "Wname", asked));
            Assert.Equal(1, (int)Admin.Json("/Address/ConfirmSelectedWorkshop", "Id", (string)stored["id"])["success"]);
            Assert.Single(site.Json("/AuthoriseWorkshop/GetAllWorkshopsByName", "Wname", asked));
        }

        [Fact]
        public void OrderToDeliveryAddressPaidByIPay88WithInvoice()
        {
            string name = Unique("P"), p = Product(name);
            var site = SignedIn(null);
            // Quantity 2 at 135 each, so the order must total 270.
            site.Json("/Cart/AddtoCartFromDetail", "id", p, "Qty", "2");
            site.Json("/Address/CreateDeliveryAddress", "Name", "Ali", "ContactNo", "0123", "idState", "1", "idCity", "2", "Address", "9 Jalan Baru");
            string aid = (string)site.Json("/Address/GetAllDeliveryAddress").Single()["id"];

            Assert.Contains("Order Summary", site.GetText("/OrderSummary/Index"));
            Assert.NotNull((string)Get(site, "/OrderSummary/UserDetail")["UserEmail"]);
            // The delivery address is chosen by a GET with the address id, before the summary is
            // read.
            site.GetText("/OrderSummary/SetDeliveryAddres?id=" + aid);
            var summary = Get(site, "/OrderSummary/GetOrderSummary");
            Assert.Equal("iPay88", (string)summary["PaymentGateway"]);
            // StockQty in the summary carries the cart quantity.
            Assert.Equal(2, (int)summary["lstShoppingCart"].Single()["StockQty"]);

            var order = site.Json("/Order/PlaceOrder", "PaymentMethod", "iPay88");
            string id = (string)order["OrderId"], bill = (string)order["BillNo"];
            // The bill number is the text "BillNo" followed by the order id; gateways send it back
            // as their reference.
            Assert.Equal("BillNo" + id, bill);
            Assert.Equal(270m, (decimal)order["Amount"]);
            // Placing an order empties the cart.
            Assert.Empty(site.Json("/Cart/FetchCart"));
            var mine = site.Json("/Account/GetAllOrderList").Single();
            Assert.Equal(1, (int)mine["TotalOrderItemsCount"]);
            Assert.Equal("New", (string)mine["Status"]);
            Assert.Contains("<h2>Order</h2>", site.GetText("/Order/Order"));
            Assert.Equal("9 Jalan Baru", (string)site.Json("/Order/GetAllOrederList").Single(x => (string)x["id"] == id)["ShippingAddressName"]);
            Assert.DoesNotContain(SignedIn(null).Json("/Order/GetAllOrederList"), x => (string)x["id"] == id);

            // The iPay88 callback finds the order through RefNo; Status "1" marks a paid order,
            // which the invoice later shows as PaymentStatusId 1.
            var page = Paid(site, "/OrderSummary/iPay88PaymentResponce", "MerchantCode", "M1", "PaymentId", "2", "RefNo", bill, "Amount", "270.00", "Currency", "MYR",
                "Remark", "r", "TransId", "T88", "AuthCode", "A1", "Status", "1", "ErrDesc", "", "Signature", "sig");
            Assert.Contains("RefNo: " + bill, page);
            Assert.Contains("Amount: 270.00", page);
            Assert.Contains("Currency: MYR", page);
            Assert.Contains("TransId: T88", page);
            Assert.Contains("Status: 1", page);
            Assert.Contains("OrderTotal: 270", page);
            Assert.Contains("<td>" + name + "</td>", page);
            var other = SignedIn(null);
            // Summary, invoice viewer and export all answer 404 to anyone but the order's owner.
            Assert.Equal(HttpStatusCode.NotFound, other.Get("/PaymentSummary/Index?OrderId=" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, other.Get("/Account/DocumentViewerOrderInvoiceReportDocument?ReportName=Invoice&OrderId=" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, other.Get("/Account/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id).StatusCode);
            other.GetText("/OrderSummary/SetDeliveryAddres?id=" + aid);
            // A session with an empty cart, pointed at another user's address, gets error 2 when
            // placing an order.
            Assert.Equal(2, (int)other.Json("/Order/PlaceOrder", "PaymentMethod", "COD")["error"]);

            Assert.Contains("Order Invoice Report", site.GetText("/Account/OrderInvoiceReport"));
            var view = site.GetText("/Account/DocumentViewerOrderInvoiceReportDocument?ReportName=Invoice&OrderId=" + id);
            Assert.Equal(bill, Cell(view, "PurchaseOrderNumber"));
            Assert.Equal(name, Cell(view, "Name"));
            var export = site.Get("/Account/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id);
            // The export is served as a download named Invoice.html.
            Assert.Equal("Invoice.html", export.Content.Headers.ContentDisposition.FileName);
            var html = site.GetText("/Account/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id);
            Assert.Equal("9 Jalan Baru", Cell(html, "ShippingAddress"));
            // City id 2, chosen when the address was created, shows up as Petaling Jaya.
            Assert.Equal("Petaling Jaya", Cell(html, "ShippingCity"));
            Assert.Equal("T88", Cell(html, "AuthorizationTransactionCode"));
            Assert.Equal("1", Cell(html, "PaymentStatusId"));
        }

        [Fact]
        public void WorkshopOrdersCommissionAndGatewayCallbacks()
        {
            string p = Product(Unique("P")), shop = Unique("WS"), ws = Workshop(shop);
            var site = SignedIn(null);
            site.Json("/Cart/AddtoCart", "id", p);
            // Choosing an authorised workshop makes it the shipping destination in place of a
            // delivery address.
            site.GetText("/OrderSummary/SetAuthorizeWorkshop?id=" + ws);
            var order = site.Json("/Order/PlaceOrder", "PaymentMethod", "revPay");
            string id = (string)order["OrderId"];
            var page = Paid(site, "/OrderSummary/revPayPaymentResponce", "MerchantId", "M9", "TxnModel", "SALE", "RefNo", (string)order["BillNo"], "TxnCur", "MYR", "TxnAmt", "135.00",
                "TxnDesc", "d", "TxnId", "R77", "TxnStatus", "00", "ErrDesc", "", "Version", "1", "Signature", "s", "SettlementCur", "MYR", "SettlementAmt", "135.00");
            Assert.Contains("TransId: R77", page);
            Assert.Contains("Currency: MYR", page);
            Assert.Contains("Status: 00", page);
            Assert.Contains("PaymentMethod: revPay", page);
            var html = site.GetText("/Account/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id);
            // With a workshop destination, the invoice's shipping customer name is the workshop's
            // name.
            Assert.Equal(shop, Cell(html, "ShippingCustomerName"));
            Assert.Equal(ws, Cell(html, "AuthorizeWorkId"));
            // For a plain customer the workshop earns 20% of the 135 sale: 27.
            Assert.Equal(27m, decimal.Parse(Cell(html, "AuthorizeWorkshopCommission")));
            Assert.Equal("R77", Cell(html, "AuthorizationTransactionCode"));

            // a customer in a role earns the workshop no commission
            var workshop = SignedIn("Workshop");
            workshop.Json("/Cart/AddtoCart", "id", p);
            workshop.GetText("/OrderSummary/SetAuthorizeWorkshop?id=" + ws);
            // The 80% workshop price also holds in the order summary, and the order totals 108.
            Assert.Equal(108m, (decimal)Get(workshop, "/OrderSummary/GetOrderSummary")["lstShoppingCart"].Single()["SalePrice"]);
            order = workshop.Json("/Order/PlaceOrder", "PaymentMethod", "paydollar");
            Assert.Equal(108m, (decimal)order["Amount"]);
            id = (string)order["OrderId"];
            // For paydollar, a successcode of "0" is shown as Status 1 on the summary, while Cur
            // is echoed as posted.
            page = Paid(workshop, "/OrderSummary/paydollarPaymentResponce", "successcode", "0", "Ref", (string)order["BillNo"], "PayRef", "9", "Amt", "135", "Cur", "458");
            Assert.Contains("Status: 1", page);
            Assert.Contains("Currency: 458", page);
            html = workshop.GetText("/Account/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id);
            // An order placed by a Workshop-role customer has an empty commission cell.
            Assert.Equal("", Cell(html, "AuthorizeWorkshopCommission"));
            Assert.Equal("1", Cell(html, "PaymentStatusId"));
            // A failed-payment callback on the same bill sets the status to 0, and the invoice's
            // PaymentStatusId follows.
            page = Paid(workshop, "/OrderSummary/paydollarPaymentResponcefailed", "successcode", "1", "Ref", (string)order["BillNo"], "errMsg", "declined");
            Assert.Contains("Status: 0", page);
            Assert.Equal("0", Cell(workshop.GetText("/Account/ExportDocumentViewerOrderInvoiceReportDocument?OrderId=" + id), "PaymentStatusId"));
        }
    }
}
