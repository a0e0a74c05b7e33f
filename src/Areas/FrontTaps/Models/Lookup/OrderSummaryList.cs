/*
 * Describes one product line of an order summary: names, image URLs and SKU, regular, sale and
 * moving-average prices with the sale's date window, and stock, warranty, condition, weight,
 * dimension and vendor fields. It has no logic. Almost everything except RowNum, id and
 * idComponent is nullable, so absent values show up as null rather than 0.
 */
using System;
using System.Linq;
using System.Web;
using Taps5.Models.Lookup;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class OrderSummaryList
    {
        public int RowNum { get; set; }
        public string Category { get; set; }
        public int id { get; set; }
        public int idComponent { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string SKU { get; set; }
        public string SKUImageUrl { get; set; }
        public Nullable<decimal> RegularPrice { get; set; }
        public Nullable<decimal> SalePrice { get; set; }
        public Nullable<decimal> MovingAvgPrice { get; set; }
        /// <summary>
        /// The sale dates are only stored here; nothing in the class checks whether SalePrice
        /// applies on a given date.
        /// </summary>
        public Nullable<DateTime> SalePriceDateFrom { get; set; }
        public Nullable<DateTime> SalePriceDateTo { get; set; }
        public Nullable<bool> ManageStock { get; set; }
        public Nullable<int> StockQty { get; set; }
        public Nullable<int> Warranty { get; set; }
        public string Condition { get; set; }
        public Nullable<int> StockStatus { get; set; }
        public Nullable<bool> AllowBackOrder { get; set; }
        public Nullable<bool> SoldIndividually { get; set; }
        public Nullable<decimal> Weight { get; set; }
        public Nullable<decimal> VolumeL { get; set; }
        public Nullable<decimal> VolumeW { get; set; }
        public Nullable<decimal> VolumeH { get; set; }
        public Nullable<int> idVendor { get; set; }
    }
}
