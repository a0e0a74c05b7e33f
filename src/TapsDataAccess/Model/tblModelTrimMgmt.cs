/*
 * Links a trim to a model: idTrim is a mapped required foreign key, while idModel is a plain int
 * with no navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblModelTrimMgmt
    {
        [Key]
        public int id { get; set; }
        public int idModel { get; set; }
        public int idTrim { get; set; }

        [ForeignKey("idTrim")]
        public virtual tblTrimMgmt tblTrimMgmt { get; set; }
    }
}
