/*
 * List row with an id, a make name and a separate idMake value.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class MakeMgmtList
    {
        public int id { get; set; }
        public string Make { get; set; }
        public int idMake { get; set; }
    }
}
