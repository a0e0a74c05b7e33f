/*
 * Component category under a required tblCategoryMgmt. idParent and Seq are plain nullable columns
 * with no navigation, so EF loads no parent object and the parent has to be found by its id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblComponentCategoryMgmt
    {
        [Key]
        public int id { get; set; }
        public int? idParent { get; set; }
        public int idCategory { get; set; }
        public string Name { get; set; }
        public int? Seq { get; set; }

        [ForeignKey("idCategory")]
        public virtual tblCategoryMgmt tblCategoryMgmt { get; set; }
    }
}
