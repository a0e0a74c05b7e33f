/*
 * Serves an admin-only media library: image files are saved under the MediaUploads folder and each
 * gets a tblMediaMgmt row keyed by its file name. Each action opens its own TapsEntities context
 * and answers with JSON except the MediaMgmt page itself. Upload writes the disk file before the
 * row, while the two delete paths remove file and row in opposite orders. GetAllMedia calls the
 * two count helpers to size its Paging object before taking one page of rows.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models.Lookup;
using System.Data.Entity;
using System.IO;

#endregion

namespace Taps5.Areas.FrontTaps.Controllers
{
    /// <summary>
    /// Every action here, including the JSON endpoints, requires an authenticated user in the Admin
    /// role.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class MediaMgmtController : Controller
    {
        #region Get

        public ActionResult MediaMgmt()
        {
            return View();
        }
        [HttpPost]
        public ActionResult UploadFile()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            try
            {
                using (TapsEntities context = new TapsEntities())
                {
                    // The loop returns after saving the first posted file, so only one file per
                    // request is stored; with no files the method falls through to the redirect.
                    foreach (string file in Request.Files)
                    {
                        var postedFile = Request.Files[file];
                        var fileName = Path.GetFileName(postedFile.FileName);
                        // The extension check is case-insensitive through ToLower, so "Photo.PNG"
                        // passes while "photo.bmp" or a name with no extension is refused.
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif" }.Contains(Path.GetExtension(fileName).ToLower()))
                        {
                            return Json(new { error = "Only image files can be uploaded" });
                        }
                        // Path.GetFileName strips any client-side folder from the posted name, so
                        // the file always lands directly in MediaUploads.
                        string serverpath = Server.MapPath("~/MediaUploads/" + fileName);
                        // Existing files are never overwritten; a second upload of "logo.png" is
                        // rejected before anything is written.
                        if (System.IO.File.Exists(serverpath))
                        {
                            return Json(new { error = "File With Same name Already Exist" });
                        }
                        // The file is written before the row is saved, so if SaveChanges fails the
                        // image stays on disk without a row and the catch returns the exception
                        // message.
                        postedFile.SaveAs(serverpath);
                        string nameWithoutExtension = Path.GetFileNameWithoutExtension(postedFile.FileName);
                        tblMediaMgmt objmedia = new tblMediaMgmt();
                        objmedia.FileName = fileName;
                        objmedia.Name = nameWithoutExtension;
                        // The uploader's identity name becomes the Author that GetAllMedia
                        // searches on.
                        objmedia.Author = User.Identity.Name;
                        context.tblMediaMgmts.Add(objmedia);
                        context.SaveChanges();
                        result["Count"] = 1;
                        result["Message"] = "Media Saved successfully";
                        return Json(result, JsonRequestBehavior.AllowGet);

                    }
                }
               
            }
            catch (Exception ex)
            {
                
                 return Json(new { error = ex.Message });
            }
             return RedirectToAction("MediaMgmt", "MediaMgmt");
        }
        public JsonResult RemoveFile(string name)
        {
            
            try
            {
                using (TapsEntities context = new TapsEntities())
                {
                    // The disk file is deleted before the row is looked up; if no row has this
                    // exact FileName, Entry(null) throws and the caller gets the generic error,
                    // with the file already gone.
                    System.IO.File.Delete(Server.MapPath("~/MediaUploads/" + Path.GetFileName(name)));
                    tblMediaMgmt objmedia = context.tblMediaMgmts.Where(x=>x.FileName == name).FirstOrDefault();
                    context.Entry(objmedia).State = System.Data.Entity.EntityState.Deleted;
                    context.SaveChanges();
                    // Success is also reported under the "error" key, so callers must read the
                    // text to tell outcomes apart.
                    return Json(new { error = "File Deleted" });
                 
                }
              
            }
            catch (Exception ex)
            {
                return Json(new { error = "Error in Deleting file" });
            }
           
        }

        public JsonResult GetAllMedia(int? page,string SearchText)
        {
            Dictionary<string, object> dataList = new Dictionary<string, object>();
    
            List<MediaMgmtList> list = new List<MediaMgmtList>();
           

            using (TapsEntities context = new TapsEntities())
            {
                if (string.IsNullOrEmpty(SearchText))
                {

                    // The unfiltered count comes from a separate context through GetTotalMedia.
                    int total = GetTotalMedia();
                    int take = 10;
                    int currentPage = page ?? 1;
                    Paging pager = new Paging(total, currentPage, take);

                 // AsEnumerable pulls every row into memory before Skip and Take, using
                 // pager.LowerBound as the number of rows skipped for a page of ten.
                 list = context.tblMediaMgmts.AsEnumerable().Select(x => new MediaMgmtList()
                {
                    id = x.id,
                    FileName = x.FileName,
                    Name = x.Name,
                    Author = x.Author,
                    Description = x.Description,
                    Caption = x.Caption,
                    AltText = x.AltText

                }).Skip(pager.LowerBound).Take(take).ToList();
                 dataList["pager"] = pager;
                 dataList["list"] = list;
                 dataList["total"] = total;
                  
                }
                else
                {
                    int total = GetTotalMediaBySearch(SearchText);
                    int take = 10;
                    int currentPage = page ?? 1;
                    Paging pager = new Paging(total, currentPage, take);


                  // The search runs in memory: Name matching lowercases but does not trim the
                  // search text, while Author matching trims both sides, so " Ann " can match
                  // author "Anne" but only a name containing " ann ".
                  list = context.tblMediaMgmts.AsEnumerable().Where(y => (y.Name.ToLower().Contains(SearchText.ToLower())) || (y.Author.ToLower().Trim().Contains(SearchText.ToLower().Trim()))).Select(x => new MediaMgmtList()
                    {
                        id = x.id,
                        FileName = x.FileName,
                        Name = x.Name,
                        Author = x.Author,
                        Description = x.Description,
                        Caption = x.Caption,
                        AltText = x.AltText

                    }).Skip(pager.LowerBound).Take(take).ToList();
                    dataList["pager"] = pager;
                    dataList["list"] = list;
                    // Unlike the unfiltered branch, this response carries no "total" entry.
                    return Json(dataList, JsonRequestBehavior.AllowGet);
                }
              
            }
            return Json(dataList, JsonRequestBehavior.AllowGet);

        }



        public int GetTotalMedia()
        {
            using (TapsEntities context = new TapsEntities())
            {
                // Count runs as a database query rather than loading rows.
                return context.tblMediaMgmts.Count();
            }
        }

        public int GetTotalMediaBySearch(string SearchText)
        {
            using (TapsEntities context = new TapsEntities())
            {
                // Same predicate as the search list, but translated to a database query, so the
                // count is computed by the database while the listed page is filtered in memory.
                return context.tblMediaMgmts.Count(y => (y.Name.ToLower().Contains(SearchText.ToLower())) || (y.Author.ToLower().Trim().Contains(SearchText.ToLower().Trim())));

            }
        }

        public JsonResult EditMedia(int id)
        {
            MediaMgmtList objMedia = new MediaMgmtList();
            Dictionary<string, object> dataList = new Dictionary<string, object>();
            using (TapsEntities context = new TapsEntities())
            {
                 // FirstOrDefault yields null when no row has this id, and that null is what gets
                 // serialized.
                 objMedia = context.tblMediaMgmts.Where(x => x.id == id).Select(x => new MediaMgmtList()
                {
                    id = x.id,
                    FileName = x.FileName,
                    Name = x.Name,
                    Author = x.Author,
                    Description = x.Description,
                    Caption = x.Caption,
                    AltText = x.AltText
                    
                }).FirstOrDefault();
            }
            return Json(objMedia, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Request validation is switched off so posted fields such as Description or Caption may
        /// contain markup.
        /// </summary>
        [ValidateInput(false)]
        public JsonResult UpdateMedia(tblMediaMgmt objMedia)
        {
            Dictionary<string, object> dataList = new Dictionary<string, object>();
            try
            {
                using (TapsEntities context = new TapsEntities())
                {
                    // Marking the bound object Modified makes Entity Framework write every mapped
                    // column, so fields absent from the post are saved as their default values.
                    context.Entry(objMedia).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                    dataList["success"] = 1;
                    dataList["message"] = "Media Updated successfully";
                    
                }
            }
            catch (Exception ex)
            {
                // On failure no "success" key is set, which is how callers can tell the two
                // outcomes apart.
                dataList["message"] = ex.Message;
            }

            return Json(dataList, JsonRequestBehavior.AllowGet);
        }

        public JsonResult DeleteMedia(int id)
        {
            Dictionary<string, object> dataList = new Dictionary<string, object>();
            try
            {
                using (TapsEntities context = new TapsEntities())
                {
                    // A missing id leaves objMedia null, Entry throws, and the catch reports the
                    // exception message.
                    tblMediaMgmt objMedia = context.tblMediaMgmts.Where(x =>x.id==id).FirstOrDefault();
                    // Here the row is removed before the file, the reverse of RemoveFile.
                    context.Entry(objMedia).State = System.Data.Entity.EntityState.Deleted;
                    context.SaveChanges();
                    string serverpath = Server.MapPath("~/MediaUploads/" + Path.GetFileName(objMedia.FileName)); 
                   // A file already missing from disk is skipped rather than treated as an error,
                   // so the delete still reports success.
                   if(System.IO.File.Exists(serverpath))
                    {
                        System.IO.File.Delete(serverpath);
                    }
                    dataList["success"] = 1;
                    dataList["message"] = "Media Deleted successfully";

                }
            }
            catch (Exception ex)
            {
                dataList["message"] = ex.Message;
            }

            return Json(dataList, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
