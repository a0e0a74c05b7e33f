/*
 * List row for an engine: id, name and creation stamp, with no modified fields.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class EngineList
    {
        public int id { get; set; }
        public string Name { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
