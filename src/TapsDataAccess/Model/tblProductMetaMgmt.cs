/*
 * Key/value row attached to a product by the required idProduct, so each product can carry any
 * number of named values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblProductMetaMgmt
    {
        [Key]
        public int id { get; set; }
        public int idProduct { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }

        [ForeignKey("idProduct")]
        public virtual tblProductMgmt tblProductMgmt { get; set; }
    }
}
