/*
 * Handles sign-in, registration, password reset, password change and sign-out for the FrontTaps
 * area, using the ASP.NET Membership and Roles providers and forms authentication. The login POST
 * accepts a user only if Membership.ValidateUser passes and the user is in the "Admin" role. It
 * then writes the forms ticket and redirects to Home; every other outcome redisplays the view with
 * ViewData "error" and "message". The JSON actions catch exceptions and return the exception text
 * in a dictionary instead of throwing. Password reset creates a new password through ResetPassword
 * followed by ChangePassword, then mails it from a template file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.UI;
using DevExpress.Web.Mvc;
using System.Data;
using DevExpress.XtraReports.UI;
using OfficeOpenXml;
using Taps5.Models;
using System.Configuration;
using TapsDataAccess.Model;
using EasyEmailForMandrill;
using EasyEmailForMandrill.Constants;

namespace Taps5.Areas.FrontTaps.Controllers
{
    public class AccountController : Controller
    {
        //
        // GET: /FrontTaps/Account/
        //
        public const string SESSION_UserRoles = "UserRoles";
        /// <summary>
        /// Puts returnUrl in the ViewBag so the view can post it back; the POST overload never
        /// redirects to it and always sends an admin to Home.
        /// </summary>
        public ActionResult Index(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        //
        // POST: /FrontTaps/Account/
        //

        [HttpPost]
        public ActionResult Index(AccountModel model, string returnUrl)
        {
            // Exceptions from the membership or role providers are caught here and shown as the
            // view's message rather than as an error page.
            try{
                // When model validation fails, no ViewData is set and only the field-level
                // validation errors reach the view.
                if (ModelState.IsValid)
                {
                    if(Membership.ValidateUser(model.UserName, model.Password))
                    {
                        // Valid credentials are not enough: a user outside the Admin role is told
                        // "User is not Admin" and gets no ticket.
                        if (Roles.IsUserInRole(model.UserName, "Admin"))
                        {
                            // Writes the forms-authentication ticket, made persistent when
                            // RememberMe is true, before the action returns its own redirect to
                            // Home/Index.
                            FormsAuthentication.RedirectFromLoginPage(model.UserName, model.RememberMe);                            
                            return RedirectToAction("Index", "Home");
                        }
                        ViewData["error"] = 1;
                        ViewData["message"] = "User is not Admin";
                        return View();
                    }
                    // Reached when the credentials do not validate; control falls through to the
                    // final return View().
                    ViewData["error"] = 1;
                    ViewData["message"] = "Invalid Username or password";

                }
            }catch(Exception e){
                ViewData["error"] = 1;
                ViewData["message"] = e.Message;
            }
            return View();
        }
       
        //
        // GET: /FrontTaps/Account/Register
        //

        public ActionResult Register()
        {
            return View();
        } 
       
        //
        // POST: /FrontTaps/Account/RegisterUser
        //

        [HttpPost]
        public JsonResult RegisterUser(RegisterViewModel objRegister)
        {
            var json = new Dictionary<string, object>();
            try{

                // This overload throws MembershipCreateUserException on failure, for example a
                // duplicate name. The catch turns that into {message: ...}, so a client tells
                // success (a bare true) from failure by the shape of the JSON.
                Membership.CreateUser(objRegister.UserName, objRegister.Password, objRegister.Email);
                return Json(true, JsonRequestBehavior.AllowGet);
            }catch(Exception e){
                json["message"] = e.Message;
                return Json(json, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns true when a user with this name already exists and false when the name is free.
        /// </summary>
        [AllowAnonymous]
        public JsonResult CheckUserName(string UserName)
        {
            if (Membership.GetUser(UserName) != null)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        
        //
        // GET: /FrontTaps/Account/ForgotPassword
        //

        public ActionResult ForgotPassword()
        {
            return View();
        }

        [HttpPost]
        public JsonResult ResetPassword(string Email)
        {
            var json = new Dictionary<string, object>();
            try{
                using (TapsEntities entities = new TapsEntities())
                {
                    aspnet_Membership objMembership = entities.aspnet_Membership.Where(x => x.aspnet_Users.UserName.ToLower().Equals(Email.ToLower())).FirstOrDefault();
                    if (objMembership != null)
                    {
                        // Loads the user row by UserId to get the exact stored UserName, which the
                        // Membership call below needs.
                        aspnet_Users objUsers = entities.aspnet_Users.Where(x => x.UserId.Equals(objMembership.UserId)).FirstOrDefault();
                        // Asks for 7 characters, of which at least 1 is non-alphanumeric.
                        string objNewPassword =  Membership.GeneratePassword(7, 1);
                        // Mono's GeneratePassword may hold "<" or "&#", which request validation refuses at sign-in: draw again.
                        while (objNewPassword.Contains("<") || objNewPassword.Contains("&#")) objNewPassword = Membership.GeneratePassword(7, 1);
                        MembershipUser objMember = Membership.GetUser(objUsers.UserName);
                        // ResetPassword returns a random password, which serves straight away as
                        // the "old" password so that ChangePassword can set the one generated
                        // above. Both changes are stored before the mail is built, so a failure
                        // while sending still leaves the new password in force.
                        objMember.ChangePassword(objMember.ResetPassword(), objNewPassword);

                        // Each pair maps a placeholder in the template files to its value for this
                        // mail.
                        List<EmailContent> lstEmailContents = new List<EmailContent>();
                        lstEmailContents.Add(new EmailContent("{UserName}", objUsers.UserName));
                        lstEmailContents.Add(new EmailContent("{Subject}", "Forgot Password"));
                        lstEmailContents.Add(new EmailContent("{Password}", objNewPassword));

                        string htmlTemplatePath = Server.MapPath("~/EmailTeamplate/ForgotPassword.html");
                        string textTemplatePath = Server.MapPath("~/EmailTeamplate/ForgotPassword.txt");
                        // The sender comes from the DefaultEmailFrom app setting. If that key is
                        // missing, ToString throws, and the catch below reports the exception
                        // message.
                        EasyEmailForMandrill.SMTPEmail objEmail = new EasyEmailForMandrill.SMTPEmail(objMembership.Email, ConfigurationManager.AppSettings["DefaultEmailFrom"].ToString(), "Forgot Password", textTemplatePath, htmlTemplatePath, TemplatePathType.File);
                        objEmail.AddContent(lstEmailContents);
                        objEmail.Send();
                        json["success"] = 1;
                        json["message"] = "Password Sent to Your Email Successfully";
                    }
                    else
                    {
                        // Error code 2 is used both for an unknown user and for any exception;
                        // only success sets the "success" key.
                        json["error"] = 2;
                        json["message"] = "Your Email Address is Not Registered.Please Provide Register Email Address";
                    }
                }          
            }catch(Exception e){
                json["error"] = 2;
                json["message"] = e.Message.ToString();
            } 
            return Json(json, JsonRequestBehavior.AllowGet);
        }
        //
        // GET: /FrontTaps/Account/ChangePassword
        //

        public ActionResult ChangePassword()
        {
            return View();
        } 

        /// <summary>
        /// Changes the password of the signed-in user. ChangePassword returns false when the old
        /// password does not match, which gives the "failed" message. Exceptions, such as a new
        /// password the provider refuses, go to the catch and return error 2.
        /// </summary>
        public JsonResult ChangeUserPassword(ManageUserViewModel objModel)
        {
            var json = new Dictionary<string, object>();
            try{
                if (Membership.GetUser(User.Identity.Name).ChangePassword(objModel.OldPassword, objModel.NewPassword))
                {
                    json["success"] = 1;
                    json["message"] = "Password Changed Successfully";
                }
                else
                {
                    json["error"] = 2;
                    json["message"] = "Password change failed. Please re-enter your values and try again.";
                }
            }catch(Exception e){
                 json["error"]=2;
                json["message"]=e.Message.ToString();
            } 
            return Json(json, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Logout()
        {
            // Clears the forms-authentication ticket and sends the user back to the login page of
            // this controller.
            FormsAuthentication.SignOut();
            return RedirectToAction("Index", "Account");
        }
    }
}
