using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    /// <summary>
    /// One selectable document entry for a choice list.
    /// </summary>
    public class Document
    {
        public string label { get; set; }
        public string title { get; set; }
        public int value { get; set; }
        public bool selected { get; set; }
    }
}
