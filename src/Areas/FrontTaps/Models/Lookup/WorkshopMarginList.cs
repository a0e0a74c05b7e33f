/*
 * Carries one authorised workshop's margin figures: this month's total, total commission and the
 * workshop's commission, each nullable. It also has the workshop id and a creation timestamp;
 * nothing here computes any of these amounts.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class WorkshopMarginList
    {
        public int id { get; set; }
        public Nullable<decimal> ThisMonthTotal { get; set; }
        public string AuthorizeWorkshopName { get; set; }
        public Nullable<decimal> TotalCommission { get; set; }
        public Nullable<decimal> AuthorizeWorkshopCommission { get; set; }
        public Nullable<int> AuthorizeWorkId { get; set; }
        public Nullable<System.DateTime> CreatedOnUtc { get; set; }
    }
}
