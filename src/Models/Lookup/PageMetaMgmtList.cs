/*
 * Holds one key/value string pair linked to a page through idPage, with the page's name and a row
 * number.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class PageMetaMgmtList
    {
        public int RowNum { get; set; }
        public int id { get; set; }
        public int idPage { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }
        public string PageName { get; set; }
    }
}
