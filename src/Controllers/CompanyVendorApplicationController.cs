/*
 * Accepts company authorisation, vendor and seller applications posted as model-bound entities and
 * inserts each into its own table, replying with a dictionary that holds "success" = 1 or an error
 * code with a message. All actions share one TapsEntities context held in a field for the life of
 * the controller, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;

namespace Taps5.Controllers
{
    public class CompanyVendorApplicationController : Controller
    {

        /// <summary>
        /// The context is created with the controller and disposed by the Dispose override below.
        /// </summary>
        private TapsEntities db = new TapsEntities();
        public ActionResult CompanyVendorApplication(string id)
        {
            // The id from the route or query string is passed to the view unchanged.
            ViewBag.id = id;
            return View();
        }

        public JsonResult CreateAuthorisedCompany(tblAuthorizedCompany objAuthorizedCompany)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                // Only a new record with id 0 is handled, and any other id leaves the dictionary
                // empty, so the reply is an empty JSON object.
                if (objAuthorizedCompany.id == 0)
                {
                    // Duplicates are found by an exact FullName match and reported as error -1,
                    // unlike the 2 used for exceptions.
                    if (db.tblAuthorizedCompanies.Any(u => u.FullName == objAuthorizedCompany.FullName))
                    {
                        dictionary["error"] = -1;
                        dictionary["message"] = "Company is already Exist";
                    }
                    else
                    {
                        db.tblAuthorizedCompanies.Add(objAuthorizedCompany);
                        db.SaveChanges();
                        dictionary["success"] = 1;
                        dictionary["message"] = "Company Authorised successfully";
                    }
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        public JsonResult CreateNewVendor(tblVendorApplication objVendorApp)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                // The posted entity is inserted as bound, with no duplicate or field checks, and
                // any database failure comes back through the catch message.
                db.tblVendorApplications.Add(objVendorApp);
                db.SaveChanges();
                dictionary["success"] = 1;
                dictionary["message"] = "Vendor Created Successfully";
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        public JsonResult CreateSellerVendor(tblVendor_SellerApplication objVendorApp)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                // Works the same way as CreateNewVendor, but against tblVendor_SellerApplication.
                db.tblVendor_SellerApplication.Add(objVendorApp);
                db.SaveChanges();
                dictionary["success"] = 1;
                dictionary["message"] = "Seller Created Successfully";
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        protected override void Dispose(bool disposing)
        {
            // The shared context is released only when disposing is true, and the base class then
            // finishes its own cleanup.
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
