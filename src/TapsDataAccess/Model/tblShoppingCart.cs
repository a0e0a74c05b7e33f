/*
 * Maps one cart line: a product id, the owning user's Guid, Qauntity and UnitPrice. The product
 * row is reachable through the tblProductMgmt navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblShoppingCart
    {
        [Key]
        public int id { get; set; }
        public int idProduct { get; set; }
        public Guid idUser { get; set; }
        public int Qauntity { get; set; }
        public decimal UnitPrice { get; set; }

        [ForeignKey("idProduct")]
        public virtual tblProductMgmt tblProductMgmt { get; set; }
    }
}
