/*
 * Vehicle make with an optional creation stamp; tblModelMgmt rows point here by idMake.
 */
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
    }
}
