/*
 * MVC controller, restricted to authenticated users, that serves wish-list data as JSON. Users add
 * and delete their own entries, and vendors attach offers to entries. Each action opens its own
 * TapsEntities context and finds the current user by matching User.Identity.Name against
 * aspnet_Users. Write actions return a dictionary holding success=1, or error=2 with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using TapsDataAccess.Model;
using Taps5.Areas.FrontTaps.Models.Lookup;
using Taps5.Models;
using Taps5.Models.Lookup;

namespace Taps5.Controllers
{
    [Authorize]
    public class WishListController : Controller
    {
        public ActionResult WishList()
        {
            return View();
        }
        public JsonResult FetchAllWishList()
        {
            List<WishList> wishLists = new List<WishList>();
            using (var db = new TapsEntities())
            {
                // This returns every wish-list entry, not just the current user's. AsEnumerable
                // loads entries into memory, so the projection runs in C# per row. Each offer
                // field queries tblWishListOffers for the entry's first offer, falling back to 0
                // or Decimal.Zero when none exists. FilterProduct also runs per row with its own
                // context.
                wishLists = db.tblWishLists.AsEnumerable().Select(x =>
                       new WishList()
                       {
                           id = x.id,
                           Condition=x.Condition,
                           CreatedDate=x.CreatedDate,
                           ComponentName = x.tblComponentCategoryMgmt.Name,
                           MakeName = x.tblModelMgmt.tblMakeMgmt.Make,
                           MakeModel = x.tblModelMgmt.Name,
                           idProduct=(db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault())!=null?db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault().idProduct:0,
                           Product =FilterProduct(x.Condition,x.idMakeModel,x.idComponent),
                           Price = (db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault()) != null ? db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault().Price : Decimal.Zero,
                           Warranty= (db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault()) != null ? db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault().Warranty : 0,
                           DeliveryPrice = (db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault()) != null ? db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault().DeliveryPrice : Decimal.Zero,
                           idWishlistOffer= (db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault()) != null ? db.tblWishListOffers.Where(y => y.idWishlist == x.id).FirstOrDefault().id : 0,
                       }
                ).ToList();
                return Json(wishLists, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult AddtoWishList(tblWishList objWishList)
        {
            Dictionary<string, Object> objData = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    // If no aspnet_Users row has the current name, FirstOrDefault returns null and
                    // reading UserId throws. The catch turns that into the error response.
                    Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                    // The owner comes from the signed-in account, overwriting any idUser posted
                    // with the form.
                    objWishList.idUser = UserId;
                    db.tblWishLists.Add(objWishList);
                    db.SaveChanges();
                    objData["success"] = 1;
                    objData["message"] = "Product Added to WishList Successfully";
                }
            }
            catch (Exception Ex)
            {
                // Errors use the key error with value 2 plus the exception message, so the client
                // can tell the outcome by which key is present.
                objData["error"] = 2;
                objData["message"] = Ex.Message.ToString();
            }
            return Json(objData, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        public JsonResult FetchWishListById()
        {
            List<WishList> wishLists = new List<WishList>();
            using (var db = new TapsEntities())
            {
                Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                // Unlike FetchAllWishList, this filters to the current user's entries and the
                // projection is translated to SQL, so no offer or product fields are filled.
                wishLists = db.tblWishLists.Where(x => x.idUser == UserId).Select(x =>
                      new WishList()
                      {
                          id = x.id,
                          Condition = x.Condition,
                          CreatedDate = x.CreatedDate,
                          ComponentName = x.tblComponentCategoryMgmt.Name,
                          MakeName = x.tblModelMgmt.tblMakeMgmt.Make,
                          MakeModel = x.tblModelMgmt.Name,
                      }
                ).ToList();
                return Json(wishLists, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult DeleteWishListItem(int id)
        {
            Dictionary<string, Object> objData = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                    // Matching both id and idUser limits deletion to the user's own entry. An id
                    // that matches nothing still returns success=1.
                    var WhishList = db.tblWishLists.Where(x => x.id == id && x.idUser == UserId).FirstOrDefault();
                    if (WhishList != null)
                    {
                        // Marking the tracked entity Deleted makes SaveChanges issue the delete.
                        db.Entry(WhishList).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }

                    objData["success"] = 1;
                }
            }
            catch (Exception Ex)
            {
                objData["error"] = 2;
                objData["message"] = Ex.Message.ToString();
            }
            return Json(objData, JsonRequestBehavior.AllowGet);
        }
        public JsonResult SendOffer(tblWishListOffer objWishListOffer)
        {
            Dictionary<string, Object> objData = new Dictionary<string, Object>();
            try
            {
                using (var db = new TapsEntities())
                {
                    Guid UserId = db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                    // The offer's vendor is the tblVendors row linked to the signed-in user. A
                    // user without one makes FirstOrDefault return null, and the catch reports the
                    // error.
                    objWishListOffer.idVendor = db.tblVendors.Where(x => x.idUser == UserId).FirstOrDefault().id;
                    db.tblWishListOffers.Add(objWishListOffer);
                    db.SaveChanges();
                    objData["success"] = 1;
                    objData["message"] = "Product Added to WishList Successfully";
                }
            }
            catch (Exception Ex)
            {
                objData["error"] = 2;
                objData["message"] = Ex.Message.ToString();
            }
            return Json(objData, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Matching happens in two steps. The first loads the id and name of products with the
        /// given condition and component. Only if any exist, it then keeps those linked by a
        /// tblProductVehicles row whose idMakeModel equals idModel. For example, if products 5 and
        /// 7 match and vehicle rows link 7 and 9, only 7 is returned. With no matches, the result
        /// is an empty list.
        /// </summary>
        public List<ProductMgmtList> FilterProduct(string Condition,int idModel,int idComponent)
        {
            List<ProductMgmtList> products = new List<ProductMgmtList>();
            List<ProductMgmtList> fittingProducts = new List<ProductMgmtList>();
            using (var db = new TapsEntities())
            {
              
                    products = db.tblProductMgmts.AsQueryable().Where(x => x.Condition == Condition && x.idComponent == idComponent).Select(x => new ProductMgmtList()
                    {
                        id = x.id,
                        Name = x.Name,
                    }).ToList();

                    if (products.Count > 0)
                    {
                        // AsEnumerable brings the vehicle rows into memory before filtering,
                        // because EF cannot translate a join against the in-memory products list.
                        fittingProducts = db.tblProductVehicles.AsEnumerable().Where(x => x.idMakeModel == idModel).Join(products, x => x.idProduct, y => y.id, (x, y) => new ProductMgmtList()
                        {

                            id = y.id,
                            Name = y.Name
                        }).Distinct().ToList();
                    }
                
            }
            return fittingProducts;
        }

    }
}
