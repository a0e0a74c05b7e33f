/*
 * Holds one key/value string pair linked to a menu through idMenu, with the menu's name.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class MenuMetaMgmtList
    {
        public int id { get; set; }
        public int idMenu { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }
        public string MenuName { get; set; }
    }
}
