/*
 * Order header: who placed the order (CustomerId) and at which store, separate billing and
 * shipping snapshots kept as plain text, money totals, and payment tracking fields. Only
 * OrderStatusId is mapped as a relation; PaymentStatusId, AuthorizeWorkId and the Guid ids are
 * plain columns. Every money field is a nullable decimal.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblOrder
    {
        [Key]
        public int id { get; set; }
        public Guid StoreId { get; set; }
        public Guid CustomerId { get; set; }
        /// <summary>
        /// Nullable, so an order can exist without a status, and tblOrderStatu is then null.
        /// </summary>
        public int? OrderStatusId { get; set; }
        public int? PaymentStatusId { get; set; }
        public string PaymentMethodSystemName { get; set; }
        public string BillingCustomerName { get; set; }
        public string BillingAddress { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingCountry { get; set; }
        public string BillingContactNo { get; set; }
        public string ShippingCustomerName { get; set; }
        public string ShippingAddress { get; set; }
        public string ShippingCity { get; set; }
        public string ShippingState { get; set; }
        public string ShippingCountry { get; set; }
        public string ShippingContactNo { get; set; }
        /// <summary>
        /// Each total is stored as given; nothing here derives OrderTotal from the subtotal,
        /// shipping, fee and tax.
        /// </summary>
        public decimal? OrderSubtotalInclTax { get; set; }
        public decimal? OrderSubtotalExclTax { get; set; }
        public decimal? OrderShippingInclTax { get; set; }
        public decimal? OrderShippingExclTax { get; set; }
        public decimal? PaymentMethodAdditionalFeeInclTax { get; set; }
        public decimal? OrderTax { get; set; }
        public decimal? OrderTotal { get; set; }
        public string AuthorizationTransactionCode { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public DateTime? PaidDateUtc { get; set; }
        /// <summary>
        /// This is the only required date. The Utc names mark UTC times, but DateTime values loaded
        /// by EF come back with an unspecified Kind.
        /// </summary>
        public DateTime CreatedOnUtc { get; set; }
        public int? AuthorizeWorkId { get; set; }
        public decimal? AuthorizeWorkshopCommission { get; set; }

        [ForeignKey("OrderStatusId")]
        public virtual tblOrderStatu tblOrderStatu { get; set; }
    }
}
