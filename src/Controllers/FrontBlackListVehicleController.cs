/*
 * Serves a blacklisted-vehicle page and two JSON endpoints over the tblBlacklistedVehicles table.
 * Each endpoint opens its own TapsEntities context and maps rows into FrontBlackListedVehicleList
 * objects. Each object carries the engine, chassis and registration numbers, the date of loss,
 * remarks and id, and the list is returned as JSON. GetAllBlackListedVehicle returns every row,
 * while FilterBlackListedVehicle narrows rows by a case-insensitive substring match on one of the
 * three identifying numbers. No state is kept between calls.
 */
namespace Taps5.Controllers
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
   using System.Data.SqlClient;
    using System.Web.Mvc;
    using System.Data.Entity.Core.Objects;
    using Taps5.Models;
    using TapsDataAccess.Model;
    using System.Web.Security;
   
   
    using EasyEmailForMandrill;
    using Taps5.Areas.FrontTaps.Models.Lookup;

    public class FrontBlackListVehicleController : Controller    {

        public ActionResult FrontBlackListVehicle()
        {
            return View();
        }
        public JsonResult GetAllBlackListedVehicle()
        {
            List<FrontBlackListedVehicleList> list = new List<FrontBlackListedVehicleList>();
            // ToList runs the query inside the using block; a deferred query enumerated after the
            // context is disposed would fail.
            using (TapsEntities _db = new TapsEntities())
            {
                list = _db.tblBlacklistedVehicles.Select(x => new FrontBlackListedVehicleList 
                {
                     EngineNo=x.EngineNo,
                     ChassisNo=x.ChassisNo,
                     RegistrationNo=x.RegistrationNo,
                   DateofLoss=x.DateofLoss,
                   Remarks=x.Remarks,
                   id=x.id
                }).ToList();
            }
            // Without AllowGet, MVC rejects JSON results returned to GET requests.
            return Json(list, JsonRequestBehavior.AllowGet);
        }

        public JsonResult FilterBlackListedVehicle(string EngineNo, string RegistrationNo, string ChassisNo)
        {
            // Stays empty and is returned as an empty JSON array when all three filters are null
            // or empty.
            List<FrontBlackListedVehicleList> list = new List<FrontBlackListedVehicleList>();
          
            using (TapsEntities _db = new TapsEntities())
            {
                // The filters are not combined: each non-empty one replaces list, so chassis wins
                // over registration, which wins over engine. For example, EngineNo "ab" with
                // ChassisNo "x9" returns only rows whose chassis number contains "x9".
                if (!String.IsNullOrEmpty(EngineNo))
                {
                    // Lowering both sides makes Contains match regardless of case.
                    list = _db.tblBlacklistedVehicles.Where(x => x.EngineNo.ToLower().Contains(EngineNo.ToLower())).Select(x => new FrontBlackListedVehicleList
             {
                 EngineNo = x.EngineNo,
                 ChassisNo = x.ChassisNo,
                 RegistrationNo = x.RegistrationNo,
                 DateofLoss = x.DateofLoss,
                 Remarks = x.Remarks,
                  id=x.id
             }).ToList();
                }
                if (!String.IsNullOrEmpty(RegistrationNo))
                {
                    list = _db.tblBlacklistedVehicles.Where(x => x.RegistrationNo.ToLower().Contains(RegistrationNo.ToLower())).Select(x => new FrontBlackListedVehicleList
                    {
                        EngineNo = x.EngineNo,
                        ChassisNo = x.ChassisNo,
                        RegistrationNo = x.RegistrationNo,
                        DateofLoss = x.DateofLoss,
                        Remarks = x.Remarks,
                        id = x.id
                    }).ToList();
                }
                if (!String.IsNullOrEmpty(ChassisNo))
                {
                    list = _db.tblBlacklistedVehicles.Where(x => x.ChassisNo.ToLower().Contains(ChassisNo.ToLower())).Select(x => new FrontBlackListedVehicleList
                    {
                        EngineNo = x.EngineNo,
                        ChassisNo = x.ChassisNo,
                        RegistrationNo = x.RegistrationNo,
                        DateofLoss = x.DateofLoss,
                        Remarks = x.Remarks,
                        id = x.id
                    }).ToList();
                }

            }
            return Json(list, JsonRequestBehavior.AllowGet);
        }
    }
}
