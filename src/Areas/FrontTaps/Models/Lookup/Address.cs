/*
 * Nested plain classes mirror the layout of a geocoding JSON response: AddressLocations holds a
 * status and a list of results, and each result has address components, a formatted address and a
 * geometry. The lower-case property names let a deserializer that matches names fill them straight
 * from the JSON keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class Address
    {
        public class AddressComponent
        {
            public string long_name { get; set; }
            public string short_name { get; set; }
            public List<string> types { get; set; }
        }

        public class Location
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        public class Northeast
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        public class Southwest
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        /// <summary>
        /// The northeast and southwest corners bound the area a result covers, and the two corner
        /// classes share one shape as separate types.
        /// </summary>
        public class Viewport
        {
            public Northeast northeast { get; set; }
            public Southwest southwest { get; set; }
        }

        public class Geometry
        {
            public Location location { get; set; }
            public string location_type { get; set; }
            public Viewport viewport { get; set; }
        }

        public class Result
        {
            public List<AddressComponent> address_components { get; set; }
            public string formatted_address { get; set; }
            public Geometry geometry { get; set; }
            public string place_id { get; set; }
            public List<string> types { get; set; }
        }

        public class AddressLocations
        {
            public List<Result> results { get; set; }
            /// <summary>
            /// Status text sent beside results; results stays null if the JSON omits it.
            /// </summary>
            public string status { get; set; }
        }
    }
}
