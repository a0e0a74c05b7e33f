/*
 * Wraps a single string, ColumnName, with no other members or logic.
 */
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ColumnNameList
    {
        public string ColumnName { get;set; }
    }
}
