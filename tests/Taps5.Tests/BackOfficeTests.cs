/*
 * Checks the FrontTaps back office for vendors, blacklisted vehicles, FAQs, pages, menus, banners,
 * media, workshops and workshop margins, all through HTTP calls on Site sessions. Each test signs
 * in a fresh admin session with Admin() and names its records with Unique, so repeated runs on one
 * database don't meet earlier rows. The short helpers prefix /FrontTaps/ to the path and parse the
 * JSON answers. Ok expects success 1 and Refused expects error -1, the answer given to duplicates
 * and to guarded deletes. Anonymous sessions and GET requests on write actions are used to show
 * that such calls redirect or are ignored and change nothing.
 */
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
        /// <summary>
        /// The prefix plus the first 10 of the 32 hex digits of a new Guid, for example "V" + 10
        /// hex characters.
        /// </summary>
        static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// A new session signed in through SignInAs("Admin"). The customer sessions further down
        /// call SignInAs with null instead.
        /// </summary>
        static Site Admin()
        {
            var site = new Site();
            site.SignInAs("Admin");
            return site;
        }

        static string Text(Site site, string path) => site.GetText("/FrontTaps/" + path);

        /// <summary>
        /// Parses the body of a GET as JSON, so an answer that is not JSON fails the test here.
        /// </summary>
        static JToken Get(Site site, string path) => JToken.Parse(Text(site, path));

        /// <summary>
        /// The fields alternate name and value, and Site.Json posts them and returns the parsed
        /// answer.
        /// </summary>
        static JToken Post(Site site, string path, params string[] fields) => site.Json("/FrontTaps/" + path, fields);

        /// <summary>
        /// Sends data as ASCII bytes in form field "file" under the given file name, then parses
        /// the JSON the upload action answers.
        /// </summary>
        static JToken Upload(Site site, string name, string data) => JToken.Parse(site.Upload("/FrontTaps/MediaMgmt/UploadFile", "file", name, Encoding.ASCII.GetBytes(data)).Content.ReadAsStringAsync().Result);

        static void Ok(JToken answer) => Assert.Equal(1, (int)answer["success"]);

        /// <summary>
        /// Error -1 marks a refused duplicate or guarded delete. Other failures in these tests
        /// answer error 2 or a message instead.
        /// </summary>
        static void Refused(JToken answer) => Assert.Equal(-1, (int)answer["error"]);

        /// <summary>
        /// Returns the first element whose field, read as a string, equals value, or null when none
        /// does.
        /// </summary>
        static JToken Find(JToken list, string field, string value) => list.FirstOrDefault(x => (string)x[field] == value);

        [Fact]
        public void VendorIsCreatedWithItsUserEditedAndDeleted()
        {
            var site = Admin();
            Assert.Contains("<h2>Vendor</h2>", Text(site, "Vendor/Vendor"));
            // Makes sure the Vendor role exists before a vendor and its user are created. The
            // answer is ignored because the role may already be there.
            site.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", "Vendor", "Description", "Vendor");
            string code = Unique("V"), user = code + "@taps.test";
            // One call creates the vendor row and its login user with the given password.
            Ok(Post(site, "Vendor/CreateVendor", "VendorCode", code, "CompanyName", "Acme", "Password", "Secret#123", "UserName", user));
            // A repeated vendor code and a taken user name are each refused with their own
            // message.
            Assert.Equal("Vendor is already Exist", (string)Post(site, "Vendor/CreateVendor", "VendorCode", code, "Password", "Secret#123", "UserName", Unique("x"))["message"]);
            Assert.Equal("User Name Already Exist.", (string)Post(site, "Vendor/CreateVendor", "VendorCode", Unique("V"), "Password", "Secret#123", "UserName", user)["message"]);

            // An anonymous GET of the vendor list is redirected.
            Assert.Equal(HttpStatusCode.Found, new Site().Get("/FrontTaps/Vendor/GetAllVendor").StatusCode);
            var vendor = Find(Post(site, "Vendor/GetAllVendor"), "VendorCode", code);
            Assert.Equal(user, (string)vendor["UserName"]);
            // The list carries the linked user's name but no password value.
            Assert.Null((string)vendor["Password"]);
            // A password given with another account's name changes neither.
            string other = new Site().SignInAs(null);
            Assert.Equal(2, (int)Post(site, "Vendor/CreateVendor", "id", (string)vendor["id"], "idUser", (string)vendor["idUser"], "VendorCode", code,
                "CompanyName", "Acme Two", "Password", "Changed#456", "UserName", other)["error"]);
            // Signing in with the password sent in that refused edit answers 200 OK, which means
            // the form was redisplayed. A good sign-in answers 302, so the other account's
            // password did not change.
            Assert.Equal(HttpStatusCode.OK, new Site().Post("/Account/Login", "Email", other, "Password", "Changed#456").StatusCode);
            Assert.Equal("Acme", (string)Find(Post(site, "Vendor/GetAllVendor"), "VendorCode", code)["CompanyName"]);
            // The same edit with the vendor's own user name changes both the company name and the
            // password, and signing in with Changed#456 then redirects.
            Ok(Post(site, "Vendor/CreateVendor", "id", (string)vendor["id"], "idUser", (string)vendor["idUser"], "VendorCode", code,
                "CompanyName", "Acme Two", "Password", "Changed#456", "UserName", user));
            Assert.Equal("Acme Two", (string)Find(Post(site, "Vendor/GetAllVendor"), "VendorCode", code)["CompanyName"]);
            var login = new Site().Post("/Account/Login", "Email", user, "Password", "Changed#456", "returnUrl", "/Parts/Parts");
            Assert.Equal(HttpStatusCode.Found, login.StatusCode);

            // Deleting the vendor also removes its user: the same sign-in now answers 200, the
            // form shown again.
            Ok(Post(site, "Vendor/DeleteVendor", "id", (string)vendor["id"]));
            Assert.Null(Find(Post(site, "Vendor/GetAllVendor"), "VendorCode", code));
            login = new Site().Post("/Account/Login", "Email", user, "Password", "Changed#456", "returnUrl", "/Parts/Parts");
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
        }

        [Fact]
        public void BlacklistedVehicleIsAddedEditedAndDeletedOncePerRegistration()
        {
            var site = Admin();
            Assert.Contains("<h2>Blacklisted Vehicle</h2>", Text(site, "BlacklistedVehicle/BlacklistedVehicle"));
            string reg = Unique("R"), other = Unique("R");
            // The first row has all fields. The second, with another registration, needs only
            // RegistrationNo.
            Ok(Post(site, "BlacklistedVehicle/CreateBlackListedVehicle", "RegistrationNo", reg, "EngineNo", "E1", "DateofLoss", "2024-01-05"));
            Ok(Post(site, "BlacklistedVehicle/CreateBlackListedVehicle", "RegistrationNo", other));
            // A second row with a registration already on the list is refused.
            Refused(Post(site, "BlacklistedVehicle/CreateBlackListedVehicle", "RegistrationNo", reg));
            var row = Find(Post(site, "BlacklistedVehicle/GetAllBlackListedVehicle"), "RegistrationNo", reg);
            Assert.Equal("E1", (string)row["EngineNo"]);
            string id = (string)row["id"];

            // Editing a row onto another row's registration is refused, while saving it under its
            // own registration succeeds.
            Refused(Post(site, "BlacklistedVehicle/CreateBlackListedVehicle", "id", id, "RegistrationNo", other));
            Ok(Post(site, "BlacklistedVehicle/CreateBlackListedVehicle", "id", id, "RegistrationNo", reg, "EngineNo", "E2", "Remarks", "stolen"));
            row = Find(Post(site, "BlacklistedVehicle/GetAllBlackListedVehicle"), "RegistrationNo", reg);
            Assert.Equal("E2", (string)row["EngineNo"]);
            Assert.Equal("stolen", (string)row["Remarks"]);

            // Deleting by id removes the row from the list.
            Ok(Post(site, "BlacklistedVehicle/DeleteBlackListedVehicle", "id", id));
            Assert.Null(Find(Post(site, "BlacklistedVehicle/GetAllBlackListedVehicle"), "RegistrationNo", reg));
        }

        [Fact]
        public void FaqPageListsMediaAndFaqIsCreatedEditedAndDeleted()
        {
            var site = Admin();
            string file = Unique("faq") + ".png";
            // The upload must come first so that /Image.json, the media list the FAQ page uses,
            // holds its /MediaUploads/ path.
            Upload(site, file, "png");
            Assert.Contains("<h2>FAQ</h2>", Text(site, "Faq/Faq"));
            Assert.Contains(JToken.Parse(site.GetText("/Image.json")), x => (string)x["image"] == "/MediaUploads/" + file);

            string type = Unique("T");
            var anonymous = new Site();
            // An anonymous create is redirected, and the list that follows shows no row was made.
            Assert.Equal(HttpStatusCode.Found, anonymous.Post("/FrontTaps/Faq/CreateFaq", "Type", type, "Description", "How?", "Seq", "1").StatusCode);
            Assert.Null(Find(Post(site, "Faq/GetAllFaq"), "Type", type));
            Ok(Post(site, "Faq/CreateFaq", "Type", type, "Description", "How?", "Seq", "1"));
            string id = (string)Find(Post(site, "Faq/GetAllFaq"), "Type", type)["id"];
            // Neither an anonymous POST nor the admin's GET deletes. The update that follows still
            // finds the FAQ by id.
            Assert.Equal(HttpStatusCode.Found, anonymous.Post("/FrontTaps/Faq/DeleteFaq", "id", id).StatusCode);
            site.Get("/FrontTaps/Faq/DeleteFaq?id=" + id);
            Assert.Equal("Faq Updated successfully", (string)Post(site, "Faq/CreateFaq", "id", id, "Type", type, "Description", "Why?", "Seq", "2")["message"]);
            var faq = Find(Post(site, "Faq/GetAllFaq"), "Type", type);
            Assert.Equal("Why?", (string)faq["Description"]);
            Ok(Post(site, "Faq/DeleteFaq", "id", id));
            Assert.Null(Find(Post(site, "Faq/GetAllFaq"), "Type", type));
            // Deleting an id that is already gone gives error 2. Its message must not contain " at
            // ", the mark of a stack trace line.
            var again = Post(site, "Faq/DeleteFaq", "id", id);
            Assert.Equal(2, (int)again["error"]);
            Assert.DoesNotContain(" at ", (string)again["message"]);
        }

        [Fact]
        public void PageAndItsMetaAreKeptUniqueAndGuardedOnDelete()
        {
            var site = Admin();
            Assert.Contains("<h2>Page Management</h2>", Text(site, "PageMgmt/PageMgmt"));
            string title = Unique("P"), child = Unique("C");
            var anonymous = new Site();
            // An anonymous create is redirected before the admin makes the page.
            Assert.Equal(HttpStatusCode.Found, anonymous.Post("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", title).StatusCode);
            Ok(Post(site, "PageMgmt/CreatePageMgmt", "Title", title, "Slug", "about", "PageType", "Page"));
            // A second page with the same title is refused.
            Refused(Post(site, "PageMgmt/CreatePageMgmt", "Title", title));
            string id = (string)Find(Get(site, "PageMgmt/GetAllPageMgmt"), "Title", title)["id"];
            // The child page points at the first page through Parent.
            Ok(Post(site, "PageMgmt/CreatePageMgmt", "Title", child, "Parent", id));
            string childId = (string)Find(Get(site, "PageMgmt/GetAllPageMgmt"), "Title", child)["id"];
            // Renaming the child to its parent's title is refused, while saving it under its own
            // title with a new slug succeeds.
            Refused(Post(site, "PageMgmt/CreatePageMgmt", "id", childId, "Title", title, "Parent", id));
            Ok(Post(site, "PageMgmt/CreatePageMgmt", "id", childId, "Title", child, "Parent", id, "Slug", "child"));
            Assert.Equal("child", (string)Find(Get(site, "PageMgmt/GetAllPageMgmt"), "Title", child)["Slug"]);

            Ok(Post(site, "PageMgmt/CreatePageMeta", "idPage", id, "MetaKey", "keywords", "MetaValue", "parts"));
            // A repeated key on the same page is refused with a message, and so is meta with no
            // page chosen.
            Assert.Equal("Page Meta already Exist", (string)Post(site, "PageMgmt/CreatePageMeta", "idPage", id, "MetaKey", "keywords", "MetaValue", "parts")["message"]);
            Assert.Equal("Please Select the Page", (string)Post(site, "PageMgmt/CreatePageMeta", "MetaKey", "keywords", "MetaValue", "x")["message"]);
            // Single fails unless the page has exactly one meta row. The row carries the page
            // title as PageName.
            var meta = Post(site, "PageMgmt/GetAllPageMetaList", "id", id).Single();
            Assert.Equal(title, (string)meta["PageName"]);
            // An update that leaves both key and value unchanged is refused. Changing the value to
            // cars succeeds.
            Refused(Post(site, "PageMgmt/UpdatePageMeta", "id", (string)meta["id"], "idPage", id, "MetaKey", "keywords", "MetaValue", "parts"));
            Ok(Post(site, "PageMgmt/UpdatePageMeta", "id", (string)meta["id"], "idPage", id, "MetaKey", "keywords", "MetaValue", "cars"));
            Assert.Equal("cars", (string)Post(site, "PageMgmt/GetAllPageMetaList", "id", id).Single()["MetaValue"]);

            // The parent is refused while it still has its meta row and its child page. Both are
            // removed before the parent delete succeeds.
            Refused(Post(site, "PageMgmt/DeletePageMgmt", "id", id));
            Ok(Post(site, "PageMgmt/DeletePageMeta", "id", (string)meta["id"]));
            // An anonymous POST and an admin GET both leave the child in place.
            Assert.Equal(HttpStatusCode.Found, anonymous.Post("/FrontTaps/PageMgmt/DeletePageMgmt", "id", childId).StatusCode);
            site.Get("/FrontTaps/PageMgmt/DeletePageMgmt?id=" + childId);
            Assert.NotNull(Find(Get(site, "PageMgmt/GetAllPageMgmt"), "Title", child));
            Ok(Post(site, "PageMgmt/DeletePageMgmt", "id", childId));
            Ok(Post(site, "PageMgmt/DeletePageMgmt", "id", id));
            Assert.Null(Find(Get(site, "PageMgmt/GetAllPageMgmt"), "Title", title));
        }

        [Fact]
        public void MenuWithItsStructureAndMetaIsBuiltAndDeleted()
        {
            var site = Admin();
            Assert.Contains("<h2>Menu Management</h2>", Text(site, "MenuMgmt/MenuMgmt"));
            string p1 = Unique("P"), p2 = Unique("P"), label = Unique("M");
            // Two pages are created only to be placed in the menu. Their ids are read back from
            // the page list.
            site.Post("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", p1);
            site.Post("/FrontTaps/PageMgmt/CreatePageMgmt", "Title", p2);
            var pages = Get(site, "PageMgmt/GetAllPageMgmt");
            string id1 = (string)Find(pages, "Title", p1)["id"], id2 = (string)Find(pages, "Title", p2)["id"];

            Ok(Post(site, "MenuMgmt/CreateMenu", "MenuLabel", label));
            // A second menu with the same label is refused. Posting with the menu's id relabels it
            // instead.
            Refused(Post(site, "MenuMgmt/CreateMenu", "MenuLabel", label));
            string menu = (string)Find(Get(site, "MenuMgmt/GetMenuList"), "MenuLabel", label)["id"];
            Ok(Post(site, "MenuMgmt/CreateMenu", "id", menu, "MenuLabel", label + "b"));
            Assert.NotNull(Find(Get(site, "MenuMgmt/GetMenuList"), "MenuLabel", label + "b"));

            // Nested-set JSON for the menu editor. Root spans 1 to 6, page 1 at depth 1 spans 2 to
            // 5, and page 2 at depth 2 spans 3 to 4 under page 1. Only page 2 has a parent_id.
            string list = "[{\"item_id\":\"root\",\"depth\":0,\"left\":1,\"right\":6},{\"item_id\":\"" + id1 + "\",\"depth\":1,\"left\":2,\"right\":5},"
                + "{\"item_id\":\"" + id2 + "\",\"parent_id\":\"" + id1 + "\",\"depth\":2,\"left\":3,\"right\":4}]";
            Ok(Post(site, "MenuMgmt/CreateMenuStructure", "id", menu, "MenuList", list));
            // The stored tree has the two pages and no root entry. Its second item is page 2 with
            // parent_id page 1 and right 4, as sent.
            var tree = Get(site, "MenuMgmt/FetchMenuStructureById?id=" + menu);
            Assert.Equal(2, tree.Count());
            Assert.Equal(p2, (string)tree[1]["title"]);
            Assert.Equal(id1, (string)tree[1]["parent_id"]);
            Assert.Equal(4, (int)tree[1]["right"]);
            var items = Get(site, "MenuMgmt/GetAllMenuStructure?id=" + menu);
            // MenuStructureId names page 1's row in the menu, and the update and delete below work
            // on that row.
            string item = (string)Find(items, "PageName", p1)["MenuStructureId"];
            Ok(Post(site, "MenuMgmt/UpdateMenuStructure", "id", item, "NavigationLabel", "Home", "TitleAttribute", "Go home"));
            Assert.Equal("Home", (string)Find(Get(site, "MenuMgmt/GetAllMenuStructure?id=" + menu), "PageName", p1)["NavigationLabel"]);
            Ok(Post(site, "MenuMgmt/DeleteMenuStructure", "id", item));
            // Deleting page 1's row leaves exactly one row, so the child row for page 2 is not
            // removed with it.
            Assert.Single(Get(site, "MenuMgmt/GetAllMenuStructure?id=" + menu));

            Ok(Post(site, "MenuMgmt/CreateMenuMeta", "idMenu", menu, "MetaKey", "class", "MetaValue", "top"));
            // Menu meta follows the page meta rules: a repeated key is refused, a missing menu
            // gets a message, and an unchanged update is refused.
            Refused(Post(site, "MenuMgmt/CreateMenuMeta", "idMenu", menu, "MetaKey", "class", "MetaValue", "top"));
            Assert.Equal("Please Select Menu", (string)Post(site, "MenuMgmt/CreateMenuMeta", "MetaKey", "class", "MetaValue", "top")["message"]);
            string meta = (string)Get(site, "MenuMgmt/GetAllMenuMetaList?id=" + menu).Single()["id"];
            Refused(Post(site, "MenuMgmt/UpdateMenuMeta", "id", meta, "idMenu", menu, "MetaKey", "class", "MetaValue", "top"));
            Ok(Post(site, "MenuMgmt/UpdateMenuMeta", "id", meta, "idMenu", menu, "MetaKey", "class", "MetaValue", "side"));
            Assert.Equal("side", (string)Get(site, "MenuMgmt/GetAllMenuMetaList?id=" + menu).Single()["MetaValue"]);
            Ok(Post(site, "MenuMgmt/DeleteMenuMeta", "id", meta));
            // Meta is added back so the menu delete has meta to remove. The answer is not checked.
            site.Post("/FrontTaps/MenuMgmt/CreateMenuMeta", "idMenu", menu, "MetaKey", "class", "MetaValue", "top");

            // Deleting a menu takes its label, structure rows and meta with it, and all three
            // lists come back empty.
            Ok(Post(site, "MenuMgmt/DeleteMenu", "Menuid", menu));
            Assert.Null(Find(Get(site, "MenuMgmt/GetMenuList"), "id", menu));
            Assert.Empty(Get(site, "MenuMgmt/GetAllMenuStructure?id=" + menu));
            Assert.Empty(Get(site, "MenuMgmt/GetAllMenuMetaList?id=" + menu));
        }

        [Fact]
        public void BannerAndItsMetaAreKeptUniqueAndGuardedOnDelete()
        {
            var site = Admin();
            Assert.Contains("<h2>Banner Management</h2>", Text(site, "BannerMgmt/BannerMgmt"));
            string image = "/MediaUploads/" + Unique("b") + ".png";
            // BannerId picks the banner kind. In these tests 1 is listed as "Home Slider", and
            // after the edit below 2 is listed as "Home Side Banner".
            Ok(Post(site, "BannerMgmt/CreateBannerMgmt", "BannerId", "1", "ImageUrl", image, "alt", "Sale"));
            // The same BannerId and image again is refused.
            Refused(Post(site, "BannerMgmt/CreateBannerMgmt", "BannerId", "1", "ImageUrl", image));
            var banner = Find(Post(site, "BannerMgmt/GetBanner"), "ImageUrl", image);
            Assert.Equal("Home Slider", (string)banner["BannerName"]);
            string id = (string)banner["id"];
            Ok(Post(site, "BannerMgmt/CreateBannerMgmt", "id", id, "BannerId", "2", "ImageUrl", image, "alt", "Sale"));
            Assert.Equal("Home Side Banner", (string)Find(Post(site, "BannerMgmt/GetBanner"), "ImageUrl", image)["BannerName"]);

            Ok(Post(site, "BannerMgmt/CreateBannerMeta", "idBanner", id, "MetaKey", "width", "MetaValue", "800"));
            // Banner meta refuses a repeated key, a missing banner and an unchanged update, as
            // page meta does.
            Assert.Equal("Meta already Exist", (string)Post(site, "BannerMgmt/CreateBannerMeta", "idBanner", id, "MetaKey", "width", "MetaValue", "800")["message"]);
            Assert.Equal("Please Select Banner", (string)Post(site, "BannerMgmt/CreateBannerMeta", "MetaKey", "width", "MetaValue", "800")["message"]);
            string meta = (string)Post(site, "BannerMgmt/GetAllBannerMetaList", "id", id).Single()["id"];
            Refused(Post(site, "BannerMgmt/UpdateBannerMeta", "id", meta, "idBanner", id, "MetaKey", "width", "MetaValue", "800"));
            Ok(Post(site, "BannerMgmt/UpdateBannerMeta", "id", meta, "idBanner", id, "MetaKey", "width", "MetaValue", "600"));
            Assert.Equal("600", (string)Post(site, "BannerMgmt/GetAllBannerMetaList", "id", id).Single()["MetaValue"]);

            // A banner that still has meta cannot be deleted. An admin GET to the delete action
            // leaves it in place too.
            Refused(Post(site, "BannerMgmt/DeleteBannerMgmt", "id", id));
            Ok(Post(site, "BannerMgmt/DeleteBannerMeta", "id", meta));
            site.Get("/FrontTaps/BannerMgmt/DeleteBannerMgmt?id=" + id);
            Assert.NotNull(Find(Post(site, "BannerMgmt/GetBanner"), "ImageUrl", image));
            Ok(Post(site, "BannerMgmt/DeleteBannerMgmt", "id", id));
            Assert.Null(Find(Post(site, "BannerMgmt/GetBanner"), "ImageUrl", image));
            // Deleting a banner that is already gone answers a message with no stack trace text in
            // it.
            Assert.DoesNotContain(" at ", (string)Post(site, "BannerMgmt/DeleteBannerMgmt", "id", id)["message"]);
        }

        [Fact]
        public void MediaIsUploadedPagedSearchedEditedAndRemoved()
        {
            var site = Admin();
            Assert.Contains("name=\"file\"", Text(site, "MediaMgmt/MediaMgmt"));
            string tag = Unique("m");
            // Eleven uploads with distinct names and contents. Each answer reports Count 1.
            for (int i = 0; i < 11; i++)
            {
                Assert.Equal(1, (int)Upload(site, tag + i + ".png", "png" + i)["Count"]);
            }
            // A repeated file name is refused. A .txt file is refused and is not served
            // afterwards.
            Assert.Equal("File With Same name Already Exist", (string)Upload(site, tag + "0.png", "x")["error"]);
            Assert.Equal("Only image files can be uploaded", (string)Upload(site, tag + ".txt", "text")["error"]);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/MediaUploads/" + tag + ".txt").StatusCode);
            // An uploaded file is served from /MediaUploads with the bytes that were sent.
            Assert.Equal("png3", site.GetText("/MediaUploads/" + tag + "3.png"));

            // The search ignores case: the upper-cased tag still counts all 11 files, answered as
            // plain text.
            Assert.Equal("11", Text(site, "MediaMgmt/GetTotalMediaBySearch?SearchText=" + tag.ToUpper()));
            // Pages hold 10 items, so the 11 matches give 10 on page 1 and 1 on page 2, with
            // pager.Total 11.
            var first = Post(site, "MediaMgmt/GetAllMedia", "page", "1", "SearchText", tag);
            Assert.Equal(11, (int)first["pager"]["Total"]);
            Assert.Equal(10, first["list"].Count());
            var second = Post(site, "MediaMgmt/GetAllMedia", "page", "2", "SearchText", tag);
            Assert.Single(second["list"]);
            // Without a search text, total equals GetTotalMedia and page 1 holds min(total, 10)
            // items.
            int total = int.Parse(Text(site, "MediaMgmt/GetTotalMedia"));
            var all = Post(site, "MediaMgmt/GetAllMedia", "page", "1");
            Assert.Equal(total, (int)all["total"]);
            Assert.Equal(Math.Min(total, 10), all["list"].Count());

            var media = first["list"].First(x => (string)x["FileName"] == tag + "0.png");
            string id = (string)media["id"];
            // EditMedia reports the file name without its extension as Name.
            Assert.Equal(tag + "0", (string)Post(site, "MediaMgmt/EditMedia", "id", id)["Name"]);
            // Author is sent back as listed. The caption's HTML must come back unchanged.
            Ok(Post(site, "MediaMgmt/UpdateMedia", "id", id, "FileName", tag + "0.png", "Name", tag + "0", "Author", (string)media["Author"],
                "Caption", "<b>Brake</b> pads", "AltText", "3"));
            var edited = Post(site, "MediaMgmt/EditMedia", "id", id);
            Assert.Equal("<b>Brake</b> pads", (string)edited["Caption"]);
            Assert.Equal(3, (int)edited["AltText"]);

            // DeleteMedia removes the file as well, which then answers 404.
            Ok(Post(site, "MediaMgmt/DeleteMedia", "id", id));
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/MediaUploads/" + tag + "0.png").StatusCode);
            // RemoveFile works by file name and reports "File Deleted" under the "error" key. With
            // files 0 and 1 gone, the search count falls from 11 to 9.
            Assert.Equal("File Deleted", (string)Post(site, "MediaMgmt/RemoveFile", "name", tag + "1.png")["error"]);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/MediaUploads/" + tag + "1.png").StatusCode);
            Assert.Equal("9", Text(site, "MediaMgmt/GetTotalMediaBySearch?SearchText=" + tag));
        }

        [Fact]
        public void WorkshopIsGeocodedEditedAndDeleted()
        {
            var site = Admin();
            Assert.Contains("<h2>Workshop Management</h2>", Text(site, "WorkshopMgmt/WorkshopeMgmt"));
            // State 1 lists its cities in this order.
            Assert.Equal(new[] { "Shah Alam", "Petaling Jaya" }, Post(site, "WorkshopMgmt/GetCityByStateId", "id", "1").Select(x => (string)x["Name"]));
            string name = Unique("W"), address = "12 Jalan Satu, Shah Alam";
            // Country 10, state 1 and city 1 with Verified set. The map lookup below then places
            // it in Shah Alam.
            Ok(Post(site, "WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", address, "idCountry", "10", "idState", "1", "idCity", "1", "Verified", "true"));
            // The same name and address again is refused.
            Refused(Post(site, "WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", address));
            var workshop = Find(Post(site, "WorkshopMgmt/GetAllWorkshoplist"), "Name", name);
            Assert.Equal("Shah Alam", (string)workshop["CityName"]);
            string id = (string)workshop["id"];
            Assert.Equal(address, (string)Post(site, "WorkshopMgmt/FetchWorkshopById", "id", id)["Address"]);
            // The map answer for the workshop is its city and country as Address, latitude matched
            // to 4 decimal places, and its name as Title.
            var map = JToken.Parse(site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + id));
            Assert.Equal("Shah Alam, Malaysia", (string)map["Address"]);
            Assert.Equal(3.0733, (double)map["Latitude"], 4);
            Assert.Equal(name, (string)map["Title"]);

            // Saving the same edit twice succeeds both times, unlike unchanged meta updates. The
            // map then moves to city 2, Petaling Jaya.
            for (int i = 0; i < 2; i++)
                Ok(Post(site, "WorkshopMgmt/AddNewWorkshope", "id", id, "Name", name, "Address", "5 Jalan Dua", "idCountry", "10", "idState", "1", "idCity", "2"));
            Assert.Equal("5 Jalan Dua", (string)Post(site, "WorkshopMgmt/FetchWorkshopById", "id", id)["Address"]);
            map = JToken.Parse(site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + id));
            Assert.Equal("Petaling Jaya, Malaysia", (string)map["Address"]);
            Assert.Equal(101.6067, (double)map["Longitude"], 4);

            // A workshop a customer submits has no map row: verifying it puts it on the map.
            string sent = Unique("W");
            var customer = new Site();
            customer.SignInAs(null);
            customer.Post("/AuthoriseWorkshop/SubmitWorkshope", "Name", sent, "Address", "7 Jalan Tiga", "idState", "2", "idCity", "3");
            string sentId = (string)Find(Post(site, "WorkshopMgmt/GetAllWorkshoplist"), "Name", sent)["id"];
            // Verifying the customer's submission through the back office puts it on the map under
            // its state 2, city 3 location.
            Ok(Post(site, "WorkshopMgmt/AddNewWorkshope", "id", sentId, "Name", sent, "Address", "7 Jalan Tiga", "idCountry", "10", "idState", "2", "idCity", "3", "Verified", "true"));
            Assert.Equal("Kuala Lumpur, Malaysia", (string)JToken.Parse(site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + sentId))["Address"]);

            string lost = Unique("W");
            // A workshop with no country, state or city and no Verified flag has no map entry, so
            // the lookup answers an empty body.
            site.Post("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", lost, "Address", "Nowhere Lane");
            string lostId = (string)Find(Post(site, "WorkshopMgmt/GetAllWorkshoplist"), "Name", lost)["id"];
            Assert.Equal("", site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + lostId));

            // Deleting a workshop removes its map entry too.
            Ok(Post(site, "WorkshopMgmt/DeleteWorkshop", "id", id));
            Ok(Post(site, "WorkshopMgmt/DeleteWorkshop", "id", lostId));
            Assert.Null(Find(Post(site, "WorkshopMgmt/GetAllWorkshoplist"), "Name", name));
            Assert.Equal("", site.GetText("/Address/GetTapsAuthorizedWorkShopById?id=" + id));
        }

        [Fact]
        public void WorkshopMarginGroupsThisMonthsWorkshopOrders()
        {
            var site = Admin();
            Assert.Contains("<h2>Workshop Margin</h2>", Text(site, "WorkshopMgmt/WorkshopMargin"));
            string name = Unique("W");
            // A workshop in state 2, city 3 for the customer's order to name.
            site.Post("/FrontTaps/WorkshopMgmt/AddNewWorkshope", "Name", name, "Address", "1 Jalan, Kuala Lumpur", "idCountry", "10", "idState", "2", "idCity", "3");
            string id = (string)Find(Post(site, "WorkshopMgmt/GetAllWorkshoplist"), "Name", name)["id"];

            var customer = new Site();
            customer.SignInAs(null);
            // The customer picks the workshop for the order before placing it with cash.
            customer.Get("/OrderSummary/SetAuthorizeWorkshop?id=" + id);
            Ok(customer.Json("/Order/PlaceOrder", "PaymentMethod", "Cash"));

            // The order was placed just now, so the margin is asked for the current local year and
            // month.
            var now = DateTime.Now;
            var margin = Post(site, "WorkshopMgmt/GetAllWorkshopMargin", "year", now.Year.ToString(), "month", now.Month.ToString());
            // Single fails unless this workshop has exactly one margin row for the month, and that
            // row must carry the workshop's name.
            Assert.Equal(name, (string)margin["lstWorkshopMargin"].Single(x => (string)x["AuthorizeWorkId"] == id)["AuthorizeWorkshopName"]);
            // A month with no orders gives an empty list.
            Assert.Empty(Post(site, "WorkshopMgmt/GetAllWorkshopMargin", "year", "2001", "month", "1")["lstWorkshopMargin"]);
        }
    }
}
