/*
 * Serves a GET action that returns, as JSON, up to three best-selling products of the vendor
 * linked to the signed-in user. It finds the vendor from the user name, then ranks that vendor's
 * products by their summed order quantity. A DateFormat keyword, and after it a start and end date
 * pair, can each narrow which orders count, and each later filter replaces the earlier ranking.
 * The ranked product ids then drive a second query that loads display details for each product,
 * returned in rank order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Taps5.Models;
using System.Web.Security;
using Taps5.Areas.TapsAdmin.Models;
using TapsDataAccess.Model;
using System.Globalization;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    public partial class VendorController : Controller
    {
        /// <summary>
        /// Both filters are optional: a DateFormat other than Year, CurrentMonth, Last30Month or
        /// Week, with no date pair, leaves the all-time ranking in place.
        /// </summary>
        [HttpGet]
        public ActionResult BestSellingProduct(string DateFormat, string StartDate, string EndDate)
        {
            // Starts empty, so the no-vendor path returns an empty JSON array.
            List<BestSellingProductList> objBestSellingProductList = new List<BestSellingProductList>();
            using (var dbTaps = new TapsDataAccess.Model.TapsEntities())
            {

                // Maps the signed-in user name to its user id, then to the vendor row; a user with
                // no vendor row gets the empty result.
                var userId = dbTaps.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                var vendor = dbTaps.tblVendors.Where(x => x.idUser == userId).FirstOrDefault();
                if (vendor != null)
                {
                   
                    int VendorId = vendor.id;
                    DateTime dateNow = DateTime.Today;
                  
                    // All-time ranking: after AsEnumerable, the vendor filter, the grouping by
                    // product and the quantity sum run in memory over the loaded order items;
                    // Take(3) yields fewer entries when the vendor has sold fewer than three
                    // products.
                    var objBestSellingList = dbTaps.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId).GroupBy(x => x.ProductId)
               .Select(z => new
               {
                   idProduct = z.Key,
                   total = z.Sum(y => y.Quantity),
               }).OrderByDescending(x => x.total).Take(3).ToList();

                    if (DateFormat == "Year") {
                        // The Year range starts at midnight on the first day of the current
                        // calendar year.
                        DateTime FirstYearDay = new DateTime(DateTime.Now.Year, 1, 1);
                        // LastYearDay is the midnight after 31 December, so all of that day is
                        // included.
                        DateTime LastYearDay = new DateTime(DateTime.Now.Year, 12, 31).AddDays(1);

                        objBestSellingList = dbTaps.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId
                        && x.tblOrder.CreatedOnUtc >= FirstYearDay && x.tblOrder.CreatedOnUtc < LastYearDay).GroupBy(x => x.ProductId)
                        .Select(z => new
                        {
                            idProduct = z.Key,
                            total = z.Sum(y => y.Quantity),
                        }).OrderByDescending(x => x.total).Take(3).ToList();
                    }
                    if(DateFormat == "CurrentMonth")
                    {
                        // Going back Day minus one days lands on the first of the month: on the
                        // 17th, AddDays(-16) gives the 1st at 00:00.
                        DateTime thisMonthStart = dateNow.AddDays(1 - dateNow.Day);
                        // One second before the next month's first midnight, so the last day at
                        // 23:59:59; the check below includes both ends.
                        DateTime thisMonthEnd = thisMonthStart.AddMonths(1).AddSeconds(-1);

                        objBestSellingList = dbTaps.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId
                         && x.tblOrder.CreatedOnUtc >= thisMonthStart && x.tblOrder.CreatedOnUtc <= thisMonthEnd).GroupBy(x => x.ProductId)
                         .Select(z => new
                         {
                             idProduct = z.Key,
                             total = z.Sum(y => y.Quantity),
                         }).OrderByDescending(x => x.total).Take(3).ToList();
                    }
                    if (DateFormat == "Last30Month")
                    {
                        // Unlike the calendar ranges, this window rolls from the current time: at
                        // 10:00 now, it counts orders from 10:00 thirty days earlier up to now.
                        DateTime CurrentDate = DateTime.Now;
                        DateTime Last30Date = CurrentDate.AddDays(-30);

                        objBestSellingList = dbTaps.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId
                         && x.tblOrder.CreatedOnUtc >= Last30Date && x.tblOrder.CreatedOnUtc <= CurrentDate).GroupBy(x => x.ProductId)
                         .Select(z => new
                         {
                             idProduct = z.Key,
                             total = z.Sum(y => y.Quantity),
                         }).OrderByDescending(x => x.total).Take(3).ToList();
                    }
                    
                    if (DateFormat == "Week")
                    {
                        // A rolling seven-day window that ends at the current time, with both ends
                        // included.
                        DateTime weekEnd = DateTime.Now;
                        DateTime weekStart = weekEnd.AddDays(-7);

                        objBestSellingList = dbTaps.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId
                        && x.tblOrder.CreatedOnUtc >= weekStart && x.tblOrder.CreatedOnUtc <= weekEnd).GroupBy(x => x.ProductId)
                       .Select(z => new
                       {
                           idProduct = z.Key,
                           total = z.Sum(y => y.Quantity),
                       }).OrderByDescending(x => x.total).Take(3).ToList();
                    }
                    // This check comes after the DateFormat branches, so a complete custom range
                    // replaces any ranking they chose; if only one date is given, the pair is
                    // ignored.
                    if (StartDate != null && EndDate != null)
                    {
                        // The en-US culture with the fixed MM/dd/yyyy pattern keeps parsing
                        // independent of the server culture; input in any other format makes
                        // ParseExact throw.
                        var provider = new CultureInfo("en-US");
                        DateTime startDate = DateTime.ParseExact(StartDate, "MM/dd/yyyy", provider);
                        // endDate is the midnight after the end day, so all of the end day counts;
                        // for 03/01/2024 to 03/31/2024 the range runs up to 04/01/2024 00:00:00.
                        DateTime endDate = DateTime.ParseExact(EndDate, "MM/dd/yyyy", provider).AddDays(1);

                        objBestSellingList = dbTaps.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId
                        && x.tblOrder.CreatedOnUtc >= startDate && x.tblOrder.CreatedOnUtc < endDate).GroupBy(x => x.ProductId)
                       .Select(z => new
                       {
                           idProduct = z.Key,
                           total = z.Sum(y => y.Quantity),
                       }).OrderByDescending(x => x.total).Take(3).ToList();
                    }
                    // Holds the product ids in rank order; their positions in this list set the
                    // order of the final result.
                    List<int?> listProducts = new List<int?>();
                    for (int i = 0; i < objBestSellingList.Count; i++)
                    {
                        listProducts.Add(objBestSellingList[i].idProduct);
                    }
                    // Loads the order items of the top products, then keeps one row per product, in
                    // rank order.
                    objBestSellingProductList = dbTaps.tblOrderItems.Where(x => listProducts.Contains(x.ProductId)).Select(x => new BestSellingProductList
                    {
                        id = x.id,
                        idProduct = x.ProductId,
                        Status = x.tblProductMgmt.StockStatus == 1 ? "In Stock" : "Not In Stock",
                        ProductName = x.tblProductMgmt.Name,
                        Description = x.tblProductMgmt.Description,
                        ImageUrl = x.tblProductMgmt.ImageUrl,
                        Warranty = x.tblProductMgmt.Warranty,
                        Price = x.tblProductMgmt.SalePrice
                    }).ToList().GroupBy(x => x.idProduct).Select(x => x.First()).OrderBy(x => listProducts.IndexOf(x.idProduct)).ToList();
                    // AllowGet is required because MVC otherwise refuses to return JSON to a GET
                    // request.
                    return Json(objBestSellingProductList, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Returns the empty list set at the start.
                    return Json(objBestSellingProductList, JsonRequestBehavior.AllowGet);
                }
             }
        }
    }
}
