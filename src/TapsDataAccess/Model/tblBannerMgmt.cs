/*
 * A single image entry of a banner, with image URL, alt text, link and description, tied to its
 * tblBanner by the required BannerId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblBannerMgmt
    {
        [Key]
        public int id { get; set; }
        public int BannerId { get; set; }
        public string ImageUrl { get; set; }
        public string alt { get; set; }
        public string UrlLink { get; set; }
        public string Description { get; set; }

        [ForeignKey("BannerId")]
        public virtual tblBanner tblBanner { get; set; }
    }
}
