/*
 * Holds a vendor's vehicle entry as free text. Make, model, trim and the FromYear–ToYear range are
 * strings, not ids of the lookup tables, and no navigation properties are declared.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblRecommendedVehicle
    {
        [Key]
        public int id { get; set; }
        public int idVendor { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Trim { get; set; }
        public string FromYear { get; set; }
        public string ToYear { get; set; }
        public string Remark { get; set; }
        public bool Flag { get; set; }
    }
}
