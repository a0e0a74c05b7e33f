/*
 * Vehicle model under a make, linked by the required idMake; Seq is a plain nullable number and
 * the creation stamp is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblModelMgmt
    {
        [Key]
        public int id { get; set; }
        public int idMake { get; set; }
        public string Name { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }

        [ForeignKey("idMake")]
        public virtual tblMakeMgmt tblMakeMgmt { get; set; }
    }
}
