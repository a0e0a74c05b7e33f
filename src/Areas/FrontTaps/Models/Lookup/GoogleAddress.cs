/*
 * Pairs workshop and title text with a latitude/longitude point and an integer id.
 */
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class GoogleAddress
    {
        public string WorkShop { get; set; }
        public string Title { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public int Id { get; set; }
    }
}
