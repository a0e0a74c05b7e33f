/*
 * Serves an admin-only vendor page plus JSON endpoints that list, create or update, and delete
 * vendors, where each vendor row is linked through idUser to an ASP.NET Membership account. Every
 * action opens and disposes its own TapsEntities context. Create makes the membership account
 * first, reads back its UserId, saves the vendor, then puts the account in the Vendor role. Delete
 * removes the vendor row and then the account. Write actions answer with a dictionary holding
 * "success" = 1 or "error" = 2, plus a "message".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using System.Web.Security;
namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// The attribute sits on the class, so it applies to every action below: only users in the
    /// Admin role get through.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class VendorController : Controller
    {
        // GET: /FrontTaps/Vendor/
     

        public ActionResult Vendor()
        {

            return View();
        }

        /// <summary>
        /// The projection runs inside the query, so EF builds one SQL statement that joins
        /// aspnet_Users for UserName; Password is set to null so no password value goes into the
        /// JSON.
        /// </summary>
        public JsonResult GetAllVendor()
        {
            
            List<VendorList> lstVendors = new List<VendorList>();
            using (TapsEntities db = new TapsEntities())
            {
                lstVendors = db.tblVendors.Select(x=>new VendorList
                {
                    id=x.id,
                    UserName=x.aspnet_Users.UserName,
                    idUser = x.idUser,
                   Password=null,
                    VendorCode = x.VendorCode,
                    CompanyName = x.CompanyName,
                    RegistrationNo = x.RegistrationNo,  
                    BillingAddress1=x.BillingAddress1,
                    BillingAddress2=x.BillingAddress2,
                    BillingAddress3=x.BillingAddress3,
                    BillingAddress4=x.BillingAddress4,
                    PostCode=x.PostCode,
                    Phone1=x.Phone1,
                    Phone2=x.Phone2,
                    Fax1=x.Fax1,
                    Fax2=x.Fax2,
                    Area=x.Area,
                    Email=x.Email,
                    VendorWebsite=x.VendorWebsite,
                    Attension=x.Attension,
                    BusinessNature=x.BusinessNature,
                    Agent=x.Agent,
                    Currency=x.Currency,
                    BranchWarehouseLocation=x.BranchWarehouseLocation,
                    BranchCode=x.BranchCode,
                    BranchName=x.BranchName,
                    BranchAddress1=x.BranchAddress1,
                    BranchAddress2=x.BranchAddress2,
                    BranchAddress3=x.BranchAddress3,
                    BranchAddress4=x.BranchAddress4,
                    BranchPostCode=x.BranchPostCode,
                    BranchAttension=x.BranchAttension,
                    BranchPhone1=x.BranchPhone1,
                    BranchPhone2=x.BranchPhone2,
                    BranchFax1=x.BranchFax1,
                    BranchFax2=x.BranchFax2,
                    BranchAgent=x.BranchAgent,
                    BranchArea=x.BranchArea,
                    BranchEmail=x.BranchEmail,
                }).ToList();
            }

            // AllowGet is needed because MVC refuses to return JSON to a GET request otherwise.
            return Json(lstVendors, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// An id of 0 means a new vendor and any other id means an update; UserName is the
        /// membership account name, posted apart from the vendor fields.
        /// </summary>
        public JsonResult CreateVendor(tblVendor objVendor,string UserName)
        {
            Dictionary<string, object> returnResult = new Dictionary<string, object>();
            using (TapsEntities db = new TapsEntities())
            {
                try
                {
                    if (objVendor.id == 0)
                    {
                        // On create, VendorCode must not match any existing vendor.
                        bool IsVendorExist = db.tblVendors.Any(u => u.VendorCode == objVendor.VendorCode);
                        if (IsVendorExist)
                        {
                            returnResult["error"] = 2;
                            returnResult["message"] = "Vendor is already Exist";
                        }
                        else
                        {
                           // GetUser returns null when no account has that name, and only then
                           // does creation go ahead.
                           var user= Membership.GetUser(UserName);
                           if (user == null)
                           {
                               // UserName is passed as both the account name and the email
                               // argument; a provider rejection throws and the catch below reports
                               // it.
                               Membership.CreateUser(UserName, objVendor.Password,UserName);
                               // The database-generated UserId of the new account is read back by
                               // name and stored on the vendor as its foreign key.
                               Guid UserId =db.aspnet_Membership.Where(x=>x.aspnet_Users.UserName== UserName).FirstOrDefault().UserId;
                               objVendor.idUser =UserId;
                               db.tblVendors.Add(objVendor);
                               db.SaveChanges();
                               // The role is added only after the vendor row is saved, so the
                               // order is account, then vendor row, then role.
                               Roles.AddUserToRole(UserName, "Vendor");
                               returnResult["success"] = 1;
                               returnResult["message"] = "Vendor Created successfully";
                               }

                           else
                           {
                               returnResult["error"] = 2;
                               returnResult["message"] = "User Name Already Exist.";

                            }
                            
                           
                        }
                    }
                    else
                    {
                        // The update check leaves out the vendor's own row: vendor 5 keeping its
                        // own code passes, but a code already held by vendor 7 fails.
                        bool IsVendorExist = db.tblVendors.Any(u => u.VendorCode == objVendor.VendorCode && u.id != objVendor.id);
                        if (IsVendorExist)
                        {
                            returnResult["error"] = 2;
                            returnResult["message"] = "Vendor is already Exist";
                        }
                        else if (!string.IsNullOrEmpty(objVendor.Password) && !db.tblVendors.Any(u => u.id == objVendor.id && u.aspnet_Users.UserName == UserName))
                        {
                            // A password change is allowed only when UserName is the account
                            // already linked to this vendor, so one vendor cannot reset another
                            // account's password.
                            returnResult["error"] = 2;
                            returnResult["message"] = "User Name is not the Vendor's";
                        }
                        else
                        {
                            // Marking the detached entity Modified writes every column from the
                            // posted values, including ones the form left empty.
                            db.Entry(objVendor).State = System.Data.Entity.EntityState.Modified;
                            db.SaveChanges();
                            if (!string.IsNullOrEmpty(objVendor.Password))
                            {
                                // The new password is set without knowing the old one:
                                // ResetPassword returns a generated password, which ChangePassword
                                // then replaces with the requested one. This needs a provider that
                                // allows a reset without a security answer.
                                MembershipUser membershipUser = Membership.GetUser(UserName);
                                string resetPassword = membershipUser.ResetPassword();
                                membershipUser.ChangePassword(resetPassword, objVendor.Password);
                            }
                            returnResult["success"] = 1;
                            returnResult["message"] = "Vendor Updated successfully";

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, from EF or Membership, reaches the client as error 2 with its
                    // message.
                    returnResult["error"] = 2;
                    returnResult["message"] = ex.Message.ToString();

                }
            }
            return Json(returnResult, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletion is refused while products, recommended components, recommended vehicles or
        /// wish-list offers still refer to the vendor id.
        /// </summary>
        public JsonResult DeleteVendor(int id)
        {
            Dictionary<string, object> returnResult = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    bool hasProducts = db.tblProductMgmts.Any(u => u.idVendor == id);
                    bool hasRecommendedComponents = db.tblRecommendedComponents.Any(u => u.idVendor == id);
                    bool hasRecommendedVehicles = db.tblRecommendedVehicles.Any(u => u.idVendor == id);
                    bool hasWishListOffers = db.tblWishListOffers.Any(u => u.idVendor == id);
                    if (hasProducts || hasRecommendedComponents || hasRecommendedVehicles||hasWishListOffers)
                    {
                        returnResult["error"] = 2;
                        returnResult["message"] = "This Record Can't Deleted, It Contain References to other data";
                        // Returning inside the using block still disposes the context.
                        return Json(returnResult, JsonRequestBehavior.AllowGet);

                    }
                    tblVendor objVendor = db.tblVendors.Where(x => x.id == id).FirstOrDefault();
                    // The vendor row is deleted and saved before the account, so the account
                    // lookup below uses the idUser read here.
                    db.Entry(objVendor).State = System.Data.Entity.EntityState.Deleted;
                    db.SaveChanges();
                    // DeleteUser with true also removes the account's related membership data,
                    // such as its role links.
                    Membership.DeleteUser(db.aspnet_Users.Where(x => x.UserId == objVendor.idUser).FirstOrDefault().UserName, true);
                    returnResult["success"] = 1;
                    returnResult["message"] = "Vendor Deleted successfully";
                }
            }
            catch (Exception ex)
            {
                returnResult["error"] = 2;
                returnResult["message"] = ex.Message.ToString();

            }
            return Json(returnResult, JsonRequestBehavior.AllowGet);
        }
    }
}
