/*
 * Content page with title, description, type, image URL and Slug; Parent is a nullable plain
 * column with no navigation mapped.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblPageMgmt
    {
        [Key]
        public int id { get; set; }
        public string Title { get; set; }
        public int? Parent { get; set; }
        public string Description { get; set; }
        public string PageType { get; set; }
        public string pageImageUrl { get; set; }
        public string Slug { get; set; }
    }
}
