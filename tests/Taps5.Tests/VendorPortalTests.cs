using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Taps5.Tests
{
    public class VendorPortalTests
    {
        const string Vp = "/TapsAdmin/Vendor/";

        static Site Vendor(out string code)
        {
            var site = new Site();
            code = "V" + Guid.NewGuid().ToString("N").Substring(0, 10);
            site.SignInAs("Vendor", code);
            return site;
        }

        static byte[] Xlsx(params string[][] rows)
        {
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("sheet1");
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        sheet.Cells[r + 1, c + 1].Value = rows[r][c];
                return package.GetAsByteArray();
            }
        }

        static readonly string[] ImportHeader = { "Make", "Model", "Trim", "Engine", "Transmission", "Product Name", "Component", "Price" };

        [Fact]
        public void Explore()
        {
            string code;
            var site = Vendor(out code);
            string product = "P" + Guid.NewGuid().ToString("N");
            var answer = site.Upload(Vp + "ImportExcel", "file", "items.xlsx", Xlsx(ImportHeader, new[] { "Proton", "Saga", "Standard", "1.3L", "Manual", product, "Bumper", "120" }));
            Console.WriteLine(answer.StatusCode + " " + answer.Headers.Location);
            Console.WriteLine(site.GetText(Vp + "AddItem"));
            Console.WriteLine(site.GetText(Vp + "FetchInventoryProducts"));
        }
    }
}
