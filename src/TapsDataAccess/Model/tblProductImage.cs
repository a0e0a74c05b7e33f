/*
 * Join row that links a product to a media entry, so one product can have many images and one
 * media file can serve many products.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblProductImage
    {
        [Key]
        public int id { get; set; }
        public int idProduct { get; set; }
        public int idMedia { get; set; }

        [ForeignKey("idProduct")]
        public virtual tblProductMgmt tblProductMgmt { get; set; }
        [ForeignKey("idMedia")]
        public virtual tblMediaMgmt tblMediaMgmt { get; set; }
    }
}
