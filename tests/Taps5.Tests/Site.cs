using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;

namespace Taps5.Tests
{
    /// <summary>A browser-like client of the started site: keeps its cookies, does not follow redirects.</summary>
    public class Site
    {
        public static readonly string BaseUrl = (Environment.GetEnvironmentVariable("TAPS_URL") ?? "http://127.0.0.1:8080").TrimEnd('/');
        readonly HttpClient client;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(5) };
        }

        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(BaseUrl + path).Result;
        }

        public string GetText(string path)
        {
            return Get(path).Content.ReadAsStringAsync().Result;
        }

        public HttpResponseMessage Post(string path, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < fields.Length; i += 2)
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return client.PostAsync(BaseUrl + path, new FormUrlEncodedContent(form)).Result;
        }

        public HttpResponseMessage Upload(string path, string field, string fileName, byte[] data, params string[] fields)
        {
            var form = new MultipartFormDataContent();
            for (int i = 0; i + 1 < fields.Length; i += 2)
                form.Add(new StringContent(fields[i + 1]), fields[i]);
            form.Add(new ByteArrayContent(data), field, fileName);
            return client.PostAsync(BaseUrl + path, form).Result;
        }

        static Site admin;

        /// <summary>A signed-in user in the Admin role, made once as the README makes the first admin.</summary>
        public static Site Admin
        {
            get
            {
                if (admin != null) return admin;
                var site = new Site();
                string user = site.SignInAs(null);
                Sql("INSERT INTO aspnet_UsersInRoles SELECT u.UserId, r.RoleId FROM aspnet_Users u, aspnet_Roles r"
                    + " WHERE u.LoweredUserName = '" + user + "' AND r.LoweredRoleName = 'admin'");
                return admin = site;
            }
        }

        /// <summary>Runs a statement on the site's database with sqlite3 (TAPS_DB, else src/App_Data above the runner's folder).</summary>
        public static void Sql(string statement)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "App_Data")))
                dir = dir.Parent;
            var psi = new ProcessStartInfo("sqlite3", Environment.GetEnvironmentVariable("TAPS_DB") ?? Path.Combine(dir.FullName, "src", "App_Data", "Taps5.db"))
                { UseShellExecute = false, RedirectStandardInput = true };
            using (var sqlite = Process.Start(psi))
            {
                sqlite.StandardInput.WriteLine(statement + ";");
                sqlite.StandardInput.Close();
                sqlite.WaitForExit();
            }
        }

        /// <summary>
        /// Registers a new user through the storefront, gives it the role (created when missing) through the back
        /// office as the admin, signs it in and returns its user name.
        /// </summary>
        public string SignInAs(string role, string vendorCode = null)
        {
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@taps.test";
            Post("/Account/RegisterUser", "Email", user, "Password", "Secret#123", "Email1", user, "Email2", "");
            if (role != null)
            {
                Admin.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", role, "Description", role);
                Admin.Post("/FrontTaps/Admin/AddUserInRole", "userName", user, "roleName", role, "VendorCode", vendorCode ?? user);
            }
            Post("/Account/Login", "Email", user, "Password", "Secret#123", "returnUrl", "/Parts/Parts");
            return user;
        }

        /// <summary>Posts the form fields and reads the JSON answer.</summary>
        public JToken Json(string path, params string[] fields)
        {
            var text = Post(path, fields).Content.ReadAsStringAsync().Result;
            return JToken.Parse(text);
        }

        /// <summary>An .xlsx with one sheet a name, each row its cells split on '|' (numbers as numbers).</summary>
        public static byte[] Book(params string[] sheets)
        {
            using (var book = new ExcelPackage())
            {
                foreach (var sheet in sheets)
                {
                    var lines = sheet.Split('\n');
                    var ws = book.Workbook.Worksheets.Add(lines[0]);
                    for (int r = 1; r < lines.Length; r++)
                    {
                        var cells = lines[r].Split('|');
                        for (int c = 0; c < cells.Length; c++)
                        {
                            double d;
                            if (cells[c] != "")
                                ws.Cells[r, c + 1].Value = double.TryParse(cells[c], out d) ? (object)d : cells[c];
                        }
                    }
                }
                return book.GetAsByteArray();
            }
        }
    }
}
