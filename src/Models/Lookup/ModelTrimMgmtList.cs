/*
 * Holds a trim row linked to a model by idModel, with both the trim and model names, an optional
 * sequence and creator and modifier audit fields.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ModelTrimMgmtList
    {
        public int row { get; set; }
        public int id { get; set; }
        public int idModel { get; set; }
        public string TrimName { get; set; }
        public int idTrim { get; set; }
        public string ModelName { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
