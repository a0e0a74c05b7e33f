/*
 * Holds one vehicle record: engine, registration and chassis numbers as strings, an optional loss
 * date and remarks.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class BlackListedVehicleList
    {
        public int RowNum { get; set; }
        public int id { get; set; }
        public string EngineNo { get; set; }
        public string RegistrationNo { get; set; }
        public string ChassisNo { get; set; }
        /// <summary>
        /// Nullable, so a record may carry no loss date.
        /// </summary>
        public DateTime? DateofLoss { get; set; }
        public string Remarks { get; set; }

    }
}
