/*
 * Pairs an id and a BannerId with the banner's name, an image URL, alt text, a link URL and a
 * description.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class BannerMgmtList
    {
        public int id { get; set; }
        public int BannerId { get; set; }
        public string BannerName { get; set; }
        public string ImageUrl { get; set; }
        public string alt { get; set; }
        public string UrlLink { get; set; }
        public string Description { get; set; }
    }
}
