/*
 * Maps one wish-list entry: a user's Guid, a required component category id and a required model
 * id, a free-text Condition and an optional creation date. Both ids load their rows through the
 * navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblWishList
    {
        [Key]
        public int id { get; set; }
        public Guid idUser { get; set; }
        public int idComponent { get; set; }
        public int idMakeModel { get; set; }
        public string Condition { get; set; }
        public DateTime? CreatedDate { get; set; }

        [ForeignKey("idComponent")]
        public virtual tblComponentCategoryMgmt tblComponentCategoryMgmt { get; set; }
        [ForeignKey("idMakeModel")]
        public virtual tblModelMgmt tblModelMgmt { get; set; }
    }
}
