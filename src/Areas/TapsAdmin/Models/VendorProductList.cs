/*
 * Data holder for one vendor product row. It carries pricing, condition, quantity, SKU, status,
 * image, audit fields and the vehicle the product fits (make, model, trim, engine, years) as both
 * ids and display names. Besides scalar auto-properties, it holds two lists of types from
 * Taps5.Models.Lookup for product meta entries and vehicle links. Both lists stay null until the
 * code filling the object assigns them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Taps5.Models.Lookup;

namespace Taps5.Areas.TapsAdmin.Models
{
    public class VendorProductList
    {
        public int id { get; set; }
        public int RowNo { get; set; }
        /// <summary>
        /// ItemPrice is a non-nullable decimal, while DeliveryPrice is nullable and may be absent.
        /// </summary>
        public Decimal ItemPrice { get; set; }
        public Nullable<Decimal> DeliveryPrice { get; set; }
        public string ProductName { get; set; }
        public string Condition { get; set; }
        public Nullable<int> Quantity { get; set; }
        public int idVendor { get; set; }
        public string Status { get; set; }
        public string SKU { get; set; }
        public string Criterion { get; set; }
        public string CriterionValue { get; set; }
        public string ComponentName { get; set; }
        public List<ProductMetaMgmtList> ProductMetaMgmt { get; set; }
        public List<ProductVehicleList> ProductVehicle { get; set; }
        public int idProduct { get; set; }

       
        public int idComponent { get; set; }
        public Nullable<int> Make { get; set; }
        public Nullable<int> Model { get; set; }
        public Nullable<int> Trim { get; set; }
        public Nullable<int> Vehicle { get; set; }
        public Nullable<int> Warranty { get; set; }
        /// <summary>
        /// YearFrom and YearTo are plain ints, so an unset range reads as 0 to 0.
        /// </summary>
        public int YearFrom { get; set; }
        public int YearTo { get; set; }
        public string ImageUrl { get; set; }
        public string ProductNo { get; set; }
        public string ItemAge { get; set; }
        public string VehicleName { get; set; }
        public Nullable<bool> IsPosted { get; set; }
        public string EngineName { get; set; }
        public string MakeName { get; set; }
        public string ModelName { get; set; }
        public string TrimName { get; set; }
        public int idModelTrimTransmission { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public Nullable<DateTime> ModifiedDate { get; set; }
        public int no { get; set; }
        /// <summary>
        /// YearName is an int while Year is a string; the two are independent properties.
        /// </summary>
        public int YearName { get; set; }
        public string Year { get; set; }
    }
}
