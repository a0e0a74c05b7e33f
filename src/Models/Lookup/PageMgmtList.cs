/*
 * List row with the same seven fields, names and types as tblPageMgmt, so values copy across one
 * to one.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class PageMgmtList
    {
        public int id { get; set; }
        public string Title { get; set; }
        public int? Parent { get; set; }
        public string Description { get; set; }
        public string PageType { get; set; }
        public string pageImageUrl { get; set; }
        public string Slug { get; set; }
    }
}
