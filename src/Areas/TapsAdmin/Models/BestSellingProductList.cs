/*
 * Plain data holder for one listed product: name, price, warranty, quantity, stock number,
 * description and image URL. It has only auto-properties, and its nullable members stay null until
 * set.
 */
using System;
using System.Web;

namespace Taps5.Areas.TapsAdmin.Models
{
    public class BestSellingProductList
    {
        public int id { get; set; }
        public string Status { get; set; }
        public Nullable<decimal> Price { get; set; }
        public string ProductName { get; set; }
        public Nullable<int> Warranty { get; set; }
        public Nullable<int> Quantity { get; set; }
        public string StockNo { get; set; }
        public string Description { get; set; }
        public Nullable<int> idProduct { get; set; }
        public string ImageUrl { get; set; }
    }
}
