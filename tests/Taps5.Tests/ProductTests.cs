/*
 * Integration tests of the back office under /FrontTaps, run as Admin: Excel imports, engines,
 * products with search and paging, product meta, product-vehicle links, images and the
 * moving-average price rule. Import seeds a product and a vehicle whose names all carry a fresh
 * id. Vehicle reads the look-up ids of that vehicle back as form fields, which later tests post
 * when they link their own products to it. The random id in every name lets Single and search
 * totals count only this test's rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class ProductTests
    {
        /// <summary>
        /// The path prefix of the product controller, shared by most calls below.
        /// </summary>
        const string P = "/FrontTaps/Product/";

        static Site Admin()
        {
            var site = new Site();
            site.SignInAs("Admin");
            return site;
        }

        /// <summary>
        /// Ten lowercase hex digits from a new GUID, used inside names. For example, "P" + Id()
        /// gives a product name of 11 characters.
        /// </summary>
        static string Id()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>Imports product P{id} (Bumper, price) with vehicle Mk/Md/Tr/En/Tm/Y{id} through ImportExcel/Index.</summary>
        static void Import(Site site, string id, int price = 100)
        {
            // Each Book argument is one sheet: a sheet name line, a header line, then |-separated
            // rows. RegularPrice is the price argument and SalePrice is 120. The sale date cells
            // are left empty, and StockQty, Warranty, Condition, Weight, volumes and DeliveryPrice
            // follow. The vehicle row reuses the same id in every name, and its year comes from
            // Year(id).
            var data = Site.Book("Products\nComponentName|Name|Description|RegularPrice|SalePrice|SalePriceDateFrom|SalePriceDateTo|StockQty|Warranty|Condition|Weight|VolumeL|VolumeW|VolumeH|DeliveryPrice\n"
                + "Bumper|P" + id + "|Front bumper|" + price + "|120|||5|12|New|1.5|10|20|30|8",
                "Vehicles\nProductName|MakeName|ModelName|Year|Trim|Engine|Transmission\n"
                + "P" + id + "|Mk" + id + "|Md" + id + "|" + Year(id) + "|Tr" + id + "|En" + id + "|Tm" + id);
            var answer = site.Upload("/FrontTaps/ImportExcel/Index", "file", id + ".xlsx", data);
            // A successful import redirects to the ImportExcel page. A different Location fails
            // the helper at once.
            Assert.Equal("/FrontTaps/ImportExcel/ImportExcel", answer.Headers.Location.OriginalString);
        }

        /// <summary>A numeric year name of its own for each test run (the look-ups convert year names to numbers).</summary>
        static string Year(string id)
        {
            // Masks the hash to 16 bits (0 to 65535), takes it mod 5000 (0 to 4999) and adds 3000,
            // so the year falls between 3000 and 7999. For example, a masked hash of 12345 gives
            // 12345 % 5000 = 2345, so the year is "5345". The same id yields the same year within
            // one test run.
            return (3000 + (id.GetHashCode() & 0xFFFF) % 5000).ToString();
        }

        static int Value(JToken list, string label)
        {
            // The LookupMethods lists answer label/value pairs. Single throws unless exactly one
            // entry has the label.
            return (int)list.Single(x => (string)x["label"] == label)["value"];
        }

        static JToken Products(Site site, string search, int page = 1)
        {
            // The answer holds "total" for all matches and "list" for one page of them.
            return site.Json(P + "GetAllProduct", "page", page.ToString(), "SearchText", search);
        }

        static int CreateProduct(Site site, string name, string price, params string[] more)
        {
            // The extra fields go first and the fixed fields follow, so a field given in both is
            // posted twice with the extra value first. The vehicle-copy test and the
            // moving-average test rely on their extra idForVehicleSave or idComponent taking
            // effect.
            var answer = site.Json(P + "CreateProduct", more.Concat(new[] { "Name", name, "idComponent", "12", "RegularPrice", price, "idForVehicleSave", "0" }).ToArray());
            Assert.Equal(1, (int)answer["success"]);
            // Takes the first search hit without checking the count, so the name should not be a
            // prefix of another product's name.
            return (int)Products(site, name)["list"][0]["id"];
        }

        [Fact]
        public void ImportExcelCreatesProductsAndVehiclesSeenByLookups()
        {
            var site = Admin();
            string id = Id();
            Assert.Contains("/FrontTaps/ImportExcel", site.GetText("/FrontTaps/ImportExcel/ImportExcel"));
            // An anonymous upload is redirected to the login page instead of being imported.
            Assert.Contains("/Account/Login", new Site().Upload("/FrontTaps/ImportExcel/Index", "file", id + ".xlsx", Site.Book("Products\nComponentName|Name\nBumper|P" + id)).Headers.Location.OriginalString);
            Import(site, id);
            var product = Products(site, "P" + id)["list"].Single();
            Assert.Equal(100m, (decimal)product["RegularPrice"]);
            Assert.Equal("Bumper", (string)product["Category"]);

            Assert.Contains("Lookup", site.GetText("/FrontTaps/LookupMethods/Index"));
            // Make, then model within the make, then trims within the model: each lookup needs the
            // id from the one before.
            int make = Value(site.Json("/FrontTaps/LookupMethods/GetAllMakes"), "Mk" + id);
            int model = Value(site.Json("/FrontTaps/LookupMethods/GetAllModels", "SelectedMake", make.ToString()), "Md" + id);
            var trims = site.Json("/FrontTaps/LookupMethods/GetAllTrims", "SelectedModel", model.ToString());
            // A trim's label joins the trim, engine and transmission names with single spaces.
            Assert.Equal("Tr" + id + " En" + id + " Tm" + id, (string)trims.Single()["label"]);
            // Value only has to find the year; its id is not used here.
            Value(site.Json("/FrontTaps/LookupMethods/GetAllYear"), Year(id));

            var vehicles = site.Json(P + "GetAllProductVehicle", "SearchText", "Mk" + id);
            // Searching the product-vehicle links by make name finds the one link the import made.
            Assert.Equal(1, (int)vehicles["total"]);
            var v = vehicles["list"][0];
            Assert.Equal(new[] { "P" + id, "Md" + id, "Tr" + id, Year(id), "En" + id, "Tm" + id },
                new[] { "ProductName", "ModelName", "TrimName", "Year", "EngineName", "TransmissionName" }.Select(k => (string)v[k]));

            // a second import updates the product and adds no second vehicle
            Import(site, id, 150);
            Assert.Equal(150m, (decimal)Products(site, "P" + id)["list"].Single()["RegularPrice"]);
            // The count is returned as plain text, hence the string comparison.
            Assert.Equal("1", site.GetText(P + "GetTotalSearchVehicle?SearchText=Mk" + id));
        }

        /// <summary>
        /// The Parts sheet starts with a title row, so RowNumber 2 points the importer at the
        /// header row. Its two rows share make, model, trim and transmission and differ only in
        /// engine (En vs Fn) and product (Q vs R).
        /// </summary>
        [Fact]
        public void ProductImportExcelReadsTheSheetFromTheGivenRow()
        {
            var site = Admin();
            string id = Id();
            Import(site, id);
            var data = Site.Book("Parts\nPrice list\nMake|Model|Trim|Engine|Transmission|Product Name|Component|Price|Selling Price\n"
                + "Mk" + id + "|Nd" + id + "|Tr" + id + "|En" + id + "|Tm" + id + "|Q" + id + "|Door Mirror|40|55\n"
                + "Mk" + id + "|Nd" + id + "|Tr" + id + "|Fn" + id + "|Tm" + id + "|R" + id + "|Door Mirror|40|55");
            // A sheet name the workbook lacks imports nothing; the total for Q stays 0.
            var answer = site.Upload(P + "ImportExcel", "file", id + ".xlsx", data, "Sheet", "Other", "RowNumber", "2");
            Assert.Equal(0, (int)Products(site, "Q" + id)["total"]);
            answer = site.Upload(P + "ImportExcel", "file", id + ".xlsx", data, "Sheet", "Parts", "RowNumber", "2");
            // A successful parts import redirects to ProductMgmt.
            Assert.Equal("/FrontTaps/Product/ProductMgmt", answer.Headers.Location.OriginalString);

            var product = Products(site, "Q" + id)["list"].Single();
            Assert.Equal("Door Mirror", (string)product["Category"]);
            Assert.Equal(40m, (decimal)product["RegularPrice"]);
            Assert.Equal(55m, (decimal)product["SalePrice"]);
            // The make Mk{id} already exists from Import. The new model Nd{id} is found under it.
            int make = Value(site.Json("/FrontTaps/LookupMethods/GetAllMakes"), "Mk" + id);
            int model = Value(site.Json("/FrontTaps/LookupMethods/GetAllModels", "SelectedMake", make.ToString()), "Nd" + id);
            // Q is linked to exactly one vehicle, the one with the En engine.
            Assert.Equal("1", site.GetText(P + "GetTotalSearchVehicle?SearchText=Q" + id));
            // the storefront's filter finds each part by its own vehicle (one trim, two engines), which its detail shows
            foreach (var v in site.Json("/Filter/GetVehicles/" + model))
            {
                // items "false" and the trim id narrow the storefront list to the single part
                // fitted to that vehicle.
                var part = site.Json("/Filter/FilterLeftMenu", "idMake", make.ToString(), "idModel", model.ToString(), "idTrim", (string)v["id"], "items", "false")["list"].Single();
                // Ids are lowercase hex, so "En" and "Fn" can appear only as the prefix. En{id}
                // maps to Q{id} and Fn{id} maps to R{id}.
                Assert.Equal(((string)v["EngineName"]).Replace("En", "Q").Replace("Fn", "R"), (string)part["Name"]);
                // The product detail lists the one vehicle the part fits. Its engine and
                // transmission must match the filter's vehicle.
                var fit = site.Json("/ProductDetail/GetVahicleListByProductId", "idProduct", (string)part["id"]).Single();
                Assert.Equal(v["EngineName"] + " " + v["TransmissionName"], fit["EngineName"] + " " + fit["TransmissionName"]);
            }
            // a row of an unknown component fails the import and keeps none of its rows
            data = Site.Book("Parts\nMake|Model|Trim|Engine|Transmission|Product Name|Component|Price|Selling Price\n"
                + "Mk" + id + "|Zd" + id + "|Tr" + id + "|En" + id + "|Tm" + id + "|Z" + id + "|Door Mirror|40|55\n"
                + "Mk" + id + "|Zd" + id + "|Tr" + id + "|En" + id + "|Tm" + id + "|Y" + id + "|No Such|40|55");
            // RowNumber 1 because this sheet has no title row. The first row is valid, but the
            // whole import must leave no Z product.
            site.Upload(P + "ImportExcel", "file", id + ".xlsx", data, "Sheet", "Parts", "RowNumber", "1");
            Assert.Equal(0, (int)Products(site, "Z" + id)["total"]);
        }

        /// <summary>
        /// Covers engine create, duplicate refusal, rename, anonymous refusal and delete, then
        /// refusal to delete an engine that an imported vehicle uses.
        /// </summary>
        [Fact]
        public void EngineAddEditDeleteAndItsRules()
        {
            var site = Admin();
            string id = Id();
            Assert.Contains("Engine", site.GetText("/FrontTaps/Engine/EngineMgmt"));
            Assert.Equal(1, (int)site.Json("/FrontTaps/Engine/AddNewEngine", "Name", "E" + id)["success"]);
            // A second engine with the same name is refused with error -1.
            Assert.Equal(-1, (int)site.Json("/FrontTaps/Engine/AddNewEngine", "Name", "E" + id)["error"]);
            var engine = site.Json("/FrontTaps/Engine/GetAllEngine").Single(x => (string)x["Name"] == "E" + id);
            string engineId = (string)engine["id"];
            // Posting with an id renames that engine instead of adding one.
            Assert.Equal(1, (int)site.Json("/FrontTaps/Engine/AddNewEngine", "id", engineId, "Name", "F" + id)["success"]);
            Assert.Equal("F" + id, (string)site.Json("/FrontTaps/Engine/GetAllEngine").Single(x => (string)x["id"] == engineId)["Name"]);
            // Saving an engine under its own current name succeeds, so the duplicate check does
            // not count the engine itself.
            Assert.Equal(1, (int)site.Json("/FrontTaps/Engine/AddNewEngine", "id", engineId, "Name", "F" + id)["success"]);
            // An anonymous post is redirected (302), and the name stays F{id}.
            Assert.Equal(HttpStatusCode.Found, new Site().Post("/FrontTaps/Engine/AddNewEngine", "id", engineId, "Name", "G" + id).StatusCode);
            Assert.Equal(1, (int)site.Json("/FrontTaps/Engine/DeleteEngineData", "id", engineId)["success"]);
            Assert.DoesNotContain(site.Json("/FrontTaps/Engine/GetAllEngine"), x => (string)x["id"] == engineId);

            // an engine that trims use is kept
            Import(site, id);
            var used = site.Json("/FrontTaps/Engine/GetAllEngine").Single(x => (string)x["Name"] == "En" + id);
            // The imported vehicle uses En{id}, so deleting it answers error -1.
            Assert.Equal(-1, (int)site.Json("/FrontTaps/Engine/DeleteEngineData", "id", (string)used["id"])["error"]);
        }

        /// <summary>
        /// Creates 11 products named S{id}-00 to S{id}-10 at price 10, then checks search totals,
        /// paging, fetch, update and delete.
        /// </summary>
        [Fact]
        public void ProductCreateSearchPagingUpdateDelete()
        {
            var site = Admin();
            string id = "S" + Id();
            Assert.Contains("Product Management", site.GetText(P + "ProductMgmt"));
            int first = CreateProduct(site, id + "-00", "10");
            for (int i = 1; i < 11; i++)
                CreateProduct(site, id + "-" + i.ToString("00"), "10");
            var customer = new Site();
            customer.SignInAs(null);
            // A plain customer is redirected (302) from CreateProduct.
            Assert.Equal(HttpStatusCode.Found, customer.Post(P + "CreateProduct", "Name", id + "-11", "idComponent", "12", "RegularPrice", "10", "idForVehicleSave", "0").StatusCode);
            // A second product with an existing name is refused with error -1.
            var dup = site.Json(P + "CreateProduct", "Name", id + "-00", "idComponent", "12", "RegularPrice", "10", "idForVehicleSave", "0");
            Assert.Equal(-1, (int)dup["error"]);

            // Pages hold ten rows, so the second page of the 11 matches holds only the eleventh,
            // S{id}-10.
            var page2 = Products(site, id, 2);
            Assert.Equal(11, (int)page2["total"]);
            Assert.Equal(id + "-10", (string)page2["list"].Single()["Name"]);
            Assert.Equal("11", site.GetText(P + "GetTotalProductBySearch?SearchText=" + id));
            // The search list stops at ten rows although 11 products match.
            Assert.Equal(10, site.Json(P + "GetAllProductBySearch", "q", id).Count());
            var all = site.Json(P + "GetAllProduct");
            // The unfiltered list's total equals GetTotalProduct, and its first page holds ten
            // rows.
            Assert.Equal(site.GetText(P + "GetTotalProduct"), (string)all["total"]);
            Assert.Equal(10, all["list"].Count());
            Assert.Contains(site.Json(P + "GetAllProductDrop"), x => (int)x["id"] == first);

            // CostPrice 1: moving average and max at the regular price, sale 135% of moving average
            var fetched = site.Json(P + "FetchProductById", "id", first.ToString());
            // With price 10, MovingAvgPrice and MaxPrice are 10, and SalePrice is 10 × 1.35 =
            // 13.5.
            Assert.Equal(new[] { 10m, 10m, 13.5m }, new[] { "RegularPrice", "MaxPrice", "SalePrice" }.Select(k => (decimal)fetched[k]));
            var update = site.Json(P + "UpdateProduct", "id", first.ToString(), "Name", id + "-00", "idComponent", "12", "RegularPrice", "20");
            Assert.Equal(1, (int)update["success"]);
            fetched = site.Json(P + "FetchProductById", "id", first.ToString());
            // After the update to price 20, the sale price is 20 × 1.35 = 27.
            Assert.Equal(new[] { 20m, 20m, 27m }, new[] { "RegularPrice", "MaxPrice", "SalePrice" }.Select(k => (decimal)fetched[k]));
            // An update for id 0 answers error 2, the same code the moving-average test gets for a
            // price above the max.
            Assert.Equal(2, (int)site.Json(P + "UpdateProduct", "id", "0", "Name", id, "idComponent", "12")["error"]);

            Assert.Equal(1, (int)site.Json(P + "DeleteProduct", "id", first.ToString())["success"]);
            Assert.Equal("10", site.GetText(P + "GetTotalProductBySearch?SearchText=" + id));
        }

        [Fact]
        public void ProductMetaAddUpdateDeleteAndItsRules()
        {
            var site = Admin();
            string id = "M" + Id();
            string product = CreateProduct(site, id, "10").ToString();
            Assert.Equal(1, (int)site.Json(P + "CreateProductMeta", "idProduct", product, "MetaKey", "colour", "MetaValue", "red")["success"]);
            // The same key and value for the same product is refused with error -1.
            Assert.Equal(-1, (int)site.Json(P + "CreateProductMeta", "idProduct", product, "MetaKey", "colour", "MetaValue", "red")["error"]);
            // idProduct 0 is refused with this message instead of storing the meta row.
            Assert.Equal("Please Select the Product", (string)site.Json(P + "CreateProductMeta", "idProduct", "0", "MetaKey", "k", "MetaValue", id)["message"]);
            var meta = site.Json(P + "GetAllProductMetaList", "id", product).Single();
            Assert.Equal(id, (string)meta["ProductName"]);
            // A product that still has meta rows cannot be deleted (-1). Once its meta row is
            // deleted, the product delete succeeds.
            Assert.Equal(-1, (int)site.Json(P + "DeleteProduct", "id", product)["error"]);

            // Posting the meta row's id updates it in place; the list still holds one row.
            var update = site.Json(P + "UpdateProductMeta", "id", (string)meta["id"], "idProduct", product, "MetaKey", "colour", "MetaValue", "blue");
            Assert.Equal(1, (int)update["success"]);
            Assert.Equal("blue", (string)site.Json(P + "GetAllProductMetaList", "id", product).Single()["MetaValue"]);
            Assert.Equal(1, (int)site.Json(P + "DeleteProductMeta", "id", (string)meta["id"])["success"]);
            Assert.Empty(site.Json(P + "GetAllProductMetaList", "id", product));
            Assert.Equal(1, (int)site.Json(P + "DeleteProduct", "id", product)["success"]);
        }

        /// <summary>The make, model, trim/engine/transmission and year ids of the vehicle Import made.</summary>
        static string[] Vehicle(Site site, string id)
        {
            int make = Value(site.Json("/FrontTaps/LookupMethods/GetAllMakes"), "Mk" + id);
            int model = Value(site.Json("/FrontTaps/LookupMethods/GetAllModels", "SelectedMake", make.ToString()), "Md" + id);
            var trim = site.Json("/FrontTaps/LookupMethods/GetAllTrims", "SelectedModel", model.ToString()).Single()["value"];
            int year = Value(site.Json("/FrontTaps/LookupMethods/GetAllYear"), Year(id));
            // idModelTrimTransmission takes the trim look-up's value, which stands for the trim,
            // engine and transmission together.
            return new[] { "idMake", make.ToString(), "idMakeModel", model.ToString(), "idModelTrimTransmission", (string)trim, "idModelYear", year.ToString() };
        }

        [Fact]
        public void ProductVehicleAddEditCopyDelete()
        {
            var site = Admin();
            string id = Id();
            Import(site, id);
            var vehicle = Vehicle(site, id);
            Assert.Contains("Product Vehicle", site.GetText(P + "ProductVehicle"));
            string product = CreateProduct(site, "V" + id, "10").ToString();
            // Links V{id} to the imported vehicle by prefixing idProduct to the vehicle fields.
            Assert.Equal(1, (int)site.Json(P + "CreateProductVehicle", new[] { "idProduct", product }.Concat(vehicle).ToArray())["success"]);
            var found = site.Json(P + "GetAllProductVehicle", "page", "1", "SearchText", "V" + id);
            Assert.Equal(1, (int)found["total"]);
            string pv = (string)found["list"][0]["id"];
            var fetched = site.Json(P + "FetchProductVehicleById", "id", pv);
            Assert.Equal(vehicle[5], (string)fetched["idModelTrimTransmission"]);
            Assert.Equal("Tr" + id, (string)found["list"][0]["TrimName"]);
            // Posting again with the link's id edits it, and the answer says it was updated.
            var edit = site.Json(P + "CreateProductVehicle", new[] { "id", pv, "idProduct", product }.Concat(vehicle).ToArray());
            Assert.Equal("Product Vehicle Updated successfully", (string)edit["message"]);

            // a new product takes the vehicles of idForVehicleSave
            CreateProduct(site, "W" + id, "10", "idForVehicleSave", product);
            // W{id} was created with idForVehicleSave set to V{id}, so it gets V's one vehicle
            // link.
            Assert.Equal("1", site.GetText(P + "GetTotalSearchVehicle?SearchText=W" + id));
            Assert.Equal("3", site.GetText(P + "GetTotalSearchVehicle?SearchText=Md" + id)); // P, V and W
            var all = site.Json(P + "GetAllProductVehicle");
            // The unfiltered product-vehicle total equals GetTotalProductVehicle.
            Assert.Equal(site.GetText(P + "GetTotalProductVehicle"), (string)all["total"]);

            Assert.Equal(1, (int)site.Json(P + "DeleteProductVehicle", "id", pv)["success"]);
            // Deleting V's only link leaves it with none.
            Assert.Equal("0", site.GetText(P + "GetTotalSearchVehicle?SearchText=V" + id));
        }

        [Fact]
        public void ProductImagesAddListDelete()
        {
            var site = Admin();
            string id = Id();
            string product = CreateProduct(site, "I" + id, "10").ToString();
            Assert.Contains("Product Images", site.GetText(P + "ProductImages"));
            var media = new[] { "a", "b" }.Select(n =>
            {
                // Uploads two 3-byte files named a{id}.png and b{id}.png and reads each media id
                // back by a name search.
                site.Upload("/FrontTaps/MediaMgmt/UploadFile", "file", n + id + ".png", new byte[] { 1, 2, 3 });
                return (string)site.Json("/FrontTaps/MediaMgmt/GetAllMedia", "SearchText", n + id)["list"].Single()["id"];
            }).ToArray();
            // idMedia is posted twice, so one call adds both images.
            Assert.Equal(1, (int)site.Json(P + "AddImage", "idProduct", product, "idMedia", media[0], "idMedia", media[1])["success"]);
            // Adding an image the product already has is refused with error -1.
            Assert.Equal(-1, (int)site.Json(P + "AddImage", "idProduct", product, "idMedia", media[0])["error"]);
            var images = site.Json(P + "GetProductImage", "id", product);
            // The names are sorted before comparing, so the test does not depend on the list's
            // order.
            Assert.Equal(new[] { "a" + id + ".png", "b" + id + ".png" }, images.Select(x => (string)x["MediaImage"]).OrderBy(x => x));
            Assert.Equal(1, (int)site.Json(P + "DeleteProductImage", "id", (string)images[0]["id"])["success"]);
            // Deleting one image leaves exactly one.
            Assert.Single(site.Json(P + "GetProductImage", "id", product));
        }

        /// <summary>
        /// Prices products that share a vehicle against each other. It checks the refusal of a
        /// price above the max, the moving-average run that lowers max prices and unposts products
        /// above them, and the mails about it in the site's mail folder.
        /// </summary>
        [Fact]
        public void MovingAveragePriceRuleAndMailToVendor()
        {
            // The second argument gives the vendor's user name. The call returns that name so the
            // vendor id can be looked up.
            string vendorUser = new Site().SignInAs("Vendor", "V" + Id());
            var site = Admin();
            string id = Id();
            string vendor = (string)site.Json("/FrontTaps/Vendor/GetAllVendor").Single(x => (string)x["UserName"] == vendorUser)["id"];
            Import(site, id);
            var vehicle = Vehicle(site, id);
            var ids = new[] { "A", "B", "C" }.Select(n =>
            {
                // A and B get price 1 and C gets price 1000. All three are the vendor's products
                // linked to the same imported vehicle.
                string product = CreateProduct(site, n + id, n == "C" ? "1000" : "1", "idVendor", vendor).ToString();
                site.Json(P + "CreateProductVehicle", new[] { "idProduct", product }.Concat(vehicle).ToArray());
                return product;
            }).ToArray();

            // a regular price above the max price of a product for the same vehicle is refused
            var refused = site.Json(P + "UpdateProduct", "id", ids[0], "Name", "A" + id, "idComponent", "12", "RegularPrice", "200", "idVendor", vendor);
            // The refusal answers error 2, and the next update at price 1 is accepted.
            Assert.Equal(2, (int)refused["error"]);
            Assert.Equal(1, (int)site.Json(P + "UpdateProduct", "id", ids[0], "Name", "A" + id, "idComponent", "12", "RegularPrice", "1", "idVendor", vendor)["success"]);

            // An empty ProductIds list is refused with error 2.
            Assert.Equal(2, (int)site.Json(P + "CalculateMovingAvgPrice", "ProductIds", "")["error"]);
            // median of the vendors' prices 1, 1, 1000 is 1: C's max price falls to 1, below its price of 1000
            Assert.Equal(1, (int)site.Json(P + "CalculateMovingAvgPrice", "ProductIds", ids[2])["success"]);
            var c = Products(site, "C" + id)["list"].Single();
            // C keeps its price of 1000 but now has moving average and max price 1.
            Assert.Equal(new[] { 1m, 1m }, new[] { "MovingAvgPrice", "MaxPrice" }.Select(k => (decimal)c[k]));
            // C is unposted because its price is above its new max, while A, priced at 1, stays
            // posted.
            Assert.False((bool)c["IsPosted"]);
            Assert.True((bool)Products(site, "A" + id)["list"].Single()["IsPosted"]);
            // a product of no vendor above its max price is taken off too, with no mail
            string none = CreateProduct(site, "N" + id, "1000").ToString();
            site.Json(P + "CreateProductVehicle", new[] { "idProduct", none }.Concat(vehicle).ToArray());
            Assert.Equal(1, (int)site.Json(P + "CalculateMovingAvgPrice", "ProductIds", none)["success"]);
            Assert.False((bool)Products(site, "N" + id)["list"].Single()["IsPosted"]);
            // The mail folder is found by climbing five levels from the test's base directory into
            // src/App_Data/Mail, and each mail is read from its .eml file.
            string mails = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/App_Data/Mail");
            // Some mail must name both the vendor's user name and product C.
            Assert.Contains(Directory.GetFiles(mails, "*.eml").Select(File.ReadAllText), m => m.Contains(vendorUser) && m.Contains("C" + id));

            // The import gives its product to vendor 4: above the median of 100 and 1, its mail goes to vendor 4's address.
            var imported = Products(site, "P" + id)["list"].Single();
            Assert.Equal(4, (int)imported["idVendor"]);
            // D, at price 1, gives the imported product a second price on the same vehicle.
            // idComponent 1 is posted ahead of the helper's fixed 12.
            string d = CreateProduct(site, "D" + id, "1", "idVendor", vendor, "idComponent", "1").ToString();
            site.Json(P + "CreateProductVehicle", new[] { "idProduct", d }.Concat(vehicle).ToArray());
            Assert.Equal(1, (int)site.Json(P + "CalculateMovingAvgPrice", "ProductIds", (string)imported["id"])["success"]);
            // The mail for the imported product must go to the address of vendor 4 and name P{id}.
            Assert.Contains(Directory.GetFiles(mails, "*.eml").Select(File.ReadAllText), m => m.Contains("importvendor@taps5.local") && m.Contains("P" + id));
        }
    }
}
