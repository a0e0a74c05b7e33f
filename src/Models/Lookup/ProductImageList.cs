/*
 * Links a product to a media entry by idProduct and idMedia, with the product name, a media image
 * string and a row number.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ProductImageList
    {
        public int id { get; set; }
        public int idProduct { get;set; }
        public int idMedia { get; set; }
        public int RowNum { get; set; }
        public string ProductName { get; set; }
        public string MediaImage { get; set; }
    }
}
