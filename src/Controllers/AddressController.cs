/*
 * Serves JSON endpoints for the signed-in user's delivery addresses and for workshop and
 * map-marker lookups. Each action opens and disposes its own TapsEntities context. The address
 * actions look up the caller's UserId in aspnet_Users by User.Identity.Name, then filter or stamp
 * rows with it, so reads, updates and deletes only reach the caller's own addresses. Write actions
 * catch exceptions and reply with a dictionary holding "success"=1 or "error"=2 plus "message",
 * while read actions return projected DTOs directly. The two workshop fetches return only rows
 * with Verified set, a flag that the admin-only ConfirmSelectedWorkshop turns on.
 */
using System.Data.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models;
using System.Net.Mail;
using Taps5.Areas.FrontTaps.Models.Lookup;
using Taps5.Models.Lookup;

namespace Taps5.Controllers
{
    /// <summary>
    /// Every action requires a signed-in user, which the User.Identity.Name lookups below depend
    /// on.
    /// </summary>
    [Authorize]
    public class AddressController : Controller
    {

        #region Address Listing
        public ActionResult DeliveryAddress()
        {
            return View();
        }
        /// <summary>
        /// One endpoint both inserts and updates. A posted id of 0 inserts a new row owned by the
        /// caller. Any other id, for example 7, updates only if row 7 already belongs to the
        /// caller; otherwise it returns error 2 "Address not found." and saves nothing.
        /// </summary>
        [HttpPost]
        public JsonResult CreateDeliveryAddress(tblDeliveryAddress objDeliveryAddress)
        {
            // The client reads the keys of this dictionary: "success" or "error", plus "message".
            Dictionary<string, object> vDic = new Dictionary<string, object>();
            try
            {
                using (TapsEntities entity = new TapsEntities())
                {
                    // Create New Delivery Address
                    if (objDeliveryAddress.id == 0)
                    {

                        // The owner is always taken from the login, replacing any idUser the
                        // client posted.
                        objDeliveryAddress.idUser = entity.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                        entity.tblDeliveryAddresses.Add(objDeliveryAddress);
                        entity.SaveChanges();

                        vDic.Add("success", 1);
                        vDic.Add("message", "Address Created successfully");
                    }
                    else
                    {
                        var UserId = entity.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                        // Any() only runs a query and loads no entity into the context, so the
                        // posted object can still be attached at the Modified step without a
                        // second tracked copy of the same key.
                        if (!entity.tblDeliveryAddresses.Any(x => x.id == objDeliveryAddress.id && x.idUser == UserId))
                        {
                            vDic.Add("error", 2);
                            vDic.Add("message", "Address not found.");
                            return Json(vDic, JsonRequestBehavior.AllowGet);
                        }
                        // idUser is forced back to the caller so an update cannot move an address
                        // to another user.
                        objDeliveryAddress.idUser = UserId;
                        // Marking the detached posted object Modified attaches it and writes every
                        // mapped column, so any field the client left out is saved with whatever
                        // the model binder left in it.
                        entity.Entry(objDeliveryAddress).State = System.Data.Entity.EntityState.Modified;
                        entity.SaveChanges();

                        vDic.Add("success", 1);
                        vDic.Add("message", "Address Updated successfully");
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception from the user lookup or from SaveChanges ends here. Its text
                // becomes the message, under the same error code 2 that not-found uses.
                vDic.Add("error", 2);
                vDic.Add("message", ex.Message.ToString());
            }
            return Json(vDic, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Returns one of the caller's addresses, or JSON null when the id does not exist or
        /// belongs to someone else.
        /// </summary>
        public JsonResult GetAddressById(int idAddress)
        {
            DeliveryAddressList objAddress = new DeliveryAddressList();
            using (TapsEntities entity = new TapsEntities())
            {
                var iduser = entity.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                objAddress = (from x in entity.tblDeliveryAddresses
                              where x.id == idAddress && x.idUser == iduser
                              select new DeliveryAddressList
                              {
                                  id = x.id,
                                  Name = x.Name,
                                  ContactNo = x.ContactNo,
                                  idState = x.idState,
                                  idCity = x.idCity,
                                  Address = x.Address,
                                  StateName = x.tblCountryStateMgmt.Name,
                                  CityName = x.tblStateCityMgmt.Name
                              }).FirstOrDefault();
            }
            return Json(objAddress, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Returns every address the caller owns, as an empty array when there are none.
        /// </summary>
        public JsonResult GetAllDeliveryAddress()
        {
            List<DeliveryAddressList> objListAddress = new List<DeliveryAddressList>();
            using (TapsEntities entity = new TapsEntities())
            {
                var iduser = entity.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                objListAddress = (from x in entity.tblDeliveryAddresses.Include("tblCountryStateMgmt").Include("tblStateCityMgmt")
                                  where x.idUser == iduser
                                  select new DeliveryAddressList
                                  {
                                      id = x.id,
                                      Name = x.Name,
                                      ContactNo = x.ContactNo,
                                      idState = x.idState,
                                      idCity = x.idCity,
                                      Address = x.Address,
                                      StateName = x.tblCountryStateMgmt.Name,
                                      CityName = x.tblStateCityMgmt.Name
                                  }).ToList();
            }
            return Json(objListAddress, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region FetchWorkshopeById
        /// <summary>
        /// Filtering on the key gives a list of zero or one verified workshop; unverified ids yield
        /// an empty array.
        /// </summary>
        public JsonResult FetchWorkshopById(int id)
        {
            List<WorkshopeMgmtList> workshops = new List<WorkshopeMgmtList>();
            using (TapsEntities entity = new TapsEntities())
            {
                workshops = (from d in entity.tblWorkshopMgmts
                                 where d.id == id && d.Verified == true
                                 select new WorkshopeMgmtList
                                 {
                                     id = d.id,
                                     Name = d.Name,
                                     Address = d.Address,
                                     ImageUrl = d.ImageUrl,
                                     Email = d.Email
                                 }).ToList();
            }

            return Json(workshops, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Same filter as FetchWorkshopById, but returns a single object, or JSON null when nothing
        /// matches.
        /// </summary>
        public JsonResult FetchWorkshopByIdShop(int id)
        {
            WorkshopeMgmtList workshop = new WorkshopeMgmtList();
            using (TapsEntities entity = new TapsEntities())
            {
                workshop = (from d in entity.tblWorkshopMgmts
                                 where d.id == id && d.Verified == true
                                 select new WorkshopeMgmtList
                                 {
                                     id = d.id,
                                     Name = d.Name,
                                     Address = d.Address,
                                     ImageUrl = d.ImageUrl,
                                     Email = d.Email
                                 }).FirstOrDefault();
            }

            return Json(workshop, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Returns every map marker with no Verified filter, so markers appear whatever the
        /// verification state of the workshop they point to.
        /// </summary>
        public ActionResult GetTapsAuthorizedWorkShop()
        {
            using (TapsEntities entity = new TapsEntities())
            {
                List<ListGoogleMapList> Gmapdetail = new List<ListGoogleMapList>();
                Gmapdetail = (from x in entity.tblGoogleMapAddresses
                              select new ListGoogleMapList
                              {
                                  Address = x.Address,
                                  Title = x.Title,
                                  id = x.id,
                                  idAuthorizeWorkshop = x.idAuthorizeWorkshop,
                                  Latitude = x.Latitude,
                                  Longitude = x.Longitude
                              }).ToList();

                // ToList has already read the rows, so returning from inside the using block is
                // fine even though the context is disposed on exit.
                return Json(Gmapdetail, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Matches on idAuthorizeWorkshop, the workshop link, not on the marker's own id. If
        /// several markers share it, the first one is returned; if none do, JSON null.
        /// </summary>
        public ActionResult GetTapsAuthorizedWorkShopById(int id)
        {
            using (TapsEntities entity = new TapsEntities())
            {
                ListGoogleMapList detail = new ListGoogleMapList();
                detail = (from x in entity.tblGoogleMapAddresses
                          where x.idAuthorizeWorkshop == id
                          select new ListGoogleMapList
                          {
                              Address = x.Address,
                              Title = x.Title,
                              id = x.id,
                              idAuthorizeWorkshop = x.idAuthorizeWorkshop,
                              Latitude = x.Latitude,
                              Longitude = x.Longitude
                          }).FirstOrDefault();

                return Json(detail, JsonRequestBehavior.AllowGet);
            }
        }


        #endregion

        #region Delete Or Confirm

        /// <summary>
        /// Loads the row only when it belongs to the caller, so deleting another user's id reports
        /// "Address not found." and changes nothing.
        /// </summary>
        [HttpPost]
        public JsonResult DeleteDeliveryAddress(int id)
        {
            Dictionary<string, object> iDic = new Dictionary<string, object>();
            try
            {
                using (TapsEntities entity = new TapsEntities())
                {
                    var UserId = entity.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                    var objDeliveryAddres = entity.tblDeliveryAddresses.Where(x => x.id == id && x.idUser == UserId).FirstOrDefault();
                    if (objDeliveryAddres == null)
                    {
                        iDic.Add("error", 2);
                        iDic.Add("message", "Address not found.");
                        return this.Json(iDic, JsonRequestBehavior.AllowGet);
                    }

                    // The row is tracked by this context, so marking it Deleted makes SaveChanges
                    // remove it.
                    entity.Entry(objDeliveryAddres).State = System.Data.Entity.EntityState.Deleted;
                    entity.SaveChanges();

                    iDic.Add("success", 1);
                    iDic.Add("message", "Address Deleted successfully");
                }


            }
            catch (Exception ex)
            {
                iDic.Add("error", 2);
                iDic.Add("message", ex.Message.ToString());
            }
            return this.Json(iDic, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// This Roles="Admin" attribute adds to the class-level Authorize. Setting Verified makes
        /// the workshop visible to every Verified==true query in this controller and in
        /// AuthoriseWorkshopController.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Admin")]
        public JsonResult ConfirmSelectedWorkshop(int Id)
        {
            Dictionary<string, object> iDic = new Dictionary<string, object>();
            try
            {
                using (TapsEntities entity = new TapsEntities())
                {
                    // An unknown Id leaves workshop null, and the next line then throws; the catch
                    // returns that as error 2 with the exception text.
                    var workshop = entity.tblWorkshopMgmts.Where(x => x.id == Id).FirstOrDefault();
                    workshop.Verified = true;
                    // The entity is already tracked, so this marks all its columns as modified for
                    // the update.
                    entity.Entry(workshop).State = System.Data.Entity.EntityState.Modified;
                    entity.SaveChanges();
                    iDic.Add("success", 1);
                    iDic.Add("message", "Wrokshop Confirmed successfully");
                }


            }
            catch (Exception ex)
            {
                iDic.Add("error", 2);
                iDic.Add("message", ex.Message.ToString());
            }
            return this.Json(iDic, JsonRequestBehavior.AllowGet);
        }

        #endregion

      
    }
}
