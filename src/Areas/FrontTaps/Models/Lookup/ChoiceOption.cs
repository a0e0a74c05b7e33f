using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    /// <summary>
    /// One selectable entry of a choice list.
    /// </summary>
    public class ChoiceOption
    {
        public string label { get; set; }
        public string title { get; set; }
        public int value { get; set; }
        public bool selected { get; set; }
    }
}
