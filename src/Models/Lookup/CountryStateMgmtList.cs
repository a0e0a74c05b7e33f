/*
 * Holds a row tied to a country through the non-nullable idCountry, carrying the country's name
 * beside the row's own name, short name, optional sequence and audit fields.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class CountryStateMgmtList
    {
        public int row { get; set; }
        public int id { get; set; }
        public int idCountry { get; set; }
        public string CountryName { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }
}
