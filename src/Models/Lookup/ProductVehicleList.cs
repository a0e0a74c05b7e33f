/*
 * Links a product to vehicle details: nullable ids for product, make, model, trim, year and
 * trim-transmission, plus name strings for each, including engine and transmission.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ProductVehicleList
    {
        public int  RowNum {get;set;}
        public int  id {get;set;}
        /// <summary>
        /// Every id except id itself is int?, so any link may be null while the name strings stay
        /// separate values.
        /// </summary>
        public int? idProduct { get; set; }
        public int? idMake { get; set; }
        public int? idMakeModel { get; set; }
        public int? idModelTrim { get; set; }
        public int? idModelYear { get; set; }
        public int? idModelTrimTransmission { get; set; }
        public string ProductName { get; set; }
        public string MakeName { get; set; }
        public string ModelName { get; set; }
        public string TrimName { get; set; }
        public string Year { get; set; }
        public string EngineName { get; set; }
        public string TransmissionName { get; set; }
   }
}
