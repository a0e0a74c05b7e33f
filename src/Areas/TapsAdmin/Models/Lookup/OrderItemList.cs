/*
 * Data holder for one ordered item combined with details of its order. It carries unit and line
 * prices with and without tax, discounts, product name and condition, customer and shipping names,
 * addresses, email, phone, status and vendor. It has only auto-properties, so its values come from
 * whatever code fills it, and nullable members stay null when no value is set.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.TapsAdmin.Models.Lookup
{
    public class OrderItemList
    {
        public int id { get; set; }
        /// <summary>
        /// OrderId is non-nullable, unlike ProductId, so an unset instance holds 0 rather than
        /// null.
        /// </summary>
        public int OrderId { get; set; }
        public Nullable<int> ProductId { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<decimal> UnitPriceInclTax { get; set; }
        public Nullable<decimal> UnitPriceExclTax { get; set; }
        public Nullable<decimal> PriceInclTax { get; set; }
        public Nullable<decimal> PriceExclTax { get; set; }
        public Nullable<decimal> DiscountAmountInclTax { get; set; }
        public Nullable<decimal> DiscountAmountExclTax { get; set; }
        public Nullable<decimal> OriginalProductCost { get; set; }
        public string AttributeDescription { get; set; }
        public string AttributesXml { get; set; }
        public Nullable<int> DownloadCount { get; set; }
        public Nullable<bool> IsDownloadActivated { get; set; }
        public Nullable<int> LicenseDownloadId { get; set; }
        public string ItemWeight { get; set; }
        public Nullable<int> idOrderStatus { get; set; }
        public string ProductName { get; set; }
        public string Condition { get; set; }
        public string CustomerName { get; set; }
        public Nullable<System.DateTime> OrderDateTime { get; set; }
        public string ShippingCustomerName { get; set; }
        public string BillingAddress { get; set; }
        public string ShippingAddress { get; set; }
        public string CustomerEmail { get; set; }
        public Nullable<decimal> OrderShippingInclTax { get; set; }
        public string PhoneNo { get; set; }
        public string Status { get; set; }
        public string SendTo { get; set; }
        public string Vendor { get; set; }
    }
}
