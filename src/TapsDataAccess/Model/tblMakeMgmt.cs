using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblMakeMgmt
    {
        [Key]
        public int id { get; set; }
        public string Make { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? idYearFrom { get; set; }
        public int? idYearTo { get; set; }

        [ForeignKey("idYearFrom")]
        public virtual tblYearMgmt tblYearMgmt { get; set; }
        [ForeignKey("idYearTo")]
        public virtual tblYearMgmt tblYearMgmt1 { get; set; }
    }
}
