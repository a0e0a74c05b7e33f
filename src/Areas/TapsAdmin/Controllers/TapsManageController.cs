/*
 * Handles sign-in, password reset and sign-out for the admin area. A posted login is checked
 * against the membership provider. The forms cookie is then issued, and the first matching role,
 * tested in a fixed order, picks the landing controller. Password reset finds the account by user
 * name and replaces its password with a generated one. It then emails that password from HTML and
 * text templates and reports the outcome as a JSON dictionary. No Authorize attribute is applied,
 * so every action here is reachable before sign-in.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using EasyEmailForMandrill;
using Constants = EasyEmailForMandrill.Constants;
using TapsDataAccess.Model;
using Taps5.Areas.TapsAdmin.Models;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    public class TapsManageController : Controller
    {
        // GET: TapsAdmin/TapsManage
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Index(LoginModel objLogin)
        {
            if (ModelState.IsValid)
            {
                // A bad user name or password falls through to the shared "Invalid UserName or
                // Password" error.
                if (Membership.ValidateUser(objLogin.UserName, objLogin.Password))
                {
                    // Roles are tried in this order, so a user in both Workshop and Admin lands on
                    // WorkShop.
                    if (System.Web.Security.Roles.IsUserInRole(objLogin.UserName, "Workshop"))
                    {
                        FormsAuthentication.RedirectFromLoginPage(objLogin.UserName, objLogin.RememberMe);
                        return RedirectToAction("Index","WorkShop");
                    }
                    if (System.Web.Security.Roles.IsUserInRole(objLogin.UserName, "Admin"))
                    {
                        FormsAuthentication.RedirectFromLoginPage(objLogin.UserName, objLogin.RememberMe);
                        return RedirectToAction("Index", "Performance");
                    }
                    if (System. Web.Security.Roles.IsUserInRole(objLogin.UserName, "Vendor"))
                    {
                        FormsAuthentication.RedirectFromLoginPage(objLogin.UserName, objLogin.RememberMe);
                        return RedirectToAction("Order", "Vendor");
                    }
                    if (System.Web.Security.Roles.IsUserInRole(objLogin.UserName, "Logistic"))
                    {
                        FormsAuthentication.RedirectFromLoginPage(objLogin.UserName, objLogin.RememberMe);
                        return RedirectToAction("Index", "Logistic");
                    }
                    // Valid credentials with none of the four roles get no cookie.
                    ModelState.AddModelError("CustomError", "You are not authorize user.");
                    return View();
                }
                ModelState.AddModelError("CustomError","Invalid UserName or Password");
            }
            else
            {
                ModelState.AddModelError("CustomError", "Invalid UserName or Password");
            }

            return View();
        }

        public ActionResult ForgotPassword()
        {
            return View();
        }

        [HttpPost]
        public JsonResult ResetPassword(string Email)
        {
            var dic = new Dictionary<string, object>();
            try
            {
                using (var entity = new TapsEntities())
                {
                    // The submitted address is compared with the user name, ignoring case, so user
                    // names are expected to be email addresses.
                    var objMembership = entity.aspnet_Membership.Where(x => x.aspnet_Users.UserName.ToLower().Equals(Email.ToLower())).FirstOrDefault();
                    if (objMembership != null)
                    {
                        var objuser = entity.aspnet_Users.Where(x => x.UserId == objMembership.UserId).FirstOrDefault();

                        // This yields seven characters, at least one of them non-alphanumeric.
                        var pass = System.Web.Security.Membership.GeneratePassword(7, 1);
                        // Mono's GeneratePassword may hold "<" or "&#", which request validation refuses at sign-in: draw again.
                        while (pass.Contains("<") || pass.Contains("&#")) pass = System.Web.Security.Membership.GeneratePassword(7, 1);
                        MembershipUser membershipUser = Membership.GetUser(objuser.UserName);
                        // ChangePassword needs the current password, which ResetPassword supplies
                        // by first setting a provider-generated one.
                        membershipUser.ChangePassword(membershipUser.ResetPassword(), pass);

                        var lst = new List<EasyEmailForMandrill.EmailContent>();
                        lst.Add(new EmailContent("{UserName}", objuser.UserName));
                        lst.Add(new EmailContent("{Subject}", "Forgot Password"));
                        lst.Add(new EmailContent("{Password}", pass));


                        var htmlPath = Server.MapPath("~/EmailTeamplate/ForgotPassword.html");
                        var plainPath = Server.MapPath("~/EmailTeamplate/ForgotPassword.txt");

                        // The sender comes from the DefaultEmailFrom app setting. A missing key
                        // throws here, and the catch below reports it.
                        SMTPEmail email = new SMTPEmail(Email, ConfigurationManager.AppSettings["DefaultEmailFrom"].ToString(), "Forgot Password", plainPath, htmlPath, Constants.TemplatePathType.Server);
                        email.AddContent(lst);

                        email.Send();

                        dic["success"] = 1;
                        dic["message"] = "Password Sent to Your Email Successfully";

                    }

                    else
                    {
                        // Both failure paths use the "error" key with value 2, while success uses
                        // "success", so clients branch on which key is present.
                        dic["error"] = 2;
                        dic["message"] = "Your Email Address is Not Registered.Please Provide Register Email Address";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in lookup, password change or sending, returns the
                // exception message to the caller.
                dic["error"] = 2;
                dic["message"] = ex.Message;
            }
            return Json(dic,JsonRequestBehavior.AllowGet);
        }

        public ActionResult Logout()
        {
            // This removes the forms ticket, and the user is sent back to the login form.
            FormsAuthentication.SignOut();
            return RedirectToAction("Index", "TapsManage");
        }
	}
}
