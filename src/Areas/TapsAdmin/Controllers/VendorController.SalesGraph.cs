/*
 * Returns, as JSON, per-day order totals for the vendor tied to the signed-in user. GraphData
 * turns the identity name into a user id and then into a vendor id. If that vendor has no order
 * items it returns null data; otherwise it picks a date range from DateFormat, or from StartDate
 * and EndDate. Each branch runs one grouped query over that vendor's order items, summing price,
 * quantity and price minus unit price per calendar day. Each request opens and disposes its own
 * TapsEntities context, and nothing is kept between calls.
 */
#region Using Directives

using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using TapsDataAccess.Model;

#endregion


namespace Taps5.Areas.TapsAdmin.Controllers
{
    public partial class VendorController : Controller
    {

        /// <summary>
        /// Branch order decides the range. The default range applies only when all three arguments
        /// are null. Named DateFormat values are checked before the custom range, so "Year" with
        /// both dates set still gives the current year. Any other mix, such as an unknown
        /// DateFormat with only StartDate, matches no branch and leaves graphData null.
        /// </summary>
        [HttpGet]
        public ActionResult GraphData(string DateFormat, string StartDate, string EndDate)
        {
            using (TapsEntities tapsEntities = new TapsEntities())
            {
                // VendorId stays 0 when the user has no vendor row, and the queries below then
                // filter on idVendor == 0.
                int VendorId = 0;
                // The user row is matched on a UserName equal to the signed-in identity name.
                Guid UserId = tapsEntities.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                var vendor = tapsEntities.tblVendors.Where(x => x.idUser == UserId).FirstOrDefault();
                if (vendor != null)
                {
                    VendorId = vendor.id;
                }
                // Holds whichever branch's list is built, and stays null when no branch matches.
                dynamic graphData = null;
                // Today at midnight; only the CurrentMonth branch uses it.
                DateTime date = DateTime.Today;
                // This only checks that a row exists. It also guarantees that the earliest-order
                // query in the default branch finds a row.
                var vendorOrders = tapsEntities.tblOrderItems.Where(x => x.tblProductMgmt.idVendor == VendorId).FirstOrDefault();
                if (vendorOrders != null)
                {
                    // With no arguments, the range runs from 1 January of the year of the vendor's
                    // earliest order to the end of the current year.
                    if (DateFormat == null && StartDate == null && EndDate == null)
                    {
                        
                        // Get OrderCreatedDate from Orders in which the current Vendor's Products are located or sold
                        DateTime firstOrderDateTime = tapsEntities.tblOrderItems.Where(x => x.tblProductMgmt.idVendor == VendorId).OrderBy(x => x.tblOrder.CreatedOnUtc).Take(1).FirstOrDefault().tblOrder.CreatedOnUtc;
                        // The group key is day, month and year, so the same calendar day in
                        // different years makes groups of its own; the year filter only bounds the
                        // range.
                        var grpData = from item in tapsEntities.tblOrderItems
                                      where item.tblOrder.CreatedOnUtc.Year >= firstOrderDateTime.Year
                                      && item.tblOrder.CreatedOnUtc.Year <= DateTime.Now.Year
                                      && item.tblProductMgmt.idVendor == VendorId
                                      group item by (item.tblOrder.CreatedOnUtc.Day + " " + item.tblOrder.CreatedOnUtc.Month + " " + item.tblOrder.CreatedOnUtc.Year) into grp
                                      select new
                                      {
                                          // The key is the day, the month and the year apart by
                                          // spaces, e.g. 5 March 2024 gives "5 3 2024". Results are
                                          // not sorted, so the client has to order them.
                                          DateMonth = grp.Key,
                                          PriceInclTax = grp.Sum(x => x.PriceInclTax).Value,
                                          RevenueProfit = (grp.Sum(x => x.PriceInclTax).Value - grp.Sum(x => x.UnitPriceInclTax).Value),
                                          Quantity = grp.Sum(x => x.Quantity).Value
                                      };
                        // ToList runs the query inside the using block. A deferred query would
                        // only run when the JSON is written, after the context has been disposed.
                        graphData = grpData.ToList();
                    }
                    else if (DateFormat == "Year")
                    {
                        // The upper bound is the midnight after 31 December, so all of that day is
                        // in the range.
                        DateTime FirstYearDay = new DateTime(DateTime.Now.Year, 1, 1);
                        DateTime LastYearDay = new DateTime(DateTime.Now.Year, 12, 31).AddDays(1);

                        // Day and month alone are enough as the key, because the range covers a
                        // single year.
                        var grpData = from item in tapsEntities.tblOrderItems
                                      where item.tblOrder.CreatedOnUtc >= FirstYearDay
                                      && item.tblOrder.CreatedOnUtc < LastYearDay
                                      && item.tblProductMgmt.idVendor == VendorId
                                      group item by (item.tblOrder.CreatedOnUtc.Day + " " + item.tblOrder.CreatedOnUtc.Month) into grp
                                      select new
                                      {
                                          // RevenueProfit is the group's summed PriceInclTax minus
                                          // its summed UnitPriceInclTax. For example, items priced
                                          // 30 and 20 with unit prices 10 and 20 give 50 - 30 =
                                          // 20.
                                          DateMonth = grp.Key,
                                          PriceInclTax = grp.Sum(x => x.PriceInclTax).Value,
                                          RevenueProfit = (grp.Sum(x => x.PriceInclTax).Value - grp.Sum(x => x.UnitPriceInclTax).Value),
                                          Quantity = grp.Sum(x => x.Quantity).Value
                                      };

                        graphData = grpData.ToList();
                    }
                    else if (DateFormat == "CurrentMonth")
                    { 
                        // If today is 17 April, AddDays(1 - 17) goes back 16 days to 1 April at
                        // midnight, because date carries no time of day.
                        var thisMonthStart = date.AddDays(1 - date.Day);
                        // One month on, less one second, gives 30 April 23:59:59, which is the
                        // inclusive upper bound used below.
                        var thisMonthEnd = thisMonthStart.AddMonths(1).AddSeconds(-1);
                        var grpData = from item in tapsEntities.tblOrderItems
                                      where item.tblOrder.CreatedOnUtc >= thisMonthStart
                                            && item.tblOrder.CreatedOnUtc <= thisMonthEnd
                                            && item.tblProductMgmt.idVendor == VendorId
                                      group item by (item.tblOrder.CreatedOnUtc.Day + " " + item.tblOrder.CreatedOnUtc.Month) into grp
                                      select new
                                      {
                                          // The sums come back nullable and are unwrapped with
                                          // .Value, so each row holds plain numbers. The keys look
                                          // like "17 4".
                                          DateMonth = grp.Key,
                                          PriceInclTax = grp.Sum(x => x.PriceInclTax).Value,
                                          RevenueProfit = (grp.Sum(x => x.PriceInclTax).Value - grp.Sum(x => x.UnitPriceInclTax).Value),
                                          Quantity = grp.Sum(x => x.Quantity).Value
                                      };
                        graphData = grpData.ToList();
                    }
                    else if (DateFormat == "Last30Month")
                    { 
                        // This window starts 30 days back at the current time of day, not at
                        // midnight. Orders placed earlier on that first day are left out.
                        var CurrentDate = DateTime.Now;
                        var Last30Date = CurrentDate.AddDays(-30);
                        // The window spans at most 31 calendar days, so a day and month can't
                        // repeat in it. From 20 December to 19 January, for example, the keys run
                        // "20 12" to "19 1".
                        var grpData = from item in tapsEntities.tblOrderItems
                                      where item.tblOrder.CreatedOnUtc >= Last30Date
                                            && item.tblOrder.CreatedOnUtc <= CurrentDate
                                            && item.tblProductMgmt.idVendor == VendorId
                                      group item by (item.tblOrder.CreatedOnUtc.Day + " " + item.tblOrder.CreatedOnUtc.Month) into grp
                                      select new
                                      {
                                          // The columns here match the other branches, so the
                                          // client reads every range the same way.
                                          DateMonth = grp.Key,
                                          PriceInclTax = grp.Sum(x => x.PriceInclTax).Value,
                                          RevenueProfit = (grp.Sum(x => x.PriceInclTax).Value - grp.Sum(x => x.UnitPriceInclTax).Value),
                                          Quantity = grp.Sum(x => x.Quantity).Value
                                      };
                        graphData = grpData.ToList();
                    }
                    else if (DateFormat == "Week")
                    {
                        // The upper bound is the moment of the call.
                        var weekEnd = DateTime.Now;
                        // Seven days back from now covers up to eight calendar days. At Wednesday
                        // 14:00, both Wednesdays appear, the earlier one only from 14:00.
                        var weekStart = weekEnd.AddDays(-7);
                        var grpData = from item in tapsEntities.tblOrderItems
                                      where item.tblOrder.CreatedOnUtc >= weekStart
                                            && item.tblOrder.CreatedOnUtc <= weekEnd
                                            && item.tblProductMgmt.idVendor == VendorId
                                      group item by (item.tblOrder.CreatedOnUtc.Day + " " + item.tblOrder.CreatedOnUtc.Month) into grp
                                      select new
                                      {
                                          // The same per-day sums as in the other branches, keyed
                                          // by day and month.
                                          DateMonth = grp.Key,
                                          PriceInclTax = grp.Sum(x => x.PriceInclTax).Value,
                                          RevenueProfit = (grp.Sum(x => x.PriceInclTax).Value - grp.Sum(x => x.UnitPriceInclTax).Value),
                                          Quantity = grp.Sum(x => x.Quantity).Value
                                      };

                        graphData = grpData.ToList();
                    }
                    else if (StartDate != null && EndDate != null)
                    {

                        // The exact MM/dd/yyyy pattern with en-US culture reads "03/05/2024" as 5
                        // March. Any other shape throws a FormatException.
                        CultureInfo culture = new CultureInfo("en-US");
                        DateTime startDate = DateTime.ParseExact(StartDate, "MM/dd/yyyy", culture);
                        // endDate is the midnight after that day, so all orders of the end day are
                        // in.
                        DateTime endDate = DateTime.ParseExact(EndDate, "MM/dd/yyyy", culture).AddDays(1);

                        // The key includes the year because a custom range can cross a year
                        // boundary.
                        var grpData = from item in tapsEntities.tblOrderItems
                                      where item.tblOrder.CreatedOnUtc >= startDate
                                            && item.tblOrder.CreatedOnUtc < endDate
                                            && item.tblProductMgmt.idVendor == VendorId
                                      group item by (item.tblOrder.CreatedOnUtc.Day + " " + item.tblOrder.CreatedOnUtc.Month + " " + item.tblOrder.CreatedOnUtc.Year) into grp
                                      select new
                                      {
                                          // With a year in the key, "5 3 2024" and "5 3 2025" stay
                                          // separate groups.
                                          DateMonth = grp.Key,
                                          PriceInclTax = grp.Sum(x => x.PriceInclTax).Value,
                                          RevenueProfit = (grp.Sum(x => x.PriceInclTax).Value - grp.Sum(x => x.UnitPriceInclTax).Value),
                                          Quantity = grp.Sum(x => x.Quantity).Value
                                      };
                        graphData = grpData.ToList();

                    }

                    // AllowGet is needed because this action answers GET, and MVC's JsonResult
                    // refuses GET requests by default.
                    return Json(graphData, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    // Reached when the vendor has no order items, so graphData is still null.
                    return Json(graphData, JsonRequestBehavior.AllowGet);
                }

            }
        }


    }
}
