/*
 * Holds a vendor id and name, a component name, a remark and a non-nullable Flag that defaults to
 * false.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class RecommendedComponentList
    {
        public int id { get; set; }
        public int idVendor { get; set; }
        public string VendorName { get; set; }
        public string ComponentName { get; set; }
        public string Remark { get; set; }
        public bool Flag { get; set; }

    }
}
