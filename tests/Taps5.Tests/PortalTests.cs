/*
 * Integration tests that drive the site over HTTP through several Site sessions, each signed in
 * under its own role (Admin, Logistic, Workshop, Vendor or a plain customer), and check the
 * TapsAdmin portal pages. The CreateProduct helper builds back-office data as Admin, and
 * PlaceOrder runs the storefront checkout for a signed-in customer. The tests then read the portal
 * lists as the matching role. Names carry random suffixes from Unique, so a Single filter over a
 * list finds only the row the test just made among whatever the site already holds.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class PortalTests
    {
        /// <summary>
        /// Keeps the prefix and appends the first 10 characters of a new GUID in "N" format, which
        /// has no hyphens. For example, Unique("v") yields "v" followed by 10 lowercase hex digits.
        /// </summary>
        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        // A product made in the back office, with its vendor when given; returns its id.
        static int CreateProduct(string name, string idVendor = "")
        {
            // A separate Site is used, so the admin sign-in does not replace the session of the
            // Site the caller is using.
            var admin = new Site();
            admin.SignInAs("Admin");
            // idForVehicleSave "0" copies no vehicles from another product. idVendor is posted
            // even when it is empty.
            var made = admin.Json("/FrontTaps/Product/CreateProduct", "idForVehicleSave", "0", "Name", name, "idComponent", "1",
                "RegularPrice", "100", "SalePrice", "0", "Condition", "Used", "Weight", "2", "idVendor", idVendor);
            Assert.Equal(1, (int)made["success"]);
            // The id is read back by searching for the name. Single throws unless exactly one
            // product matches, which is why callers pass Unique names.
            return (int)admin.Json("/FrontTaps/Product/GetAllProductBySearch", "q", name).Single()["id"];
        }

        // The storefront's order: the signed-in customer adds the product to the cart, picks a new delivery address
        // and places the order; returns the order id.
        static int PlaceOrder(Site customer, int idProduct, string address)
        {
            // The cart must hold the product before checkout, so a failed add stops the test here.
            Assert.Equal(1, (int)customer.Json("/Cart/AddtoCart", "id", idProduct.ToString())["success"]);
            customer.Json("/Address/CreateDeliveryAddress", "Name", "Ali", "ContactNo", "0123", "idState", "1", "idCity", "1", "Address", address);
            // Single expects the customer to have exactly one delivery address. Each PlaceOrder
            // call therefore needs a freshly signed-in customer.
            var idAddress = customer.Json("/Address/GetAllDeliveryAddress").Single()["id"];
            // The address must be chosen for the order summary before PlaceOrder is posted.
            customer.Get("/OrderSummary/SetDeliveryAddres?id=" + idAddress);
            var placed = customer.Json("/Order/PlaceOrder", "PaymentMethod", "Cash");
            Assert.Equal(1, (int)placed["success"]);
            return (int)placed["OrderId"];
        }

        /// <summary>
        /// A vendor is created with its pickup address in BillingAddress1, and a product is created
        /// for that vendor and ordered by a new customer. The Logistic role must see the item with
        /// both addresses, then move it to Delivered.
        /// </summary>
        [Fact]
        public void LogisticListsOrderItemsAndChangesTheirStatus()
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            string vendorUser = Unique("v") + "@taps.test", pickup = Unique("Pickup ");
            admin.Json("/FrontTaps/Vendor/CreateVendor", "UserName", vendorUser, "Password", "Secret#123", "VendorCode", vendorUser, "BillingAddress1", pickup);
            // The vendor id is found by its unique user name in the full vendor list.
            var idVendor = admin.Json("/FrontTaps/Vendor/GetAllVendor").Single(v => (string)v["UserName"] == vendorUser)["id"];
            int idProduct = CreateProduct(Unique("Bumper "), idVendor.ToString());
            var customer = new Site();
            // A null role signs the session in as a plain customer.
            customer.SignInAs(null);
            string address = Unique("Jalan ");
            int idOrder = PlaceOrder(customer, idProduct, address);

            var logistic = new Site();
            logistic.SignInAs("Logistic");
            Assert.Contains("<h2>Logistic</h2>", logistic.GetText("/TapsAdmin/Logistic/Index"));
            // The logistic list holds items from all orders, so the test filters on the id of the
            // order it just placed.
            var item = logistic.Json("/TapsAdmin/Logistic/GetOrderItems").Single(x => (int)x["OrderId"] == idOrder);
            Assert.Equal("New", (string)item["Status"]);
            Assert.Equal(address, (string)item["ShippingAddress"]);
            Assert.Equal(pickup, (string)item["PickupAddress"]);
            // The product was created at RegularPrice 100. The workshop test expects 108 for
            // UnitPriceInclTax on a product with no vendor.
            Assert.Equal(135m, (decimal)item["PriceInclTax"]);

            // A GET to UpdateOrderStatus is answered 404, so only a POST can change a status.
            Assert.Equal(HttpStatusCode.NotFound, logistic.Get("/TapsAdmin/Logistic/UpdateOrderStatus?id=5&updateIds=" + item["id"]).StatusCode);
            // Status id 5 is the status the list then shows as "Delivered". updateIds carries the
            // order item id, not the order id.
            Assert.True((bool)logistic.Json("/TapsAdmin/Logistic/UpdateOrderStatus", "id", "5", "updateIds", item["id"].ToString()));
            // The list is read again to see the stored status.
            item = logistic.Json("/TapsAdmin/Logistic/GetOrderItems").Single(x => (int)x["OrderId"] == idOrder);
            Assert.Equal("Delivered", (string)item["Status"]);
            // An unknown item: the exception's message comes back.
            Assert.Equal("Object reference not set to an instance of an object", (string)logistic.Json("/TapsAdmin/Logistic/UpdateOrderStatus", "id", "5", "updateIds", "-1"));
            // The portal is for the Logistic role only.
            Assert.Equal(HttpStatusCode.Found, customer.Get("/TapsAdmin/Logistic/GetOrderItems").StatusCode);
        }

        /// <summary>
        /// Checks that a GET cannot trigger the TapsManage password reset, and that a plain
        /// customer's credentials are refused at the portal login with a message rather than signed
        /// in.
        /// </summary>
        [Fact]
        public void PortalPasswordResetsOnlyOnAPost()
        {
            var site = new Site();
            string user = site.SignInAs(null);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/TapsAdmin/TapsManage/ResetPassword?Email=" + user).StatusCode);
            Assert.Contains("You are not authorize user.", site.Post("/TapsAdmin/TapsManage/Index", "UserName", user, "Password", "Secret#123").Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The same product is ordered by a Workshop user and by another customer. The workshop
        /// list must hold only the first order.
        /// </summary>
        [Fact]
        public void WorkshopListsOnlyItsOwnOrders()
        {
            string name = Unique("Radiator ");
            int idProduct = CreateProduct(name);
            var workshop = new Site();
            string user = workshop.SignInAs("Workshop");
            int idOrder = PlaceOrder(workshop, idProduct, "Jalan 1");
            var other = new Site();
            other.SignInAs(null);
            PlaceOrder(other, idProduct, "Jalan 2");

            Assert.Contains("<h2>Workshop</h2>", workshop.GetText("/TapsAdmin/WorkShop/Index"));
            // The Workshop user is new and placed one order, so Single also proves the other
            // customer's order is left out.
            var item = workshop.Json("/TapsAdmin/WorkShop/GetAllOrderByUser").Single();
            Assert.Equal(idOrder, (int)item["OrderId"]);
            Assert.Equal(idProduct, (int)item["ProductId"]);
            Assert.Equal(name, (string)item["ProductName"]);
            Assert.Equal(user, (string)item["CustomerName"]);
            // The price is for the RegularPrice 100 product made with no vendor.
            Assert.Equal(108m, (decimal)item["UnitPriceInclTax"]);
            // The answer is refused to GET, and the portal to users without the Workshop role.
            Assert.Equal(HttpStatusCode.InternalServerError, workshop.Get("/TapsAdmin/WorkShop/GetAllOrderByUser").StatusCode);
            // A user without the Workshop role is redirected (302) instead of being shown the
            // page.
            Assert.Equal(HttpStatusCode.Found, other.Get("/TapsAdmin/WorkShop/Index").StatusCode);
        }

        /// <summary>
        /// Parses the body of a plain GET as JSON. The look-up tests use it, and these pages are
        /// read here without signing in.
        /// </summary>
        static JToken Get(Site site, string path)
        {
            return JToken.Parse(site.GetText(path));
        }

        /// <summary>
        /// Uses an anonymous Site, so the look-up page and lists need no sign-in. The ids and names
        /// checked are expected seed rows.
        /// </summary>
        [Fact]
        public void LookUpListsCountriesStatesAndCities()
        {
            var site = new Site();
            Assert.Contains("<h2>Lookup</h2>", site.GetText("/TapsAdmin/LookUp/Index"));
            Assert.Equal("Malaysia", (string)Get(site, "/TapsAdmin/LookUp/GetAllCountry").Single(x => (int)x["id"] == 10)["Country"]);
            var state = Get(site, "/TapsAdmin/LookUp/GetAllCountryState").Single(x => (int)x["id"] == 1);
            Assert.Equal("Selangor", (string)state["Name"]);
            Assert.Equal("Malaysia", (string)state["CountryName"]);
            Assert.Equal(new[] { "Shah Alam", "Petaling Jaya" }, Get(site, "/TapsAdmin/LookUp/GetCityByStateId/1").Select(x => (string)x["Name"]));
            // An unknown state id gives an empty list, not an error.
            Assert.Empty(Get(site, "/TapsAdmin/LookUp/GetCityByStateId/999"));
            var cities = Get(site, "/TapsAdmin/LookUp/GetAllStateCity");
            // The "row" field must number the cities 1, 2, 3 and so on in list order, with no gaps
            // or repeats.
            Assert.Equal(Enumerable.Range(1, cities.Count()), cities.Select(x => (int)x["row"]));
            Assert.Equal("Johor", (string)cities.Single(x => (int)x["id"] == 5)["StateName"]);
        }

        /// <summary>
        /// Imports a vehicle through both back-office importers, then checks that the anonymous
        /// look-up endpoints find it by make, model, trim, year and year range.
        /// </summary>
        [Fact]
        public void LookUpFindsImportedVehiclesByMakeModelAndYear()
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            // An empty prefix makes id the bare 10 hex characters. The Mk/Md/Tr prefixes keep
            // make, model and trim names apart.
            string id = Unique(""), make = "Mk" + id, model = "Md" + id, trim = "Tr" + id;
            // The back office's imports: the vehicle first, then the product import that links it to year id 31 (2020).
            admin.Upload("/FrontTaps/ImportExcel/Index", "file", id + ".xlsx", Site.Book(
                "Products\nComponentName|Name|Description|RegularPrice|SalePrice|SalePriceDateFrom|SalePriceDateTo|StockQty|Warranty|Condition|Weight|VolumeL|VolumeW|VolumeH|DeliveryPrice\nBumper|P" + id + "|x|10|12",
                "Vehicles\nProductName|MakeName|ModelName|Year|Trim|Engine|Transmission\nP" + id + "|" + make + "|" + model + "|2020|" + trim + "|En" + id + "|Tm" + id));
            // The Parts sheet is imported with RowNumber 1 because its header is the first row.
            admin.Upload("/FrontTaps/Product/ImportExcel", "file", id + "p.xlsx", Site.Book(
                "Parts\nMake|Model|Trim|Engine|Transmission|Product Name|Component|Price|Selling Price\n" + make + "|" + model + "|" + trim + "|En" + id + "|Tm" + id + "|Q" + id + "|Bumper|10|12"),
                "Sheet", "Parts", "RowNumber", "1");

            var site = new Site();
            // Each name carries the test's id, so Single picks this run's make.
            int idMake = (int)Get(site, "/TapsAdmin/LookUp/GetAllMake").Single(x => (string)x["Make"] == make)["id"];
            var found = Get(site, "/TapsAdmin/LookUp/GetAllModel").Single(x => (string)x["Name"] == model);
            Assert.Equal(make, (string)found["Make"]);
            int idModel = (int)found["id"];
            // A newly imported make has just the one model, so Single holds.
            Assert.Equal(idModel, (int)Get(site, "/TapsAdmin/LookUp/GetModelDataByMakeId/" + idMake).Single()["id"]);
            int idTrim = (int)Get(site, "/TapsAdmin/LookUp/GetAllTrim").Single(x => (string)x["Trim"] == trim)["id"];
            Assert.Equal("2020", (string)Get(site, "/TapsAdmin/LookUp/GetAllYear").Single(x => (int)x["id"] == 31)["Year"]);

            // The model has one vehicle. Its trim, engine, transmission and make names are
            // compared in the order of the key list.
            var vehicle = Get(site, "/TapsAdmin/LookUp/GetVehicles/" + idModel).Single();
            Assert.Equal(new[] { trim, "En" + id, "Tm" + id, make }, new[] { "TrimName", "EngineName", "TransmissionName", "Make" }.Select(k => (string)vehicle[k]));
            // The vehicle's id leads to its single year row, which must be year id 31.
            var year = Get(site, "/TapsAdmin/LookUp/FetchTransmissionYearLst/" + vehicle["id"]).Single();
            Assert.Equal(31, (int)year["idYear"]);
            Assert.Contains(Get(site, "/TapsAdmin/LookUp/GetAllTrimByYearId/31"), x => (int)x["idTrim"] == idTrim);
            // The year range is inclusive, so 2020 to 2020 finds the 2020 vehicle. The reversed
            // range 2021 to 2019 finds nothing.
            var filtered = Get(site, "/TapsAdmin/LookUp/FilterVehicleList?idModel=" + idModel + "&FromYear=2020&ToYear=2020").Single();
            Assert.Equal(new[] { "2020", trim, make }, new[] { "Year", "TrimName", "Make" }.Select(k => (string)filtered[k]));
            Assert.Empty(Get(site, "/TapsAdmin/LookUp/FilterVehicleList?idModel=" + idModel + "&FromYear=2021&ToYear=2019"));
            // No importer writes model-trim links.
            Assert.Empty(Get(site, "/TapsAdmin/LookUp/GetAllTrimByModelId/" + idModel));
            // An unknown combination has no year list: the null it finds throws.
            Assert.Equal(HttpStatusCode.InternalServerError, site.Get("/TapsAdmin/LookUp/FetchTransmissionYearLst/-1").StatusCode);
        }

        /// <summary>
        /// CheckUser must answer true only for a signed-in Vendor. A customer and an anonymous Site
        /// both get false.
        /// </summary>
        [Fact]
        public void LookUpTellsVendorsAndCountsTheirInventory()
        {
            var vendor = new Site();
            string user = vendor.SignInAs("Vendor");
            var customer = new Site();
            customer.SignInAs(null);
            Assert.True((bool)vendor.Json("/TapsAdmin/LookUp/CheckUser"));
            Assert.False((bool)customer.Json("/TapsAdmin/LookUp/CheckUser"));
            Assert.False((bool)new Site().Json("/TapsAdmin/LookUp/CheckUser"));

            var admin = new Site();
            admin.SignInAs("Admin");
            // The vendor id is looked up by user name in the admin's vendor list and sent as a
            // query value.
            string idVendor = admin.Json("/FrontTaps/Vendor/GetAllVendor").Single(v => (string)v["UserName"] == user)["id"].ToString();
            string inventory = "/TapsAdmin/LookUp/GetTotalInventory?idVendor=" + idVendor;
            // Counted from what is there: the importers give their products vendor id 4.
            int count = int.Parse(vendor.GetText(inventory));
            CreateProduct(Unique("Bonnet "), idVendor);
            int idProduct = CreateProduct(Unique("Bonnet "), idVendor);
            // Two new products for the vendor raise the count by two, and deleting one lowers it
            // by one. The starting count is taken rather than assumed.
            Assert.Equal(count + 2, int.Parse(vendor.GetText(inventory)));
            admin.Json("/FrontTaps/Product/DeleteProduct", "id", idProduct.ToString());
            Assert.Equal(count + 1, int.Parse(vendor.GetText(inventory)));
        }
    }
}
