/*
 * Admin-only JSON endpoints that manage three related sets of rows for a menu: the menu record
 * itself, its page tree (structure rows), and its key/value meta rows. Every action shares one
 * context created with the controller instance. Each write action reports its outcome as a
 * dictionary holding either "success" = 1 or an "error" code (-1 for a duplicate, 0 for a missing
 * menu, 2 for a caught exception), plus a "message". Structure and meta rows point at their menu
 * through idMenu, so deleting a menu removes them first. A posted tree replaces all existing
 * structure rows for that menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using Newtonsoft.Json;

namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// Every action requires the caller to be in the Admin role.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class MenuMgmtController : Controller
    {
        // GET: /FrontTaps/MenuMgmt/
        TapsEntities db = new TapsEntities();
        #region Menu Mgmt
        /// <summary>
        /// Returns only the page shell; its data is loaded afterwards through the JSON actions
        /// below.
        /// </summary>
        public ActionResult MenuMgmt()
        {
            return View();
        }
        [HttpGet]
        public JsonResult GetMenuList()
        {
            // Projecting to id and label means only those two columns are queried, not whole menu
            // entities.
            var menuList = db.tblMenuMgmts.Select(x => new MenuMgmtList
            {
                id = x.id,
                MenuLabel = x.MenuLabel
            }).ToList();
            // MVC refuses to return JSON to a GET request unless AllowGet is passed.
            return Json(menuList, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult CreateMenu(tblMenuMgmt objMenu)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // An id of 0 means a new menu; any other id updates the row with that key.
                if (objMenu.id == 0)
                {
                    // Only new menus are checked for an exact label match; the update branch below
                    // saves without this check.
                    var MenuExits = db.tblMenuMgmts.Any(x => x.MenuLabel == objMenu.MenuLabel);
                    if (MenuExits)
                    {
                        mydictionary["error"] = -1;
                        mydictionary["message"] = "Menu already Exist";
                    }
                    else
                    {
                        db.tblMenuMgmts.Add(objMenu);
                        db.SaveChanges();
                        mydictionary["success"] = 1;
                        mydictionary["message"] = "Menu Created successfully";
                    }
                }
                else
                {
                    // Marking the posted object Modified attaches it and writes every mapped
                    // column, so any field the client leaves out is saved as its default value.
                    db.Entry(objMenu).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    mydictionary["success"] = 1;
                    mydictionary["message"] = "Menu Updated successfully";
                }

            }
            catch (Exception e)
            {
                // Any exception, including a failed save, is reported as error 2 with its message
                // instead of an HTTP error.
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult DeleteMenu(int Menuid)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // Child rows go first, meta and then structure, each batch committed by its own
                // SaveChanges; if a later step throws, the earlier deletions stay committed.
                List<tblMenuMetaMgmt> objMenuMeta = new List<tblMenuMetaMgmt>();
                objMenuMeta = db.tblMenuMetaMgmts.Where(x => x.idMenu == Menuid).ToList();
                if (objMenuMeta.Count > 0)
                {
                    for (int i = 0; i < objMenuMeta.Count; i++)
                    {
                        db.Entry(objMenuMeta[i]).State = System.Data.Entity.EntityState.Deleted;
                    }
                    db.SaveChanges();
                }
                List<tblMenuStructure> objMenuStructure = new List<tblMenuStructure>();
                objMenuStructure = db.tblMenuStructures.Where(x => x.idMenu == Menuid).ToList();
                if (objMenuStructure.Count > 0)
                {
                    for (int i = 0; i < objMenuStructure.Count; i++)
                    {
                        db.Entry(objMenuStructure[i]).State = System.Data.Entity.EntityState.Deleted;
                    }
                    db.SaveChanges();
                }
                // When no menu has this id, objMenu is null and db.Entry throws; the catch reports
                // error 2 after any child rows were already removed.
                var objMenu = db.tblMenuMgmts.Where(x => x.id == Menuid).FirstOrDefault();
                db.Entry(objMenu).State = System.Data.Entity.EntityState.Deleted;
                db.SaveChanges();
                mydictionary["success"] = 1;
                mydictionary["message"] = "Menu Deleted successfully";
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Menu Structure

        [HttpGet]
        public JsonResult GetAllMenuStructure(int id)
        {
            List<MenuStructureList> UpdatedList = new List<MenuStructureList>();
            // Navigation properties pull in the menu label and page title; rows come back flat,
            // with no nesting or ordering applied.
            UpdatedList = db.tblMenuStructures.Where(x => x.idMenu == id)
                            .Select(x => new MenuStructureList
                            {
                                MenuStructureId = x.id,
                                MenuName = x.tblMenuMgmt.MenuLabel,
                                PageName = x.tblPageMgmt.Title,
                                NavigationLabel = x.NavigationLabel,
                                TitleAttribute = x.TitleAttribute
                            }).ToList();
            return Json(UpdatedList, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        public JsonResult FetchMenuStructureById(int id)
        {
            List<tblMenuStructure> objList = new List<tblMenuStructure>();
            List<MenuStructureList> UpdatedList = new List<MenuStructureList>();
            // Builds the nested-set shape the client tree works with: item_id carries the page id
            // rather than the structure row id, and parent_id is idParent as stored.
            objList = db.tblMenuStructures.Where(x => x.idMenu == id).ToList();
            for (int i = 0; i < objList.Count; i++)
            {
                var tmpNewObj = new MenuStructureList();
                tmpNewObj.item_id = objList[i].idPage.ToString();
                int IdPage = objList[i].idPage;
                // One extra query per row; if the page is gone, FirstOrDefault returns null and
                // .Title throws, and this action has no catch, so the whole request fails.
                tmpNewObj.title = db.tblPageMgmts.Where(x => x.id == IdPage).FirstOrDefault().Title;
                tmpNewObj.parent_id = objList[i].idParent.ToString();
                tmpNewObj.depth = objList[i].Depth;
                tmpNewObj.left = objList[i].LeftNumber;
                tmpNewObj.right = Convert.ToInt32(objList[i].RightNumber);
                UpdatedList.Add(tmpNewObj);
            }
            return Json(UpdatedList, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult CreateMenuStructure(int id, string MenuList)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            tblMenuStructure objTSM = new tblMenuStructure();
            List<MenuStructureList> objMenuStructure = new List<MenuStructureList>();
            try
            {
                // MenuList is the JSON text of the whole tree; it is parsed before anything is
                // deleted, so malformed JSON is reported before existing rows are touched.
                objMenuStructure = JsonConvert.DeserializeObject<List<MenuStructureList>>(MenuList);
                List<tblMenuStructure> objTMSRecord = new List<tblMenuStructure>();
                // Existing rows for the menu are deleted and committed first, then the posted list
                // is inserted, so the saved tree is exactly the posted one.
                objTMSRecord = db.tblMenuStructures.Where(x => x.idMenu == id).ToList();
                if (objTMSRecord.Count > 0)
                {
                    for (int i = 0; i < objTMSRecord.Count; i++)
                    {
                        db.Entry(objTMSRecord[i]).State = System.Data.Entity.EntityState.Deleted;
                    }
                    db.SaveChanges();
                }
                // Starting at index 1 drops the first element of the posted list; for example, a
                // list of 4 items stores 3 rows.
                for (int i = 1; i < objMenuStructure.Count; i++)
                {
                    objTSM = new tblMenuStructure();
                    objTSM.idMenu = id;
                    // A non-numeric item_id, parent_id or left throws here; the catch reports
                    // error 2, but the old rows were already deleted by the save above.
                    objTSM.idPage = Convert.ToInt32(objMenuStructure[i].item_id);
                    objTSM.idParent = Convert.ToInt32(objMenuStructure[i].parent_id);
                    objTSM.Depth = objMenuStructure[i].depth;
                    objTSM.LeftNumber = Convert.ToInt32(objMenuStructure[i].left);
                    objTSM.RightNumber = objMenuStructure[i].right;
                    db.tblMenuStructures.Add(objTSM);
                }
                // All new rows are inserted by this single SaveChanges.
                db.SaveChanges();
                mydictionary["success"] = 1;
                mydictionary["message"] = "Menu Structure Created successfully";
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult UpdateMenuStructure(int id, string NavigationLabel, string TitleAttribute)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // Changes only the two text fields of one structure row, found by its own id; if
                // no row matches, objMSData is null, the next line throws and error 2 is returned.
                var objMSData = db.tblMenuStructures.Where(x => x.id == id).FirstOrDefault();
                objMSData.NavigationLabel = NavigationLabel;
                objMSData.TitleAttribute = TitleAttribute;
                db.Entry(objMSData).State = System.Data.Entity.EntityState.Modified;
                db.SaveChanges();

                mydictionary["success"] = 1;
                mydictionary["message"] = "Meta Structure Updated successfully";
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult DeleteMenuStructure(int id)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // Removes just this one row; rows whose idParent refers to it are left as they
                // are.
                var objMSData = db.tblMenuStructures.Where(x => x.id == id).FirstOrDefault();
                db.Entry(objMSData).State = System.Data.Entity.EntityState.Deleted;
                db.SaveChanges();

                mydictionary["success"] = 1;
                mydictionary["message"] = "Meta Structure Deleted successfully";
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Menu Meta
        [HttpPost]
        public JsonResult CreateMenuMeta(tblMenuMetaMgmt ObjMenuMeta)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // The request is rejected only when both id and idMenu are 0, and the error code
                // here is 0.
                if (ObjMenuMeta.id == 0 && ObjMenuMeta.idMenu == 0)
                {
                    mydictionary["error"] = 0;
                    mydictionary["message"] = "Please Select Menu";
                }
                else
                {
                    // A duplicate is the same key and the same value within the same menu; the
                    // same key with a different value is allowed.
                    var MetaExits = db.tblMenuMetaMgmts.Any(x => x.MetaKey == ObjMenuMeta.MetaKey && x.MetaValue == ObjMenuMeta.MetaValue && x.idMenu == ObjMenuMeta.idMenu);
                    if (MetaExits)
                    {
                        mydictionary["error"] = -1;
                        mydictionary["message"] = "Meta already Exist";
                    }
                    else
                    {
                        db.tblMenuMetaMgmts.Add(ObjMenuMeta);
                        db.SaveChanges();
                        mydictionary["success"] = 1;
                        mydictionary["message"] = "Meta Created successfully";
                    }
                }
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        public JsonResult GetAllMenuMetaList(int id)
        {
            var menuMetaList = db.tblMenuMetaMgmts.Where(x => x.idMenu == id).Select(x => new MenuMetaMgmtList
            {
                id = x.id,
                MetaKey = x.MetaKey,
                MetaValue = x.MetaValue
            }).ToList();
            return Json(menuMetaList, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult UpdateMenuMeta(tblMenuMetaMgmt objMeta)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // The row being edited is included in this check, so posting it back with its key
                // and value unchanged reports "Meta Already Exist" and saves nothing.
                var MetaExits = db.tblMenuMetaMgmts.Any(x => x.idMenu == objMeta.idMenu && x.MetaKey == objMeta.MetaKey && x.MetaValue == objMeta.MetaValue);
                if (MetaExits)
                {
                    mydictionary["error"] = -1;
                    mydictionary["message"] = "Meta Already Exist";
                }
                else
                {
                    // As with menus, Modified overwrites every column of the row with the posted
                    // values.
                    db.Entry(objMeta).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    mydictionary["success"] = 1;
                    mydictionary["message"] = "Meta Updated successfully";
                }
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public JsonResult DeleteMenuMeta(int id)
        {
            Dictionary<string, object> mydictionary = new Dictionary<string, object>();
            try
            {
                // If no meta row has this id, menuMeta is null, db.Entry throws, and the catch
                // returns error 2.
                var menuMeta = db.tblMenuMetaMgmts.Where(x => x.id == id).FirstOrDefault();
                db.Entry(menuMeta).State = System.Data.Entity.EntityState.Deleted;
                db.SaveChanges();
                mydictionary["success"] = 1;
                mydictionary["message"] = "Menu Meta Deleted successfully";
            }
            catch (Exception e)
            {
                mydictionary["error"] = 2;
                mydictionary["message"] = e.Message;
            }
            return Json(mydictionary, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
