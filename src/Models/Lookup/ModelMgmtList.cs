/*
 * Holds a row linked to a make by idMake, carrying the make's name, the row's own name, an
 * optional sequence and creator and modifier audit fields.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ModelMgmtList
    {
        public int id { get; set; }
        public string Make { get; set; }
        public int idMake { get; set; }
        public string Name { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
