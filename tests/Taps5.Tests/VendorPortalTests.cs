/*
 * End-to-end tests of the vendor portal, driven over HTTP against the running site. Each test
 * signs in a new vendor through Site, then seeds data through the site's own endpoints (Excel
 * import, AddVendorProduct, storefront cart and order) and reads it back as JSON or as downloaded
 * workbooks. GUID-based vendor codes and product names keep tests apart on a shared database, so
 * lookups pick rows by name or id instead of counting on an empty store. Most posts use id 1 for
 * make, model, component, state and city.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Taps5.Tests
{
    /// <summary>The vendor portal (TapsAdmin/Vendor) through the started site, signed in as a vendor.</summary>
    public class VendorPortalTests
    {
        /// <summary>
        /// Path prefix for portal actions; the helpers and most calls below append an action name
        /// to it.
        /// </summary>
        const string Vp = "/TapsAdmin/Vendor/";

        /// <summary>
        /// Signs a new Site in with the Vendor role under a fresh vendor code; the code is handed
        /// back so VendorId can find the vendor row made for it.
        /// </summary>
        static Site Vendor(out string code)
        {
            var site = new Site();
            // "V" plus ten hex characters of a GUID keeps vendor codes unique across tests and
            // runs.
            code = "V" + Guid.NewGuid().ToString("N").Substring(0, 10);
            site.SignInAs("Vendor", code);
            return site;
        }

        static int VendorId(Site site, string code)
        {
            // Matches on VendorCode in the admin's full vendor list; First throws when no vendor
            // has that code.
            return (int)JToken.Parse(Site.Admin.GetText("/FrontTaps/Vendor/GetAllVendor")).First(v => (string)v["VendorCode"] == code)["id"];
        }

        static JToken Get(Site site, string path)
        {
            // Parses the body as JSON, so an action that answers with an empty body makes this
            // throw.
            return JToken.Parse(site.GetText(Vp + path));
        }

        /// <summary>
        /// Unlike Site.Book, every cell is written as a string, numbers included, at row r + 1 and
        /// column c + 1.
        /// </summary>
        static byte[] Xlsx(string sheetName, params string[][] rows)
        {
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add(sheetName);
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        sheet.Cells[r + 1, c + 1].Value = rows[r][c];
                return package.GetAsByteArray();
            }
        }

        static ExcelWorksheet Sheet(byte[] data)
        {
            // Opens the downloaded bytes as a workbook so assertions can read cell text.
            return new ExcelPackage(new MemoryStream(data)).Workbook.Worksheets[1];
        }

        /// <summary>
        /// Column heads of the import sheet, in the same order ImportRow fills its values.
        /// </summary>
        static readonly string[] ImportHeader = { "Make", "Model", "Trim", "Engine", "Transmission", "Product Name", "Component", "Price" };

        /// <summary>
        /// One import row for the reference vehicle at price 120; passing another engine makes the
        /// import add a vehicle of its own.
        /// </summary>
        static string[] ImportRow(string product, string engine = "1.3L")
        {
            return new[] { "Proton", "Saga", "Standard", engine, "Manual", product, "Bumper", "120" };
        }

        /// <summary>Imports one product of the component Bumper (which AddVendorProduct needs), then adds the vendor's
        /// own Bumper for the reference vehicle (Proton Saga Standard 1.3L, 2020) and returns its id.</summary>
        static int AddProduct(Site site, int vendorId, string name, string price)
        {
            // The imported product is named "I" + name, so the lookup by name below finds only the
            // product added next.
            site.Upload(Vp + "ImportExcel", "file", "one.xlsx", Xlsx("sheet1", ImportHeader, ImportRow("I" + name)));
            // Item Age and Product No are posted as "key:value" and come back as meta rows "Item
            // Age=2" and "Product No=A1".
            Assert.Equal(true, (bool)site.Json(Vp + "AddVendorProduct", "idComponent", "1", "idModelTrimTransmission", "1", "Make", "1", "Model", "1",
                "ItemPrice", price, "ProductName", name, "Condition", "Used", "Quantity", "3", "Warranty", "6", "DeliveryPrice", "5",
                "IsPosted", "false", "ItemAge", "Item Age:2", "ProductNo", "Product No:A1", "idVendor", vendorId.ToString()));
            // Reads the new id back by its unique name; First throws when the add saved nothing.
            return (int)Get(site, "FetchSaveProcessByVendorId").First(p => (string)p["ProductName"] == name)["idProduct"];
        }

        /// <summary>A customer orders the product as the storefront does.</summary>
        static void PlaceOrder(int product)
        {
            // A new user with no role acts as the customer, so the order does not come from the
            // vendor's own session.
            var customer = new Site();
            customer.SignInAs(null);
            customer.Post("/Cart/AddtoCart", "id", product.ToString());
            customer.Post("/Address/CreateDeliveryAddress", "Name", "Ali", "ContactNo", "0123", "idState", "1", "idCity", "1", "Address", "1 Jalan Satu");
            // The customer is new, so the first listed address is the one just created.
            customer.GetText("/OrderSummary/SetDeliveryAddres?id=" + JToken.Parse(customer.GetText("/Address/GetAllDeliveryAddress"))[0]["id"]);
            // A cash-on-delivery order of the cart; success 1 means it was placed.
            Assert.Equal(1, (int)customer.Json("/Order/PlaceOrder", "PaymentMethod", "COD")["success"]);
        }

        [Fact]
        public void PortalPagesRender()
        {
            string code;
            var site = Vendor(out code);
            // Each portal page is checked only by its heading.
            Assert.Contains("<h2>Vendor Orders</h2>", site.GetText(Vp + "Order"));
            Assert.Contains("<h2>Sales Report</h2>", site.GetText(Vp + "SalesReport"));
            Assert.Contains("<h2>Inventory</h2>", site.GetText(Vp + "Inventory"));
            Assert.Contains("<h2>Add Item</h2>", site.GetText(Vp + "AddItem"));
        }

        [Fact]
        public void CategoryFiltersGiveTheirGroupsUnlessUnchanged()
        {
            string code;
            var site = Vendor(out code);
            // The body-group list is expected to carry Alternator as well as Bumper.
            var all = Get(site, "FilterCategoryByBodyGroup");
            Assert.Contains(all, c => (string)c["Name"] == "Bumper");
            Assert.Contains(all, c => (string)c["Name"] == "Alternator");
            Assert.All(Get(site, "FilterCategoryByElectricalGroup"), c => Assert.Equal("Electrical Group", (string)c["CategoryName"]));
            Assert.Contains(Get(site, "FilterCategoryByEngine"), c => (string)c["Name"] == "Radiator" && (string)c["CategoryName"] == "Engine, Fuel Group");
            Assert.Contains(Get(site, "FilterCategoryByPowerTrain"), c => (string)c["Name"] == "Gearbox" && (string)c["CategoryName"] == "Power Train, Chassis Group");
            // A client that holds the list of the last update gets nothing new.
            string updated = ((DateTime)all[0]["UpdatedDate"]).ToLocalTime().ToString("MM dd yyyy HH:mm:ss");
            // The stamp of the first row is sent back in local time as "MM dd yyyy HH:mm:ss".
            Assert.Empty(Get(site, "FilterCategoryByEngine?UpdatedDate=" + Uri.EscapeDataString(updated)));
            // In that format "01 02 2000" is 2 January 2000, older than any update, so the full
            // list returns.
            Assert.NotEmpty(Get(site, "FilterCategoryByEngine?UpdatedDate=" + Uri.EscapeDataString("01 02 2000 00:00:00")));
        }

        [Fact]
        public void ImportedInventoryPagesChangesStatusExportsAndDeletes()
        {
            string code;
            var site = Vendor(out code);
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A header row plus 11 rows named tag-0 to tag-10; the tag keeps names unique.
            var rows = new[] { ImportHeader }.Concat(Enumerable.Range(0, 11).Select(i => ImportRow(tag + "-" + i))).ToArray();
            // A good import redirects to AddItem, and its message shows on the next render of that
            // page.
            var answer = site.Upload(Vp + "ImportExcel", "file", "items.xlsx", Xlsx("sheet1", rows));
            Assert.EndsWith("/AddItem", answer.Headers.Location.ToString());
            Assert.Contains("File Import Successfully", site.GetText(Vp + "AddItem"));
            // An upload named .txt is refused.
            site.Upload(Vp + "ImportExcel", "file", "items.txt", new byte[] { 1 });
            Assert.Contains("Import file is not Excel File", site.GetText(Vp + "AddItem"));
            // A sheet not named "sheet1" is refused; the total of 11 below shows the refused
            // uploads added nothing.
            site.Upload(Vp + "ImportExcel", "file", "other.xlsx", Xlsx("other", rows));
            Assert.Contains("Please enter valid sheet name.", site.GetText(Vp + "AddItem"));

            // Ten products a page.
            var first = Get(site, "FetchInventoryProducts?page=1");
            // 11 products give 2 pages, the second holding a single product.
            Assert.Equal(11, (int)first["total"]);
            Assert.Equal(2, (int)first["pager"]["TotalPages"]);
            Assert.Equal(10, first["list"].Count());
            var last = Get(site, "FetchInventoryProducts?page=2")["list"].Single();
            Assert.Equal("Bumper", (string)last["ComponentName"]);
            // Imported products start On-hold, not posted.
            Assert.Equal("On-hold", (string)last["Status"]);
            var vehicle = last["ProductVehicle"].Single();
            // The sheet has no year column, yet the vehicle is expected to carry the year 2020.
            Assert.Equal("Proton Saga Standard 2020 1.3L Manual", vehicle["MakeName"] + " " + vehicle["ModelName"] + " " + vehicle["TrimName"] + " " + vehicle["Year"] + " " + vehicle["EngineName"] + " " + vehicle["TransmissionName"]);

            // The ids of the first two products, joined with commas for the export query; the
            // status post sends each one as its own updateIds field.
            string ids = string.Join(",", first["list"].Take(2).Select(p => (string)p["idProduct"]));
            Assert.True((bool)site.Json(Vp + "ProductStatusChange", "updateIds", ids.Split(',')[0], "updateIds", ids.Split(',')[1], "Status", "true"));
            // Status "true" is expected to mark both as Posted on page 1.
            Assert.Equal(2, Get(site, "FetchInventoryProducts?page=1")["list"].Count(p => (string)p["Status"] == "Posted"));

            var excel = site.Get(Vp + "GetVendorExcel?updateIds=" + ids);
            // The export comes as an attachment named Inventory.xlsx.
            Assert.Contains("attachment; filename=Inventory.xlsx;", excel.Content.Headers.ToString());
            var sheet = Sheet(excel.Content.ReadAsByteArrayAsync().Result);
            // Column 1 holds the status, 3 the component and 4 the vehicle.
            Assert.Equal("Posted", sheet.Cells[3, 1].Text);
            Assert.Equal("Bumper", sheet.Cells[3, 3].Text);
            Assert.Contains("Proton Saga Standard 1.3L 2020", sheet.Cells[3, 4].Text);
            // With two ids the rows end at row 3, so an empty row 4 shows nothing else was
            // exported.
            Assert.Equal("", sheet.Cells[4, 1].Text);

            // Another vendor can't delete these; their vendor can.
            string other;
            // The other vendor's call still answers true; only the unchanged total of 11 shows
            // nothing was deleted.
            Assert.True((bool)Vendor(out other).Json(Vp + "DeleteInventoryProduct", "idProducts", ids.Split(',')[0]));
            Assert.Equal(11, (int)Get(site, "FetchInventoryProducts")["total"]);
            Assert.True((bool)site.Json(Vp + "DeleteInventoryProduct", "idProducts", ids.Split(',')[0]));
            // After the owner's delete the total falls to 10 and that id leaves the list.
            var after = Get(site, "FetchInventoryProducts");
            Assert.Equal(10, (int)after["total"]);
            Assert.DoesNotContain(after["list"], p => (string)p["idProduct"] == ids.Split(',')[0]);
        }

        [Fact]
        public void AddUpdateAndDeleteVendorProductWithMovingAveragePriceAndItsMail()
        {
            string code;
            var site = Vendor(out code);
            int vendorId = VendorId(site, code);
            string name = "B" + Guid.NewGuid().ToString("N");
            // Posted at 50; the saved record keeps 50 while the listing shows the sale price.
            int id = AddProduct(site, vendorId, name, "50");
            var saved = Get(site, "FetchSaveProcessByVendorId").Single(p => (int)p["idProduct"] == id);
            Assert.Equal("Proton Saga Standard 1.3L 2020 2020", (string)saved["VehicleName"]);
            Assert.Equal(50m, (decimal)saved["ItemPrice"]);
            // Each "key:value" pair is split on the colon into a meta key and value, kept in the
            // order posted.
            Assert.Equal(new[] { "Item Age=2", "Product No=A1" }, saved["ProductMetaMgmt"].Select(m => m["MetaKey"] + "=" + m["MetaValue"]));
            // The sale price is the item price and 30 %.
            Func<JToken> listed = () => Get(site, "FetchInventoryProducts")["list"].Single(p => (int)p["idProduct"] == id);
            // 50 plus 30 % is 65.
            Assert.Equal(65m, (decimal)listed()["ItemPrice"]);
            // A single vehicle row, the reference vehicle.
            Assert.Single(listed()["ProductVehicle"]);
            // A part imported for a vehicle the import makes (an engine of its own) is found by that vehicle, which
            // its detail shows; a product added for that vehicle takes the years of its year rows and is saved with it.
            site.Upload(Vp + "ImportExcel", "file", "e.xlsx", Xlsx("sheet1", ImportHeader, ImportRow("J" + name, "E" + name)));
            // The vehicle made by the import is found by its engine name "E" + name in the
            // storefront's vehicle list.
            string fit = (string)site.Json("/Filter/GetVehicles/1").Single(v => (string)v["EngineName"] == "E" + name)["id"];
            // A storefront search for the imported part, with the new vehicle's id passed as
            // idTrim.
            var part = site.Json("/Filter/FilterLeftMenu", "idMake", "1", "idModel", "1", "idTrim", fit, "SearchText", "J" + name, "items", "false")["list"].Single();
            // The part's detail lists only that vehicle.
            var shown = site.Json("/ProductDetail/GetVahicleListByProductId", "idProduct", (string)part["id"]).Single();
            Assert.Equal("E" + name + " Manual", shown["EngineName"] + " " + shown["TransmissionName"]);
            // The same vehicle through the back-office lookup for model 1 and the year 2020,
            // giving the id to post as idModelTrimTransmission.
            string vehicle = (string)JToken.Parse(site.GetText("/TapsAdmin/LookUp/FilterVehicleList?idModel=1&FromYear=2020&ToYear=2020")).Single(v => (string)v["EngineName"] == "E" + name)["id"];
            // No Year field is posted here.
            Assert.True((bool)site.Json(Vp + "AddVendorProduct", "idComponent", "1", "idModelTrimTransmission", vehicle, "Make", "1", "Model", "1", "ItemPrice", "50", "ProductName", "E" + name, "IsPosted", "false", "idVendor", vendorId.ToString()));
            var added = Get(site, "FetchSaveProcessByVendorId").Single(p => (string)p["ProductName"] == "E" + name);
            Assert.Equal("Proton Saga Standard E" + name + " 2020 2020", (string)added["VehicleName"]);
            // The saved Vehicle field holds the vehicle id that was posted.
            Assert.Equal(vehicle, (string)added["Vehicle"]);

            // The maximum price is the item price times CostPrice (1) twice: 50 here.
            Assert.StartsWith("Your Regular Price is Higher then Maximum Price.", (string)site.Json(Vp + "AddVendorProduct", "idComponent", "1",
                "idModelTrimTransmission", vehicle, "Make", "1", "Model", "1", "ItemPrice", "51", "ProductName", name + "x", "idVendor", vendorId.ToString()));

            // Another vendor can't update or strip the product; an update for a component with no products changes nothing.
            string other;
            // A second vendor, used to try changes on the first vendor's product.
            var stranger = Vendor(out other);
            // The update posts Year "2018-2019", price 40, condition New and one meta row (Item
            // Age 3); only the caller and the component vary.
            Func<Site, string, JToken> update = (s, component) => s.Json(Vp + "UpdateVendorProduct", "idProduct", id.ToString(), "idComponent", component,
                "idModelTrimTransmission", "1", "Make", "1", "Model", "1", "Year", "2018-2019", "ItemPrice", "40", "Condition", "New", "Quantity", "2",
                "IsPosted", "false", "idVendor", vendorId.ToString(), "ImageUrl", "p" + name + ".jpg", "ProductMetaMgmt[0].MetaKey", "Item Age", "ProductMetaMgmt[0].MetaValue", "3");
            Assert.Equal("No Product Found", (string)update(stranger, "1"));
            Assert.Equal("No Product Found", (string)update(site, "999"));
            // The stranger's delete is sent without checking its answer; the reads after it show
            // the product untouched: price 65, one vehicle, two meta rows.
            stranger.Post(Vp + "DeleteVendorProduct", "idProduct", id.ToString());
            Assert.Equal(65m, (decimal)listed()["ItemPrice"]);
            Assert.Single(listed()["ProductVehicle"]);
            Assert.Equal(2, listed()["ProductMetaMgmt"].Count());

            // Updating sets the moving average price (item price times CostPrice) and the sale price (135 % of it), the years and the meta rows.
            Assert.Equal(true, (bool)update(site, "1"));
            var updated = listed();
            // 40 posted becomes 54 listed: with CostPrice 1 the moving average is 40, and 40 ×
            // 1.35 = 54.
            Assert.Equal(54m, (decimal)updated["ItemPrice"]);
            Assert.Equal("New", (string)updated["Condition"]);
            // The year range "2018-2019" is split into one vehicle row per year.
            Assert.Equal(new[] { "2018", "2019" }, updated["ProductVehicle"].Select(v => (string)v["Year"]));
            // The single posted meta row replaces the two earlier ones.
            Assert.Equal("3", (string)updated["ProductMetaMgmt"].Single()["MetaValue"]);

            // The mail is written as a file; it is found among all files in src/App_Data/Mail by
            // its body text, since other tests write there too.
            site.Post(Vp + "SendMailToVendor", "vendorId", vendorId.ToString(), "ProductName", name);
            // This path assumes the runner's folder lies five levels below the repository root.
            string mails = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/App_Data/Mail");
            string mail = Directory.GetFiles(mails).Select(File.ReadAllText).Single(m => m.Contains("The moving price of " + name + " has changed."));
            Assert.Contains("Subject: Moving Price Has Change", mail);

            // The product's image is its vendor's to remove.
            site.Upload(Vp + "UploadFile", "f", "p" + name + ".jpg", new byte[] { 1 });
            // The image was uploaded under the ImageUrl name given in the update; the stranger's
            // removal is refused, and both answers use the "error" key.
            Assert.Equal("Error in Deleting file", (string)stranger.Json(Vp + "RemoveFile", "name", "p" + name + ".jpg")["error"]);
            Assert.Equal("File Deleted", (string)site.Json(Vp + "RemoveFile", "name", "p" + name + ".jpg")["error"]);

            // A GET of DeleteVendorProduct answers 404 and leaves both vehicle rows.
            Assert.Equal(HttpStatusCode.NotFound, site.Get(Vp + "DeleteVendorProduct?idProduct=" + id).StatusCode);
            Assert.Equal(2, listed()["ProductVehicle"].Count());
            // The POST clears the vehicle and meta rows, yet the product itself still lists, so
            // listed() still finds it.
            site.Post(Vp + "DeleteVendorProduct", "idProduct", id.ToString());
            Assert.Empty(listed()["ProductVehicle"]);
            Assert.Empty(listed()["ProductMetaMgmt"]);
        }

        [Fact]
        public void VendorWorksTheOrdersOfItsProducts()
        {
            string code;
            var site = Vendor(out code);
            string name = "O" + Guid.NewGuid().ToString("N");
            // One product at 50 and one storefront order of it.
            PlaceOrder(AddProduct(site, VendorId(site, code), name, "50"));
            // The vendor is new, so this is its only order item.
            var item = Get(site, "GetOrderByVendorId").Single();
            Assert.Equal(name, (string)item["ProductName"]);
            Assert.Equal("New", (string)item["Status"]);
            Assert.Equal("1 Jalan Satu", (string)item["ShippingAddress"]);
            Assert.Equal("Ali", (string)item["CustomerName"]);
            // The order item's id, used by every update and export below.
            string id = (string)item["id"];

            // Order status and serial numbers change only on a POST.
            Assert.Equal(HttpStatusCode.NotFound, site.Get(Vp + "UpdateVendorOrderStatus?id=5&updateIds=" + id).StatusCode);
            // Serial numbers also need a POST; the status below is still New after both GETs.
            Assert.Equal(HttpStatusCode.NotFound, site.Get(Vp + "UpdateVendorOrderSerialNumber?id=" + id + "&SerialNumber=X").StatusCode);
            Assert.Equal("New", (string)Get(site, "GetOrderByVendorId").Single()["Status"]);
            // Status id 5 is what the rows below show as Delivered.
            Assert.True((bool)site.Json(Vp + "UpdateVendorOrderStatus", "id", "5", "updateIds", id));
            Assert.True((bool)site.Json(Vp + "UpdateVendorOrderSerialNumber", "id", id, "SerialNumber", "SN-77"));
            item = Get(site, "GetOrderByVendorId").Single();
            Assert.Equal("Delivered", (string)item["Status"]);
            Assert.Equal("SN-77", (string)item["SerialNumber"]);

            // The export for this one item comes as an attachment named Order.xlsx.
            var excel = site.Get(Vp + "GetOrderExcel?updateIds=" + id);
            Assert.Contains("attachment; filename=Order.xlsx;", excel.Content.Headers.ToString());
            var sheet = Sheet(excel.Content.ReadAsByteArrayAsync().Result);
            // Row 2 holds the one item: column 1 status, 4 product, 6 customer and address joined
            // by " - ", 7 serial, 8 price, 9 order id.
            Assert.Equal("Delivered", sheet.Cells[2, 1].Text);
            Assert.Equal(name, sheet.Cells[2, 4].Text);
            Assert.Equal("Ali - 1 Jalan Satu", sheet.Cells[2, 6].Text);
            Assert.Equal("SN-77", sheet.Cells[2, 7].Text);
            // The 65 sale price with an "RM " prefix; only the part before the decimal point is
            // compared.
            Assert.Equal("RM 65", sheet.Cells[2, 8].Text.Split('.')[0]);
            Assert.Equal((string)item["OrderId"], sheet.Cells[2, 9].Text);

            Assert.True((bool)site.Json(Vp + "DeleteVendorOrderSerialNumber", "id", id));
            // Deleting the serial number leaves it null.
            Assert.Null((string)Get(site, "GetOrderByVendorId").Single()["SerialNumber"]);
            // Another vendor's order items can't be changed.
            string other;
            // The other vendor's post is answered with an error text rather than true, and the
            // status below stays Delivered.
            Assert.Equal("Object reference not set to an instance of an object", (string)Vendor(out other).Json(Vp + "UpdateVendorOrderStatus", "id", "4", "updateIds", id));
            Assert.Equal("Delivered", (string)Get(site, "GetOrderByVendorId").Single()["Status"]);
        }

        [Fact]
        public void SalesFiguresForEachDateFormat()
        {
            string code;
            var site = Vendor(out code);
            string name = "S" + Guid.NewGuid().ToString("N");
            int product = AddProduct(site, VendorId(site, code), name, "50");
            PlaceOrder(product);
            // The order item is set to status 5, as in the order test, before any figures are
            // read.
            site.Json(Vp + "UpdateVendorOrderStatus", "id", "5", "updateIds", (string)Get(site, "GetOrderByVendorId").Single()["id"]);
            // Dates use MM/dd/yyyy in the invariant culture, so the query reads the same on any
            // machine locale.
            Func<int, string> day = n => DateTime.Today.AddDays(n).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // Yesterday to tomorrow: a range of three days.
            string range = "StartDate=" + day(-1) + "&EndDate=" + day(1);
            // A range of one day holds that whole day.
            string today = "StartDate=" + day(0) + "&EndDate=" + day(0);
            // Seven date selections, each expected to hold the one order: total 65, one order, one
            // item.
            var formats = new[] { "", "DateFormat=CurrentMonth", "DateFormat=Last30Month", "DateFormat=Week", range, today, "DateFormat=Year" };
            foreach (var format in formats)
            {
                var figures = Get(site, "SalesGraphData?" + format);
                Assert.Equal(65m, (decimal)figures["TotalSales"]);
                Assert.Equal(1, (int)figures["TotalOrders"]);
                Assert.Equal(1, (int)figures["ItemsPurchased"]);
                var graph = Get(site, "GraphData?" + format).Single();
                // DateMonth is day and month without padding; the year is added only with no
                // format or with an explicit range.
                Assert.Equal(DateTime.Now.Day + " " + DateTime.Now.Month + (format == "" || format.StartsWith("Start") ? " " + DateTime.Now.Year : ""), (string)graph["DateMonth"]);
                Assert.Equal(65m, (decimal)graph["PriceInclTax"]);
                Assert.Equal(0m, (decimal)graph["RevenueProfit"]);
                Assert.Equal(product, (int)Get(site, "BestSellingProduct?" + format).Single()["idProduct"]);
            }
            // The average divides the 65 total by the days of the period: 30, 7, 3 for the range
            // and 1 for one day, compared to six decimals.
            Assert.Equal(65m / 30, (decimal)Get(site, "SalesGraphData?DateFormat=Last30Month")["AverageDailySales"], 6);
            Assert.Equal(65m / 7, (decimal)Get(site, "SalesGraphData?DateFormat=Week")["AverageDailySales"], 6);
            Assert.Equal(65.0 / 3, (double)Get(site, "SalesGraphData?" + range)["AverageDailySales"], 6);
            Assert.Equal(65.0, (double)Get(site, "SalesGraphData?" + today)["AverageDailySales"], 6);
            // A range before the order has no sales; an unknown DateFormat gives nothing.
            string past = "StartDate=01/01/2020&EndDate=01/31/2020";
            // The January 2020 range precedes the order, so every figure is zero or empty.
            Assert.Equal(0m, (decimal)Get(site, "SalesGraphData?" + past)["TotalSales"]);
            Assert.Empty(Get(site, "GraphData?" + past));
            Assert.Empty(Get(site, "BestSellingProduct?" + past));
            Assert.Empty(Get(site, "SalesGraphData?DateFormat=Decade"));
            // GraphData then answers with an empty body, not an empty JSON list.
            Assert.Equal("", site.GetText(Vp + "GraphData?DateFormat=Decade"));
            // Best sellers list each product once, best first.
            int second = AddProduct(site, VendorId(site, code), "T" + name, "50");
            PlaceOrder(second);
            PlaceOrder(second);
            // The second product has two orders against one, so it comes first.
            Assert.Equal(new[] { second, product }, Get(site, "BestSellingProduct").Select(p => (int)p["idProduct"]));
        }

        [Fact]
        public void RecommendationsAndFiguresNeedAVendorRow()
        {
            string code;
            var site = Vendor(out code);
            // A vendor with its own row can add both kinds of recommendation.
            Assert.True((bool)site.Json(Vp + "AddRecommandComponent", "RecommendComponent", "Wiper", "ComponentRemark", "rear"));
            Assert.True((bool)site.Json(Vp + "AddRecommandVehicle", "Make", "Perodua", "Model", "Myvi", "FromYear", "2015", "ToYear", "2020"));
            // A second user given the same vendor code gets the role but no vendor row.
            var none = new Site();
            none.SignInAs("Vendor", code);
            // Without a vendor row each action answers in its own way: false, an empty list, a
            // message, 0 or an empty body.
            Assert.False((bool)none.Json(Vp + "AddRecommandComponent", "RecommendComponent", "Wiper"));
            Assert.False((bool)none.Json(Vp + "AddRecommandVehicle", "Make", "Perodua"));
            Assert.False((bool)none.Json(Vp + "AddVendorProduct", "idComponent", "1", "ItemPrice", "1"));
            Assert.False((bool)Get(none, "FetchInventoryProducts"));
            Assert.Empty(Get(none, "FetchSaveProcessByVendorId"));
            Assert.Equal("Please Contact Administrator", (string)Get(none, "GetOrderByVendorId")["message"]);
            Assert.Empty(Get(none, "BestSellingProduct"));
            Assert.Equal(0, (int)Get(none, "SalesGraphData"));
            Assert.Equal("", none.GetText(Vp + "GraphData"));
        }

        [Fact]
        public void CaptchaAnswersAsTheServiceDoes()
        {
            string code;
            var site = Vendor(out code);
            // The value "token" passes with data 1; with no str the answer is data 2 and a prompt.
            var ok = Get(site, "ValidateCaptcha?str=token");
            Assert.Equal(1, (int)ok["data"]);
            Assert.Equal("Success", (string)ok["Message"]);
            var missing = Get(site, "ValidateCaptcha");
            Assert.Equal(2, (int)missing["data"]);
            Assert.Equal("Please Enter Captcha.", (string)missing["Message"]);
        }

        [Fact]
        public void UploadAndRemoveMedia()
        {
            string code;
            var site = Vendor(out code);
            string file = Guid.NewGuid().ToString("N") + ".jpg";
            // Each call uploads the same two bytes under the same GUID name.
            Func<string> upload = () => site.Upload(Vp + "UploadFile", "f", file, new byte[] { 1, 2 }).Content.ReadAsStringAsync().Result;
            Assert.Equal("Media Saved successfully", (string)JToken.Parse(upload())["Message"]);
            // A second upload under an existing name is refused until that file is removed.
            Assert.Equal("File With Same name Already Exist", (string)JToken.Parse(upload())["error"]);
            // Success of RemoveFile is also reported under the "error" key.
            Assert.Equal("File Deleted", (string)site.Json(Vp + "RemoveFile", "name", file)["error"]);
            Assert.Equal("Media Saved successfully", (string)JToken.Parse(upload())["Message"]);
            site.Json(Vp + "RemoveFile", "name", file);
            // Only images are taken.
            Assert.Equal("Only image files can be uploaded", (string)JToken.Parse(site.Upload(Vp + "UploadFile", "f", "x" + file + ".aspx", new byte[] { 1 }).Content.ReadAsStringAsync().Result)["error"]);
            // The refused .aspx file cannot be fetched from the media folder: 404.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/Areas/TapsAdmin/VendorMediaUploads/x" + file + ".aspx").StatusCode);
        }
    }
}
