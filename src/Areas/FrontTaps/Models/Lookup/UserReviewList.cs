/*
 * Holds one user's review of a product. Rate is stored as a string, while Average is a
 * non-nullable decimal that defaults to 0 when not set.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class UserReviewList
    {
        public int id { get; set; }
        public Guid idUser { get; set; }
        public string Review { get; set; }
        public string Rate { get; set; }
        public int idProduct { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public decimal Average { get; set; }
    }
}
