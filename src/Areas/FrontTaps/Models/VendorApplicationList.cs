/*
 * Flat record of one vendor application, with applicant names, company details and contact
 * numbers. Every field is text except the integer id and RowNum.
 */
namespace Taps5.Areas.FrontTaps.Models
{
    public class VendorApplicationList
    {
        public int id { get; set; }
        /// <summary>
        /// RowNum is an integer held apart from the id key.
        /// </summary>
        public int RowNum { get; set; } 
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
