/*
 * Serves an admin screen that manages pages and the key/value meta rows attached to them, as JSON
 * over MVC actions. The page actions each open and dispose their own TapsEntities context, while
 * the meta actions share the controller's `db` field, which Dispose releases. Write actions return
 * a dictionary that holds either "success" = 1, or "error" = -1 for a rule breach or 2 for a
 * caught exception, plus a "message". A page cannot be deleted while child pages or meta rows
 * still point at it.
 */
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
namespace Taps5.Areas.FrontTaps.Controllers
{
    [Authorize(Roles = "Admin")]
    public class PageMgmtController : Controller
    {
        /// <summary>
        /// Context shared by the meta actions below; it lives as long as the controller instance
        /// and is released in Dispose.
        /// </summary>
        TapsEntities db = new TapsEntities();
        public ActionResult PageMgmt()
        {
            return View();
        }
        [HttpGet]
        public JsonResult GetAllPageMgmt()
        {
            var ObjAllPageList = new List<PageMgmtList>();
            using (TapsEntities db = new TapsEntities())
            {
                // ToList runs the query inside the using block, so the list is fully loaded before
                // the context is disposed and Json serializes it.
                ObjAllPageList = (from x in db.tblPageMgmts
                                  select new PageMgmtList
                                  {
                                      id = x.id,
                                      Title = x.Title,
                                      Parent = x.Parent,
                                      Description = x.Description,
                                      PageType = x.PageType,
                                      pageImageUrl = x.pageImageUrl,
                                      Slug = x.Slug
                                  }).ToList();
            }
            // AllowGet is needed because MVC refuses to return JSON to a GET request by default.
            return Json(ObjAllPageList, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult CreatePageMgmt(tblPageMgmt objPageMgmt)
        {
            // The dictionary is serialized as a JSON object, so the client checks for a "success"
            // or an "error" key.
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    // An id of 0 means the posted page has no stored row yet, so it is inserted;
                    // any other id is treated as an update.
                    if (objPageMgmt.id == 0)
                    {
                        // Titles must be unique across all pages; the check compares the exact
                        // title.
                        if (db.tblPageMgmts.Any(u => u.Title == objPageMgmt.Title))
                        {
                            data["error"] = -1;
                            data["message"] = "Page is already Exist";
                        }
                        else
                        {
                            db.tblPageMgmts.Add(objPageMgmt);
                            db.SaveChanges();

                            data["success"] = 1;
                            data["message"] = "Page Created successfully";
                        }
                    }
                    else
                    {
                        // The page's own row is excluded, so a page can be saved again under its
                        // current title. For example, page 5 titled "About" passes, but renaming
                        // it to another page's title is refused.
                        if (db.tblPageMgmts.Any(u => u.Title == objPageMgmt.Title && u.id != objPageMgmt.id))
                        {
                            data["error"] = -1;
                            data["message"] = "Page is already Exist";
                        }
                        else
                        {
                            // The posted object is attached as Modified, so all of its mapped
                            // columns are written from the posted values.
                            db.Entry(objPageMgmt).State = EntityState.Modified;
                            db.SaveChanges();

                            data["success"] = 1;
                            data["message"] = "Page Updated successfully";
                        }
                    }
               }
            }
            catch (Exception ex)
            {
                data["error"] = 2;
                data["message"] = ex.Message;
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult DeletePageMgmt(int id)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    // A page is referenced when another page names it as Parent or a meta row
                    // names it as idPage. Either kind of reference blocks the delete.
                    var childPages = db.tblPageMgmts.Where(x => x.Parent == id).ToList();
                    var pageMetas = db.tblPageMetaMgmts.Where(x => x.idPage == id).ToList();
                    if (pageMetas.Count > 0 || childPages.Count > 0)
                    {
                        data["error"] = -1;
                        data["message"] = "This Record Can't Deleted, It Contain References to other data";
                    }
                    else
                    {
                        var objPage = db.tblPageMgmts.Where(x => x.id == id).FirstOrDefault();

                        // objPage is already tracked by this context, so marking it Deleted issues
                        // the DELETE on SaveChanges.
                        db.Entry(objPage).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();

                        data["success"] = 1;
                        data["message"] = "Page Deleted successfully";
                    }

                }
            }
            catch (Exception ex)
            {
                data["error"] = 2;
                data["message"] = ex.Message;
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult CreatePageMeta(tblPageMetaMgmt ObjPageMeta)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                // A duplicate means the same key, value and page together. The same key with a
                // different value on the same page is allowed.
                if (db.tblPageMetaMgmts.Any(x=>x.MetaKey==ObjPageMeta.MetaKey && x.MetaValue ==ObjPageMeta.MetaValue && x.idPage==ObjPageMeta.idPage))
                {
                    data["error"] = -1;
                    data["message"] = "Page Meta already Exist";

                }
                else if (ObjPageMeta.idPage != 0)
                {
                    db.tblPageMetaMgmts.Add(ObjPageMeta);
                    db.SaveChanges();

                    data["success"] = 1;
                    data["message"] = "Page Meta Created successfully";

                }
                else
                {
                    data["error"] = -1;
                    data["message"] = "Please Select the Page";
                }
            }
            catch (Exception ex)
            {
                data["error"] = 2;
                data["message"] = ex.Message;
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }
        public JsonResult UpdatePageMeta(tblPageMetaMgmt ObjPageMeta)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                
              // This uses the same key, value and page test as create, with no id exclusion. An
              // update succeeds only when no stored row, including its own, already has that
              // combination.
              if (db.tblPageMetaMgmts.Any(x=>x.MetaKey == ObjPageMeta.MetaKey && x.MetaValue ==ObjPageMeta.MetaValue && x.idPage == ObjPageMeta.idPage))
              {
                data["error"] = -1;
                data["message"] = "Page Meta already Exist";
              }
                 else
                {
                    // Attaching the posted meta as Modified writes all of its columns by id.
                    db.Entry(ObjPageMeta).State = EntityState.Modified;
                    db.SaveChanges();

                    data["success"] = 1;
                    data["message"] = "Page Meta Updated successfully";
                }
               
            }
            catch (Exception ex)
            {
                data["error"] = 2;
                data["message"] = ex.Message;
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }
        public JsonResult GetAllPageMetaList(int id)
        {
            // PageName is read through the tblPageMgmt navigation property, which the query
            // translates into a join on idPage.
            var ObjPageMetaList = db.tblPageMetaMgmts.Where(x => x.idPage == id).Select(x => new PageMetaMgmtList
            {
                id = x.id,
                MetaKey = x.MetaKey,
                MetaValue = x.MetaValue,
                PageName = x.tblPageMgmt.Title
            }).ToList();
            return Json(ObjPageMetaList, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult DeletePageMeta(int id)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                var ObjPageMeta = db.tblPageMetaMgmts.Where(x => x.id == id).FirstOrDefault();

                // The row was loaded by this shared context, so setting its state to Deleted
                // removes it on SaveChanges.
                db.Entry(ObjPageMeta).State = System.Data.Entity.EntityState.Deleted;
                db.SaveChanges();

                data["success"] = 1;
                data["message"] = "Page Meta Deleted successfully";

            }
            catch (Exception ex)
            {
                data["error"] = 2;
                data["message"] = ex.Message;
            }
            return Json(data, JsonRequestBehavior.AllowGet);


        }

        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call. Only then is the shared context
            // released before the base controller cleans up.
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
