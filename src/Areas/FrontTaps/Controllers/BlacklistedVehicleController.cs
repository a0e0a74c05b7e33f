/*
 * Maintains the blacklisted-vehicle list for admins: a view action plus JSON endpoints that list,
 * add or update, and delete tblBlacklistedVehicle rows, each opening and disposing its own
 * TapsEntities. RegistrationNo is the uniqueness key on both insert and update. Replies use the
 * dictionary shape success 1, error -1 for a duplicate, error 2 with the exception message.
 */
namespace Taps5.Areas.FrontTaps.Controllers {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using TapsDataAccess.Model;
    using Taps5.Models.Lookup;
    using System.Data;

    [Authorize(Roles = "Admin")]
    public class BlacklistedVehicleController : Controller {
        // GET: /FrontTaps/BlacklistedVehicle/

        public ActionResult BlacklistedVehicle() {
            return View();
        }

        /// <summary>
        /// Projects every row to the list model with no filtering, ordering or paging.
        /// </summary>
        public JsonResult GetAllBlackListedVehicle() {
            List<BlackListedVehicleList> vehicles = new List<BlackListedVehicleList>();

            using (TapsEntities entities = new TapsEntities()) {
                vehicles = entities.tblBlacklistedVehicles.Select(x => new BlackListedVehicleList
                {
                    EngineNo = x.EngineNo,
                    RegistrationNo = x.RegistrationNo,
                    ChassisNo = x.ChassisNo,
                    DateofLoss = x.DateofLoss,
                    Remarks = x.Remarks,
                    id = x.id

                }).ToList();
            }
            return Json(vehicles, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// An id of 0 inserts; any other id updates that row. Both paths reject a RegistrationNo
        /// already held by another row.
        /// </summary>
        public JsonResult CreateBlackListedVehicle(TapsDataAccess.Model.tblBlacklistedVehicle objBlackListedVehicle) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();

            try {
                using (TapsEntities entities = new TapsEntities()) {
                    if (objBlackListedVehicle.id == 0) {

                        if (entities.tblBlacklistedVehicles.Any(u => u.RegistrationNo == objBlackListedVehicle.RegistrationNo)) {
                            objmesg["error"] = -1;
                            objmesg["message"] = "This Vehicle is already Exist";
                        }
                        else {

                            entities.tblBlacklistedVehicles.Add(objBlackListedVehicle);
                            entities.SaveChanges();
                            objmesg["success"] = 1;
                            objmesg["message"] = "Vehicle Blacklisted successfully";
                        }
                    }
                    else {
                        // Excluding the row's own id lets an unchanged registration be resaved.
                        // Example: row 7 holding AB1 resubmitted matches only itself, is excluded,
                        // and the update runs; if row 9 also holds AB1 it is rejected.
                        if (entities.tblBlacklistedVehicles.Any(u => u.RegistrationNo == objBlackListedVehicle.RegistrationNo && u.id != objBlackListedVehicle.id)) {
                            objmesg["error"] = -1;
                            objmesg["message"] = "This Vehicle is already Exist";
                        }
                        else {
                            // Attaching as Modified writes every mapped column from the posted
                            // object, so fields the form omits are saved with their default
                            // values.
                            entities.Entry(objBlackListedVehicle).State = System.Data.Entity.EntityState.Modified;
                            entities.SaveChanges();
                            objmesg["success"] = 1;
                            objmesg["message"] = "Blacklisted Vehicle Update successfully";
                        }
                    }
                }
            }
            catch (Exception ex) {
                objmesg["error"] = 2;
                objmesg["message"] = ex.Message;
            }

            return Json(objmesg, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult DeleteBlackListedVehicle(int id) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();
            try {
                using (TapsEntities entities = new TapsEntities()) {
                    tblBlacklistedVehicle ObjRec = entities.tblBlacklistedVehicles.Where(x => x.id == id).FirstOrDefault();

                    entities.Entry(ObjRec).State = System.Data.Entity.EntityState.Deleted;
                    entities.SaveChanges();
                    objmesg["success"] = 1;
                    objmesg["message"] = "Blacklisted Vehicle Deleted successfully";

                }
            }
            catch (Exception ex) {
                objmesg["error"] = 2;
                objmesg["message"] = ex.Message;
            }

            return Json(objmesg, JsonRequestBehavior.AllowGet);
        }

	}
}
