/*
 * Serves the JSON option lists behind cascading vehicle selectors: all makes, the models of chosen
 * makes, the trim-engine-transmission combinations of chosen models, and all years. Each action
 * opens its own TapsEntities context and projects rows to ChoiceOption, with the row id as value
 * and the same text as label and title. Selected ids arrive as strings and are parsed with
 * int.Parse, so a non-numeric id throws. When nothing is selected, the models and trims lists come
 * back empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Taps5.Areas.FrontTaps.Models.Lookup;
using TapsDataAccess.Model;


namespace Taps5.Areas.FrontTaps.Controllers
{
    public class LookupMethodsController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult GetAllMakes()
        {
            List<ChoiceOption> options = new List<ChoiceOption>();
            using (TapsDataAccess.Model.TapsEntities _db = new TapsDataAccess.Model.TapsEntities())
            {
                // Distinct compares all projected fields, including the id, so two makes with the
                // same name but different ids are both returned.
                options = _db.tblMakeMgmts
                            .Select(x => new ChoiceOption
                            {
                                label = x.Make,
                                value = x.id,
                                title = x.Make,
                                selected = false,
                            }).Distinct().ToList();
                return Json(options, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult GetAllTrims(string[] SelectedModel)
        {
            List<ChoiceOption> options = new List<ChoiceOption>();
            if (SelectedModel != null)
            {
                // The array is sent to the database as a list of ids, so any of the chosen models
                // match.
                int[] SelectedModelIntegers = SelectedModel.Select(s => int.Parse(s)).ToArray();

                using (TapsDataAccess.Model.TapsEntities _db = new TapsDataAccess.Model.TapsEntities())
                {
                    // The label joins the trim, engine and transmission names with single spaces.
                    // The value is the combination id, which the import stores on product-vehicle
                    // links.
                    options = _db.tblModelTrimEngineTransmissions.Where(x => SelectedModelIntegers.Contains(x.idModel))
                               .Select(x => new ChoiceOption
                               {
                                   label = x.tblTrimMgmt.Trim + " " + x.tblEngine.Name + " " + x.tblTransmission.Name,
                                   value = x.id,
                                   title = x.tblTrimMgmt.Trim + " " + x.tblEngine.Name + " " + x.tblTransmission.Name,
                                   selected = false,
                               }).ToList();
                }
            }
            return Json(options, JsonRequestBehavior.AllowGet);

        }

        public JsonResult GetAllModels(string[] SelectedMake)
        {
            List<ChoiceOption> options = new List<ChoiceOption>();
            if (SelectedMake != null)
            {
                int[] SelectedMakeIntegers = SelectedMake.Select(s => int.Parse(s)).ToArray();

                using (TapsDataAccess.Model.TapsEntities _db = new TapsDataAccess.Model.TapsEntities())
                {
                    // Each model belongs to one make, so selecting several makes returns the
                    // models of all of them.
                    options = _db.tblModelMgmts.Where(x => SelectedMakeIntegers.Contains(x.idMake))
                               .Select(x => new ChoiceOption
                               {
                                   label = x.Name,
                                   value = x.id,
                                   title = x.Name,
                                   selected = false,
                               }).ToList();
                }
            }
            return Json(options, JsonRequestBehavior.AllowGet);

        }

        public JsonResult GetAllYear()
        {
            List<ChoiceOption> options = new List<ChoiceOption>();
            using (TapsDataAccess.Model.TapsEntities _db = new TapsDataAccess.Model.TapsEntities())
            {
                // Years are stored as text, so the label shows each value as it was imported, in
                // database order.
                options = _db.tblYearMgmts
                            .Select(x => new ChoiceOption
                            {
                                label = x.Year,
                                value = x.id,
                                title = x.Year,
                                selected = false,
                            }).ToList();
                return Json(options, JsonRequestBehavior.AllowGet);
            }
        }


    }
}
