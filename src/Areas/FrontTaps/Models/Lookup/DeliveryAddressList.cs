/*
 * Carries one delivery address for a user, holding both the state and city ids and their display
 * names; it has no behaviour, and the ids default to 0 when not set.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class DeliveryAddressList
    {
        public int id { get; set; }
        public Guid idUser { get; set; }
        public string Name { get; set; }
        public string ContactNo { get; set; }
        public int idState { get; set; }
        public string StateName { get; set; }
        public string CityName { get; set; }
        public int idCity { get; set; }
        public string Address { get; set; }
    }
}
