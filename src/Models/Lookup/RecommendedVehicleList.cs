/*
 * Holds make, trim and model names, a FromYear and ToYear pair kept as strings, a remark, a vendor
 * id and name, and a bool Flag.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class RecommendedVehicleList
    {
        public int id {get;set;}
        public string Make {get;set;}
        public string Trim {get;set;}
        public string Model {get;set;}
        public string FromYear {get;set;}
        public string ToYear {get;set;}
        public string Remark {get;set;}
        public int idVendor { get; set; }
        public bool Flag { get; set; }
        public string VendorName { get; set; }
    }
}
