/*
 * Holds a menu item: its label, title attribute, URL and location, the page it points to by name,
 * type and optional id, and an optional Parent value.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class MenuMgmtList
    {
        public string PageName { get; set; }
        public int id { get; set; }
        public string MenuLabel { get; set; }
        public string TitleAttribute { get; set; }
        public string MenuURL { get; set; }
        public int? Parent { get; set; }
        public string Location { get; set; }
        public string Name { get; set; }
        public string PageType { get; set; }
        public int? Pageid { get; set; }
    }
}
