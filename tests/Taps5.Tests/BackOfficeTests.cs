using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class BackOfficeTests
    {
        static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        static Site Admin()
        {
            var site = new Site();
            site.SignInAs("Admin");
            return site;
        }

        static JToken Get(Site site, string path)
        {
            return JToken.Parse(site.GetText(path));
        }

        static JToken Find(JToken list, string field, string value)
        {
            return list.FirstOrDefault(x => (string)x[field] == value);
        }

        [Fact]
        public void VendorIsCreatedWithItsUserEditedAndDeleted()
        {
            var site = Admin();
            Assert.Contains("<h2>Vendor</h2>", site.GetText("/FrontTaps/Vendor/Vendor"));
            site.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", "Vendor", "Description", "Vendor");
            string code = Unique("V"), user = code + "@taps.test";
            Assert.Equal(1, (int)site.Json("/FrontTaps/Vendor/CreateVendor", "VendorCode", code, "CompanyName", "Acme", "Password", "Secret#123", "UserName", user)["success"]);
            Assert.Equal("Vendor is already Exist", (string)site.Json("/FrontTaps/Vendor/CreateVendor", "VendorCode", code, "Password", "Secret#123", "UserName", Unique("x"))["message"]);
            Assert.Equal("User Name Already Exist.", (string)site.Json("/FrontTaps/Vendor/CreateVendor", "VendorCode", Unique("V"), "Password", "Secret#123", "UserName", user)["message"]);

            var vendor = Find(site.Json("/FrontTaps/Vendor/GetAllVendor"), "VendorCode", code);
            Assert.Equal(user, (string)vendor["UserName"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/Vendor/CreateVendor", "id", (string)vendor["id"], "idUser", (string)vendor["idUser"], "VendorCode", code,
                "CompanyName", "Acme Two", "Password", "Changed#456", "UserName", user)["success"]);
            Assert.Equal("Acme Two", (string)Find(site.Json("/FrontTaps/Vendor/GetAllVendor"), "VendorCode", code)["CompanyName"]);
            var login = new Site().Post("/Account/Login", "Email", user, "Password", "Changed#456", "returnUrl", "/Parts/Parts");
            Assert.Equal(HttpStatusCode.Found, login.StatusCode);

            Assert.Equal(1, (int)site.Json("/FrontTaps/Vendor/DeleteVendor", "id", (string)vendor["id"])["success"]);
            Assert.Null(Find(site.Json("/FrontTaps/Vendor/GetAllVendor"), "VendorCode", code));
            login = new Site().Post("/Account/Login", "Email", user, "Password", "Changed#456", "returnUrl", "/Parts/Parts");
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
        }

        [Fact]
        public void BlacklistedVehicleIsAddedEditedAndDeletedOncePerRegistration()
        {
            var site = Admin();
            Assert.Contains("<h2>Blacklisted Vehicle</h2>", site.GetText("/FrontTaps/BlacklistedVehicle/BlacklistedVehicle"));
            string reg = Unique("R"), other = Unique("R");
            Assert.Equal(1, (int)site.Json("/FrontTaps/BlacklistedVehicle/CreateBlackListedVehicle", "RegistrationNo", reg, "EngineNo", "E1", "DateofLoss", "2024-01-05")["success"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/BlacklistedVehicle/CreateBlackListedVehicle", "RegistrationNo", other)["success"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/BlacklistedVehicle/CreateBlackListedVehicle", "RegistrationNo", reg)["error"]);
            var row = Find(site.Json("/FrontTaps/BlacklistedVehicle/GetAllBlackListedVehicle"), "RegistrationNo", reg);
            Assert.Equal("E1", (string)row["EngineNo"]);
            string id = (string)row["id"];

            Assert.Equal(-1, (int)site.Json("/FrontTaps/BlacklistedVehicle/CreateBlackListedVehicle", "id", id, "RegistrationNo", other)["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/BlacklistedVehicle/CreateBlackListedVehicle", "id", id, "RegistrationNo", reg, "EngineNo", "E2", "Remarks", "stolen")["success"]);
            row = Find(site.Json("/FrontTaps/BlacklistedVehicle/GetAllBlackListedVehicle"), "RegistrationNo", reg);
            Assert.Equal("E2", (string)row["EngineNo"]);
            Assert.Equal("stolen", (string)row["Remarks"]);

            Assert.Equal(1, (int)site.Json("/FrontTaps/BlacklistedVehicle/DeleteBlackListedVehicle", "id", id)["success"]);
            Assert.Null(Find(site.Json("/FrontTaps/BlacklistedVehicle/GetAllBlackListedVehicle"), "RegistrationNo", reg));
        }

        [Fact]
        public void FaqPageListsMediaAndFaqIsCreatedEditedAndDeleted()
        {
            var site = Admin();
            string file = Unique("faq") + ".png";
            site.Upload("/FrontTaps/MediaMgmt/UploadFile", "file", file, Encoding.ASCII.GetBytes("png"));
            Assert.Contains("<h2>FAQ</h2>", site.GetText("/FrontTaps/Faq/Faq"));
            Assert.Contains(JToken.Parse(site.GetText("/Image.json")), x => (string)x["image"] == "/MediaUploads/" + file);

            string type = Unique("T");
            Assert.Equal(1, (int)site.Json("/FrontTaps/Faq/CreateFaq", "Type", type, "Description", "How?", "Seq", "1")["success"]);
            string id = (string)Find(site.Json("/FrontTaps/Faq/GetAllFaq"), "Type", type)["id"];
            Assert.Equal("Faq Updated successfully", (string)site.Json("/FrontTaps/Faq/CreateFaq", "id", id, "Type", type, "Description", "Why?", "Seq", "2")["message"]);
            var faq = Find(site.Json("/FrontTaps/Faq/GetAllFaq"), "Type", type);
            Assert.Equal("Why?", (string)faq["Description"]);
            Assert.Equal(2, (int)faq["Seq"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/Faq/DeleteFaq", "id", id)["success"]);
            Assert.Null(Find(site.Json("/FrontTaps/Faq/GetAllFaq"), "Type", type));
        }

        [Fact]
        public void PageAndItsMetaAreKeptUniqueAndGuardedOnDelete()
        {
            var site = Admin();
            Assert.Contains("<h2>Page Management</h2>", site.GetText("/FrontTaps/PageMgmt/PageMgmt"));
            string title = Unique("P"), child = Unique("C");
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", title, "Slug", "about", "PageType", "Page")["success"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", title)["error"]);
            string id = (string)Find(Get(site, "/FrontTaps/PageMgmt/GetAllPageMgmt"), "Title", title)["id"];
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", child, "Parent", id)["success"]);
            string childId = (string)Find(Get(site, "/FrontTaps/PageMgmt/GetAllPageMgmt"), "Title", child)["id"];
            Assert.Equal(-1, (int)site.Json("/FrontTaps/PageMgmt/CreatePageMgmt", "id", childId, "Title", title, "Parent", id)["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/CreatePageMgmt", "id", childId, "Title", child, "Parent", id, "Slug", "child")["success"]);
            Assert.Equal("child", (string)Find(Get(site, "/FrontTaps/PageMgmt/GetAllPageMgmt"), "Title", child)["Slug"]);

            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/CreatePageMeta", "idPage", id, "MetaKey", "keywords", "MetaValue", "parts")["success"]);
            Assert.Equal("Page Meta already Exist", (string)site.Json("/FrontTaps/PageMgmt/CreatePageMeta", "idPage", id, "MetaKey", "keywords", "MetaValue", "parts")["message"]);
            Assert.Equal("Please Select the Page", (string)site.Json("/FrontTaps/PageMgmt/CreatePageMeta", "MetaKey", "keywords", "MetaValue", "x")["message"]);
            var meta = site.Json("/FrontTaps/PageMgmt/GetAllPageMetaList", "id", id).Single();
            Assert.Equal(title, (string)meta["PageName"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/PageMgmt/UpdatePageMeta", "id", (string)meta["id"], "idPage", id, "MetaKey", "keywords", "MetaValue", "parts")["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/UpdatePageMeta", "id", (string)meta["id"], "idPage", id, "MetaKey", "keywords", "MetaValue", "cars")["success"]);
            Assert.Equal("cars", (string)site.Json("/FrontTaps/PageMgmt/GetAllPageMetaList", "id", id).Single()["MetaValue"]);

            Assert.Equal(-1, (int)site.Json("/FrontTaps/PageMgmt/DeletePageMgmt", "id", id)["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/DeletePageMeta", "id", (string)meta["id"])["success"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/DeletePageMgmt", "id", childId)["success"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/PageMgmt/DeletePageMgmt", "id", id)["success"]);
            Assert.Null(Find(Get(site, "/FrontTaps/PageMgmt/GetAllPageMgmt"), "Title", title));
        }

        [Fact]
        public void MenuWithItsStructureAndMetaIsBuiltAndDeleted()
        {
            var site = Admin();
            Assert.Contains("<h2>Menu Management</h2>", site.GetText("/FrontTaps/MenuMgmt/MenuMgmt"));
            string p1 = Unique("P"), p2 = Unique("P"), label = Unique("M");
            site.Post("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", p1);
            site.Post("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", p2);
            var pages = Get(site, "/FrontTaps/PageMgmt/GetAllPageMgmt");
            string id1 = (string)Find(pages, "Title", p1)["id"], id2 = (string)Find(pages, "Title", p2)["id"];

            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/CreateMenu", "MenuLabel", label)["success"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/MenuMgmt/CreateMenu", "MenuLabel", label)["error"]);
            string menu = (string)Find(Get(site, "/FrontTaps/MenuMgmt/GetMenuList"), "MenuLabel", label)["id"];
            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/CreateMenu", "id", menu, "MenuLabel", label + "b")["success"]);
            Assert.NotNull(Find(Get(site, "/FrontTaps/MenuMgmt/GetMenuList"), "MenuLabel", label + "b"));

            string list = "[{\"item_id\":\"root\",\"depth\":0,\"left\":1,\"right\":6},{\"item_id\":\"" + id1 + "\",\"depth\":1,\"left\":2,\"right\":5},"
                + "{\"item_id\":\"" + id2 + "\",\"parent_id\":\"" + id1 + "\",\"depth\":2,\"left\":3,\"right\":4}]";
            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/CreateMenuStructure", "id", menu, "MenuList", list)["success"]);
            var tree = Get(site, "/FrontTaps/MenuMgmt/FetchMenuStructureById?id=" + menu);
            Assert.Equal(2, tree.Count());
            Assert.Equal(p2, (string)tree[1]["title"]);
            Assert.Equal(id1, (string)tree[1]["parent_id"]);
            Assert.Equal(4, (int)tree[1]["right"]);
            var items = Get(site, "/FrontTaps/MenuMgmt/GetAllMenuStructure?id=" + menu);
            string item = (string)Find(items, "PageName", p1)["MenuStructureId"];
            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/UpdateMenuStructure", "id", item, "NavigationLabel", "Home", "TitleAttribute", "Go home")["success"]);
            Assert.Equal("Home", (string)Find(Get(site, "/FrontTaps/MenuMgmt/GetAllMenuStructure?id=" + menu), "PageName", p1)["NavigationLabel"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/DeleteMenuStructure", "id", item)["success"]);
            Assert.Single(Get(site, "/FrontTaps/MenuMgmt/GetAllMenuStructure?id=" + menu));

            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/CreateMenuMeta", "idMenu", menu, "MetaKey", "class", "MetaValue", "top")["success"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/MenuMgmt/CreateMenuMeta", "idMenu", menu, "MetaKey", "class", "MetaValue", "top")["error"]);
            Assert.Equal("Please Select Menu", (string)site.Json("/FrontTaps/MenuMgmt/CreateMenuMeta", "MetaKey", "class", "MetaValue", "top")["message"]);
            string meta = (string)Get(site, "/FrontTaps/MenuMgmt/GetAllMenuMetaList?id=" + menu).Single()["id"];
            Assert.Equal(-1, (int)site.Json("/FrontTaps/MenuMgmt/UpdateMenuMeta", "id", meta, "idMenu", menu, "MetaKey", "class", "MetaValue", "top")["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/UpdateMenuMeta", "id", meta, "idMenu", menu, "MetaKey", "class", "MetaValue", "side")["success"]);
            Assert.Equal("side", (string)Get(site, "/FrontTaps/MenuMgmt/GetAllMenuMetaList?id=" + menu).Single()["MetaValue"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/DeleteMenuMeta", "id", meta)["success"]);
            site.Post("/FrontTaps/MenuMgmt/CreateMenuMeta", "idMenu", menu, "MetaKey", "class", "MetaValue", "top");

            Assert.Equal(1, (int)site.Json("/FrontTaps/MenuMgmt/DeleteMenu", "Menuid", menu)["success"]);
            Assert.Null(Find(Get(site, "/FrontTaps/MenuMgmt/GetMenuList"), "id", menu));
            Assert.Empty(Get(site, "/FrontTaps/MenuMgmt/GetAllMenuStructure?id=" + menu));
            Assert.Empty(Get(site, "/FrontTaps/MenuMgmt/GetAllMenuMetaList?id=" + menu));
        }

        [Fact]
        public void BannerAndItsMetaAreKeptUniqueAndGuardedOnDelete()
        {
            var site = Admin();
            Assert.Contains("<h2>Banner Management</h2>", site.GetText("/FrontTaps/BannerMgmt/BannerMgmt"));
            string image = "/MediaUploads/" + Unique("b") + ".png";
            Assert.Equal(1, (int)site.Json("/FrontTaps/BannerMgmt/CreateBannerMgmt", "BannerId", "1", "ImageUrl", image, "alt", "Sale")["success"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/BannerMgmt/CreateBannerMgmt", "BannerId", "1", "ImageUrl", image)["error"]);
            var banner = Find(site.Json("/FrontTaps/BannerMgmt/GetBanner"), "ImageUrl", image);
            Assert.Equal("Home Slider", (string)banner["BannerName"]);
            string id = (string)banner["id"];
            Assert.Equal(1, (int)site.Json("/FrontTaps/BannerMgmt/CreateBannerMgmt", "id", id, "BannerId", "2", "ImageUrl", image, "alt", "Sale")["success"]);
            Assert.Equal("Home Side Banner", (string)Find(site.Json("/FrontTaps/BannerMgmt/GetBanner"), "ImageUrl", image)["BannerName"]);

            Assert.Equal(1, (int)site.Json("/FrontTaps/BannerMgmt/CreateBannerMeta", "idBanner", id, "MetaKey", "width", "MetaValue", "800")["success"]);
            Assert.Equal("Meta already Exist", (string)site.Json("/FrontTaps/BannerMgmt/CreateBannerMeta", "idBanner", id, "MetaKey", "width", "MetaValue", "800")["message"]);
            Assert.Equal("Please Select Banner", (string)site.Json("/FrontTaps/BannerMgmt/CreateBannerMeta", "MetaKey", "width", "MetaValue", "800")["message"]);
            string meta = (string)site.Json("/FrontTaps/BannerMgmt/GetAllBannerMetaList", "id", id).Single()["id"];
            Assert.Equal(-1, (int)site.Json("/FrontTaps/BannerMgmt/UpdateBannerMeta", "id", meta, "idBanner", id, "MetaKey", "width", "MetaValue", "800")["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/BannerMgmt/UpdateBannerMeta", "id", meta, "idBanner", id, "MetaKey", "width", "MetaValue", "600")["success"]);
            Assert.Equal("600", (string)site.Json("/FrontTaps/BannerMgmt/GetAllBannerMetaList", "id", id).Single()["MetaValue"]);

            Assert.Equal(-1, (int)site.Json("/FrontTaps/BannerMgmt/DeleteBannerMgmt", "id", id)["error"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/BannerMgmt/DeleteBannerMeta", "id", meta)["success"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/BannerMgmt/DeleteBannerMgmt", "id", id)["success"]);
            Assert.Null(Find(site.Json("/FrontTaps/BannerMgmt/GetBanner"), "ImageUrl", image));
        }

        [Fact]
        public void MediaIsUploadedPagedSearchedEditedAndRemoved()
        {
            var site = Admin();
            Assert.Contains("name=\"file\"", site.GetText("/FrontTaps/MediaMgmt/MediaMgmt"));
            string tag = Unique("m");
            for (int i = 0; i < 11; i++)
            {
                Assert.Equal(1, (int)JToken.Parse(site.Upload("/FrontTaps/MediaMgmt/UploadFile", "file", tag + i + ".png", Encoding.ASCII.GetBytes("png" + i)).Content.ReadAsStringAsync().Result)["Count"]);
            }
            Assert.Equal("File With Same name Already Exist", (string)JToken.Parse(site.Upload("/FrontTaps/MediaMgmt/UploadFile", "file", tag + "0.png", new byte[1]).Content.ReadAsStringAsync().Result)["error"]);
            Assert.Equal("png3", site.GetText("/MediaUploads/" + tag + "3.png"));

            Assert.Equal("11", site.GetText("/FrontTaps/MediaMgmt/GetTotalMediaBySearch?SearchText=" + tag.ToUpper()));
            var first = site.Json("/FrontTaps/MediaMgmt/GetAllMedia", "page", "1", "SearchText", tag);
            Assert.Equal(11, (int)first["pager"]["Total"]);
            Assert.Equal(10, first["list"].Count());
            var second = site.Json("/FrontTaps/MediaMgmt/GetAllMedia", "page", "2", "SearchText", tag);
            Assert.Single(second["list"]);
            int total = int.Parse(site.GetText("/FrontTaps/MediaMgmt/GetTotalMedia"));
            var all = site.Json("/FrontTaps/MediaMgmt/GetAllMedia", "page", "1");
            Assert.Equal(total, (int)all["total"]);
            Assert.Equal(Math.Min(total, 10), all["list"].Count());

            var media = first["list"].First(x => (string)x["FileName"] == tag + "0.png");
            string id = (string)media["id"];
            Assert.Equal(tag + "0", (string)site.Json("/FrontTaps/MediaMgmt/EditMedia", "id", id)["Name"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/MediaMgmt/UpdateMedia", "id", id, "FileName", tag + "0.png", "Name", tag + "0", "Author", (string)media["Author"],
                "Caption", "<b>Brake</b> pads", "AltText", "3")["success"]);
            var edited = site.Json("/FrontTaps/MediaMgmt/EditMedia", "id", id);
            Assert.Equal("<b>Brake</b> pads", (string)edited["Caption"]);
            Assert.Equal(3, (int)edited["AltText"]);

            Assert.Equal(1, (int)site.Json("/FrontTaps/MediaMgmt/DeleteMedia", "id", id)["success"]);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/MediaUploads/" + tag + "0.png").StatusCode);
            Assert.Equal("File Deleted", (string)site.Json("/FrontTaps/MediaMgmt/RemoveFile", "name", tag + "1.png")["error"]);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/MediaUploads/" + tag + "1.png").StatusCode);
            Assert.Equal("9", site.GetText("/FrontTaps/MediaMgmt/GetTotalMediaBySearch?SearchText=" + tag));
        }

        [Fact]
        public void WorkshopIsGeocodedEditedAndDeleted()
        {
            var site = Admin();
            Assert.Contains("<h2>Workshop Management</h2>", site.GetText("/FrontTaps/WorkshopMgmt/WorkshopeMgmt"));
            Assert.Equal(new[] { "Shah Alam", "Petaling Jaya" }, site.Json("/FrontTaps/WorkshopMgmt/GetCityByStateId", "id", "1").Select(x => (string)x["Name"]));
            string name = Unique("W"), address = "12 Jalan Satu, Shah Alam";
            Assert.Equal(1, (int)site.Json("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", address, "idCountry", "10", "idState", "1", "idCity", "1", "Verified", "true")["success"]);
            Assert.Equal(-1, (int)site.Json("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", address)["error"]);
            var workshop = Find(site.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshoplist"), "Name", name);
            Assert.Equal("Shah Alam", (string)workshop["CityName"]);
            Assert.Equal("Selangor", (string)workshop["StateName"]);
            string id = (string)workshop["id"];
            Assert.Equal(address, (string)site.Json("/FrontTaps/WorkshopMgmt/FetchWorkshopById", "id", id)["Address"]);
            var map = JToken.Parse(site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + id));
            Assert.Equal("Shah Alam, Malaysia", (string)map["Address"]);
            Assert.Equal(3.0733, (double)map["Latitude"], 4);
            Assert.Equal(name, (string)map["Title"]);

            Assert.Equal(1, (int)site.Json("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "id", id, "Name", name, "Address", "5 Jalan Dua", "idCountry", "10", "idState", "1", "idCity", "2")["success"]);
            map = JToken.Parse(site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + id));
            Assert.Equal("Petaling Jaya, Malaysia", (string)map["Address"]);
            Assert.Equal(101.6067, (double)map["Longitude"], 4);

            string lost = Unique("W");
            site.Post("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", lost, "Address", "Nowhere Lane");
            string lostId = (string)Find(site.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshoplist"), "Name", lost)["id"];
            Assert.Equal("", site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + lostId));

            Assert.Equal(1, (int)site.Json("/FrontTaps/WorkshopMgmt/DeleteWorkshop", "id", id)["success"]);
            Assert.Equal(1, (int)site.Json("/FrontTaps/WorkshopMgmt/DeleteWorkshop", "id", lostId)["success"]);
            Assert.Null(Find(site.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshoplist"), "Name", name));
            Assert.Equal("", site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + id));
        }

        [Fact]
        public void WorkshopMarginGroupsThisMonthsWorkshopOrders()
        {
            var site = Admin();
            Assert.Contains("<h2>Workshop Margin</h2>", site.GetText("/FrontTaps/WorkshopMgmt/WorkshopMargin"));
            string name = Unique("W");
            site.Post("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", "1 Jalan, Kuala Lumpur", "idCountry", "10", "idState", "2", "idCity", "3");
            string id = (string)Find(site.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshoplist"), "Name", name)["id"];

            var customer = new Site();
            customer.SignInAs(null);
            customer.Get("/OrderSummary/SetAuthorizeWorkshop?id=" + id);
            Assert.Equal(1, (int)customer.Json("/Order/PlaceOrder", "PaymentMethod", "Cash")["success"]);

            var now = DateTime.Now;
            var margin = site.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshopMargin", "year", now.Year.ToString(), "month", now.Month.ToString());
            Assert.Equal(name, (string)margin["lstWorkshopMargin"].Single(x => (string)x["AuthorizeWorkId"] == id)["AuthorizeWorkshopName"]);
            Assert.Empty(site.Json("/FrontTaps/WorkshopMgmt/GetAllWorkshopMargin", "year", "2001", "month", "1")["lstWorkshopMargin"]);
        }
    }
}
