/*
 * List row for a trim that carries its model's id and name, plus who created and last changed the
 * trim and when.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class TrimMgmtList
    {
        public int id { get; set; }
        public string Trim { get; set; }
        public int idModel { get; set; }
        public string ModelName { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
