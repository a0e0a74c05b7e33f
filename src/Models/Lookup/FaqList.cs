/*
 * Data holder with an id, a type, a description and an optional sequence number.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class FaqList
    {
        public int id { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int? Seq { get; set; }
    }
}
