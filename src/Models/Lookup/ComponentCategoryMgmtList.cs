/*
 * Holds a category row with creator and modifier audit fields plus separate modified and updated
 * dates.
 */
using System;
using System.Linq;
using System.Web;

namespace Taps5.Models.Lookup
{
    public class ComponentCategoryMgmtList
    {
        public int RowNum { get; set; }
        public int id { get; set; }
        /// <summary>
        /// Nullable, unlike idCategory, so a row can have no parent; the non-nullable ints default
        /// to 0 when unset.
        /// </summary>
        public int? idParent { get; set; }
        public string CategoryName { get; set; }
        public int idCategory { get; set; }
        public string Name { get; set; }
        public int? Seq { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }

    }
}
