/*
 * Serves the workshop page and, as JSON, the ordered items of the signed-in user.
 * GetAllOrderByUser finds the user's id from the login name, then joins order items to their
 * orders, products and users. It keeps only that customer's rows and projects them into
 * OrderItemList.
 */
using System.Linq;
using System.Web.Mvc;
using DevExpress.Web.Mvc;
using Taps5.Areas.TapsAdmin.Models.Lookup;
using TapsDataAccess.Model;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    /// <summary>
    /// Only authenticated users in the Workshop role reach these actions.
    /// </summary>
    [Authorize(Roles = "Workshop")]
    public class WorkShopController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult GetAllOrderByUser()
        {
            using (var _db = new TapsEntities())
            {
                var userId = _db.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;

                // Json without JsonRequestBehavior.AllowGet refuses GET requests, so this list is
                // served only to POSTs.
                return Json(_db.tblOrderItems
                    .Join(_db.tblOrders, oi => oi.OrderId, om => om.id, (oi, om) => new { oi, om })
                    .Join(_db.tblProductMgmts, z => z.oi.ProductId, pm => pm.id, (z, pm) => new { z, pm })
                    .Join(_db.aspnet_Users, y => y.z.om.CustomerId, au => au.UserId, (y, au) => new { y, au })
                    .Where(x => x.y.z.om.CustomerId == userId)

                .Select(
                   d =>
                       new OrderItemList
                       {
                           id = d.y.z.oi.id,
                           ProductId = d.y.z.oi.ProductId,
                           Quantity = d.y.z.oi.Quantity,
                           UnitPriceInclTax = d.y.z.oi.UnitPriceInclTax,
                           OrderId = d.y.z.oi.OrderId,
                           ProductName = d.y.pm.Name,
                           Condition = d.y.pm.Condition,
                           CustomerName = d.au.UserName,
                           OrderDateTime = d.y.z.om.CreatedOnUtc

                       })
                .Distinct().ToList());
            }
        }
    }
}
