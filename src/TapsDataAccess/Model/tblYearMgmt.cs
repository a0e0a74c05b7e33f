using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblYearMgmt
    {
        [Key]
        public int id { get; set; }
        public string Year { get; set; }

        // Older names of id and Year, read by the vendor portal.
        [NotMapped]
        public int? YearId { get { return id; } }
        [NotMapped]
        public string YearName { get { return Year; } }
    }
}
