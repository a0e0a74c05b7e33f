/*
 * Maps a row with exactly the same fields as tblVendorApplication, but as a separate entity. The
 * two are stored apart, and changing the columns of one does not change the other.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblVendor_SellerApplication
    {
        [Key]
        public int id { get; set; }
        public string FullName { get; set; }
        public string PreferredName { get; set; }
        public string HandPhoneNo { get; set; }
        public string CompanyName { get; set; }
        public string CompanyNumber { get; set; }
        public string Address { get; set; }
        public string OfficeNumber1 { get; set; }
        public string OfficeNumber2 { get; set; }
        public string OfficeH_PNo { get; set; }
        public string FaxNo { get; set; }
        public string Email { get; set; }
    }
}
