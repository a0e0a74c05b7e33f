/*
 * List row for a workshop: its own contact and image fields, plus the location ids and the
 * matching country, state and city names, so a view can show names without looking them up.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class WorkshopeMgmtList
    {
        public int id { get; set; }
        public string Name { get; set; }
        public string PersonInCharge { get; set; }
        public string Address { get; set; }
        public string CompanyNumber { get; set; }
        public string ContactNumber { get; set; }
        public string Email { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// The location ids and Verified are nullable, so a row may have none of them set.
        /// </summary>
        public int? idCountry { get; set; }
        public int? idState { get; set; }
        public int? idCity { get; set; }
        public bool? Verified { get; set; }
        public string CountryName { get; set; }
        public string StateName { get; set; }
        public string CityName { get; set; }
    }
}
