using System.Collections.Generic;
using System.Web.Mvc;
using Taps5.Models.Lookup;
using System;
using Taps5.Helpers;
using System.Linq;
using TapsDataAccess.Model;

namespace Taps5.Controllers
{
    public class FaqHelpController : Controller
    {
        /// <summary>
        /// Renders the default view with no model.
        /// </summary>
        public ActionResult FaqHelp()
        {
            return View();
        }
        public JsonResult GetAllFaqBySeq()
        {
            var model = new List<FaqList>();
                        
            using (var context = new TapsEntities())
            {
                // Projects each tblFaqHelps row to FaqList and sorts by Seq before ToList, so the
                // query runs while the context is still open.
                model = context.tblFaqHelps.Select(x => new FaqList
                {
                    Type = x.Type,
                    id = x.id,
                    Description = x.Description,
                    Seq=x.Seq

                }).OrderBy(x=>x.Seq).ToList();

            }

            // AllowGet is required because MVC's Json rejects GET requests by default.
            return Json(model, JsonRequestBehavior.AllowGet);
        }
    }
}
