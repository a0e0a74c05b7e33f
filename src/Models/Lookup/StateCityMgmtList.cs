/*
 * Holds a row linked to a state by the non-nullable idState, with the state name, the row's own
 * name and short name, an optional sequence and audit fields.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class StateCityMgmtList
    {
        public int row { get; set; }
        public int id { get; set; }
        public string StateName { get; set; }
        public int idState { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
