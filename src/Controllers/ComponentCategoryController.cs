/*
 * Serves component categories as JSON to a client that keeps its own copy, plus one action that
 * renders a view. Each JSON action parses the client's last-seen timestamp and compares it,
 * formatted to whole seconds, with the stored update time for the component category table. If
 * they match, it sends an empty list. Otherwise it loads the categories with their parent category
 * name and stamps each row with that stored time. The four JSON actions differ only in which
 * parent category name they filter on.
 */
using System.Web.Mvc;

namespace Taps5.Controllers
{
    using System;
    using System.Linq;
    using Taps5.Models.Lookup;
    using TapsDataAccess.Model;

    public class ComponentCategoryController : Controller
    {
        /// <summary>
        /// Renders the default view for this action and does no data access.
        /// </summary>
        public ActionResult FilterCategory()
        {
            return View();
        }

        /// <summary>
        /// UpdatedDate must be month, day and year separated by spaces, then 24-hour time, such as
        /// "... 14:05:09". Any other shape makes ParseExact throw a FormatException before any
        /// result is built. Null skips parsing entirely.
        /// </summary>
        public JsonResult FilterCategoryByBodyGroup(string UpdatedDate)
        {
            var result = new System.Collections.Generic.List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {
                // The default DateTime is DateTime.MinValue, so a null client value only matches
                // when the stored time is also the minimum value.
                DateTime updateDate = new DateTime();
                // en-US is used only to parse the client string. Both string.Format calls below
                // use the current culture, so the two sides are formatted the same way.
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    updateDate = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }

                // Formatting to seconds drops milliseconds. A stored time with sub-second parts
                // still equals a client time that carries only whole seconds, for example
                // 14:05:09.750 and 14:05:09.
                var clientUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updateDate);
                // When tblUpdations has no row for "tblComponentCategoryMgmt" the time is null and
                // formats as an empty string, so every category is returned. All four actions share
                // this single row, so any change to the table makes every group look changed.
                var updationDb = db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault()?.UpdatedDateTime;
                var dbUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updationDb);
                // Equal strings mean the client already holds the latest table state, so the empty
                // list is returned without querying categories.
                if (clientUpdatedDate.Equals(dbUpdatedDate))
                {
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                // Include pulls the parent category row so CategoryName can be read. There is no
                // Where here, so every category row in every group is returned.
                var query = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt");

                // The projection runs as one database query. The correlated UpdatedDate subquery
                // gives each row the same table-level time that was compared above, not a per-row
                // time.
                result = query.Select(x =>
                       new ComponentCategoryMgmtList
                       {
                           id = x.id,
                           idParent = x.idParent,
                           idCategory = x.idCategory,
                           Name = x.Name,
                           Seq = x.Seq,
                           CategoryName = x.tblCategoryMgmt.Name,
                           UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                       }).ToList();
            }
            // AllowGet is required because ASP.NET MVC refuses to serve a JsonResult to a GET
            // request by default.
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows the same steps as FilterCategoryByBodyGroup, but keeps only rows whose parent
        /// category is named "Electrical Group".
        /// </summary>
        public JsonResult FilterCategoryByElectricalGroup(string UpdatedDate)
        {
            var result = new System.Collections.Generic.List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {
                DateTime updateDate = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    updateDate = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }

                var clientUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updateDate);
                var updationDb = db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault()?.UpdatedDateTime;
                var dbUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updationDb);
                if (clientUpdatedDate.Equals(dbUpdatedDate))
                {
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                // The match is an exact string comparison on the parent category name. If that
                // category is renamed, the query finds nothing and an empty list is returned, just
                // as for an up-to-date client.
                var query = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").Where(x => x.tblCategoryMgmt.Name == "Electrical Group");

                result = query.Select(x =>
                       new ComponentCategoryMgmtList
                       {
                           id = x.id,
                           idParent = x.idParent,
                           idCategory = x.idCategory,
                           Name = x.Name,
                           Seq = x.Seq,
                           CategoryName = x.tblCategoryMgmt.Name,
                           UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                       }).ToList();
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows the same timestamp check and projection, restricted to the "Engine, Fuel Group"
        /// parent category.
        /// </summary>
        public JsonResult FilterCategoryByEngine(string UpdatedDate)
        {
            var result = new System.Collections.Generic.List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {
                DateTime updateDate = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    updateDate = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }

                var clientUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updateDate);
                var updationDb = db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault()?.UpdatedDateTime;
                var dbUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updationDb);
                if (clientUpdatedDate.Equals(dbUpdatedDate))
                {
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                // The comma and spacing are part of the name and must match the stored value
                // exactly.
                var query = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").Where(x => x.tblCategoryMgmt.Name == "Engine, Fuel Group");

                result = query.Select(x =>
                       new ComponentCategoryMgmtList
                       {
                           id = x.id,
                           idParent = x.idParent,
                           idCategory = x.idCategory,
                           Name = x.Name,
                           Seq = x.Seq,
                           CategoryName = x.tblCategoryMgmt.Name,
                           UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                       }).ToList();
            }
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Follows the same timestamp check and projection, restricted to the "Power Train, Chassis
        /// Group" parent category.
        /// </summary>
        public JsonResult FilterCategoryByPowerTrain(string UpdatedDate)
        {
            var result = new System.Collections.Generic.List<ComponentCategoryMgmtList>();
            using (var db = new TapsEntities())
            {
                DateTime updateDate = new DateTime();
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                if (UpdatedDate != null)
                {
                    updateDate = DateTime.ParseExact(UpdatedDate, "MM dd yyyy HH:mm:ss", provider);
                }

                var clientUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updateDate);
                var updationDb = db.tblUpdations.Where(x => x.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault()?.UpdatedDateTime;
                var dbUpdatedDate = string.Format("{0:d/M/yyyy HH:mm:ss}", updationDb);
                if (clientUpdatedDate.Equals(dbUpdatedDate))
                {
                    return Json(result, JsonRequestBehavior.AllowGet);
                }
                // This is the only line that differs from the other filtered actions, so a new
                // group can be served by copying the method and changing this name.
                var query = db.tblComponentCategoryMgmts.Include("tblCategoryMgmt").Where(x => x.tblCategoryMgmt.Name == "Power Train, Chassis Group");

                result = query.Select(x =>
                       new ComponentCategoryMgmtList
                       {
                           id = x.id,
                           idParent = x.idParent,
                           idCategory = x.idCategory,
                           Name = x.Name,
                           Seq = x.Seq,
                           CategoryName = x.tblCategoryMgmt.Name,
                           UpdatedDate = db.tblUpdations.Where(y => y.TableName.Equals("tblComponentCategoryMgmt")).FirstOrDefault().UpdatedDateTime,
                       }).ToList();
            }
            // The DbContext has already been disposed here. This is only possible because ToList
            // ran the query inside the using block and returned plain ComponentCategoryMgmtList
            // objects.
            return Json(result, JsonRequestBehavior.AllowGet);
        }
    }
}
