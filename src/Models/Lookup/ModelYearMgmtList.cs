/*
 * Holds a model year row; idModel and Year are nullable ints, so either may be absent, and it
 * carries the model name, an optional sequence and audit fields.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ModelYearMgmtList
    {
        public int RowNum { get; set; }
        public int id { get; set; }
        public string ModelName { get; set; }
        public int? idModel { get; set; }
        public int? Year { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
