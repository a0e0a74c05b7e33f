/*
 * Declares an empty WebApi class with only a parameterless constructor.
 */
using System.Web;
using System.Data.SqlClient;
using Taps5;
using Newtonsoft.Json;

namespace Taps5.Helpers
{
    public class WebApi
    {
        public WebApi(){
        }
    }    
}
