/*
 * Holds a media entry: row number, id, file name, author, caption, alt text, description and name.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class MediaMgmtList
    {
        public int RowNum { get; set; }
        public int id { get; set; }
        public string FileName { get; set; }
        public string Author { get; set; }
        public string Caption { get; set; }
        public int? AltText { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
    }
}
