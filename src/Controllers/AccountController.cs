/*
 * Serves the account pages and their JSON endpoints. Sign-in, sign-out, registration, password
 * reset and password change go through ASP.NET Membership and forms authentication. Orders, wish
 * lists and invoice reports are tied to the signed-in user by matching User.Identity.Name against
 * aspnet_Users.UserName and filtering rows by the resulting UserId. Each data method opens its own
 * TapsEntities context, and the helper methods open further contexts of their own. Most JSON
 * actions catch exceptions and return a dictionary whose "error" and "message" keys carry the
 * exception text; the wish list listing and the invoice actions have no catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Taps5.Models;
using System.Data.Entity;
using System.Configuration;
using TapsDataAccess.Model;
using Taps5.Areas.FrontTaps.Models.Lookup;
using System.Data;
using Taps5.Reports;
using EasyEmailForMandrill;
using System.Web.Security;
namespace Taps5.Controllers
{
    public class AccountController : Controller
    {
        public const string SESSION_UserRoles = "UserRoles";
        // GET: /Account/Login
        /// <summary>
        /// Login Page Ger Method
        /// </summary>

        public ActionResult Login(string returnUrl)
        {
            // The return URL is kept in ViewBag so the login form can post it back to the POST
            // overload.
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        public ActionResult Profile()
        {
            return View();
        }

        /// <summary>
        /// POst Method Of Login Page
        /// </summary>
        /// <param name="model">Login Model</param>
        /// <param name="returnUrl">REturn URL vALUE</param>
       [HttpPost]
        public ActionResult Login(Taps5.Areas.FrontTaps.Models.Lookup.LoginModel model, string returnUrl)
        {
            Dictionary<string, object> objresult = new Dictionary<string, object>();
            try
            {
                if (ModelState.IsValid)
                {

                    // Membership.ValidateUser checks the email and password against the configured
                    // membership provider. A false result falls through to the generic error
                    // message, so callers cannot tell an unknown email from a wrong password.
                    if (Membership.ValidateUser(model.Email, model.Password))
                    {
                        // Issues the forms authentication ticket under the email, persistent when
                        // RememberMe is set, before either redirect below.
                        FormsAuthentication.RedirectFromLoginPage(model.Email, model.RememberMe);
                        // Url.IsLocalUrl is false for null, empty and absolute off-site URLs, so
                        // all of these land on /Parts/Parts. Only a local path such as "/Orders"
                        // is followed.
                        if (!Url.IsLocalUrl(returnUrl))
                        {
                            return Redirect("/Parts/Parts");
                        }
                        return Redirect(returnUrl ?? "/");
                    }
                    ViewData["error"] = 1;
                    ViewData["message"] = "Invalid Username or password";
                }
                else
                {
                    // An invalid model gets the same message as bad credentials, so the view shows
                    // one error text in both cases.
                    ViewData["error"] = 1;
                    ViewData["message"] = "Invalid Username or password";
                }
            }
            catch (Exception ex)
            {
                ViewData["error"] = 1;
                // Any exception text, including provider errors, is shown to the user through
                // ViewData.
                ViewData["message"] = ex.Message.ToString();
            }
            return View();

        }


        /// <summary>
        /// Register Uset Get Method
        /// </summary>
        public ActionResult Register()
        {
            return View();
        }
          /// <summary>
        /// Post Method
        /// </summary>
        [HttpPost]
        public JsonResult RegisterUser(Taps5.Models.RegisterViewModel objRegister)
        {
            Dictionary<string, object> objResult = new Dictionary<string, object>();
            try
            {

                // CreateUser uses the email as both user name and email address. On failure, for
                // example a duplicate email, it throws MembershipCreateUserException, which the
                // catch turns into a message, and no tblRegisteredUser row is written.
                System.Web.Security.Membership.CreateUser(objRegister.Email, objRegister.Password, objRegister.Email);
                using (TapsEntities tDB = new TapsEntities())
                {
                    // Looks up the membership row just created to obtain its UserId, which becomes
                    // the key of the extra registration record holding the two alternate emails.
                    var Id = tDB.aspnet_Users.Where(x => x.UserName == objRegister.Email).FirstOrDefault().UserId;
                    tblRegisteredUser tblreg = new tblRegisteredUser();
                    tblreg.idUser = Id;
                    tblreg.Email1 = objRegister.Email1;
                    tblreg.Email2 = objRegister.Email2;
                    tDB.tblRegisteredUsers.Add(tblreg);
                    tDB.SaveChanges();
                }
                // Success returns bare true, while failure returns an object with a "message" key,
                // so the client must tell the two shapes apart.
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                objResult["message"] = ex.Message.ToString();
                return Json(objResult, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Fogot Password Get Method
        /// </summary>
        public ActionResult ForgotPasswrod()
        {
            return View();
        }
         /// <summary>
        /// Fogot Password Post Method
        /// </summary>
        [HttpPost]
           public JsonResult ResetPassword(string Email)
        {
            Dictionary<string, object> objResult = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    // Both sides are lowercased so the lookup ignores case. A null Email throws
                    // inside the query and ends in the catch with error 2.
                    var objMembership = db.aspnet_Membership.Where(x => x.aspnet_Users.UserName.ToLower().Equals(Email.ToLower())).FirstOrDefault();
                    if (objMembership != null)
                    {
                        var user = db.aspnet_Users.Where(x => x.UserId == objMembership.UserId).FirstOrDefault();
                        // GeneratePassword(7, 1) yields a 7-character password with at least one
                        // non-alphanumeric character.
                        var PasswordDefault = Membership.GeneratePassword(7, 1);
                        // Mono's GeneratePassword may hold "<" or "&#", which request validation refuses at sign-in: draw again.
                        while (PasswordDefault.Contains("<") || PasswordDefault.Contains("&#")) PasswordDefault = Membership.GeneratePassword(7, 1);
                        MembershipUser u = Membership.GetUser(user.UserName);
                        // ResetPassword() returns a freshly generated password, which is then used
                        // as the old password so ChangePassword can set the value drawn above. If
                        // the provider requires a question and answer, ResetPassword() throws and
                        // the catch reports the message.
                        u.ChangePassword(u.ResetPassword(), PasswordDefault);
                        List<EmailContent> Contents = new List<EmailContent>();
                        // Each EmailContent pairs a placeholder token in the templates with its
                        // replacement text, including the new plain-text password.
                        Contents.Add(new EmailContent("{UserName}", user.UserName));
                        Contents.Add(new EmailContent("{Subject}", "Forgot Password"));
                        Contents.Add(new EmailContent("{Password}", PasswordDefault));
                        string htmlTemplatePath = Server.MapPath("~/EmailTeamplate/ForgotPassword.html");
                        string textTemplatePath = Server.MapPath("~/EmailTeamplate/ForgotPassword.txt");
                        // The From address comes from the DefaultEmailFrom app setting. If that
                        // setting is missing, ToString throws after the password has already been
                        // changed.
                        SMTPEmail ResetEmail = new SMTPEmail(Email, ConfigurationManager.AppSettings["DefaultEmailFrom"].ToString(), "Forgot Password", textTemplatePath,htmlTemplatePath);
                        ResetEmail.AddContent(Contents);
                        ResetEmail.Send();
                        objResult["success"] = 1;
                        objResult["message"] = "Password Sent to Your Email Successfully";
                    }
                    else
                    {
                        // Unknown emails get error 2 with a distinct message, unlike the generic
                        // text used at login.
                        objResult["error"] = 2;
                        objResult["message"] = "Your Email Address is Not Registered.Please Provide Register Email Address";
                    }                  
                }
            }
            catch (Exception ex)
            {
                objResult["error"] = 2;
                objResult["message"] = ex.Message.ToString();
            }
            return Json(objResult, JsonRequestBehavior.AllowGet);
        }

        public ActionResult UserDetail()
        {
            return View();
        }

         /// <summary>
        /// Change Password Post Method 
        /// </summary>
        public ActionResult ChangePassword(Taps5.Areas.FrontTaps.Models.Lookup.ResetPasswordModel objModel)
        {
          Dictionary<string, object> objresult = new Dictionary<string, object>();
            try
            {
                if (ModelState.IsValid)
                {
                    
                        var LoggedInUserInstance = Membership.GetUser(User.Identity.Name);
                        // MembershipUser.ChangePassword returns false when the old password is
                        // wrong. A new password that breaks the provider's rules throws instead,
                        // so that case reaches the catch with the provider's own message.
                        bool isOldPasswordCorrect = LoggedInUserInstance.ChangePassword(objModel.OldPassword, objModel.NewPassword);
                        if (isOldPasswordCorrect)
                        {
                            objresult["success"] = 1;
                            objresult["message"] = "Password Change Successfully";
                        }
                        else
                        {
                            objresult["error"] = 2;
                            objresult["message"] = "Password change failed. Please re-enter your values and try again.";
                        }
                                      
                }
                else
                {
                    objresult["error"] = 2;
                    objresult["message"] = "Password change failed. Please re-enter your values and try again.";
                }
            }
            catch (Exception ex)
            {
                objresult["error"] = 2;
                objresult["message"] = ex.Message.ToString();
            
            }
            return Json(objresult, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Logout Method
        /// </summary>
        public ActionResult Logout()
        {
            // Removes the forms authentication ticket and sends the user back to the login page.
            FormsAuthentication.SignOut();
            return RedirectToAction("Login", "Account");
        }

        public JsonResult GetAllOrderList()
        {
            List<OrderList> orders = new List<OrderList>();
            Dictionary<string, object> objResult = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    // If no aspnet_Users row matches the current name, FirstOrDefault returns null
                    // and reading UserId throws, which is reported through the catch.
                    Guid userid = db.aspnet_Users.Where(x => x.UserName.Equals(User.Identity.Name)).FirstOrDefault().UserId;
                    // AsEnumerable loads every tblOrders row and filters in memory. For each
                    // matching order, GetCountOrderItems runs a separate count query in a new
                    // context, so three orders mean three extra queries. Status is read through
                    // the tblOrderStatu navigation while the context is still open.
                    orders = db.tblOrders.AsEnumerable().Where(x => x.CustomerId == userid).Select(x => new OrderList
                    {
                        id = x.id,
                        OrderStatusId = x.OrderStatusId,
                        PaidDateUtc = x.PaidDateUtc,
                        OrderTotal = x.OrderTotal,
                        TotalOrderItemsCount = GetCountOrderItems(x.id),
                        CreatedOnUtc = x.CreatedOnUtc,
                        Status = x.tblOrderStatu.OrderStatus,
                    }).ToList();
                }
                return Json(orders, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                objResult["error"] = 2;
                objResult["message"] = ex.Message.ToString();
                return Json(objResult, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Counts the tblOrderItems rows of one order in a fresh context, independent of the
        /// caller's context.
        /// </summary>
        public int GetCountOrderItems(int id)
        {
            using (TapsEntities db = new TapsEntities())
            {
                return db.tblOrderItems.Where(x => x.OrderId == id).Count();
            }

        }

        public JsonResult GetWishlistOfferById()
        {
            List<WishList> wishLists = new List<WishList>();
            using (TapsEntities db = new TapsEntities())
            {
                // An unmatched user name makes FirstOrDefault return null and reading UserId
                // throws. This action has no catch, so the exception propagates out of the action.
                Guid userid = db.aspnet_Users.Where(x => x.UserName.Equals(User.Identity.Name)).FirstOrDefault().UserId;
                // Filtering runs in memory after AsEnumerable. For each wish list, idProduct is
                // the product of its first offer, or 0 when it has none, and GetMoreOfferList
                // opens another context to fetch the full offer list.
                wishLists = db.tblWishLists.AsEnumerable().Where(x => x.idUser == userid).Select(d => new WishList
                {
                    id = d.id,
                    idProduct = db.tblWishListOffers.Where(x => x.idWishlist == d.id).FirstOrDefault() != null ? db.tblWishListOffers.Where(x => x.idWishlist == d.id).FirstOrDefault().idProduct : 0,
                    CreatedDate = d.CreatedDate,
                    idComponent = d.idComponent,
                    ComponentName = d.tblComponentCategoryMgmt.Name,
                    Condition = d.Condition,
                    WishlistOffer = GetMoreOfferList(d.idComponent, d.Condition, userid, d.id),
                    MakeModel = d.tblModelMgmt.Name,
                    MakeName = d.tblModelMgmt.tblMakeMgmt.Make
                }).Distinct().ToList();
                return Json(wishLists, JsonRequestBehavior.AllowGet);
            }

        }
        /// <summary>
        /// Returns the offers of wish list id, further restricted to offers whose wish list matches
        /// the given component, condition and user. The list is sorted by ascending Price, so the
        /// cheapest offer comes first and a wish list with no offers gives an empty list.
        /// </summary>
        public List<WishlistOfferList> GetMoreOfferList(int ComponentId, string Condition, Guid UserId, int id)
        {
            using (TapsEntities db = new TapsEntities())
            {

                return db.tblWishListOffers.Where(x => x.tblWishList.Condition == Condition && x.tblWishList.idComponent == ComponentId && x.tblWishList.idUser == UserId && x.idWishlist == id).Select(d => new WishlistOfferList { Price = d.Price, idProduct = d.idProduct, Warranty = d.Warranty, DeliveryPrice = d.DeliveryPrice, VendorName = d.tblVendor.aspnet_Users.UserName }).Distinct().OrderBy(x => x.Price).ToList();
            }
        }

        [HttpPost]
        public JsonResult DeleteWishList(int id)
        {
            Dictionary<string, object> objResult = new Dictionary<string, object>();
            try
            {

                using (TapsEntities db = new TapsEntities())
                {
                    // Selecting UserId before FirstOrDefault yields Guid.Empty for an unknown
                    // name. The ownership test below then matches nothing and the request ends as
                    // "not found".
                    Guid userid = db.aspnet_Users.Where(x => x.UserName.Equals(User.Identity.Name)).Select(x => x.UserId).FirstOrDefault();
                    // The same "not found" answer covers a missing id and a wish list owned by
                    // another user.
                    if (!db.tblWishLists.Any(x => x.id == id && x.idUser == userid))
                    {
                        objResult["error"] = 2;
                        objResult["message"] = "WishList not found.";
                        return Json(objResult, JsonRequestBehavior.AllowGet);
                    }
                    // Offers are deleted before their wish list so no offer row is left referring
                    // to the removed list. SaveChanges runs once per offer, so a failure part way
                    // through leaves the earlier deletions committed.
                    var wishoffercontent = db.tblWishListOffers.Where(x => x.idWishlist == id).ToList();
                    if (wishoffercontent.Count() > 0)
                    {
                        foreach (var v in wishoffercontent)
                        {
                            db.Entry(v).State = System.Data.Entity.EntityState.Deleted;
                            db.SaveChanges();
                        }
                    }
                    // The wish list is fetched again in this context and marked Deleted so that
                    // Entity Framework issues the DELETE on SaveChanges.
                    var wishlist = db.tblWishLists.Where(x => x.id == id).FirstOrDefault();
                    if (wishlist != null)
                    {
                        db.Entry(wishlist).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }
                    objResult["success"] = 1;
                    objResult["message"] = "WishList Deleted Successfully";
                }
            }
            catch (Exception ex)
            {
                objResult["error"] = 2;
                objResult["message"] = ex.Message.ToString();
            }
            return Json(objResult, JsonRequestBehavior.AllowGet);
        }
        #region  Invoice Reports
        public ActionResult OrderInvoiceReport()
        {
            return View();
        }
          /// <summary>
          /// Renders the invoice for one order into the _DocumentViewer partial, once the current
          /// user is confirmed as the order's customer.
          /// </summary>
          public ActionResult DocumentViewerOrderInvoiceReportDocument(String OrderId, String ReportName)
        {

            DevExpress.XtraReports.UI.XtraReport report = new Taps5.Reports.Invoice();
            // Convert.ToInt32 turns a null OrderId into 0 and throws FormatException for
            // non-numeric text, which this action does not catch.
            int idOrder = Convert.ToInt32(OrderId);
            using (TapsEntities db = new TapsEntities())
            {
                Guid userid = db.aspnet_Users.Where(x => x.UserName.Equals(User.Identity.Name)).Select(x => x.UserId).FirstOrDefault();
                // Orders that do not exist or belong to another customer both return 404.
                if (!db.tblOrders.Any(x => x.id == idOrder && x.CustomerId == userid))
                {
                    return HttpNotFound();
                }
            }
            System.Data.DataTable dt = new System.Data.DataTable();

            string sqlQuery = string.Empty;

            // The left joins give one row per order item with its product columns. An order with
            // no items still gives one row with empty item and product columns, so an empty table
            // appears only when the order row itself is gone.
            sqlQuery = "SELECT tor.*,tori.*,pr.* FROM tblOrder tor Left Join tblOrderItem tori on tor.id = tori.OrderId Left Join tblProductMgmt pr ON tori.ProductId = pr.id WHERE tor.id = " + idOrder;
            if (sqlQuery != string.Empty)
            {
                dt = new Taps5.Models.GetData().getDatatable(sqlQuery);
            }

            // An empty result only sets a notice in ViewBag; the report is still bound and
            // rendered with no rows.
            if (dt.Rows.Count <= 0)
            {
                ViewBag.Massage = "No Data returned";
            }
            // The same DataTable serves as both the adapter and the data source of the report, and
            // the partial view reads the report from ViewData["Report"].
            report.DataAdapter = dt;
            report.DataSource = dt;
            ViewData["Report"] = report;
            ViewBag.Title = "Invoice";

            return PartialView("_DocumentViewer");
        }
        /// <summary>
        /// Builds the same invoice with the same ownership check as the viewer action, but returns
        /// it through DocumentViewerExtension.ExportTo as a downloadable file instead of a partial
        /// view.
        /// </summary>
        public ActionResult ExportDocumentViewerOrderInvoiceReportDocument(String OrderId)
        {
            DevExpress.XtraReports.UI.XtraReport report = new Taps5.Reports.Invoice();
            int idOrder = Convert.ToInt32(OrderId);
            using (TapsEntities db = new TapsEntities())
            {
                Guid userid = db.aspnet_Users.Where(x => x.UserName.Equals(User.Identity.Name)).Select(x => x.UserId).FirstOrDefault();
                if (!db.tblOrders.Any(x => x.id == idOrder && x.CustomerId == userid))
                {
                    return HttpNotFound();
                }
            }
            System.Data.DataTable dt = new System.Data.DataTable();

            string sqlQuery = string.Empty;

            // Uses the same query as the viewer action, so the exported rows match what the viewer
            // shows.
            sqlQuery = "SELECT tor.*,tori.*,pr.* FROM tblOrder tor Left Join tblOrderItem tori on tor.id = tori.OrderId Left Join tblProductMgmt pr ON tori.ProductId = pr.id WHERE tor.id = " + idOrder;
            if (sqlQuery != string.Empty)
            {
                dt = new Taps5.Models.GetData().getDatatable(sqlQuery);
            }

            if (dt.Rows.Count <= 0)
            {
                ViewBag.Massage = "No Data returned";
            }
             report.DataAdapter = dt;
            report.DataSource = dt;
            ViewData["Report"] = report;
            ViewBag.Title = "Invoice";

            return DevExpress.Web.Mvc.DocumentViewerExtension.ExportTo(report);
        }
        #endregion
    }
}
