/*
 * Manages banner entries (tblBannerMgmt) and their key/value meta rows (tblBannerMetaMgmt) for the
 * admin banner page through JSON endpoints. Banner actions each open and dispose their own
 * TapsEntities, while the meta actions share the db field created with the controller. Saves use a
 * common reply shape: success 1 when stored, error -1 for a rejected duplicate or missing choice,
 * error 2 with the exception message when anything throws. Meta rows point at a banner entry
 * through idBanner, which is why an entry cannot be deleted while it still has meta rows.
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
    using System.Data.Entity;
    [Authorize(Roles = "Admin")]
    public class BannerMgmtController : Controller {
        // GET: /FrontTaps/BannerMgmt/
        private TapsEntities db = new TapsEntities();
        public ActionResult BannerMgmt() {
            return View();
        }

        /// <summary>
        /// BannerName comes from the related tblBanner row; the projection runs inside the query,
        /// so the database performs the join.
        /// </summary>
        public JsonResult GetBanner() {
            List<BannerMgmtList> banners = new List<BannerMgmtList>();

            using (TapsEntities entities = new TapsEntities()) {
                banners = entities.tblBannerMgmts.Select(x => new BannerMgmtList
                {
                    BannerId = x.BannerId,
                    BannerName = x.tblBanner.Name,
                    id = x.id,
                    ImageUrl = x.ImageUrl,
                    alt = x.alt,
                    UrlLink = x.UrlLink,
                    Description = x.Description,

                }).ToList();
            }
            return Json(banners, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// An id of 0 means a new entry, rejected if any entry already uses the same ImageUrl; a
        /// non-zero id attaches the posted object as Modified, so every mapped column is
        /// overwritten with the posted values and no ImageUrl check is made.
        /// </summary>
        public JsonResult CreateBannerMgmt(TapsDataAccess.Model.tblBannerMgmt objBanr) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();

            try {
                using (TapsEntities entities = new TapsEntities()) {
                    if (objBanr.id == 0) {

                        if (entities.tblBannerMgmts.Any(u => u.ImageUrl == objBanr.ImageUrl)) {
                            objmesg["error"] = -1;
                            objmesg["message"] = "Banner is already Exist";
                        }
                        else {
                            
                            entities.tblBannerMgmts.Add(objBanr);
                            entities.SaveChanges();
                            objmesg["success"] = 1;
                            objmesg["message"] = "Banner Created successfully";
                        }
                    }
                    else {
                        entities.Entry(objBanr).State = System.Data.Entity.EntityState.Modified;
                        entities.SaveChanges();
                        objmesg["success"] = 1;
                        objmesg["message"] = "Banner Updated successfully";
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
        public JsonResult DeleteBannerMgmt(int id) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();
            try {
                using (TapsEntities entities = new TapsEntities()) {
                    if (entities.tblBannerMetaMgmts.Where(c => c.idBanner == id).ToList().Count > 0) {
                        objmesg["error"] = -1;
                        objmesg["message"] = "It contain references";
                    }
                    else {
                        tblBannerMgmt ObjRec = entities.tblBannerMgmts.Where(x => x.id == id).FirstOrDefault();

                        entities.Entry(ObjRec).State = System.Data.Entity.EntityState.Deleted;
                        entities.SaveChanges();
                        objmesg["success"] = 1;
                        objmesg["message"] = "Banner Deleted successfully";
                    }


                }
            }
            catch (Exception ex) {
                objmesg["error"] = 2;
                objmesg["message"] = ex.Message;
            }

            return Json(objmesg, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// A new meta row needs a banner: id 0 with idBanner 0 gets Please Select Banner. A stored
        /// row with the same banner, key and value gives -1; otherwise the row is inserted through
        /// the shared context.
        /// </summary>
        public JsonResult CreateBannerMeta(TapsDataAccess.Model.tblBannerMetaMgmt ObjBannerMeta) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();
            try {
                if (ObjBannerMeta.id == 0 && ObjBannerMeta.idBanner == 0) {
                    objmesg["error"] = -1;
                    objmesg["message"] = "Please Select Banner";
                }
                else if (db.tblBannerMetaMgmts.Any(x => x.MetaKey == ObjBannerMeta.MetaKey && x.MetaValue == ObjBannerMeta.MetaValue && x.idBanner == ObjBannerMeta.idBanner)) {
                    objmesg["error"] = -1;
                    objmesg["message"] = "Meta already Exist";
                }
                else {
                    db.tblBannerMetaMgmts.Add(ObjBannerMeta);
                    db.SaveChanges();
                    objmesg["success"] = 1;
                    objmesg["message"] = "Meta Created successfully";
                }
            }
            catch (Exception ex) {
                objmesg["error"] = 2;
                objmesg["message"] = ex.Message;
            }

            return Json(objmesg, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the id, key and value of every meta row for the given banner entry id; none
        /// yields an empty array.
        /// </summary>
        public JsonResult GetAllBannerMetaList(int id) {
            List<MenuMetaMgmtList> objMetaList = db.tblBannerMetaMgmts.Where(x => x.idBanner == id).Select(x => new MenuMetaMgmtList
            {
                id = x.id,
                MetaKey = x.MetaKey,
                MetaValue = x.MetaValue,
            }).ToList();

            return Json(objMetaList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Any stored row with the same banner, key and value blocks the update, whatever its id;
        /// otherwise the posted row is attached as Modified and all its columns are written.
        /// </summary>
        public JsonResult UpdateBannerMeta(tblBannerMetaMgmt objBannerMeta) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();

            try {
                if (db.tblBannerMetaMgmts.Any(x => x.idBanner == objBannerMeta.idBanner && x.MetaKey == objBannerMeta.MetaKey && x.MetaValue == objBannerMeta.MetaValue)) {
                    objmesg["error"] = -1;
                    objmesg["message"] = "Meta Already Exist";
                }
                else {
                    db.Entry(objBannerMeta).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    objmesg["success"] = 1;
                    objmesg["message"] = "Meta Updated successfully";
                }
            }
            catch (Exception ex) {
                objmesg["error"] = 2;
                objmesg["message"] = ex.Message;
            }
            return Json(objmesg, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult DeleteBannerMeta(int id) {
            Dictionary<string, object> objmesg = new Dictionary<string, object>();

            try {
                var ObjRecord = db.tblBannerMetaMgmts.Where(x => x.id == id).FirstOrDefault();
                db.Entry(ObjRecord).State = System.Data.Entity.EntityState.Deleted;
                db.SaveChanges();
                objmesg["success"] = 1;
                objmesg["message"] = "Banner Meta Deleted successfully";

            }
            catch (Exception ex) {
                objmesg["error"] = 2;
                objmesg["message"] = ex.Message;
            }

            return Json(objmesg, JsonRequestBehavior.AllowGet);
        }
    }
}
