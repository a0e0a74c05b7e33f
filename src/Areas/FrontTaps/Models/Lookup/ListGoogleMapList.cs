/*
 * Holds one map point, linked by idAuthorizeWorkshop, with an address and title; Latitude and
 * Longitude are nullable, so a point may lack coordinates.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class ListGoogleMapList
    {
        public int id { get; set; }
        public int idAuthorizeWorkshop { get; set; }
        public Nullable<double> Latitude { get; set; }
        public Nullable<double> Longitude { get; set; }
        public string Address { get; set; }
        public string Title { get; set; }
    }
}
