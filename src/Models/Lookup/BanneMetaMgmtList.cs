/*
 * Holds one key/value string pair linked to a banner through idBanner, plus the banner's name, a
 * row number and an id.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class BanneMetaMgmtList
    {
        public int id { get; set; }
        public int RowNum { get; set; }
        public string BannerName { get; set; }
        public int idBanner { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }
    }
}
