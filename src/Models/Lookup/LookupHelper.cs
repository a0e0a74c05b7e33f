/*
 * Declares a year lookup entry holding an id and a Year string, plus an empty LookupHelper class
 * in the Helpers namespace.
 */
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using Taps5;

namespace Taps5.Models.Lookup
{
    public class YearMgmtList
    {
        public int id { get; set; }
        public string Year { get; set; }

        public YearMgmtList()
        {

        }
    }


}

namespace Taps5.Helpers
{
    public class LookupHelper
    {
        public LookupHelper()
        {
            
        }
    }

}
