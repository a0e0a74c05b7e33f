/*
 * Exercises the storefront's catalogue side end to end over HTTP. Products and vehicle fitments
 * are imported through the back office as generated spreadsheets, then anonymous Site clients read
 * them back through the parts list, look-ups, filter panel and product detail pages. Workbook
 * builds the .xlsx bytes, Product and the two column arrays give the import's row layout, Import
 * uploads them and expects a redirect, and Find picks the single matching JSON element. Each test
 * marks the names it creates with a fresh Guid fragment so it can pick its own rows out of lists
 * that also hold other rows.
 */
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Taps5.Tests
{
    public class CatalogueTests
    {
        /// <summary>
        /// Builds an in-memory workbook with one worksheet per argument and writes every string
        /// into 1-based cells, so rows[0] becomes header row 1. Ragged rows are fine because each
        /// row writes only its own length.
        /// </summary>
        static byte[] Workbook(params string[][][] sheets)
        {
            using (var package = new ExcelPackage())
            {
                foreach (var rows in sheets)
                {
                    // The count is read before Add, so sheets are named S0, S1 and so on; S0 is
                    // the name the later single-row product import passes as Sheet.
                    var sheet = package.Workbook.Worksheets.Add("S" + package.Workbook.Worksheets.Count);
                    for (int r = 0; r < rows.Length; r++)
                        for (int c = 0; c < rows[r].Length; c++)
                            sheet.Cells[r + 1, c + 1].Value = rows[r][c];
                }
                return package.GetAsByteArray();
            }
        }

        /// <summary>
        /// Fills all 15 ProductColumns positions: regular and sale price both take the given price,
        /// stock is 5, warranty is 12 and every other column is blank. Tests therefore choose only
        /// component, name, price and condition.
        /// </summary>
        static string[] Product(string component, string name, string price, string condition)
        {
            return new[] { component, name, "", price, price, "", "", "5", "12", condition, "", "", "", "", "" };
        }

        static readonly string[] ProductColumns = { "ComponentName", "Name", "Description", "RegularPrice", "SalePrice", "SalePriceDateFrom", "SalePriceDateTo", "StockQty", "Warranty", "Condition", "Weight", "VolumeL", "VolumeW", "VolumeH", "DeliveryPrice" };
        static readonly string[] VehicleColumns = { "ProductName", "MakeName", "ModelName", "Year", "Trim", "Engine", "Transmission" };

        /// <summary>Imports products and their fitments (make/model/trim/engine/transmission/year) through the back office.</summary>
        static void Import(Site admin, string[][] products, string[][] vehicles)
        {
            // The random file name keeps uploads apart. The first sheet is the product table and
            // the second the fitment table, each led by its header row. A 302 redirect is the only
            // success signal checked.
            var answer = admin.Upload("/FrontTaps/ImportExcel/Index", "file", Guid.NewGuid().ToString("N") + ".xlsx",
                Workbook(new[] { ProductColumns }.Concat(products).ToArray(), new[] { VehicleColumns }.Concat(vehicles).ToArray()));
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        }

        /// <summary>
        /// Single throws unless exactly one element has the value, so a call also asserts that the
        /// row exists once. The component-group test relies on this and discards the result.
        /// </summary>
        static JToken Find(JToken list, string key, string value)
        {
            return list.Single(x => (string)x[key] == value);
        }

        [Fact]
        public void ImportedCatalogueFeedsPartsLookupsAndFilter()
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            // The 8-character tag starts every product name in this test, which is why listed
            // names are cut with Substring(9) (tag plus space). The "other" product uses a
            // different Guid, so searching by the tag does not reach it.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), other = "Years " + Guid.NewGuid().ToString("N");
            string make = "Make" + tag, model = "Mod" + tag, trimX = "TrX" + tag, trimY = "TrY" + tag;
            // Each fitment row is product, make, model, year, trim, engine, transmission. All rows
            // share make, model, engine and gearbox, so they differ only by year and by trimX or
            // trimY.
            Func<string, string, string, string[]> fit = (p, year, trim) => new[] { tag + " " + p, make, model, year, trim, "Eng" + tag, "Gear" + tag };
            // 31 years make sure year id 31 exists: the back office's product import fixes every vehicle year to id 31.
            Import(admin, new[]
            {
                Product("Bumper", tag + " Alpha", "101", "REMAN"), Product("Alternator", tag + " Bravo", "200", "GQUP"),
                Product("Radiator", tag + " Charlie", "300", "NP"), Product("Gearbox", tag + " delta", "400", "NP-Ori"),
                Product("Bumper", other, "1", "NP")
            }, new[] { fit("Alpha", "2020", trimX), fit("Alpha", "2019", trimY), fit("Bravo", "2020", trimY), fit("Charlie", "2019", trimX) }
                .Concat(Enumerable.Range(1990, 31).Select(y => new[] { other, make, model, y.ToString(), trimX, "Eng" + tag, "Gear" + tag })).ToArray());
            // Echo is created directly rather than imported: sale price 0, regular price 1000, no
            // stock quantity and no fitment. These differences set it apart in the price, items
            // and fitment filters below.
            var echo = admin.Json("/FrontTaps/Product/CreateProduct", "Name", tag + " Echo", "idComponent", "1", "RegularPrice", "1000", "SalePrice", "0",
                "SoldIndividually", "false", "Condition", "NP-Non-Ori", "idForVehicleSave", "0");
            Assert.Equal(1, (int)echo["success"]);
            // A second, single-row import layout keyed by make, model, trim, engine and
            // transmission. It is uploaded with the sheet name S0 that Workbook assigns and
            // RowNumber 1.
            var yearSheet = Workbook(new[] { new[] { "Make", "Model", "Trim", "Engine", "Transmission", "Product Name", "Component", "Price", "Selling Price" },
                new[] { make, model, trimX, "Eng" + tag, "Gear" + tag, other + "Y31", "Bumper", "1", "1" } });
            Assert.Equal(HttpStatusCode.Found, admin.Upload("/FrontTaps/Product/ImportExcel", "file", Guid.NewGuid().ToString("N") + ".xlsx", yearSheet, "Sheet", "S0", "RowNumber", "1").StatusCode);

            var site = new Site();
            // The pages must render for an anonymous client, with and without search text.
            Assert.Contains("<h2>Parts</h2>", site.GetText("/Parts/Parts?SearchText=" + tag));
            Assert.Contains("<h2>Parts</h2>", site.GetText("/Parts/Parts"));
            // The import keeps the condition code exactly as given.
            Assert.Equal("REMAN", (string)Find(site.Json("/Parts/GetAllProduct"), "Name", tag + " Alpha")["Condition"]);
            Assert.Contains("<h2>Lookup</h2>", site.GetText("/Lookup/Index"));
            Assert.Contains("<h2>Filter</h2>", site.GetText("/Filter/Filter"));

            // Vehicle look-ups and the filter panel's cascade.
            int idMake = (int)Find(site.Json("/Lookup/GetAllMake"), "Make", make)["id"];
            // Cascade step: the make id from the look-up selects the models, and only one model
            // was imported for this make.
            var models = site.Json("/Filter/GetModelDataByMakeId/" + idMake);
            Assert.Equal(model, (string)models.Single()["Name"]);
            int idModel = (int)models[0]["id"];
            Assert.Equal(make, (string)Find(site.Json("/Lookup/GetAllModel"), "Name", model)["Make"]);
            // Single confirms the trim is listed once even though two fitment rows use it.
            Assert.Single(site.Json("/Lookup/GetAllTrim"), x => (string)x["Trim"] == trimY);
            var years = site.Json("/Lookup/GetAllYear");
            // year31 is whatever year text the look-up stores under id 31. Ids are kept as strings
            // because they go back into routes as text.
            string idYear2020 = (string)Find(years, "Year", "2020")["id"], year31 = (string)Find(years, "id", "31")["Year"];
            var vehicles = site.Json("/Filter/GetVehicles/" + idModel);
            // Four fitments on two trims collapse to two vehicles, because year is not part of the
            // vehicle row.
            Assert.Equal(2, vehicles.Count());
            var vehicleX = Find(vehicles, "TrimName", trimX);
            Assert.Equal(make + "/Eng" + tag + "/Gear" + tag, vehicleX["Make"] + "/" + vehicleX["EngineName"] + "/" + vehicleX["TransmissionName"]);
            string idTrimX = (string)vehicleX["id"];
            // Only one year, the one stored under id 31, is listed for trimX, although its
            // fitments were given as 2020 and 2019.
            Assert.Equal(year31, (string)site.Json("/Filter/FetchTransmissionYearLst/" + idTrimX).Single()["Year"]);
            Assert.Single(site.Json("/Filter/GetAllTrimByYearId/31"), x => (string)x["TrimName"] == trimX);
            // No filter at all: every product not deleted.
            Assert.Equal(site.GetText("/Filter/GetTotalProduct"), (string)site.Json("/Filter/FilterLeftMenu", "items", "false")["pager"]["Total"]);

            // FilterLeftMenu: every filter narrows the tagged products; names are listed without the tag.
            Func<string[], JToken> filter = f => site.Json("/Filter/FilterLeftMenu", f.Concat(new[] { "SearchText", tag.ToUpper(), "items", "false", "pageSizeNo", "10" }).ToArray());
            // names joins the listed names in order, without the tag. filter upper-cases the
            // search text, and Guid hex is lower case, so any match also shows that search ignores
            // case.
            Func<string[], string> names = f => string.Join(",", filter(f)["list"].Select(x => ((string)x["Name"]).Substring(9)));
            // Lower-case "delta" sorting before "Echo" shows that name order ignores case; an
            // ordinal sort would put "Echo" first.
            Assert.Equal("Alpha,Bravo,Charlie,delta,Echo", names(new string[0]));
            Assert.Equal("Echo,delta,Charlie,Bravo,Alpha", names(new[] { "OrderBy", "NameDesc" }));
            // Condition codes sort as text: GQUP (Bravo), NP (Charlie), NP-Non-Ori (Echo), NP-Ori
            // (delta), REMAN (Alpha).
            Assert.Equal("Bravo,Charlie,Echo,delta,Alpha", names(new[] { "OrderBy", "Condition" }));
            Assert.Equal("Alpha,delta,Echo,Charlie,Bravo", names(new[] { "OrderBy", "ConditionDesc" }));
            // Echo sorts last even though its sale price is 0, so that zero is not the price used
            // for ordering. The range checks below agree, placing Echo in the 250-and-up range.
            Assert.Equal("Alpha,Bravo,Charlie,delta,Echo", names(new[] { "OrderBy", "SalePrice" }));
            Assert.Equal("Echo,delta,Charlie,Bravo,Alpha", names(new[] { "OrderBy", "SalePriceDesc" }));
            // 150 to 350 keeps Bravo at 200 and Charlie at 300. A blank bound is open: 250 with a
            // blank To keeps 300, 400 and Echo, and a blank RM with To 150 keeps only Alpha at
            // 101.
            Assert.Equal("Bravo,Charlie", names(new[] { "RM", "150", "To", "350" }));
            Assert.Equal("Charlie,delta,Echo", names(new[] { "RM", "250", "To", "" }));
            Assert.Equal("Alpha", names(new[] { "RM", "", "To", "150" }));
            // Conditions are sent as display labels with the code in brackets. Echo's NP-Non-Ori
            // is left out, so matching uses the whole code, not the NP prefix.
            Assert.Equal("Alpha,Charlie,delta", names(new[] { "conditions", "Remanufactured Parts (REMAN),New Part (NP),Original (NP-Ori)" }));
            // Echo, created with component id 1, passes the Bumper filter, just as it and
            // Bumper-component Alpha pass the id-1 filter below.
            Assert.Equal("Alpha,Charlie,Echo", names(new[] { "others", "Bumper,Radiator" }));
            // items=true keeps the four imported products, each stocked with 5, and drops Echo,
            // which was created without a stock quantity.
            Assert.Equal("Alpha,Bravo,Charlie,delta", names(new[] { "items", "true" }));
            string idAlternator = (string)Find(site.Json("/ComponentCategory/FilterCategoryByElectricalGroup"), "Name", "Alternator")["id"];
            // ids may repeat in the form. Alternator's id brings Bravo, and id 1 brings Alpha and
            // Echo.
            Assert.Equal("Alpha,Bravo,Echo", names(new[] { "ids", idAlternator, "ids", "1" }));
            // In default name order Alpha comes first, and 80.8 is 0.8 × its price of 101.
            Assert.Equal(80.8m, (decimal)filter(new string[0])["list"][0]["WorkshopPrice"]);

            // Paging: default 3 a page; a page beyond the last shows the last one, and pager and list agree.
            var paged = site.Json("/Filter/FilterLeftMenu", "SearchText", tag, "items", "false");
            // Without pageSizeNo a page holds 3 of the 5 tagged products.
            Assert.Equal(3, paged["list"].Count());
            Assert.Equal(5, (int)paged["pager"]["Total"]);
            // 5 rows at 2 per page make 3 pages, so page 9 falls back to page 3, which holds only
            // the fifth row, Echo.
            paged = filter(new[] { "page", "9", "pageSizeNo", "2" });
            Assert.Equal(3, (int)paged["pager"]["PageNum"]);
            Assert.Equal("Echo", ((string)paged["list"].Single()["Name"]).Substring(9));

            // Fitments: make and model, then year and/or vehicle (model/trim/engine/transmission row); Alpha, fitted twice, once.
            string[] mm = { "idMake", idMake.ToString(), "idModel", idModel.ToString() };
            // delta and Echo have no fitment and drop out; Alpha, fitted twice, is listed once.
            Assert.Equal("Alpha,Bravo,Charlie", names(mm));
            Assert.Equal("Charlie,Bravo,Alpha", names(mm.Concat(new[] { "OrderBy", "NameDesc" }).ToArray()));
            // WorkshopPrice is still 0.8 × 101 under the make/model filter.
            Assert.Equal(80.8m, (decimal)filter(mm)["list"][0]["WorkshopPrice"]);
            // Year and trim combine: 2020 gives Alpha and Bravo, trimX gives Alpha and Charlie,
            // and both together give only Alpha.
            Assert.Equal("Alpha,Bravo", names(mm.Concat(new[] { "idYear", idYear2020 }).ToArray()));
            Assert.Equal("Alpha,Charlie", names(mm.Concat(new[] { "idTrim", idTrimX }).ToArray()));
            Assert.Equal("Alpha", names(mm.Concat(new[] { "idYear", idYear2020, "idTrim", idTrimX }).ToArray()));
            // The fitment filter leaves 3 rows, so at 2 per page there are 2 pages; page 9 becomes
            // page 2, holding Charlie alone.
            paged = filter(mm.Concat(new[] { "page", "9", "pageSizeNo", "2" }).ToArray());
            Assert.Equal(3, (int)paged["pager"]["Total"]);
            Assert.Equal(2, (int)paged["pager"]["PageNum"]);
            Assert.Equal("Charlie", ((string)paged["list"].Single()["Name"]).Substring(9));
        }

        [Fact]
        public void ProductDetailShowsProductVehiclesReviewsAndImages()
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), name = tag + " Mirror";
            // One product fitted to two vehicles that differ in year and trim.
            Import(admin, new[] { Product("Door Mirror", name, "250", "GQUP") }, new[]
            {
                new[] { name, "Make" + tag, "Mod" + tag, "2018", "TrX" + tag, "Eng" + tag, "Gear" + tag },
                new[] { name, "Make" + tag, "Mod" + tag, "2019", "TrY" + tag, "Eng" + tag, "Gear" + tag }
            });
            var site = new Site();
            // The product id is read from the public parts list and used as text in every later
            // route.
            string id = (string)Find(site.Json("/Parts/GetAllProduct"), "Name", name)["id"];
            Assert.Contains("<h2>Product Detail</h2>", site.GetText("/ProductDetail/Index/" + id));
            var product = site.Json("/ProductDetail/FetchProductById/" + id);
            Assert.Equal(name + "/250/GQUP", product["Name"] + "/" + product["SalePrice"] + "/" + product["Condition"]);
            // Sorting by year fixes the order: the 2018 TrX fitment comes first and the 2019 TrY
            // fitment second.
            var vehicles = site.Json("/ProductDetail/GetVahicleListByProductId", "idProduct", id).OrderBy(x => (string)x["Year"]).ToList();
            Assert.Equal(2, vehicles.Count);
            Assert.Equal(name + "/Make" + tag + "/Mod" + tag + "/TrX" + tag + "/2018/Eng" + tag + "/Gear" + tag,
                string.Join("/", new[] { "ProductName", "MakeName", "ModelName", "TrimName", "Year", "EngineName", "TransmissionName" }.Select(k => (string)vehicles[0][k])));
            Assert.Equal("TrY" + tag, (string)vehicles[1]["TrimName"]);

            // Reviews: only a signed-in user can write one; newest first; the average of the rates.
            Assert.Equal(-1, (int)site.Json("/ProductDetail/SaveProductReview", "idProduct", id, "Review", "anon", "Rate", "1")["success"]);
            // The anonymous review was refused with -1 and stored nothing, so the average stays
            // "0".
            Assert.Equal("0", site.GetText("/ProductDetail/GetAverageRating?idProduct=" + id));
            // From here on the client is signed in, so its reviews are accepted.
            site.SignInAs(null);
            Assert.Equal(1, (int)site.Json("/ProductDetail/SaveProductReview", "idProduct", id, "Review", "good", "Rate", "4")["success"]);
            Assert.Equal(1, (int)site.Json("/ProductDetail/SaveProductReview", "idProduct", id, "Review", "great", "Rate", "5")["success"]);
            // Newest first: "great", saved after "good", comes first.
            Assert.Equal("great,good", string.Join(",", site.Json("/ProductDetail/GetProductReview", "idProduct", id).Select(x => (string)x["Review"])));
            // (4 + 5) / 2 = 4.5.
            Assert.Equal("4.5", site.GetText("/ProductDetail/GetAverageRating?idProduct=" + id));

            // Images: a media file added to the product through the back office.
            string file = "img" + tag + ".png";
            // The upload answers JSON whose Count is 1 for the one stored file. Three bytes are
            // enough because no image content is checked.
            Assert.Equal(1, (int)JToken.Parse(admin.Upload("/FrontTaps/MediaMgmt/UploadFile", "file", file, new byte[] { 1, 2, 3 }).Content.ReadAsStringAsync().Result)["Count"]);
            // The media id is found by searching the back office list for the tagged file name.
            string idMedia = (string)admin.Json("/FrontTaps/MediaMgmt/GetAllMedia", "SearchText", "img" + tag)["list"].Single()["id"];
            Assert.Equal(1, (int)admin.Json("/FrontTaps/Product/AddImage", "idProduct", id, "idMedia", idMedia)["success"]);
            // An anonymous client reads the image back, and it is listed by its file name.
            Assert.Equal(file, (string)site.Json("/ProductDetail/GetProductImages", "idProduct", id).Single()["MediaImage"]);
        }

        [Fact]
        public void LookupsOfReferenceRowsAndRegistrationNumbers()
        {
            var site = new Site();
            // These rows are looked up by fixed ids and names, so the checks depend on reference
            // data already in the database.
            Assert.Equal("Malaysia", (string)Find(site.Json("/Lookup/GetAllCountry"), "id", "10")["Country"]);
            Assert.Equal("Malaysia", (string)Find(site.Json("/Lookup/GetAllCountryState"), "Name", "Selangor")["CountryName"]);
            Assert.Equal("Selangor", (string)Find(site.Json("/Lookup/GetAllStateCity"), "Name", "Shah Alam")["StateName"]);
            // State id 1 lists Petaling Jaya but not George Town. An unknown state id gives an
            // empty list rather than an error.
            var cities = site.Json("/Lookup/GetCityByStateId/1").Select(x => (string)x["Name"]).ToList();
            Assert.Contains("Petaling Jaya", cities);
            Assert.DoesNotContain("George Town", cities);
            Assert.Empty(site.Json("/Lookup/GetCityByStateId/999999"));

            // A known registration number maps to fixed make, model, vehicle-detail and year ids.
            // An unknown one returns the object {"Error":1} instead.
            var known = site.Json("/Lookup/SelectVehicle", "RegistrationNumber", "BJR9022");
            Assert.Equal("55/214/1354/31", known["idMake"] + "/" + known["idModel"] + "/" + known["idVehicleDetail"] + "/" + known["idYear"]);
            Assert.Equal("{\"Error\":1}", site.Json("/Lookup/SelectVehicle", "RegistrationNumber", "XYZ0000").ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void ComponentGroupsAnswerOnlyWhenTheClientIsBehind()
        {
            var site = new Site();
            Assert.Contains("<h2>Filter Category</h2>", site.GetText("/ComponentCategory/FilterCategory"));
            var all = site.Json("/ComponentCategory/FilterCategoryByBodyGroup");
            // BodyGroup returns rows from four categories, so it serves them all, while each of
            // the other actions keeps to one category.
            Assert.Equal(4, all.Select(x => (string)x["CategoryName"]).Distinct().Count());
            string[][] groups = { new[] { "ElectricalGroup", "Electrical Group", "Alternator" }, new[] { "Engine", "Engine, Fuel Group", "Radiator" }, new[] { "PowerTrain", "Power Train, Chassis Group", "Gearbox" } };
            foreach (var g in groups)
            {
                // Each action lists only its own category name, and Find confirms that the named
                // component is present.
                var list = site.Json("/ComponentCategory/FilterCategoryBy" + g[0]);
                Assert.All(list, x => Assert.Equal(g[1], (string)x["CategoryName"]));
                Find(list, "Name", g[2]);
            }
            // The client's last sync time equal to the table's change time: nothing to send; an older one: everything.
            string current = ((DateTime)all[0]["UpdatedDate"]).ToLocalTime().ToString("MM dd yyyy HH:mm:ss");
            // current is the first row's change time, converted to local time and written as "MM
            // dd yyyy HH:mm:ss". An equal time returns an empty list; a time in 2000 returns rows.
            foreach (var action in new[] { "BodyGroup", "ElectricalGroup", "Engine", "PowerTrain" })
            {
                Assert.Empty(site.Json("/ComponentCategory/FilterCategoryBy" + action, "UpdatedDate", current));
                Assert.NotEmpty(site.Json("/ComponentCategory/FilterCategoryBy" + action, "UpdatedDate", "01 01 2000 00:00:00"));
            }
            // A date in another format makes the action fail with 500.
            Assert.Equal(HttpStatusCode.InternalServerError, site.Post("/ComponentCategory/FilterCategoryByEngine", "UpdatedDate", "2024-01-01").StatusCode);

            // With no change time recorded for the table (a fresh database without the row) every category is sent.
            Site.Sql("UPDATE tblUpdation SET TableName = 'x' || TableName WHERE TableName = 'tblComponentCategoryMgmt'");
            // Renaming the row hides the change time. The finally block restores the name even
            // when the assertion fails, since other tests read the same table.
            try { Assert.Equal(all.Count(), site.Json("/ComponentCategory/FilterCategoryByBodyGroup", "UpdatedDate", current).Count()); }
            finally { Site.Sql("UPDATE tblUpdation SET TableName = 'tblComponentCategoryMgmt' WHERE TableName = 'xtblComponentCategoryMgmt'"); }
        }

        [Fact]
        public void FaqHelpListsBySeq()
        {
            var site = new Site();
            string tag = Guid.NewGuid().ToString("N");
            Assert.Contains("<h2>FAQ Help</h2>", site.GetText("/FaqHelp/FaqHelp"));
            // The FAQs are created out of order (30, 10, 20) so the result proves sorting by Seq,
            // not by insertion. The fresh Type tag isolates these three.
            foreach (var faq in new[] { "30", "10", "20" })
                Assert.Equal(1, (int)Site.Admin.Json("/FrontTaps/Faq/CreateFaq", "Type", tag, "Description", "Q" + faq, "Seq", faq)["success"]);
            Assert.Equal("Q10,Q20,Q30", string.Join(",", site.Json("/FaqHelp/GetAllFaqBySeq").Where(x => (string)x["Type"] == tag).Select(x => (string)x["Description"])));
        }

        [Fact]
        public void BlacklistedVehiclesFilterByEngineRegistrationOrChassis()
        {
            var site = new Site();
            // Each vehicle's three numbers are the tag prefixed by E, R or C and suffixed by 1 or
            // 2.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 10);
            Assert.Contains("<h2>Blacklisted Vehicles</h2>", site.GetText("/FrontBlackListVehicle/FrontBlackListVehicle"));
            foreach (var n in new[] { "1", "2" })
                Assert.Equal(1, (int)Site.Admin.Json("/FrontTaps/BlacklistedVehicle/CreateBlackListedVehicle", "EngineNo", "E" + tag + n, "RegistrationNo", "R" + tag + n,
                    "ChassisNo", "C" + tag + n, "DateofLoss", "2024-03-01", "Remarks", "stolen")["success"]);
            Assert.Equal("stolen", (string)Find(site.Json("/FrontBlackListVehicle/GetAllBlackListedVehicle"), "RegistrationNo", "R" + tag + "2")["Remarks"]);
            Func<string[], string> found = f => string.Join(",", site.Json("/FrontBlackListVehicle/FilterBlackListedVehicle", f).Select(x => (string)x["RegistrationNo"]));
            // A lower-case leading part finds both vehicles, so the engine filter ignores case and
            // matches part of the number.
            Assert.Equal("R" + tag + "1,R" + tag + "2", found(new[] { "EngineNo", "e" + tag }));
            Assert.Equal("R" + tag + "2", found(new[] { "RegistrationNo", "r" + tag + "2" }));
            Assert.Equal("R" + tag + "1", found(new[] { "ChassisNo", "c" + tag + "1" }));
            // Several given: chassis decides over registration, registration over engine.
            Assert.Equal("R" + tag + "2", found(new[] { "EngineNo", "E" + tag + "1", "ChassisNo", "C" + tag + "2" }));
            // Engine points to vehicle 2 but registration to vehicle 1, and vehicle 1 comes back.
            // In the check before this one, chassis 2 wins over engine 1.
            Assert.Equal("R" + tag + "1", found(new[] { "EngineNo", "E" + tag + "2", "RegistrationNo", "R" + tag + "1" }));
            // With no field given, no rows are returned.
            Assert.Equal("", found(new string[0]));
        }

        [Fact]
        public void VendorApplicationsAreSaved()
        {
            var site = new Site();
            string name = "Co " + Guid.NewGuid().ToString("N");
            Assert.Contains("<h2>Company Vendor Application</h2>", site.GetText("/CompanyVendorApplication/CompanyVendorApplication/seller"));
            Assert.Equal(1, (int)site.Json("/CompanyVendorApplication/CreateAuthorisedCompany", "FullName", name)["success"]);
            // The upper-cased name is refused as a duplicate, so the check ignores case.
            var again = site.Json("/CompanyVendorApplication/CreateAuthorisedCompany", "FullName", name.ToUpper());
            Assert.Equal("-1/Company is already Exist", again["error"] + "/" + again["message"]);
            // The same form is sent to both vendor endpoints.
            string[] form = { "FullName", name, "CompanyName", name, "Email", "v@taps.test", "HandPhoneNo", "0123" };
            Assert.Equal(1, (int)site.Json("/CompanyVendorApplication/CreateNewVendor", form)["success"]);
            Assert.Equal(1, (int)site.Json("/CompanyVendorApplication/CreateSellerVendor", form)["success"]);
        }
    }
}
