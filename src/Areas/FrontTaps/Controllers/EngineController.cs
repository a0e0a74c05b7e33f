/*
 * Serves admin-only JSON endpoints that list, save and delete engine rows, plus the page view that
 * hosts them. Each action opens its own TapsEntities context in a using block, so requests share
 * no state. Writes answer with a dictionary the client reads: error -1 is a rule refusal, error 2
 * a caught exception, success 1 a saved change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;

namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// Every action here requires the Admin role.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class EngineController : Controller
    {
        public ActionResult EngineMgmt()
        {

            return View();
        }

        public JsonResult GetAllEngine()
        {
            List<EngineList> response = new List<EngineList>();

            using (TapsEntities dc = new TapsEntities())
            {
                // The projection selects only these four columns, and ToList runs the query before
                // the context is disposed.
                response = (from x in dc.tblEngines
                            select new EngineList()
                            {
                                Name = x.Name,
                                id = x.id,
                                CreatedBy = x.CreatedBy,
                                CreatedDate = x.CreatedDate
                            }).ToList();

            }
            // AllowGet is needed because MVC otherwise refuses to return JSON to a GET request.
            return Json(response, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Inserts or updates one engine based on its id: 0 inserts, any other id updates the row
        /// with that id.
        /// </summary>
        public JsonResult AddNewEngine(tblEngine objEng)
        {
            Dictionary<string, object> _res = new Dictionary<string, object>();
            try
            {
                using (TapsEntities dc = new TapsEntities())
                {
                    // Rejects a name held by a different row. Excluding the row's own id lets an
                    // update keep its name: renaming id 5 to a name held by id 7 fails, but
                    // resaving id 5 under its own name passes.
                    if (dc.tblEngines.Any(u => u.Name == objEng.Name && u.id != objEng.id))
                    {
                        _res["error"] = -1;
                        _res["message"] = "Engine is already Exist";
                    }

                    else
                    {
                        if (objEng.id == 0)
                        {
                            // Only inserts stamp the creator; updates set the modified fields
                            // instead.
                            objEng.CreatedBy = User.Identity.Name;
                            objEng.CreatedDate = DateTime.Now;
                            dc.tblEngines.Add(objEng);
                            dc.SaveChanges();
                            _res["success"] = 1;
                            _res["message"] = "Engine Created successfully";

                        }
                        else
                        {
                            objEng.ModifiedBy = User.Identity.Name;
                            objEng.ModifiedDate = DateTime.Now;
                            // Marking the posted object Modified makes SaveChanges write every
                            // mapped column from the posted values.
                            dc.Entry(objEng).State = System.Data.Entity.EntityState.Modified;
                            dc.SaveChanges();
                            _res["success"] = 1;
                            _res["message"] = "Engine Updated successfully";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are returned as error 2 with the exception text instead of being
                // thrown.
                _res["error"] = 2;
                _res["message"] = ex.Message; ;
            }

            return Json(_res, JsonRequestBehavior.AllowGet);

        }

        public JsonResult DeleteEngineData(int id)
        {
            Dictionary<string, object> _res = new Dictionary<string, object>();
            try
            {
                using (TapsEntities dc = new TapsEntities())
                {
                    //checking if engine is refer to trims
                    int _trimsCount = dc.tblModelTrimEngineTransmissions.Where(x => x.idEngine == id).Count();
                    int _yearCount = dc.tblModelTrimEngineTransmissionYears.Where(x => x.idEngine == id).Count();

                    // Either count above zero blocks the delete; one year row and no trim rows
                    // still returns -1 and removes nothing.
                    if (_trimsCount > 0 || _yearCount > 0)
                    {
                        _res["error"] = -1;
                        _res["message"] = "This Record Can't Deleted, It Contain References to other data"; ;


                    }
                    else
                    {
                        var engine = dc.tblEngines.Where(x => x.id == id).FirstOrDefault();
                        dc.Entry(engine).State = System.Data.Entity.EntityState.Deleted;
                        dc.SaveChanges();

                        _res["success"] = 1;
                        _res["message"] = "Engine Data Deleted successfully";
                    }
                }
            }

            catch (Exception ex)
            {
                _res["error"] = 2;
                _res["message"] = ex.Message; ;
            }

            return Json(_res, JsonRequestBehavior.AllowGet);

        }
    }
}
