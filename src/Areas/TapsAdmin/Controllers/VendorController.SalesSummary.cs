/*
 * Serves a vendor's sales summary as JSON for a chosen period. The signed-in user name is mapped
 * to a user id, then to a vendor row, and that vendor's order items are filtered by order creation
 * time to give total sales, a count of items with status 5, the item count, and a daily average.
 * The period comes either from DateFormat or from an explicit StartDate and EndDate pair. The
 * branches run in sequence and write the same four dictionary keys, so a later matching branch
 * replaces an earlier one's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using System.Drawing.Printing;
using System.Web.UI;
using System.Data;
using Taps5.Models;
using DevExpress.Web.Mvc;
using System.Data.Entity;
using Newtonsoft.Json;
using System.Data.SqlClient;
using OfficeOpenXml;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    [Authorize(Roles="Vendor")]    
    public partial class VendorController : Controller
    {
        #region Sales Graph Data
        /// <summary>
        /// GET-only action. A vendor with no order items gets a bare 0; otherwise it gets a
        /// dictionary with TotalSales, TotalOrders, ItemsPurchased and AverageDailySales. The
        /// dictionary is empty when DateFormat is unrecognised and no complete date pair is given,
        /// or when only some of the three arguments are supplied.
        /// </summary>
        [HttpGet]
        public ActionResult SalesGraphData(string DateFormat, string StartDate, string EndDate)
        {
            // The lengths of the 30-day and 7-day windows, and the fixed divisors of their averages.
            int lastMonthDays = 30;
            int lastweekDays = 7;
            Dictionary<string, object> SalesGraphData = new Dictionary<string, object>();
            DateTime CurrentDate = DateTime.Today;
            // The context is disposed when the using block ends, so every query must run before
            // either return statement.
            using(var TapsDB = new TapsDataAccess.Model.TapsEntities())
            {
                decimal avgDailySales;
                avgDailySales = 0;
                Guid UserId = TapsDB.aspnet_Users.Where(x => x.UserName == User.Identity.Name).FirstOrDefault().UserId;
                // If no vendor row matches the user, VendorId stays 0, and the later queries
                // filter on vendor id 0.
                int VendorId = 0;
                var tblVendor = TapsDB.tblVendors.Where(x => x.idUser == UserId).FirstOrDefault();
                if (tblVendor != null)
                {
                    VendorId = tblVendor.id;
                }
                // This only tests whether the vendor has any order item at all. If none exist, the
                // else branch returns the plain number 0 instead of the dictionary.
                var tblOrderDetails = TapsDB.tblOrderItems.Where(x => x.tblProductMgmt.idVendor == VendorId).FirstOrDefault();
                if (tblOrderDetails != null)
                {
                    DateTime OrderStartDate;
                    double saleSpanInDays;
                    decimal? totalSales;
                    int totalOrders, ItemsPurchased;
                    TimeSpan ts;
                    // All-time totals apply only when all three arguments are null.
                    if (DateFormat == null && StartDate == null && EndDate == null)
                    {
                        // The earliest order's CreatedOnUtc is subtracted from local DateTime.Now,
                        // giving the fractional number of days the vendor has been selling.
                        OrderStartDate = TapsDB.tblOrderItems.Where(x => x.tblProductMgmt.idVendor == VendorId).OrderBy(x=>x.tblOrder.CreatedOnUtc).Take(1).FirstOrDefault().tblOrder.CreatedOnUtc;
                        ts = DateTime.Now - OrderStartDate;
                        saleSpanInDays = ts.TotalDays;
                        // AsEnumerable moves the filter and sum into memory, so every order item
                        // row is read and its product is loaded for the vendor check. The same
                        // pattern repeats in each branch.
                        totalSales = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId).Sum(x => x.PriceInclTax);
                        SalesGraphData["TotalSales"] = totalSales;
                        // This counts order items whose status id is 5, not distinct orders.
                        totalOrders = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.idOrderStatus == 5).Count();
                        SalesGraphData["TotalOrders"] = totalOrders;
                        ItemsPurchased = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId).Count();
                        SalesGraphData["ItemsPurchased"] = ItemsPurchased;
                        // The average spreads all-time sales over the days since the first order.
                        // For example, 300 in sales over a 10-day span gives 30.
                        SalesGraphData["AverageDailySales"] = Convert.ToDouble(totalSales) / saleSpanInDays;
                    }

                    if(DateFormat == "Year")
                    {
                        // Boundaries come from the local calendar year of DateTime.Now, but they
                        // are compared against CreatedOnUtc values.
                        DateTime FirstYearDay = new DateTime(DateTime.Now.Year, 1, 1);
                        DateTime LastYearDay = new DateTime(DateTime.Now.Year, 12, 31).AddDays(1);
                        // LastYearDay is the midnight after 31 December, so the span is 365 days in
                        // a common year and 366 in a leap year.
                        ts = LastYearDay - FirstYearDay;
                        double yearSaleSpanInDays = ts.TotalDays;
                        // The upper bound is the midnight after 31 December, so all of that day is
                        // in the year.
                        var SalesYear = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= FirstYearDay && x.tblOrder.CreatedOnUtc < LastYearDay).Sum(x => x.PriceInclTax);
                        SalesGraphData["TotalSales"] = SalesYear;
                        var TotalOrdersInYear = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.idOrderStatus == 5 && x.tblOrder.CreatedOnUtc >= FirstYearDay && x.tblOrder.CreatedOnUtc < LastYearDay).Count();
                        SalesGraphData["TotalOrders"] = TotalOrdersInYear;
                        var ItemsInYear = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= FirstYearDay && x.tblOrder.CreatedOnUtc < LastYearDay).Count();
                        SalesGraphData["ItemsPurchased"] = ItemsInYear;
                        SalesGraphData["AverageDailySales"] = Convert.ToDouble(SalesYear) / yearSaleSpanInDays;


                    }

                    if (DateFormat == "CurrentMonth")
                    {
                        // This steps back to day 1 of the current month; on the 15th it adds -14
                        // days.
                        DateTime thisMonthStart = CurrentDate.AddDays(1 - CurrentDate.Day);
                        // The end is the last second of the month, and the comparisons below are
                        // inclusive of it. The span is one second short of whole days; a 30-day
                        // month gives about 29.99999.
                        DateTime thisMonthEnd = thisMonthStart.AddMonths(1).AddSeconds(-1);
                        ts = thisMonthEnd - thisMonthStart;
                        double monthSaleSpanInDays = ts.TotalDays;
                        var SalesCurrentMonth = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= thisMonthStart && x.tblOrder.CreatedOnUtc <= thisMonthEnd).Sum(x => x.PriceInclTax);
                        SalesGraphData["TotalSales"] = SalesCurrentMonth;
                        var TotalOrdersCurrentMonth = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.idOrderStatus == 5 && x.tblOrder.CreatedOnUtc >= thisMonthStart && x.tblOrder.CreatedOnUtc <= thisMonthEnd).Count(); ;
                        SalesGraphData["TotalOrders"] = TotalOrdersCurrentMonth;
                        var ItemsCurrentMonth = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= thisMonthStart && x.tblOrder.CreatedOnUtc <= thisMonthEnd).Count();
                        SalesGraphData["ItemsPurchased"] = ItemsCurrentMonth;
                        SalesGraphData["AverageDailySales"] = Convert.ToDouble(SalesCurrentMonth) / monthSaleSpanInDays;
                    }

                    // This is a rolling window ending at the current instant, not a calendar
                    // month.
                    if (DateFormat == "Last30Month")
                    {
                        DateTime CurrentTime = DateTime.Now;
                        // The start is exactly 30 days before now, including the time of day.
                        DateTime Last30Date = CurrentTime.AddDays(-lastMonthDays);
                        var TotalSalesLast30 = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= Last30Date && x.tblOrder.CreatedOnUtc <= CurrentTime).Sum(x => x.PriceInclTax);
                        SalesGraphData["TotalSales"] = TotalSalesLast30;
                        var TotalOrdersLast30 = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.idOrderStatus == 5 && x.tblOrder.CreatedOnUtc >= Last30Date && x.tblOrder.CreatedOnUtc <= CurrentTime).Count();
                        SalesGraphData["TotalOrders"] = TotalOrdersLast30;
                        var Last30DaysItems = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= Last30Date && x.tblOrder.CreatedOnUtc <= CurrentTime).Count();
                        SalesGraphData["ItemsPurchased"] = Last30DaysItems;
                        // Dividing a decimal? by an int keeps the result a decimal, unlike the
                        // other branches, which produce a double. It always divides by the fixed
                        // 30; for example, 600 in sales gives 20.
                        SalesGraphData["AverageDailySales"] = TotalSalesLast30 / lastMonthDays;
                    }

                    //Last Week
                    if (DateFormat == "Week")
                    {
                        DateTime weekEnd = DateTime.Now;
                        // This is a rolling seven-day window ending now. It is inclusive at both
                        // ends, like the 30-day branch.
                        DateTime weekStart = weekEnd.AddDays(-lastweekDays);
                        var salesThisWeek = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= weekStart && x.tblOrder.CreatedOnUtc <= weekEnd).Sum(x => x.PriceInclTax);
                        SalesGraphData["TotalSales"] = salesThisWeek;
                        var totalOrdersthisWeek = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.idOrderStatus == 5 && x.tblOrder.CreatedOnUtc >= weekStart && x.tblOrder.CreatedOnUtc <= weekEnd).Count();
                        SalesGraphData["TotalOrders"] = totalOrdersthisWeek;
                        var ItemthisWeek = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= weekStart && x.tblOrder.CreatedOnUtc <= weekEnd).Count();
                        SalesGraphData["ItemsPurchased"] = ItemthisWeek;
                        // The average divides by the fixed 7 regardless of the sales in the
                        // window; 140 in sales gives 20.
                        SalesGraphData["AverageDailySales"] = salesThisWeek / lastweekDays;
                    }

                    // This runs after the DateFormat branches, so a complete date pair overrides
                    // any period values already written. If only one of the two dates is given,
                    // this branch is skipped.
                    if (StartDate != null && EndDate != null)
                    {
                        // A fixed en-US culture keeps parsing independent of the server's culture
                        // settings.
                        System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US");
                        // Both dates must be exactly MM/dd/yyyy, or ParseExact throws
                        // FormatException. The range ends at the midnight after EndDate, so all of
                        // the end day counts.
                        DateTime startDate = DateTime.ParseExact(StartDate, "MM/dd/yyyy", provider);
                        DateTime endDate = DateTime.ParseExact(EndDate, "MM/dd/yyyy", provider).AddDays(1);
                        // For example, 01/01/2024 to 01/08/2024 gives 8 days, and a single day gives
                        // 1.
                        ts = endDate - startDate;
                        double rangeSaleSpanInDays = ts.TotalDays;
                        // The end bound is exclusive because endDate is already the following
                        // midnight.
                        var salesInRange = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= startDate && x.tblOrder.CreatedOnUtc < endDate).Sum(x => x.PriceInclTax);
                        SalesGraphData["TotalSales"] = salesInRange;
                        var ordersInRange = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.idOrderStatus == 5 && x.tblOrder.CreatedOnUtc >= startDate && x.tblOrder.CreatedOnUtc < endDate).Count();
                        SalesGraphData["TotalOrders"] = ordersInRange;
                        var itemsInRange = TapsDB.tblOrderItems.AsEnumerable().Where(x => x.tblProductMgmt.idVendor == VendorId && x.tblOrder.CreatedOnUtc >= startDate && x.tblOrder.CreatedOnUtc < endDate).Count();
                        SalesGraphData["ItemsPurchased"] = itemsInRange;
                        SalesGraphData["AverageDailySales"] = Convert.ToDouble(salesInRange) / rangeSaleSpanInDays;
                    }

                    // AllowGet is required for MVC to return JSON from a GET request.
                    return Json(SalesGraphData, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    return Json(avgDailySales, JsonRequestBehavior.AllowGet);
                }

            }
        }

        #endregion
    }
}
