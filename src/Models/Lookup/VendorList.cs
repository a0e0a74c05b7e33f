/*
 * Flat form and list model for a vendor: its login identity (idUser, UserName, Password), company
 * details, and a billing address block and a branch address block. Each block has four free-text
 * address lines plus a post code, phones, faxes, agent, area and email.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class VendorList
    {
        public int id { get; set; }
        /// <summary>
        /// Same type as aspnet_Users.UserId; no key or relation is declared on this model.
        /// </summary>
        public Guid idUser { get; set; }
        public string Password { get; set; }
        public string VendorCode { get; set; }
        public string CompanyName { get; set; }
        public string RegistrationNo { get; set; }
        /// <summary>
        /// An address is four free-text lines rather than separate street and city fields.
        /// </summary>
        public string BillingAddress1 { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingAddress3 { get; set; }
        public string BillingAddress4 { get; set; }
        public string PostCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax1 { get; set; }
        public string Fax2 { get; set; }
        public string Area { get; set; }
        public string Email { get; set; }
        public string VendorWebsite { get; set; }
        public string Attension { get; set; }
        public string BusinessNature { get; set; }
        public string Agent { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// The Branch fields mirror the company's address lines, post code, attention, phones,
        /// faxes, agent, area and email under a Branch prefix, and add a location, code and name of
        /// their own.
        /// </summary>
        public string BranchWarehouseLocation { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string BranchAddress1 { get; set; }
        public string BranchAddress2 { get; set; }
        public string BranchAddress3 { get; set; }
        public string BranchAddress4 { get; set; }
        public string BranchPostCode { get; set; }
        public string BranchAttension { get; set; }
        public string BranchPhone1 { get; set; }
        public string BranchPhone2 { get; set; }
        public string BranchFax1 { get; set; }
        public string BranchFax2 { get; set; }
        public string BranchAgent { get; set; }
        public string BranchArea { get; set; }
        public string BranchEmail { get; set; }
        public string UserName { get; set; }
    }
}
