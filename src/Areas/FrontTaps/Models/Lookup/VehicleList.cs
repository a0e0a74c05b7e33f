/*
 * Represents one vehicle row: make and model ids, trim, engine and transmission ids with their
 * names, year, sequence and created/modified audit fields. It has no logic. Seq and the audit
 * dates are nullable, while the id fields are plain ints that default to 0.
 */
using System;
using System.Linq;
using System.Web;
using Taps5.Models.Lookup;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class VehicleList
    {
        public int id { get; set; }
        public int idMake { get; set; }
        public string Name { get; set; }
        public Nullable<int> Seq { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        /// <summary>
        /// Year is a string here, as in ModelYearTrimList, so it is not ordered numerically.
        /// </summary>
        public string Year { get; set; }
        public int RowNum { get; set; }
        public int idModel { get; set; }
        public int idTrim { get; set; }
        public int idEngine { get; set; }
        public int idTransmission { get; set; }
        public string ModelName { get; set; }
        public string TrimName { get; set; }
        public string TransmissionName { get; set; }
        public string EngineName { get; set; }
        public string Make { get; set; }
    }
}
