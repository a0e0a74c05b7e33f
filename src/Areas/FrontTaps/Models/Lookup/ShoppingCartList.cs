/*
 * Holds one cart line for a user and product. SalePrice is a required decimal, while RegularPrice
 * and MovingAvgPrice may be null. The quantity property keeps its spelling Qauntity, which any
 * binding must use.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class ShoppingCartList
    {
        public int id { get; set; }
        public int idProduct { get; set; }
        public Guid idUser { get; set; }
        public Nullable<int> Warranty { get; set; }
        public string Condition { get; set; }
        public string ProductName { get; set; }
        public int Qauntity { get; set; }
        public Nullable<decimal> RegularPrice { get; set; }
        public decimal SalePrice { get; set; }
        public Nullable<decimal> MovingAvgPrice { get; set; }
    }
}
