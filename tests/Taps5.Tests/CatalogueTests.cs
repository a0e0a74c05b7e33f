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
        static byte[] Workbook(params string[][][] sheets)
        {
            using (var package = new ExcelPackage())
            {
                foreach (var rows in sheets)
                {
                    var sheet = package.Workbook.Worksheets.Add("S" + package.Workbook.Worksheets.Count);
                    for (int r = 0; r < rows.Length; r++)
                        for (int c = 0; c < rows[r].Length; c++)
                            sheet.Cells[r + 1, c + 1].Value = rows[r][c];
                }
                return package.GetAsByteArray();
            }
        }

        static string[] Product(string component, string name, string price, string condition)
        {
            return new[] { component, name, "", price, price, "", "", "5", "12", condition, "", "", "", "", "" };
        }

        static readonly string[] ProductColumns = { "ComponentName", "Name", "Description", "RegularPrice", "SalePrice", "SalePriceDateFrom", "SalePriceDateTo", "StockQty", "Warranty", "Condition", "Weight", "VolumeL", "VolumeW", "VolumeH", "DeliveryPrice" };
        static readonly string[] VehicleColumns = { "ProductName", "MakeName", "ModelName", "Year", "Trim", "Engine", "Transmission" };

        /// <summary>Imports products and their fitments (make/model/trim/engine/transmission/year) through the back office.</summary>
        static void Import(Site admin, string[][] products, string[][] vehicles)
        {
            var answer = admin.Upload("/FrontTaps/ImportExcel/Index", "file", Guid.NewGuid().ToString("N") + ".xlsx",
                Workbook(new[] { ProductColumns }.Concat(products).ToArray(), new[] { VehicleColumns }.Concat(vehicles).ToArray()));
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        }

        static JToken Find(JToken list, string key, string value)
        {
            return list.Single(x => (string)x[key] == value);
        }

        [Fact]
        public void ImportedCatalogueFeedsPartsLookupsAndFilter()
        {
            var admin = new Site();
            admin.SignInAs("Admin");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), other = "Years " + Guid.NewGuid().ToString("N");
            string make = "Make" + tag, model = "Mod" + tag, trimX = "TrX" + tag, trimY = "TrY" + tag;
            Func<string, string, string, string[]> fit = (p, year, trim) => new[] { tag + " " + p, make, model, year, trim, "Eng" + tag, "Gear" + tag };
            // 31 years make sure year id 31 exists: the back office's product import fixes every vehicle year to id 31.
            Import(admin, new[]
            {
                Product("Bumper", tag + " Alpha", "101", "REMAN"), Product("Alternator", tag + " Bravo", "200", "GQUP"),
                Product("Radiator", tag + " Charlie", "300", "NP"), Product("Gearbox", tag + " Delta", "400", "NP-Ori"),
                Product("Bumper", other, "1", "NP")
            }, new[] { fit("Alpha", "2020", trimX), fit("Bravo", "2020", trimY), fit("Charlie", "2019", trimX) }
                .Concat(Enumerable.Range(1990, 31).Select(y => new[] { other, make, model, y.ToString(), trimX, "Eng" + tag, "Gear" + tag })).ToArray());
            var echo = admin.Json("/FrontTaps/Product/CreateProduct", "Name", tag + " Echo", "idComponent", "1", "RegularPrice", "100", "SalePrice", "0",
                "SoldIndividually", "false", "Condition", "NP-Non-Ori", "idForVehicleSave", "0");
            Assert.Equal(1, (int)echo["success"]);
            var yearSheet = Workbook(new[] { new[] { "Make", "Model", "Trim", "Engine", "Transmission", "Product Name", "Component", "Price", "Selling Price" },
                new[] { make, model, trimX, "Eng" + tag, "Gear" + tag, other + "Y31", "Bumper", "1", "1" } });
            Assert.Equal(HttpStatusCode.Found, admin.Upload("/FrontTaps/Product/ImportExcel", "file", Guid.NewGuid().ToString("N") + ".xlsx", yearSheet, "Sheet", "S0", "RowNumber", "1").StatusCode);

            var site = new Site();
            Assert.Contains("<h2>Parts</h2>", site.GetText("/Parts/Parts?SearchText=" + tag));
            Assert.Contains("<h2>Parts</h2>", site.GetText("/Parts/Parts"));
            Assert.Equal("REMAN", (string)Find(site.Json("/Parts/GetAllProduct"), "Name", tag + " Alpha")["Condition"]);
            Assert.Contains("<h2>Lookup</h2>", site.GetText("/Lookup/Index"));
            Assert.Contains("<h2>Filter</h2>", site.GetText("/Filter/Filter"));

            // Vehicle look-ups and the filter panel's cascade.
            int idMake = (int)Find(site.Json("/Lookup/GetAllMake"), "Make", make)["id"];
            var models = site.Json("/Filter/GetModelDataByMakeId/" + idMake);
            Assert.Equal(model, (string)models.Single()["Name"]);
            int idModel = (int)models[0]["id"];
            Assert.Equal(make, (string)Find(site.Json("/Lookup/GetAllModel"), "Name", model)["Make"]);
            Assert.Single(site.Json("/Lookup/GetAllTrim"), x => (string)x["Trim"] == trimY);
            var years = site.Json("/Lookup/GetAllYear");
            string idYear2020 = (string)Find(years, "Year", "2020")["id"], year31 = (string)Find(years, "id", "31")["Year"];
            var vehicles = site.Json("/Filter/GetVehicles/" + idModel);
            Assert.Equal(2, vehicles.Count());
            var vehicleX = Find(vehicles, "TrimName", trimX);
            Assert.Equal(make + "/Eng" + tag + "/Gear" + tag, vehicleX["Make"] + "/" + vehicleX["EngineName"] + "/" + vehicleX["TransmissionName"]);
            string idTrimX = (string)vehicleX["id"];
            Assert.Equal(year31, (string)site.Json("/Filter/FetchTransmissionYearLst/" + idTrimX).Single()["Year"]);
            Assert.Single(site.Json("/Filter/GetAllTrimByYearId/31"), x => (string)x["TrimName"] == trimX);
            // No filter at all: every product not deleted.
            Assert.Equal(site.GetText("/Filter/GetTotalProduct"), (string)site.Json("/Filter/FilterLeftMenu", "items", "false")["pager"]["Total"]);

            // FilterLeftMenu: every filter narrows the tagged products; names are listed without the tag.
            Func<string[], JToken> filter = f => site.Json("/Filter/FilterLeftMenu", f.Concat(new[] { "SearchText", tag.ToUpper(), "items", "false", "pageSizeNo", "10" }).ToArray());
            Func<string[], string> names = f => string.Join(",", filter(f)["list"].Select(x => ((string)x["Name"]).Substring(9)));
            Assert.Equal("Alpha,Bravo,Charlie,Delta,Echo", names(new string[0]));
            Assert.Equal("Echo,Delta,Charlie,Bravo,Alpha", names(new[] { "OrderBy", "NameDesc" }));
            Assert.Equal("Bravo,Charlie,Echo,Delta,Alpha", names(new[] { "OrderBy", "Condition" }));
            Assert.Equal("Alpha,Delta,Echo,Charlie,Bravo", names(new[] { "OrderBy", "ConditionDesc" }));
            Assert.Equal("Alpha,Bravo,Charlie,Delta,Echo", names(new[] { "OrderBy", "SalePrice" }));
            Assert.Equal("Echo,Delta,Charlie,Bravo,Alpha", names(new[] { "OrderBy", "SalePriceDesc" }));
            Assert.Equal("Bravo,Charlie", names(new[] { "RM", "150", "To", "350" }));
            Assert.Equal("Charlie,Delta,Echo", names(new[] { "RM", "250", "To", "" }));
            Assert.Equal("Alpha", names(new[] { "RM", "", "To", "150" }));
            Assert.Equal("Alpha,Charlie,Delta", names(new[] { "conditions", "Remanufactured Parts (REMAN),New Part (NP),Original (NP-Ori)" }));
            Assert.Equal("Alpha,Charlie,Echo", names(new[] { "others", "Bumper,Radiator" }));
            Assert.Equal("Alpha,Bravo,Charlie,Delta", names(new[] { "items", "true" }));
            string idAlternator = (string)Find(site.Json("/ComponentCategory/FilterCategoryByElectricalGroup"), "Name", "Alternator")["id"];
            Assert.Equal("Alpha,Bravo,Echo", names(new[] { "ids", idAlternator, "ids", "1" }));
            Assert.Equal(80.8m, (decimal)filter(new string[0])["list"][0]["WorkshopPrice"]);

            // Paging: default 3 a page; a page beyond the last shows the last one, and pager and list agree.
            var paged = site.Json("/Filter/FilterLeftMenu", "SearchText", tag, "items", "false");
            Assert.Equal(3, paged["list"].Count());
            Assert.Equal(5, (int)paged["pager"]["Total"]);
            paged = filter(new[] { "page", "9", "pageSizeNo", "2" });
            Assert.Equal(3, (int)paged["pager"]["PageNum"]);
            Assert.Equal("Echo", ((string)paged["list"].Single()["Name"]).Substring(9));

            // Fitment joins: make and model, then year and/or vehicle (model/trim/engine/transmission row).
            string[] mm = { "idMake", idMake.ToString(), "idModel", idModel.ToString() };
            Assert.Equal("Alpha,Bravo,Charlie", names(mm));
            Assert.Equal("Alpha,Bravo", names(mm.Concat(new[] { "idYear", idYear2020 }).ToArray()));
            Assert.Equal("Alpha,Charlie", names(mm.Concat(new[] { "idTrim", idTrimX }).ToArray()));
            Assert.Equal("Alpha", names(mm.Concat(new[] { "idYear", idYear2020, "idTrim", idTrimX }).ToArray()));
            paged = filter(mm.Concat(new[] { "page", "9", "pageSizeNo", "2" }).ToArray());
            Assert.Equal(3, (int)paged["pager"]["Total"]);
            Assert.Equal(2, (int)paged["pager"]["PageNum"]);
            Assert.Equal("Charlie", ((string)paged["list"].Single()["Name"]).Substring(9));
        }
    }
}
