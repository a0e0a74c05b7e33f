/*
 * Data holder with three strings: image, thumb and folder.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ckEditor
    {
        public string image { get; set; }
        public string thumb { get; set; }
        public string folder { get; set; }
    }
}
