/*
 * Manages FAQ entries for admins and rebuilds an image list for the editor each time the FAQ page
 * opens. Faq reads the file names in MediaUploads, wraps each one as a ckEditor entry, and
 * rewrites Image.json at the site root before returning the view. The JSON actions list, save and
 * delete tblFaqHelp rows, each in its own context, and answer with the same success, error and
 * message dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using Newtonsoft.Json;

namespace Taps5.Areas.FrontTaps.Controllers
{
    [Authorize(Roles = "Admin")]
    public class FaqController : Controller
    {
        public ActionResult Faq()
        {
            // Define folder
            string[] files = GetFileNames(Server.MapPath("~/MediaUploads"));
            //Declare CkEditor object
            ckEditor _objCk = new ckEditor();

            var _list = new List<ckEditor>();
            string jsonString;

            // Image and thumb point at the same path, so a.png becomes /MediaUploads/a.png for
            // both; an empty folder yields an empty JSON array.
            for (int x = 0; x < files.Length; x++)
            {
                _objCk = new ckEditor();
                _objCk.image = "/MediaUploads/" + files[x];
                _objCk.thumb = "/MediaUploads/" + files[x];
                _objCk.folder = "small";
                _list.Add(_objCk);
            }
            jsonString = JsonConvert.SerializeObject(_list);
            // Image.json is replaced wholesale, so it lists only the files present at this page
            // load.
            FileInfo objFile = new FileInfo(Server.MapPath("~/Image.json"));
            if (objFile.Exists)//check file exsit or not  
            {
                objFile.Delete();
            }

            System.IO.File.WriteAllText(Server.MapPath("~/Image.json"), jsonString);

            return View();
        }

        /// <summary>
        /// Returns bare file names, not full paths, for files directly in the folder; subfolders
        /// are not searched.
        /// </summary>
        private string[] GetFileNames(string path)
        {
            string[] files = Directory.GetFiles(path);

            for (int i = 0; i < files.Length; i++)
            {
                files[i] = Path.GetFileName(files[i]);
            }
            return files;
        }
        public class UserData
        {
            public string image;
            public string thumb;
        }

        public JsonResult GetAllFaq()
        {
            List<FaqList> response = new List<FaqList>();

            using (TapsEntities dc = new TapsEntities())
            {
                // Rows come back in database order, with Seq passed through unsorted.
                response = (from x in dc.tblFaqHelps
                            select new FaqList()
                            {
                                Type = x.Type,
                                id = x.id,
                                Description = x.Description,
                                Seq = x.Seq
                            }).ToList();

            }
            return Json(response, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Accepts POST only. An id of 0 inserts the posted FAQ, and any other id overwrites the
        /// row with that id; no duplicate check is made.
        /// </summary>
        [HttpPost]
        public JsonResult CreateFaq(tblFaqHelp objFaq)
        {
            Dictionary<string, object> _res = new Dictionary<string, object>();
            try
            {
                using (TapsEntities dc = new TapsEntities())
                {
                    if (objFaq.id == 0)
                    {
                        dc.tblFaqHelps.Add(objFaq);
                        dc.SaveChanges();
                        _res["success"] = 1;
                        _res["message"] = "Faq Type Created successfully";
                    }
                    else
                    {
                        dc.Entry(objFaq).State = System.Data.Entity.EntityState.Modified;
                        dc.SaveChanges();
                        _res["success"] = 1;
                        _res["message"] = "Faq Updated successfully";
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

        /// <summary>
        /// Deletes by id without any reference check; any failure comes back as error 2 with its
        /// message.
        /// </summary>
        [HttpPost]
        public JsonResult DeleteFaq(int id)
        {

            Dictionary<string, object> _res = new Dictionary<string, object>();
            try
            {

                using (TapsEntities dc = new TapsEntities())
                {
                    var faq = dc.tblFaqHelps.Where(x => x.id == id).FirstOrDefault();
                    dc.Entry(faq).State = System.Data.Entity.EntityState.Deleted;
                    dc.SaveChanges();
                    _res["success"] = 1;
                    _res["message"] = "Faq Deleted successfully";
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
