/*
 * Data holder with just an id and a name.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ProductNameList
    {
        public int id { get; set; }
        public string Name { get; set; }
    }
}
