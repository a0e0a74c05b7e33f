/*
 * Serves admin pages for workshops and JSON endpoints to list, fetch, add or update, and delete
 * workshops, list cities by state, and report monthly workshop commissions. All actions share one
 * TapsEntities field on the controller instance. Add and update save the workshop, then send its
 * address to a geocoding service whose base URL comes from appSettings. The first result goes into
 * a tblGoogleMapAddress row linked by idAuthorizeWorkshop. Delete removes that map row before the
 * workshop.
 */
using Taps5.Areas.FrontTaps.Controllers;
using Taps5.Models.Lookup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Newtonsoft.Json;
using static Taps5.Areas.FrontTaps.Models.Lookup.Address;
using Taps5.Areas.FrontTaps.Models.Lookup;

namespace Taps5.Areas.FrontTaps.Controllers
{
    [Authorize(Roles = "Admin")]
    public class WorkshopMgmtController : Controller
    {
        /// <summary>
        /// MVC builds a new controller for each request, so this context is shared only by the
        /// actions run in that request.
        /// </summary>
        TapsEntities db = new TapsEntities();

        public ActionResult WorkshopeMgmt()
        {
            return View();
        }
          public ActionResult WorkshopMargin()
           {
            return View();
        }

        public JsonResult GetAllWorkshoplist()
        {
            List<WorkshopeMgmtList> lst = new List<WorkshopeMgmtList>();
            // CityName, CountryName and StateName are read through navigation properties inside
            // the projection, which EF turns into joins in the same query.
            lst = db.tblWorkshopMgmts.Include("tblCountryMgmt").Include("tblCountryStateMgmt").Include("tblStateCityMgmt").Select(x => new WorkshopeMgmtList
            {
                id = x.id,
                PersonInCharge = x.PersonInCharge,
                idCity = x.idCity,
                idCountry = x.idCountry,
                idState = x.idState,
                CityName = x.tblStateCityMgmt.Name,
                CountryName = x.tblCountryMgmt.Country,
                StateName = x.tblCountryStateMgmt.Name,
                CompanyNumber = x.CompanyNumber,
                ContactNumber = x.ContactNumber,
                Email = x.Email,
                Address = x.Address,
                Name = x.Name,
                ImageUrl = x.ImageUrl,
                Verified = x.Verified
              
            }).ToList();

            return Json(lst, JsonRequestBehavior.AllowGet);
        }

