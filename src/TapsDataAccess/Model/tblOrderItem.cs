/*
 * Order line with a required order and a required product, a quantity, prices, and a nullable
 * status of its own that is kept apart from the order's status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblOrderItem
    {
        [Key]
        public int id { get; set; }
        public int OrderId { get; set; }
        public int ProductId { get; set; }
        public int? Quantity { get; set; }
        /// <summary>
        /// The unit price and the line price are both stored; no rule here derives one from the
        /// other through Quantity.
        /// </summary>
        public decimal? UnitPriceInclTax { get; set; }
        public decimal? PriceInclTax { get; set; }
        public string ItemWeight { get; set; }
        public int? idOrderStatus { get; set; }
        public string SerialNumber { get; set; }

        [ForeignKey("OrderId")]
        public virtual tblOrder tblOrder { get; set; }
        [ForeignKey("ProductId")]
        public virtual tblProductMgmt tblProductMgmt { get; set; }
        [ForeignKey("idOrderStatus")]
        public virtual tblOrderStatu tblOrderStatu { get; set; }
    }
}
