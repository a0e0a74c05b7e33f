/*
 * Handles the shopping cart through JSON actions called from the purchase, product detail and wish
 * list pages. Each add action finds the signed-in user's aspnet_Users id by login name, refuses a
 * product already in that user's cart, and stores one tblShoppingCart row whose unit price is
 * fixed when the row is inserted, cut by 20 percent for users in the Workshop role. FetchCart
 * reads those rows back, and DeleteCartItem and SaveQtyofItem change only rows whose idUser
 * matches the caller. GetCartItems prices a list of product ids without any user, and
 * SaveUsersCartItems copies such a list into the signed-in caller's cart. Every action opens its
 * own TapsEntities context and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Data;
using System.Data.Entity;
using TapsDataAccess.Model;
using Taps5.Areas.FrontTaps.Models.Lookup;

namespace Taps5.Controllers
{
    public class CartController : Controller
    {
        public ActionResult ShoppingCart()
        {
            return View();
        }

        //Purchase Page
        public JsonResult AddtoCart(int id)
        {
            // The reply carries either "success" = 1 or "error" = 2, each with a "message", and
            // the catch below sends a thrown exception's text back in the same shape.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    // Finds the caller's user id from the login name. If no aspnet_Users row
                    // matches, for example on an anonymous request with an empty name,
                    // FirstOrDefault yields null, reading UserId throws, and the catch returns
                    // that exception's message.
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    // Only one row per user and product is created here, because an existing row
                    // makes the action refuse rather than raise its quantity.
                    tblShoppingCart objShoppingCart = (from x in db.tblShoppingCarts where x.idProduct == id && x.idUser == UserId select x).FirstOrDefault();
                    if (objShoppingCart == null)
                    {
                        objShoppingCart = new tblShoppingCart();
                        objShoppingCart.idProduct = id;
                        objShoppingCart.idUser = UserId;
                        objShoppingCart.Qauntity = 1;
                        // The price is copied into the cart row, so later changes to the product's
                        // SalePrice do not reach items already in a cart. An id with no product
                        // gives null here, and the next line throws into the catch.
                        var product = (from x in db.tblProductMgmts where x.id == id select x).FirstOrDefault();
                        objShoppingCart.UnitPrice = product.SalePrice;
                        // Workshop members get 20 percent off the stored unit price, so 150
                        // becomes 150 - (150 * 20) / 100 = 120. The same formula is repeated in
                        // every add path of this controller.
                        if (Roles.IsUserInRole(User.Identity.Name, "Workshop"))
                        {
                            objShoppingCart.UnitPrice = objShoppingCart.UnitPrice - ((objShoppingCart.UnitPrice * 20) / 100);
                        }
                        db.tblShoppingCarts.Add(objShoppingCart);
                        db.SaveChanges();

                        dictionary["success"] = 1;
                        dictionary["message"] = "Product Added to Cart Successfully";
                    }
                    else
                    {
                        dictionary["error"] = 2;
                        dictionary["message"] = "Product is already Added to Cart.";
                    }
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        //Product Detail Page
        public JsonResult AddtoCartFromDetail(int id, int Qty)
        {
            // Follows the same flow as AddtoCart, but takes the quantity from the detail page
            // instead of always using 1.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    tblShoppingCart objShoppingCart = (from x in db.tblShoppingCarts where x.idProduct == id && x.idUser == UserId select x).FirstOrDefault();
                    // The quantity is checked before the duplicate test, so a Qty of 0 or less is
                    // reported as invalid even when the product is already in the cart. The cart
                    // lookup above has already run either way.
                    if (Qty < 1)
                    {
                        dictionary["error"] = 2;
                        dictionary["message"] = "Quantity must be at least 1.";
                    }
                    else if (objShoppingCart == null)
                    {
                        objShoppingCart = new tblShoppingCart();
                        objShoppingCart.idProduct = id;
                        objShoppingCart.idUser = UserId;
                        objShoppingCart.Qauntity = Qty;

                        var product = (from x in db.tblProductMgmts where x.id == id select x).FirstOrDefault();
                        objShoppingCart.UnitPrice = product.SalePrice;
                        if (Roles.IsUserInRole(User.Identity.Name, "Workshop"))
                        {
                            objShoppingCart.UnitPrice = objShoppingCart.UnitPrice - ((objShoppingCart.UnitPrice * 20) / 100);
                        }

                        db.tblShoppingCarts.Add(objShoppingCart);
                        db.SaveChanges();

                        dictionary["success"] = 1;
                        dictionary["message"] = "Product Added to Cart Successfully";
                    }
                    else
                    {
                        dictionary["error"] = 2;
                        dictionary["message"] = "Product is already Added to Cart.";
                    }
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }


        //WishList Page
        public JsonResult AddtoCartFromWishList(int idProduct, int idWishList,string unitPrice)
        {
            // Follows the same flow as AddtoCart, except that the unit price comes from the caller
            // as text rather than from tblProductMgmt, and the wish list entry is removed once the
            // cart row is saved.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    tblShoppingCart objShoppingCart = (from x in db.tblShoppingCarts where x.idProduct == idProduct && x.idUser == UserId select x).FirstOrDefault();
                    if (objShoppingCart == null)
                    {
                        objShoppingCart = new tblShoppingCart();
                        objShoppingCart.idProduct = idProduct;
                        objShoppingCart.idUser = UserId;
                        // Convert.ToDecimal parses with the server's current culture, so a
                        // malformed string throws a FormatException that the catch reports. The
                        // Workshop discount is then taken off this client-supplied price.
                        objShoppingCart.UnitPrice = Convert.ToDecimal(unitPrice);
                        if (Roles.IsUserInRole(User.Identity.Name, "Workshop"))
                        {
                            objShoppingCart.UnitPrice = objShoppingCart.UnitPrice - ((objShoppingCart.UnitPrice * 20) / 100);
                        }
                        objShoppingCart.Qauntity = 1;
                        db.tblShoppingCarts.Add(objShoppingCart);
                        db.SaveChanges();

                        //Delete From WishList
                        var objAccount = new AccountController();
                        // A controller created with new has no request context of its own, and
                        // sharing this one gives AccountController the same request and user.
                        objAccount.ControllerContext = ControllerContext;
                        // This runs after SaveChanges, so if it throws, the cart row has already
                        // been stored while the reply reports an error.
                        objAccount.DeleteWishList(idWishList);

                        dictionary["success"] = 1;
                        dictionary["message"] = "Product Added to Cart Successfully";
                    }
                    else
                    {
                        dictionary["error"] = 2;
                        dictionary["message"] = "Product is already Added to Cart.";
                    }
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        public JsonResult FetchCart()
        {
            // Returns the caller's cart rows as a JSON array, and an anonymous caller with an
            // empty name gets an empty array. There is no catch here, so an exception reaches the
            // framework.
            using (TapsEntities db = new TapsEntities())
            {
                List<ShoppingCartList> objCart = new List<ShoppingCartList>();
                if (User.Identity.Name != string.Empty)
                {
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    objCart = (from x in db.tblShoppingCarts
                               where x.idUser == UserId
                               select new ShoppingCartList
                               {
                                   // SalePrice is the unit price stored in the cart row with any
                                   // discount included, while RegularPrice, MovingAvgPrice,
                                   // Warranty and Condition are read live from the related
                                   // product.
                                   id = x.id,
                                   idProduct = x.idProduct,
                                   idUser = x.idUser,
                                   ProductName = x.tblProductMgmt.Name,
                                   Qauntity = x.Qauntity,
                                   RegularPrice = x.tblProductMgmt.RegularPrice,
                                   SalePrice = x.UnitPrice,
                                   MovingAvgPrice = x.tblProductMgmt.MovingAvgPrice,
                                   Warranty = x.tblProductMgmt.Warranty,
                                   Condition = x.tblProductMgmt.Condition,
                               }).ToList();
                }
                return Json(objCart, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult DeleteCartItem(List<tblShoppingCart> objCart)
        {
            // Removes several cart rows in one call, and only the id of each posted item is used.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    foreach (var cartItem in objCart)
                    {
                        int cartId = cartItem.id;
                        // Filtering on idUser as well as id means ids that belong to other users,
                        // or that do not exist, are skipped without being reported.
                        var existingCart = (from x in db.tblShoppingCarts where x.id == cartId && x.idUser == UserId select x).FirstOrDefault();
                        if (existingCart != null)
                        {
                            db.tblShoppingCarts.Remove(existingCart);
                        }
                    }
                    // A single SaveChanges after the loop commits all removals together. Success
                    // is reported even when nothing matched or the list was empty.
                    db.SaveChanges();
                    dictionary["success"] = 1;
                    dictionary["message"] = "Product Deleted From Cart Successfully";
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SaveQtyofItem(tblShoppingCart objCart)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    // Only the id and Qauntity of the posted object are read, and its other fields
                    // are ignored.
                    int cartId = objCart.id;
                    var existingCart = (from x in db.tblShoppingCarts where x.id == cartId && x.idUser == UserId select x).FirstOrDefault();
                    // Ownership is checked before quantity, so another user's row or an unknown id
                    // is reported as not found whatever the quantity. A quantity below 1 is
                    // rejected rather than deleting the row.
                    if (existingCart == null)
                    {
                        dictionary["error"] = 2;
                        dictionary["message"] = "Cart item not found.";
                    }
                    else if (objCart.Qauntity < 1)
                    {
                        dictionary["error"] = 2;
                        dictionary["message"] = "Quantity must be at least 1.";
                    }
                    else
                    {
                        existingCart.Qauntity = objCart.Qauntity;
                        db.SaveChanges();
                        dictionary["success"] = 1;
                        dictionary["message"] = "Quantity Updated Successfully";
                    }
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }


        public JsonResult CheckUserLogin()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // A caller counts as signed in only by having a non-empty login name, and the reply is
            // "success" = 1 or "error" = 2 with no message.
            if (User.Identity.Name != string.Empty)
            {
                dictionary["success"] = 1;
            }
            else
            {
                dictionary["error"] = 2;
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SaveUsersCartItems(List<ShoppingCartList> objCart)
        {
            // Copies items gathered before sign-in into the caller's stored cart. Here each item's
            // id is a product id, matching the lists built by GetCartItems, not a cart row id.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            try
            {
                using (TapsEntities db = new TapsEntities())
                {
                    Guid UserId = (from x in db.aspnet_Users where x.UserName == User.Identity.Name select x).FirstOrDefault().UserId;
                    foreach (var cartItem in objCart)
                    {
                        var product = (from x in db.tblProductMgmts where x.id == cartItem.id select x).FirstOrDefault();
                        if (product != null)
                        {
                            var existingCart = (from x in db.tblShoppingCarts where x.idProduct == cartItem.id && x.idUser == UserId select x).FirstOrDefault();
                            // Items already in the cart keep their stored quantity and price, and
                            // items with a quantity below 1 are skipped, in both cases without any
                            // message.
                            if (existingCart == null && cartItem.Qauntity >= 1)
                            {
                                tblShoppingCart objCartAdd = new tblShoppingCart();
                                objCartAdd.idProduct = cartItem.id;
                                objCartAdd.idUser = UserId;
                                // The price comes from the product table, not from the posted
                                // item, and the Workshop discount then applies as in AddtoCart.
                                objCartAdd.UnitPrice = product.SalePrice;
                                if (Roles.IsUserInRole(User.Identity.Name, "Workshop"))
                                {
                                    objCartAdd.UnitPrice = objCartAdd.UnitPrice - ((objCartAdd.UnitPrice * 20) / 100);
                                }
                                objCartAdd.Qauntity = cartItem.Qauntity;
                                db.tblShoppingCarts.Add(objCartAdd);
                                // Saving inside the loop commits each item on its own, so if a
                                // later item throws, earlier items stay in the cart while the
                                // reply reports an error.
                                db.SaveChanges();
                            }
                        }
                    }
                    // Success is reported even when every item was skipped.
                    dictionary["success"] = 1;
                }
            }
            catch (Exception e)
            {
                dictionary["error"] = 2;
                dictionary["message"] = e.Message.ToString();
            }
            return Json(dictionary, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCartItems(int[] ids)
        {
            // Builds cart lines for a list of product ids without touching tblShoppingCart or the
            // user. The ids.Contains call becomes a SQL IN filter, so ids with no product are
            // dropped and a repeated id yields one line.
            List<ShoppingCartList> objCart = new List<ShoppingCartList>();
            using (TapsEntities db = new TapsEntities())
            {
                objCart = (from x in db.tblProductMgmts
                           where ids.Contains(x.id)
                           select new ShoppingCartList
                           {
                               // Quantity is fixed at 1, and SalePrice is the product's
                               // undiscounted price because no role check is made here. The id
                               // field carries the product id, which is the key SaveUsersCartItems
                               // expects.
                               id = x.id,
                               ProductName = x.Name,
                               Qauntity = 1,
                               RegularPrice = x.RegularPrice,
                               SalePrice = x.SalePrice,
                               Warranty = x.Warranty,
                               Condition = x.Condition,
                           }).ToList();
            }
            return Json(objCart, JsonRequestBehavior.AllowGet);
        }


    }
}