        public JsonResult FetchWorkshopById(int id)
        {
            WorkshopeMgmtList workshopeMgmt = new WorkshopeMgmtList();
            // FirstOrDefault gives null when no workshop has this id, and that null is what gets
            // serialized.
            workshopeMgmt = db.tblWorkshopMgmts.Where(x => x.id == id).Select(x => new WorkshopeMgmtList { id = x.id, idCountry = x.idCountry,
                PersonInCharge = x.PersonInCharge,
                idCity = x.idCity, idState = x.idState, 
                Name = x.Name, Email = x.Email,
                ContactNumber = x.ContactNumber,
                CompanyNumber = x.CompanyNumber,
                Address = x.Address,
                Verified = x.Verified
            }).FirstOrDefault();

            return Json(workshopeMgmt, JsonRequestBehavior.AllowGet);

        }
        /// <summary>
        /// An id of 0 adds a workshop and any other id updates it. The same Name and Address pair
        /// counts as a duplicate and returns error -1; exceptions return error 2.
        /// </summary>
        public JsonResult AddNewWorkshope(tblWorkshopMgmt objWorkshop)
        {
            Dictionary<string, object> returnResult = new Dictionary<string, object>();
            try
            {
                if (objWorkshop.id == 0)
                {
                    bool WorkshopExist = db.tblWorkshopMgmts.Any(u => u.Name == objWorkshop.Name && u.Address == objWorkshop.Address);

                    if (WorkshopExist)
                    {
                        returnResult["error"] = -1;
                        returnResult["message"] = "Workshop is already Exist";
                    }
                    else
                    {
                        db.tblWorkshopMgmts.Add(objWorkshop);
                        db.SaveChanges();
                         // SaveChanges has filled in the database-assigned id, which links the map
                         // row to this workshop.
                         int Obj_id = objWorkshop.id;
                    
                     
                        //Address
                        WebClient webClient = new WebClient();
                        AddressLocations geocode = new AddressLocations();
                        // Only the raw Address field is geocoded here, escaped for the query
                        // string, with null sent as an empty string; the update path also appends
                        // city, state and country.
                        geocode = JsonConvert.DeserializeObject<AddressLocations>(webClient.DownloadString(System.Configuration.ConfigurationManager.AppSettings["GeocodeBaseUrl"] + "maps/api/geocode/json?address=" + Uri.EscapeDataString(objWorkshop.Address ?? string.Empty)));
                        // With no geocoding results the workshop stays saved and success is still
                        // returned, just without a map row.
                        if (geocode.results.Count > 0)
                        {
                            tblGoogleMapAddress objmap = new tblGoogleMapAddress();
                            objmap.Latitude = geocode.results[0].geometry.location.lat;
                            objmap.Longitude = geocode.results[0].geometry.location.lng;
                            objmap.Address = geocode.results[0].formatted_address;
                            objmap.Title = objWorkshop.Name;
                            objmap.idAuthorizeWorkshop = Obj_id;
                            db.tblGoogleMapAddresses.Add(objmap);
                            db.SaveChanges();
                        }

                        returnResult["success"] = 1;
                        returnResult["message"] = "Workshop Added successfully";
                    }
                }
                else
                {
                    bool WorkshopExist = db.tblWorkshopMgmts.Any(u => u.Name == objWorkshop.Name && u.Address == objWorkshop.Address && u.id != objWorkshop.id);
               
                    if (WorkshopExist)
                    {
                        returnResult["error"] = -1;
                        returnResult["message"] = "Workshop is already Exist";
                    }
                    else
                    {
                    

                        db.Entry(objWorkshop).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                        //for existing map
                        //Update Address
                        //Address
                        WebClient webClient = new WebClient();
                        AddressLocations geocode = new AddressLocations();
                        
                        // City, state and country names are looked up by id to build a fuller
                        // query, for example "12 Main St,Springfield,Ohio,USA".
                        string City = db.tblStateCityMgmts.Where(x => x.id == objWorkshop.idCity).FirstOrDefault().Name;
                        string State = db.tblCountryStateMgmts.Where(x => x.id == objWorkshop.idState).FirstOrDefault().Name;
                        string Country = db.tblCountryMgmts.Where(x => x.id == objWorkshop.idCountry).FirstOrDefault().Country;
                        string Address = objWorkshop.Address + "," + City + "," + State+","+Country;
                        geocode = JsonConvert.DeserializeObject<AddressLocations>(webClient.DownloadString(System.Configuration.ConfigurationManager.AppSettings["GeocodeBaseUrl"] + "maps/api/geocode/json?address=" + Uri.EscapeDataString(Address)));
                        if (geocode.results.Count > 0)
                        {
                            // The existing map row is reused, or a new one is added when there is
                            // none. DbSet.Add returns the entity it tracks, so objmap is tracked
                            // in both cases.
                            tblGoogleMapAddress objmap = db.tblGoogleMapAddresses.Where(x => x.idAuthorizeWorkshop == objWorkshop.id).FirstOrDefault() ?? db.tblGoogleMapAddresses.Add(new tblGoogleMapAddress { idAuthorizeWorkshop = objWorkshop.id });
                            
                            objmap.Latitude = geocode.results[0].geometry.location.lat;
                            objmap.Longitude = geocode.results[0].geometry.location.lng;
                            objmap.Address = geocode.results[0].formatted_address;
                            objmap.Title = objWorkshop.Name;
                            // This one save stores either the new map row or the changes to the
                            // existing one.
                            db.SaveChanges();
                        }
                        returnResult["success"] = 1;
                        returnResult["message"] = "Workshop Updated successfully";


                    }



                }

            }
            catch (Exception ex)
            {
                returnResult["error"] = 2;
                returnResult["message"] = ex.Message;
            }

            return Json(returnResult, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCityByStateId(int id)
        {
            List<StateCityMgmtList> lstCIty = new List<StateCityMgmtList>();
            // Returns only the cities of the given state, for a dependent drop-down on the client.
            lstCIty = db.tblStateCityMgmts.Where(x => x.idState == id).Select(d => new StateCityMgmtList { id = d.id, idState = d.idState, Name = d.Name }).ToList();
            return Json(lstCIty, JsonRequestBehavior.AllowGet);
        }

         public JsonResult DeleteWorkshop(int id)
         {
             Dictionary<string, object> returnResult = new Dictionary<string, object>();
          
             try
             {
                 //delete address
                 tblGoogleMapAddress objGM = db.tblGoogleMapAddresses.Where(x=>x.idAuthorizeWorkshop==id).FirstOrDefault();
                 if(objGM!=null)
                 {
                     // The linked map row is deleted and saved before the workshop itself.
                     db.Entry(objGM).State = System.Data.Entity.EntityState.Deleted;
                     db.SaveChanges();
                 }

                 tblWorkshopMgmt objWorkshop = db.tblWorkshopMgmts.Where(x => x.id == id).FirstOrDefault();
                 // If no workshop matches, Entry receives null and throws, and the catch reports
                 // it as error 2.
                 db.Entry(objWorkshop).State = System.Data.Entity.EntityState.Deleted;

                 db.SaveChanges();
                 returnResult["success"] = 1;
                 returnResult["message"] = "Workshop Deleted successfully";
             }
             catch (Exception ex)
             {
                 returnResult["error"] = 2;
                 returnResult["message"] = ex.Message;
             }
             return Json(returnResult, JsonRequestBehavior.AllowGet);
         }
         public JsonResult GetAllWorkshopMargin(int year, int month)
         {

             Dictionary<string, object> returnResult = new Dictionary<string, object>();
             List<WorkshopMarginList> lstWorkshopMargin = new List<WorkshopMarginList>();
             List<tblOrder> lstGrouped = new List<tblOrder>();
             // AsEnumerable loads every order into memory first, so the year and month filter on
             // CreatedOnUtc runs in C#, not in SQL; orders with no workshop id are dropped.
             lstGrouped = db.tblOrders.AsEnumerable().Where(x => x.AuthorizeWorkId != null && (x.CreatedOnUtc.Year == year && x.CreatedOnUtc.Month == month)).ToList();
             // Orders are grouped by workshop id, each group's name is fetched with its own query,
             // and commissions are summed, skipping nulls. For example, orders of workshop 3 with
             // commissions 10 and 15 give TotalCommission 25. Rows are sorted by workshop name.
             lstWorkshopMargin = lstGrouped.GroupBy(y => y.AuthorizeWorkId).Select(y => new WorkshopMarginList() { AuthorizeWorkId = y.Key, AuthorizeWorkshopName = db.tblWorkshopMgmts.Where(z => z.id == y.Key).FirstOrDefault().Name, TotalCommission = y.Sum(x => x.AuthorizeWorkshopCommission) }).OrderBy(x=>x.AuthorizeWorkshopName).ToList();
             // The month total sums every order kept above, skipping nulls: 25 for workshop 3 plus
             // 40 for another workshop gives 65, and no orders gives 0.
             decimal? ThisMonthTotal = lstGrouped.Sum(a => a.AuthorizeWorkshopCommission);
             returnResult["lstWorkshopMargin"] = lstWorkshopMargin;
             returnResult["ThisMonthTotal"] = ThisMonthTotal;
             return Json(returnResult, JsonRequestBehavior.AllowGet);
         }


    }
}
