/*
 * Maps one vendor's offer against a wish-list entry: a product id, price, delivery price and an
 * optional Warranty. The entry and the vendor load through navigation properties, while idProduct
 * has none.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblWishListOffer
    {
        [Key]
        public int id { get; set; }
        public int idWishlist { get; set; }
        public int idVendor { get; set; }
        public int idProduct { get; set; }
        public decimal Price { get; set; }
        public decimal DeliveryPrice { get; set; }
        public int? Warranty { get; set; }

        [ForeignKey("idWishlist")]
        public virtual tblWishList tblWishList { get; set; }
        [ForeignKey("idVendor")]
        public virtual tblVendor tblVendor { get; set; }
    }
}
