/*
 * Serves a product detail page and the JSON endpoints that page calls. Index only passes the
 * product id to the view through ViewBag. The page then uses that id to request product fields,
 * compatible vehicles, reviews, the average rating and images, and it can post a new review. Each
 * action opens its own TapsEntities context and projects entities into lookup models while that
 * context is open. Results are returned as JSON that GET requests may read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using Taps5.Models;
using Taps5.Models.Lookup;
using System.Data.Entity;

namespace Taps5.Controllers
{
    public class ProductDetailController : Controller
    {
        public ActionResult Index(int id)
        {
            ViewBag.ProductId = id;
            return View();
        }

        public JsonResult FetchProductById(int id)
        {
            ProductMgmtList objProduct = new ProductMgmtList();
            using (TapsEntities dbEntities = new TapsEntities())
            {
                // The projection runs inside the query, so only the first product with this id is
                // read. No match gives a null model, which is serialized as JSON null. Vendor
                // falls back to an empty string when the product has no vendor.
                objProduct = dbEntities.tblProductMgmts.Where(x => x.id == id)
                    .Select(x => new ProductMgmtList()
                    {
                        id = x.id,
                        idComponent = x.idComponent,
                        Name = x.Name,
                        Description = x.Description,
                        ImageUrl = x.ImageUrl,
                        SKU = x.SKU,
                        SalePriceDateFrom = x.SalePriceDateFrom,
                        SalePriceDateTo = x.SalePriceDateTo,
                        SKUImageUrl = x.SKUImageUrl,
                        SalePrice = x.SalePrice,
                        RegularPrice = x.RegularPrice,
                        ManageStock = x.ManageStock,
                        StockQty = x.StockQty,
                        StockStatus = x.StockStatus,
                        Warranty = x.Warranty,
                        Condition = x.Condition,
                        AllowBackOrder = x.AllowBackOrder,
                        SoldIndividually = x.SoldIndividually,
                        Weight = x.Weight,
                        VolumeL = x.VolumeL,
                        VolumeW = x.VolumeW,
                        VolumeH = x.VolumeH,
                        idVendor = x.idVendor,
                        MovingAvgPrice = x.MovingAvgPrice,
                        Vendor = x.tblVendor != null ? x.tblVendor.aspnet_Users.UserName : "",
                    }).FirstOrDefault();
            }
            return Json(objProduct, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetVahicleListByProductId(int idProduct)
        {
            List<ProductVehicleList> vehicles = new List<ProductVehicleList>();
            using (TapsEntities dbEntities = new TapsEntities())
            {
                // AsEnumerable moves the projection into memory after the filter, so each
                // vehicle's make, model, trim, year, engine and transmission are read through
                // navigation properties row by row, inside the using block.
                vehicles = dbEntities.tblProductVehicles.Where(x => x.idProduct == idProduct).AsEnumerable().Select(x => new ProductVehicleList()
                {
                    id = x.id,
                    ProductName = x.tblProductMgmt.Name,
                    MakeName = x.tblMakeMgmt.Make,
                    ModelName = x.tblModelMgmt.Name,
                    TrimName = x.tblModelTrimEngineTransmission.tblTrimMgmt.Trim,
                    Year = x.tblYearMgmt.Year,
                    EngineName = x.tblModelTrimEngineTransmission.tblEngine.Name,
                    TransmissionName = x.tblModelTrimEngineTransmission.tblTransmission.Name,
                }).ToList();
            }
            return Json(vehicles, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SaveProductReview(tblUserReview objReview)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                using (TapsEntities dbEntities = new TapsEntities())
                {
                    // The user id and creation time are set on the server, replacing anything
                    // posted for those fields. If no user matches the current name, FirstOrDefault
                    // returns null, reading UserId throws, and the catch reports success -1.
                    var idUser = dbEntities.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                    objReview.idUser = idUser;
                    objReview.CreatedDate = DateTime.Now;
                    dbEntities.tblUserReviews.Add(objReview);
                    dbEntities.SaveChanges();
                    data["success"] = 1;
                    data["message"] = "Product Vehicle Created successfully";
                }
            }
            catch (Exception)
            {
                data["success"] = -1;
                data["message"] = "Product review could not be saved";
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetProductReview(int idProduct)
        {
            List<Taps5.Areas.FrontTaps.Models.Lookup.UserReviewList> objReview = new List<Taps5.Areas.FrontTaps.Models.Lookup.UserReviewList>();
            using (TapsEntities dbEntities = new TapsEntities())
            {
                // Returns the reviews of one product, newest first. A product with no reviews
                // gives an empty JSON array.
                objReview = dbEntities.tblUserReviews.Where(x => x.idProduct == idProduct).OrderByDescending(x => x.CreatedDate).Select(x => new Taps5.Areas.FrontTaps.Models.Lookup.UserReviewList()
                {
                    id = x.id,
                    idProduct = x.idProduct,
                    idUser = x.idUser,
                    Review = x.Review,
                    Rate = x.Rate,
                    CreatedDate = x.CreatedDate,
                }).ToList();
            }
            return Json(objReview, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAverageRating(int idProduct)
        {
            using (TapsEntities dbEntities = new TapsEntities())
            {
                decimal avgRating = 0;
                // An empty review set returns 0 instead of calling Average, which throws on an
                // empty sequence. Otherwise the average is taken in memory over the Rate values
                // converted to decimal; for rates 4, 5 and 3 the result is 4.
                if(dbEntities.tblUserReviews.Where(x => x.idProduct == idProduct).ToList().Count > 0)
                {
                    avgRating = dbEntities.tblUserReviews.AsEnumerable().Where(x => x.idProduct == idProduct).Average(x => Convert.ToDecimal(x.Rate));
                    return Json(avgRating, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(avgRating, JsonRequestBehavior.AllowGet);
                }
                
            }
        }

        public ActionResult GetProductImages(int idProduct)
        {
            List<ProductImageList> objProductImage = new List<ProductImageList>();
            using (TapsEntities dbEntities = new TapsEntities())
            {
                // Each image's MediaImage is the file name of its linked media record. The action
                // is declared as ActionResult but still returns JSON.
                objProductImage = dbEntities.tblProductImages.Where(x => x.idProduct == idProduct).Select(x => new ProductImageList()
                {
                    id = x.id,
                    idProduct = x.idProduct,
                    idMedia = x.idMedia,
                    MediaImage = x.tblMediaMgmt.FileName
                }).ToList();
            }
            return Json(objProductImage, JsonRequestBehavior.AllowGet);
        }
    }
}
