/*
 * Data holder with an id, a row number and a name.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class BannerList
    {
        public int id { get; set; }
        public int RowNum { get;set; }
        public string Name { get; set; }

    }
}
