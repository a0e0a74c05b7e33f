/*
 * Product entity with pricing, a sale window, stock, size, weight and audit fields, tied to a
 * required component category and an optional vendor. Its vehicle collection is created empty in
 * the constructor. A read-only property that EF does not map exposes the first vehicle in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace TapsDataAccess.Model
{
    public class tblProductMgmt
    {
        public tblProductMgmt()
        {
            // Gives each new product a non-null collection, so vehicles can be added and
            // tblComponentModel can read it before anything is loaded.
            tblProductVehicles = new HashSet<tblProductVehicle>();
        }

        [Key]
        public int id { get; set; }
        public int idComponent { get; set; }
        /// <summary>
        /// Nullable, so a product may have no vendor, and tblVendor is then null.
        /// </summary>
        public int? idVendor { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string SKU { get; set; }
        public string SKUImageUrl { get; set; }
        /// <summary>
        /// RegularPrice and SalePrice are required decimals, while the sale dates and the Max, Min,
        /// Avg and moving-average prices are nullable and stored as set.
        /// </summary>
        public decimal RegularPrice { get; set; }
        public decimal SalePrice { get; set; }
        public decimal? MaxPrice { get; set; }
        public decimal? MinPrice { get; set; }
        public decimal? AvgPrice { get; set; }
        public decimal? MovingAvgPrice { get; set; }
        public decimal? DeliveryPrice { get; set; }
        public DateTime? SalePriceDateFrom { get; set; }
        public DateTime? SalePriceDateTo { get; set; }
        public bool? ManageStock { get; set; }
        public int? StockQty { get; set; }
        public int? StockStatus { get; set; }
        public int? Warranty { get; set; }
        public string Condition { get; set; }
        public bool? AllowBackOrder { get; set; }
        public bool? SoldIndividually { get; set; }
        public decimal? Weight { get; set; }
        public decimal? VolumeL { get; set; }
        public decimal? VolumeW { get; set; }
        public decimal? VolumeH { get; set; }
        public bool? IsPosted { get; set; }
        /// <summary>
        /// IsPosted and IsDeleted are nullable flags, so a row can hold true, false or no value for
        /// each.
        /// </summary>
        public bool? IsDeleted { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }

        [ForeignKey("idComponent")]
        public virtual tblComponentCategoryMgmt tblComponentCategoryMgmt { get; set; }
        [ForeignKey("idVendor")]
        public virtual tblVendor tblVendor { get; set; }
        /// <summary>
        /// Virtual, so when lazy loading is on, the first access runs a query and needs the context
        /// to still be open. tblComponentModel below reads this collection and returns whichever
        /// vehicle comes first, with no ordering applied, or null when the collection is empty.
        /// </summary>
        public virtual ICollection<tblProductVehicle> tblProductVehicles { get; set; }

        // Older name read by the vendor portal for the product's vehicle (make model).
        [NotMapped]
        public tblProductVehicle tblComponentModel { get { return tblProductVehicles.FirstOrDefault(); } }
    }
}
