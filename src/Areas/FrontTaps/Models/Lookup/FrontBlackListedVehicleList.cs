/*
 * Holds one vehicle record: engine, registration and chassis numbers as text, a nullable loss
 * date, and remarks.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class FrontBlackListedVehicleList
    {
        public int id { get; set; }
        public string EngineNo { get; set; }
        public string RegistrationNo { get; set; }
        public string ChassisNo { get; set; }
        public DateTime? DateofLoss { get; set; }
        public string Remarks { get; set; }
    }

}
