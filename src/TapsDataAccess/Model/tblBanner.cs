/*
 * Banner row with an int key and a Name; tblBannerMgmt rows point to it through BannerId.
 */
using System.ComponentModel.DataAnnotations;

namespace TapsDataAccess.Model
{
    public class tblBanner
    {
        [Key]
        public int id { get; set; }
        public string Name { get; set; }
    }
}
