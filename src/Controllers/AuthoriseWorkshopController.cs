/*
 * Serves a directory of workshops to signed-in users: searching by name, listing, filtering by
 * state or by state and city, a state dropdown, and submitting new workshops. Each action opens
 * its own TapsEntities context and projects rows into WorkshopeMgmtList. Every read query requires
 * Verified == true. SubmitWorkshope stores rows with Verified = false, so a new submission shows
 * up here only after an admin confirms it through AddressController.ConfirmSelectedWorkshop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using System.Data.Entity;


using Taps5.Models;
using System.Net.Mail;
using Taps5.Models.Lookup;
using Taps5.Areas.FrontTaps.Models.Lookup;

namespace Taps5.Controllers
{
    /// <summary>
    /// Every action requires a signed-in user, though none of them reads the identity.
    /// </summary>
    [Authorize]
    public class AuthoriseWorkshopController : Controller
    {



        #region Workshope Management

        public ActionResult AuthoriseWorkshop()
        {
            return View();
        }

        #region Get All Workshope
        /// <summary>
        /// This method will fetch list of all workshop on the basis of the string passed
        /// </summary>

        public JsonResult GetAllWorkshopsByName(String Wname)
        {
            // Lowercasing both sides makes the match case-insensitive: "abc" finds "ABC Motors".
            // Only verified rows are returned.
            List<WorkshopeMgmtList> workshops = new List<WorkshopeMgmtList>();
            using (TapsEntities entity = new TapsEntities())
            {
                workshops = (from d in entity.tblWorkshopMgmts
                               where d.Name.ToLower().Contains(Wname.ToLower()) && d.Verified == true
                               select new WorkshopeMgmtList
                               {
                                   // This and GetWorkshopById include the country, state and city
                                   // ids; the other list queries omit them.
                                   id = d.id,
                                   Name = d.Name,
                                   Address = d.Address,
                                   CompanyNumber = d.CompanyNumber,
                                   Email = d.Email,
                                   ImageUrl = d.ImageUrl,
                                   idCountry = d.idCountry,
                                   idState = d.idState,
                                   idCity = d.idCity

                               }).ToList();

            }

            return Json(workshops, JsonRequestBehavior.AllowGet);

        }
        /// <summary>
        /// This method will fetch all verified workshop passed
        /// </summary>
        public JsonResult GetAllWorkshops()
        {
            // Returns all verified workshops without location ids.
            List<WorkshopeMgmtList> workshops = new List<WorkshopeMgmtList>();
            using (TapsEntities entity = new TapsEntities())
            {
                workshops = (from d in entity.tblWorkshopMgmts
                                where d.Verified == true
                                select new WorkshopeMgmtList
                                {
                                    id = d.id,
                                    Name = d.Name,
                                    Address = d.Address,
                                    CompanyNumber = d.CompanyNumber,
                                    Email = d.Email,
                                    ImageUrl = d.ImageUrl
                                }).ToList();

            }

            return Json(workshops, JsonRequestBehavior.AllowGet);

        }
        #endregion

        #region GetAllWorkshopeByState

        public JsonResult GetAllWorkshopsByState(int id)
        {
            // Returns verified workshops whose idState equals id, with no country restriction.
            List<WorkshopeMgmtList> workshops = new List<WorkshopeMgmtList>();
            using (TapsEntities entity = new TapsEntities())
            {
                workshops = (from d in entity.tblWorkshopMgmts
                                where d.Verified == true && d.idState == id
                                select new WorkshopeMgmtList
                                {
                                    id = d.id,
                                    Name = d.Name,
                                    Address = d.Address,
                                    CompanyNumber = d.CompanyNumber,
                                    Email = d.Email,
                                    ImageUrl = d.ImageUrl
                                }).ToList();

            }

            return Json(workshops, JsonRequestBehavior.AllowGet);

        }

        public ActionResult GetWorkshopById(int id)
        {
            // Returns JSON null when the id is unknown or the workshop is not yet verified.
            WorkshopeMgmtList workshop = new WorkshopeMgmtList();
            using (TapsEntities entity = new TapsEntities())
            {
                workshop = (from d in entity.tblWorkshopMgmts
                                where d.Verified == true && d.id == id
                                select new WorkshopeMgmtList
                                {
                                    id = d.id,
                                    Name = d.Name,
                                    Address = d.Address,
                                    CompanyNumber = d.CompanyNumber,
                                    Email = d.Email,
                                    ImageUrl = d.ImageUrl,
                                    idCity = d.idCity,
                                    idState = d.idState,
                                    idCountry=d.idCountry
                                }).FirstOrDefault();

            }

            return Json(workshop, JsonRequestBehavior.AllowGet);

        }

        //--------------------------Filter State Dropwon---------------
        public JsonResult GetStateByCountryId(int id)
        {
            // Returns only id and Name, enough to fill a state dropdown for the chosen country.
            List<CountryStateMgmtList> StateList = new List<CountryStateMgmtList>();
            using (TapsEntities entity = new TapsEntities())
            {
                StateList = (from d in entity.tblCountryStateMgmts
                             where d.idCountry == id
                             select new CountryStateMgmtList
                             {
                                 id = d.id,
                                 Name = d.Name
                             }).ToList();

            }

            return Json(StateList, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Filter
        public JsonResult FilterWorkshopeList(int stateId, int cityId)
        {
            List<WorkshopeMgmtList> workshops = new List<WorkshopeMgmtList>();
            using (TapsEntities entity = new TapsEntities())
            {
                // Requires an exact match on state and city together with the fixed country id 10
                // that SubmitWorkshope stamps. Passing a cityId that no verified row has, such as
                // 0, gives an empty array rather than all cities.
                workshops = (from x in entity.tblWorkshopMgmts
                                  where x.idCountry == 10 && x.idState == stateId && x.idCity == cityId && x.Verified == true
                                  select new WorkshopeMgmtList
                                  {
                                      id = x.id,
                                      Name = x.Name,
                                      Address = x.Address,
                                      CompanyNumber = x.CompanyNumber,
                                      Email = x.Email,
                                      ImageUrl = x.ImageUrl
                                  }).ToList();
            }

            return Json(workshops, JsonRequestBehavior.AllowGet);
        }


        #endregion

        # region Submit Workshope

        public JsonResult SubmitWorkshope(tblWorkshopMgmt obj)
        {
            Dictionary<String, Object> dic = new Dictionary<String, Object>();

            try
            {
                using (TapsEntities entity = new TapsEntities())
                {

                    // The country is set on the server, overriding any posted value, and matches
                    // the 10 that FilterWorkshopeList requires.
                    obj.idCountry = 10;
                    // Starting unverified keeps the submission out of every Verified==true query
                    // until an admin confirms it.
                    obj.Verified = false;
                    entity.tblWorkshopMgmts.Add(obj);
                    entity.SaveChanges();
                    dic.Add("success", 1);
                    dic.Add("message", "Your Workshope is Submitted Successfully!");

                }

            }
            catch (Exception ex)
            {
                // Failures, such as a SaveChanges exception, come back as error 2 with the
                // exception text, in the same shape as AddressController's write actions.
                dic.Add("error", 2);
                dic.Add("message", ex.Message.ToString());
            }
            return Json(dic, JsonRequestBehavior.AllowGet);

        }

        #endregion

        #endregion



    }
}
