/*
 * Holds a product row with no logic. Apart from RowNum, id, idComponent and the string fields,
 * every value is nullable, so callers must handle missing prices, dates, stock settings,
 * dimensions and vendor links.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ProductMgmtList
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
        /// <summary>
        /// The seven price fields are all decimal? and set independently; nothing here relates
        /// regular, sale, workshop, max, min, average or moving-average prices to one another.
        /// </summary>
        public decimal? RegularPrice { get; set; }
        public decimal? SalePrice { get; set; }
        public decimal? WorkshopPrice { get; set; }
        public decimal? MaxPrice { get; set; }
        public decimal? MinPrice { get; set; }
        public decimal? AvgPrice { get; set; }
        public decimal? MovingAvgPrice { get; set; }
        /// <summary>
        /// The sale date range is two independent nullable dates; no ordering between them is
        /// enforced here.
        /// </summary>
        public DateTime? SalePriceDateFrom { get; set; }
        public DateTime? SalePriceDateTo { get; set; }
        public bool? ManageStock { get; set; }
        public int? StockQty { get; set; }
        public int? Warranty { get; set; }
        public string Condition { get; set; }
        public int? StockStatus { get; set; }
        public bool? AllowBackOrder { get; set; }
        public bool? SoldIndividually { get; set; }
        public decimal? Weight { get; set; }
        public decimal? VolumeL { get; set; }
        public decimal? VolumeW { get; set; }
        public decimal? VolumeH { get; set; }
        public int? idVendor { get; set; }
        public string Vendor { get; set; }
        public bool? IsPosted { get; set; }
    }
}
