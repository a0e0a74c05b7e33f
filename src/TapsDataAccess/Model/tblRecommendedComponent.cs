/*
 * Maps one row per recommended component for a vendor. The vendor is named only by the plain int
 * idVendor, and no navigation property is declared.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblRecommendedComponent
    {
        [Key]
        public int id { get; set; }
        public int idVendor { get; set; }
        public string ComponentName { get; set; }
        public string Remark { get; set; }
        public bool Flag { get; set; }
    }
}
