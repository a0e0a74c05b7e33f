/*
 * Data shapes for a customer's order summary. CustomerOrderSummary carries payment reference,
 * status and signature text together with the order totals, and holds its lines as a list of
 * OrderItemListSummary. Nullable totals, dates and prices let missing values stay null instead of
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class CustomerOrderSummary
    {
        public string MerchantCode { get; set; }
        public int PaymentId { get; set; }
        public string RefNo { get; set; }
        /// <summary>
        /// Amount and Currency are kept as text, apart from the decimal totals below.
        /// </summary>
        public string Amount { get; set; }
        public string Currency { get; set; }
        public string Remark { get; set; }
        public string TransId { get; set; }
        public string AuthCode { get; set; }
        public string Status { get; set; }
        public string ErrDesc { get; set; }
        public string Signature { get; set; }
        public Guid CustomerId { get; set; }
        public decimal? OrderSubtotalInclTax { get; set; }
        public decimal? OrderSubtotalExclTax { get; set; }
        public string PaymentMethod { get; set; }
        public DateTime? CreatedOnUtc { get; set; }
        public decimal? OrderTotal { get; set; }
        public List<OrderItemListSummary> ItemList { get; set; }
    }

    public class OrderItemListSummary
    {
        public int id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Quantity, the three prices and the vendor id are nullable, so a line may lack any of
        /// them.
        /// </summary>
        public int? Quantity { get; set; }
        public decimal? RegularPrice { get; set; }
        public decimal? SalePrice { get; set; }
        public decimal? MovingAvgPrice { get; set; }
        public int? idVendor { get; set; }
    }

}
