/*
 * Drives the site over HTTP through Site sessions to check sign-up, sign-in, sign-out, password
 * reset and role handling in three areas: the storefront under /Account, the back office under
 * /FrontTaps/Account and /FrontTaps/Admin, and the portal under /TapsAdmin/TapsManage. Each test
 * registers throwaway accounts and roles named by NewName, so runs against the same database don't
 * collide with "already in use" answers. A new Site starts an anonymous session, and Site.Admin is
 * used for admin-only calls. Reset passwords are read back from the .eml files the site writes,
 * through MailedPassword. The asserts read the answers the site gives: JSON with success 1 or
 * error 2, plain true or false, message text, and the Location header of redirects.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Taps5.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Every registered test user gets this password, and the password-change tests use it as
        /// the old password.
        /// </summary>
        const string Pw = "Secret#123";

        static string NewName(string domain = "@taps.test")
        {
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12) + domain;
        }

        // The new password in the last mail the site dropped into src/App_Data/Mail for the address.
        static string MailedPassword(string to)
        {
            // Walks up from the test binaries' folder to the first ancestor that holds
            // src/App_Data/Mail, so the tests must run from somewhere below the folder that
            // contains src.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "App_Data", "Mail")))
                dir = dir.Parent;
            // Newest file first, so a later reset mail wins over an earlier one. The "\r" after
            // the address stops a shorter address from matching the start of a longer one. The
            // compare ignores case, so it still matches when the reset was asked with an
            // upper-cased address. First throws when no mail for the address exists.
            var mail = new DirectoryInfo(Path.Combine(dir.FullName, "src", "App_Data", "Mail")).GetFiles("*.eml")
                .OrderByDescending(f => f.LastWriteTimeUtc).Select(f => File.ReadAllText(f.FullName))
                .First(t => t.IndexOf("To: " + to + "\r", StringComparison.OrdinalIgnoreCase) >= 0);
            // Turns quoted-printable escapes back into characters, so that "=3D" becomes '='
            // (0x3D), and the password reads as it was sent. Only upper-case hex pairs are
            // matched.
            var text = Regex.Replace(mail, "=([0-9A-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            // Takes the run of non-space characters after "new password is: ". If the phrase is
            // missing the match fails, and Groups[1].Value is then "".
            return Regex.Match(text, @"new password is: (\S+)").Groups[1].Value;
        }

        /// <summary>
        /// Signs up a fresh address with Pw, repeating it in Email1 and leaving Email2 empty. The
        /// storefront answers the bare text "true" on success. The name is returned for later
        /// sign-ins.
        /// </summary>
        static string Register(Site site)
        {
            string user = NewName();
            Assert.Equal("true", site.Post("/Account/RegisterUser", "Email", user, "Password", Pw, "Email1", user, "Email2", "").Content.ReadAsStringAsync().Result);
            return user;
        }

        [Fact]
        public void StorefrontRegisterSignInAndSignOut()
        {
            var site = new Site();
            // The register page must render its form field before any post is made.
            Assert.Contains("name=\"Email1\"", site.GetText("/Account/Register"));
            string user = Register(site);
            // A second sign-up with the same address is refused with a JSON message instead of
            // "true".
            Assert.Contains("already in use", (string)site.Json("/Account/RegisterUser", "Email", user, "Password", Pw, "Email1", user)["message"]);
            // Registering does not sign the session in: CheckUserLogin still answers error 2.
            Assert.Equal(2, (int)site.Json("/Cart/CheckUserLogin")["error"]);

            Assert.Contains("name=\"Password\"", site.GetText("/Account/Login"));
            // A wrong password, an unknown address and an empty password all give the same
            // message, so the answer does not reveal whether the address is registered.
            Assert.Contains("Invalid Username or password", site.Post("/Account/Login", "Email", user, "Password", "wrong").Content.ReadAsStringAsync().Result);
            Assert.Contains("Invalid Username or password", site.Post("/Account/Login", "Email", NewName(), "Password", Pw).Content.ReadAsStringAsync().Result);
            Assert.Contains("Invalid Username or password", site.Post("/Account/Login", "Email", user, "Password", "").Content.ReadAsStringAsync().Result);
            Assert.Equal(2, (int)site.Json("/Cart/CheckUserLogin")["error"]);
            // A local returnUrl is used as the redirect target after a good sign-in.
            Assert.Equal("/Cart/Cart", site.Post("/Account/Login", "Email", user, "Password", Pw, "returnUrl", "/Cart/Cart").Headers.Location.ToString());
            // A return address on another site is not followed.
            Assert.Equal("/Parts/Parts", site.Post("/Account/Login", "Email", user, "Password", Pw, "returnUrl", "http://example.com/").Headers.Location.ToString());
            // The upper-cased address still signs in, so user names are matched without regard to
            // case. Without a returnUrl the redirect goes to /Parts/Parts.
            var login = site.Post("/Account/Login", "Email", user.ToUpper(), "Password", Pw);
            Assert.Equal("/Parts/Parts", login.Headers.Location.ToString());
            Assert.Equal(1, (int)site.Json("/Cart/CheckUserLogin")["success"]);
            Assert.Contains("<h2>Profile</h2>", site.GetText("/Account/Profile"));
            Assert.Contains("<h2>User Detail</h2>", site.GetText("/Account/UserDetail"));

            // A customer is no vendor and has no paid order items.
            Assert.False((bool)site.Json("/Lookup/CheckUser"));
            // A new customer's points come back as 0.
            Assert.Equal(0, (int)site.Json("/Lookup/GetuserPoint")["Points"]);

            // Logout redirects to the login page and ends the session. After it CheckUserLogin is
            // error 2, CheckUser is false, and GetuserPoint redirects anonymous callers to sign
            // in.
            var logout = site.Get("/Account/Logout");
            Assert.Equal("/Account/Login", logout.Headers.Location.ToString());
            Assert.Equal(2, (int)site.Json("/Cart/CheckUserLogin")["error"]);
            Assert.False((bool)site.Json("/Lookup/CheckUser"));
            Assert.Contains("/Account/Login", site.Get("/Lookup/GetuserPoint").Headers.Location.ToString());
        }

        [Fact]
        public void StorefrontForgottenPasswordArrivesByMailAndChanges()
        {
            var site = new Site();
            string user = Register(site);
            // The forgot-password page is reached under the route name as it stands.
            Assert.Contains("<h2>Forgot Password</h2>", site.GetText("/Account/ForgotPasswrod"));
            // An address nobody registered gets error 2 with a "Not Registered" message.
            var unknown = site.Json("/Account/ResetPassword", "Email", NewName());
            Assert.Equal(2, (int)unknown["error"]);
            Assert.Contains("Not Registered", (string)unknown["message"]);
            // A link or an image can't reset a password: only a POST does.
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/Account/ResetPassword?Email=" + user).StatusCode);
            // The reset finds the user even when the address is upper-cased, and it mails a new
            // password that replaces Pw.
            Assert.Equal(1, (int)site.Json("/Account/ResetPassword", "Email", user.ToUpper())["success"]);

            string mailed = MailedPassword(user);
            // After the reset the old password fails and the mailed one signs in. A good sign-in
            // answers 302 Found, while a failed one redisplays the form.
            Assert.Contains("Invalid Username or password", site.Post("/Account/Login", "Email", user, "Password", Pw).Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.Found, site.Post("/Account/Login", "Email", user, "Password", mailed).StatusCode);

            // ChangePassword works on the session signed in just above and checks the old password
            // first: a wrong one gives error 2.
            Assert.Equal(2, (int)site.Json("/Account/ChangePassword", "OldPassword", "wrong", "NewPassword", "Other#456")["error"]);
            Assert.Equal(1, (int)site.Json("/Account/ChangePassword", "OldPassword", mailed, "NewPassword", "Other#456")["success"]);
            // A brand-new session signs in with the new password, which shows the change was
            // stored and not only kept in this session.
            Assert.Equal(HttpStatusCode.Found, new Site().Post("/Account/Login", "Email", user, "Password", "Other#456").StatusCode);
        }

        [Fact]
        public void StorefrontAdminAddsAndRemovesUserInRole()
        {
            var site = Site.Admin;
            var guest = new Site();
            // The role name comes from NewName with no domain, so each run works on its own role.
            string user = Register(guest), role = NewName("");
            Assert.Contains("<h2>Manage Role</h2>", site.GetText("/Admin/ManageRole"));
            Assert.Contains("<h2>Manage User</h2>", site.GetText("/Admin/ManageUser"));
            // The role is created through the back-office action, yet the storefront's getAllRoles
            // lists it with its description.
            Site.Admin.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", role, "Description", "d" + role);
            Assert.Contains(site.Json("/Admin/getAllRoles")["list1"], r => (string)r["RoleName"] == role && (string)r["Description"] == "d" + role);
            guest.Post("/Account/Login", "Email", user, "Password", Pw);
            // A sign-in is recorded as the user's last sign-in and activity.
            Assert.Contains(site.Json("/Admin/GetAllUsers")["list1"], u => (string)u["UserName"] == user
                && (DateTime)u["LastLoginDate"] > (DateTime)u["CreationDate"] && (DateTime)u["LastActivityDate"] == (DateTime)u["LastLoginDate"]);

            // Role management is the admin's alone: a user's call is sent to sign in and changes nothing.
            Assert.Contains("/Account/Login", guest.Post("/Admin/AddUserInRole", "userName", user, "roleName", role).Headers.Location.ToString());
            // An anonymous session is sent to sign in as well.
            Assert.Contains("/Account/Login", new Site().Get("/Admin/getAllRoles").Headers.Location.ToString());
            Assert.False((bool)site.Json("/Admin/AddUserInRole", "userName", user, "roleName", role));
            Assert.True((bool)site.Json("/Admin/AddUserInRole", "userName", user, "roleName", role));
            // After the admin's calls the role holds exactly this one user. JArray equality would
            // fail on a duplicate or on a stray member.
            Assert.Equal(new JArray(user), site.Json("/Admin/FetchUserByRole", "roleName", role)["list2"]);

            // Removal redirects back to ManageRole, and the role's user list is then empty.
            Assert.Equal("/Admin/ManageRole", site.Post("/Admin/RemoveUserFromRole", "userName", user, "roleName", role).Headers.Location.ToString());
            Assert.Empty(site.Json("/Admin/FetchUserByRole", "roleName", role)["list2"]);
        }

        [Fact]
        public void BackOfficeRolesCreateRenameAssignAndDelete()
        {
            var site = new Site();
            var admin = Site.Admin;
            string user = Register(site), role = NewName(""), renamed = NewName("");
            Assert.Contains("<h2>Manage Role</h2>", admin.GetText("/FrontTaps/Admin/ManageRole"));
            Assert.Contains("<h2>Manage User</h2>", admin.GetText("/FrontTaps/Admin/ManageUser"));

            // Only an admin manages roles and reads the users.
            Assert.Equal(HttpStatusCode.Found, site.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", role, "Description", "first").StatusCode);
            Assert.Equal(HttpStatusCode.Found, site.Get("/FrontTaps/Admin/GetAllUsers").StatusCode);
            Assert.Equal(1, (int)admin.Json("/FrontTaps/Admin/CreateRoleList", "RoleName", role, "Description", "first")["success"]);
            // The same name in upper case is refused, so role names are unique without regard to
            // case.
            Assert.False((bool)admin.Json("/FrontTaps/Admin/CreateRoleList", "RoleName", role.ToUpper(), "Description", "again"));
            Assert.Contains(admin.Json("/FrontTaps/Admin/getAllRoles")["list1"], r => (string)r["RoleName"] == role && (string)r["Description"] == "first");
            // UpdateRole answers an array of the roles with that name. The first entry's RoleId is
            // kept to follow the role through the rename.
            string id = (string)admin.Json("/FrontTaps/Admin/UpdateRole", "RoleName", role)[0]["RoleId"];
            // Posting with a RoleId updates that role in place. The same id is then found under
            // the new name with the new description, and the old name finds nothing.
            Assert.Equal(1, (int)admin.Json("/FrontTaps/Admin/CreateRoleList", "RoleId", id, "RoleName", renamed, "Description", "second")["success"]);
            var found = admin.Json("/FrontTaps/Admin/UpdateRole", "RoleName", renamed)[0];
            Assert.Equal(id, (string)found["RoleId"]);
            Assert.Equal("second", (string)found["Description"]);
            Assert.Empty(admin.Json("/FrontTaps/Admin/UpdateRole", "RoleName", role));
            // The same name with a new description; another role's name is refused.
            Assert.Equal(1, (int)admin.Json("/FrontTaps/Admin/CreateRoleList", "RoleId", id, "RoleName", renamed, "Description", "third")["success"]);
            Assert.Equal("third", (string)admin.Json("/FrontTaps/Admin/UpdateRole", "RoleName", renamed)[0]["Description"]);
            // Relies on a role named Admin already existing: renaming onto it is answered false.
            Assert.False((bool)admin.Json("/FrontTaps/Admin/CreateRoleList", "RoleId", id, "RoleName", "Admin", "Description", "third"));

            // AddUserInRole replaces the user's roles; Vendor also makes the vendor row.
            Assert.True((bool)admin.Json("/FrontTaps/Admin/AddUserInRole", "userName", user, "roleName", renamed)["success"]);
            // Makes sure a Vendor role exists. The answer is not checked because another test may
            // have created it first.
            admin.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", "Vendor", "Description", "Vendor");
            Assert.True((bool)admin.Json("/FrontTaps/Admin/AddUserInRole", "userName", user, "roleName", "Vendor", "VendorCode", user)["success"]);
            // Re-fetches FetchUserByRole on each call, so every assert sees the current roles. It
            // picks the entry whose User.UserName is this user.
            Func<JToken> roles = () => admin.Json("/FrontTaps/Admin/FetchUserByRole")["list2"].First(x => (string)x["User"]["UserName"] == user)["Roles"];
            // Only Vendor is left, because AddUserInRole dropped the renamed role the user had
            // before.
            Assert.Equal(new JArray("Vendor"), roles());
            Assert.Contains(admin.Json("/FrontTaps/Admin/GetAllUsers")["list1"], u => (string)u["UserName"] == user);
            site.Post("/Account/Login", "Email", user, "Password", Pw);
            // Once the user is a vendor, CheckUser answers true for their session. The storefront
            // test shows a plain customer gets false.
            Assert.True((bool)site.Json("/Lookup/CheckUser"));

            // Puts the user back into the renamed role only, which replaces Vendor.
            admin.Json("/FrontTaps/Admin/AddUserInRole", "userName", user, "roleName", renamed);
            // Deleting a role that still has a member is answered false.
            Assert.False((bool)admin.Json("/FrontTaps/Admin/DeleteRole", "roleName", renamed));
            Assert.False((bool)admin.Json("/FrontTaps/Admin/RemoveUserFromRole", "userName", user, "roleName", renamed));
            // After the removal the user has no roles, so the delete that follows can succeed.
            Assert.Empty(roles());
            Assert.True((bool)admin.Json("/FrontTaps/Admin/DeleteRole", "roleName", renamed));
            Assert.DoesNotContain(admin.Json("/FrontTaps/Admin/getAllRoles")["list1"], r => (string)r["RoleName"] == renamed);
        }

        [Fact]
        public void BackOfficeAccountSignsInAdminsOnly()
        {
            var site = new Site();
            // The back office signs in by bare user name, so the test keeps a separate address for
            // mail.
            string name = NewName(""), email = NewName();
            Assert.Contains("<h2>Register</h2>", site.GetText("/FrontTaps/Account/Register"));
            // RegisterUser answers plain true. A second account with the same e-mail is refused
            // with a message.
            Assert.True((bool)site.Json("/FrontTaps/Account/RegisterUser", "UserName", name, "Password", Pw, "Email", email));
            Assert.Contains("E-mail address is already in use", (string)site.Json("/FrontTaps/Account/RegisterUser", "UserName", NewName(""), "Password", Pw, "Email", email)["message"]);
            // CheckUserName finds an existing name even when it is upper-cased, and answers false
            // for a name nobody took.
            Assert.True((bool)site.Json("/FrontTaps/Account/CheckUserName", "UserName", name.ToUpper()));
            Assert.False((bool)site.Json("/FrontTaps/Account/CheckUserName", "UserName", NewName("")));

            Assert.Contains("name=\"UserName\"", site.GetText("/FrontTaps/Account/Index"));
            Assert.Contains("Invalid Username or password", site.Post("/FrontTaps/Account/Index", "UserName", name, "Password", "wrong").Content.ReadAsStringAsync().Result);
            Assert.Contains("Invalid Username or password", site.Post("/FrontTaps/Account/Index", "UserName", name, "Password", "").Content.ReadAsStringAsync().Result);
            // The right password without the Admin role is refused with "User is not Admin".
            Assert.Contains("User is not Admin", site.Post("/FrontTaps/Account/Index", "UserName", name, "Password", Pw).Content.ReadAsStringAsync().Result);
            // Makes sure the Admin role exists and puts the user in it, so the same sign-in now
            // redirects to /FrontTaps/Home.
            Site.Admin.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", "Admin", "Description", "Admin");
            Site.Admin.Post("/FrontTaps/Admin/AddUserInRole", "userName", name, "roleName", "Admin");
            Assert.Equal("/FrontTaps/Home", site.Post("/FrontTaps/Account/Index", "UserName", name, "Password", Pw).Headers.Location.ToString());

            Assert.Contains("<h2>Change Password</h2>", site.GetText("/FrontTaps/Account/ChangePassword"));
            Assert.Equal(2, (int)site.Json("/FrontTaps/Account/ChangeUserPassword", "OldPassword", "wrong", "NewPassword", "Other#456")["error"]);
            // The old password Pw is accepted once, and the password becomes Other#456.
            Assert.Equal(1, (int)site.Json("/FrontTaps/Account/ChangeUserPassword", "OldPassword", Pw, "NewPassword", "Other#456")["success"]);
            // Back-office logout redirects to /FrontTaps/Account and also clears the sign-in that
            // the storefront's CheckUserLogin sees.
            Assert.Equal("/FrontTaps/Account", site.Get("/FrontTaps/Account/Logout").Headers.Location.ToString());
            Assert.Equal(2, (int)site.Json("/Cart/CheckUserLogin")["error"]);

            // ResetPassword looks the user up by name and mails the user's e-mail address.
            Assert.Contains("<h2>Forgot Password</h2>", site.GetText("/FrontTaps/Account/ForgotPassword"));
            Assert.Equal(2, (int)site.Json("/FrontTaps/Account/ResetPassword", "Email", email)["error"]);
            Assert.Equal(HttpStatusCode.NotFound, site.Get("/FrontTaps/Account/ResetPassword?Email=" + name).StatusCode);
            Assert.Equal(1, (int)site.Json("/FrontTaps/Account/ResetPassword", "Email", name)["success"]);
            // The mail is looked up by the user's address, and its password replaces Other#456.
            // The redirect to Home shows both the new password and the Admin role.
            Assert.Equal("/FrontTaps/Home", site.Post("/FrontTaps/Account/Index", "UserName", name, "Password", MailedPassword(email)).Headers.Location.ToString());
        }

        [Fact]
        public void PortalSignInSendsEachRoleToItsPage()
        {
            var site = new Site();
            string user = Register(site);
            Assert.Contains("name=\"UserName\"", site.GetText("/TapsAdmin/TapsManage/Index"));
            // The portal words its failure "UserName or Password", unlike the other two areas.
            Assert.Contains("Invalid UserName or Password", site.Post("/TapsAdmin/TapsManage/Index", "UserName", user, "Password", "wrong").Content.ReadAsStringAsync().Result);
            // A valid user with no role is refused by the portal.
            Assert.Contains("You are not authorize user.", site.Post("/TapsAdmin/TapsManage/Index", "UserName", user, "Password", Pw).Content.ReadAsStringAsync().Result);

            // Each role replaces the one before it (FrontTaps AddUserInRole).
            var pages = new[] { "Admin", "/TapsAdmin/Performance", "Workshop", "/TapsAdmin/WorkShop", "Vendor", "/TapsAdmin/Vendor/Order", "Logistic", "/TapsAdmin/Logistic" };
            for (int i = 0; i < pages.Length; i += 2)
            {
                Site.Admin.Post("/FrontTaps/Admin/CreateRoleList", "RoleName", pages[i], "Description", pages[i]);
                // VendorCode is sent on every pass and is only of use for the Vendor role. Each
                // call replaces the user's previous role.
                Site.Admin.Post("/FrontTaps/Admin/AddUserInRole", "userName", user, "roleName", pages[i], "VendorCode", user);
                Assert.Equal(pages[i + 1], site.Post("/TapsAdmin/TapsManage/Index", "UserName", user, "Password", Pw).Headers.Location.ToString());
                // The Performance page is opened only on the Admin pass, while the user is still
                // an admin.
                if (i == 0)
                    Assert.Contains("<h2>Performance</h2>", site.GetText("/TapsAdmin/Performance/Index"));
            }

            // Portal logout returns to /TapsAdmin/TapsManage and ends the session.
            Assert.Equal("/TapsAdmin/TapsManage", site.Get("/TapsAdmin/TapsManage/Logout").Headers.Location.ToString());
            Assert.Equal(2, (int)site.Json("/Cart/CheckUserLogin")["error"]);
            Assert.Contains("<h2>Forgot Password</h2>", site.GetText("/TapsAdmin/TapsManage/ForgotPassword"));
            Assert.Equal(2, (int)site.Json("/TapsAdmin/TapsManage/ResetPassword", "Email", NewName())["error"]);
            // The portal reset takes the registered address and mails a new password to it.
            Assert.Equal(1, (int)site.Json("/TapsAdmin/TapsManage/ResetPassword", "Email", user)["success"]);
            // After the loop the user's only role is Logistic, so signing in with the mailed
            // password lands on the Logistic page.
            Assert.Equal("/TapsAdmin/Logistic", site.Post("/TapsAdmin/TapsManage/Index", "UserName", user, "Password", MailedPassword(user)).Headers.Location.ToString());
        }
    }
}
