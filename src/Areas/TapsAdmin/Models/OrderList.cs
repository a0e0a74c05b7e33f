/*
 * Data holder for one order row, made up only of auto-properties. It combines order-level data
 * with item-level data. The order-level data covers store and customer keys, address and status
 * ids with their text, currency, subtotals with and without tax, shipping, fees, totals, card and
 * transaction fields and timestamps. The item-level data covers product name, condition, quantity,
 * warranty, component and serial number. Nullable members stay null unless the code filling the
 * object sets them.
 */
using System;
using System.Web;

namespace Taps5.Areas.TapsAdmin.Models
{
    public class OrderList
    {
        public int id { get; set; }
        /// <summary>
        /// StoreId and CustomerId are non-nullable Guids, so an unset instance holds Guid.Empty
        /// rather than null.
        /// </summary>
        public System.Guid StoreId { get; set; }
        public System.Guid CustomerId { get; set; }
        /// <summary>
        /// Several fields come in pairs of a numeric id and a display text, such as
        /// BillingAddressId with BillingAddress and OrderStatusId with Status.
        /// </summary>
        public Nullable<int> BillingAddressId { get; set; }
        public string BillingAddress { get; set; }
        public Nullable<int> ShippingAddressId { get; set; }
        public Nullable<int> OrderStatusId { get; set; }
        public string Status { get; set; }
        public Nullable<int> ShippingStatusId { get; set; }
        public string ShippingAddress { get; set; }
        public Nullable<int> PaymentStatusId { get; set; }
        public string PaymentMethodSystemName { get; set; }
        public string CustomerCurrencyCode { get; set; }
        public Nullable<decimal> CurrencyRate { get; set; }
        public Nullable<int> CustomerTaxDisplayTypeId { get; set; }
        public string VatNumber { get; set; }
        /// <summary>
        /// Money amounts are nullable decimals, mostly paired as InclTax and ExclTax variants of
        /// the same amount.
        /// </summary>
        public Nullable<decimal> OrderSubtotalInclTax { get; set; }
        public Nullable<decimal> OrderSubtotalExclTax { get; set; }
        public Nullable<decimal> OrderSubTotalDiscountInclTax { get; set; }
        public Nullable<decimal> OrderSubTotalDiscountExclTax { get; set; }
        public Nullable<decimal> OrderShippingInclTax { get; set; }
        public Nullable<decimal> OrderShippingExclTax { get; set; }
        public Nullable<decimal> PaymentMethodAdditionalFeeInclTax { get; set; }
        public Nullable<decimal> PaymentMethodAdditionalFeeExclTax { get; set; }
        public Nullable<decimal> TaxRates { get; set; }
        public Nullable<decimal> OrderTax { get; set; }
        public Nullable<decimal> OrderDiscount { get; set; }
        public Nullable<decimal> OrderTotal { get; set; }
        public Nullable<decimal> RefundedAmount { get; set; }
        public Nullable<int> RewardPointsWereAdded { get; set; }
        public string CheckoutAttributeDescription { get; set; }
        public string CheckoutAttributesXml { get; set; }
        public Nullable<int> CustomerLanguageId { get; set; }
        public Nullable<int> AffiliateId { get; set; }
        public string CustomerIp { get; set; }
        public Nullable<bool> AllowStoringCreditCardNumber { get; set; }
        public string CardType { get; set; }
        public string CardName { get; set; }
        public string CardNumber { get; set; }
        public string MaskedCreditCardNumber { get; set; }
        public Nullable<int> CardCvv2 { get; set; }
        public Nullable<int> CardExpirationMonth { get; set; }
        public Nullable<int> CardExpirationyear { get; set; }
        public Nullable<int> AuthorizationTransactionId { get; set; }
        public string AuthorizationTransactionCode { get; set; }
        public string AuthorizationTransactionResult { get; set; }
        public Nullable<int> CaptureTransactionId { get; set; }
        public string CaptureTransactionResult { get; set; }
        public Nullable<int> SubscriptionTransactionId { get; set; }
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// PaidDateUtc and CreatedOnUtc are nullable, so a row without a payment or creation time
        /// leaves them null.
        /// </summary>
        public Nullable<System.DateTime> PaidDateUtc { get; set; }
        public string ShippingMethod { get; set; }
        public string ShippingRateComputationMethodSystemName { get; set; }
        public string CustomValuesXml { get; set; }
        public Nullable<bool> Deleted { get; set; }
        public Nullable<System.DateTime> CreatedOnUtc { get; set; }
        public Nullable<int> AuthorizeWorkId { get; set; }
        public string PickupAddress { get; set; }
        /// <summary>
        /// OrderId is a non-nullable int separate from id, so it reads 0 when not set. The members
        /// from here down describe a single product line.
        /// </summary>
        public int OrderId { get; set; }
        public Nullable<decimal> PriceInclTax { get; set; }
        public string ProductName { get; set; }
        public string Condition { get; set; }
        public string CustomerName { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<int> Warranty { get; set; }
        public string ComponentName { get; set; }
        public string SerialNumber { get; set; }
        public Nullable<int> idProduct { get; set; }
    }
}
