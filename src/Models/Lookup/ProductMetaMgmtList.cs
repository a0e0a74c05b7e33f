/*
 * Holds one key/value string pair linked to a product through idProduct, with the product name and
 * a row number.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ProductMetaMgmtList
    {
        public int RowNum { get; set; }
        public string ProductName { get; set; }
        public int id { get; set; }
        public int idProduct { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }
    }
}
