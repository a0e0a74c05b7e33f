/*
 * Maps one workshop's contact details, image URL and location. Country, state and city are each an
 * optional id with its own navigation property, so they are stored independently. Nothing here
 * checks that the city lies in the state or the state in the country.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblWorkshopMgmt
    {
        [Key]
        public int id { get; set; }
        public string Name { get; set; }
        public string PersonInCharge { get; set; }
        public string Address { get; set; }
        public string CompanyNumber { get; set; }
        public string ContactNumber { get; set; }
        public string Email { get; set; }
        public string ImageUrl { get; set; }
        public int? idCountry { get; set; }
        public int? idState { get; set; }
        public int? idCity { get; set; }
        /// <summary>
        /// Verified is nullable, so a row can hold neither true nor false.
        /// </summary>
        public bool? Verified { get; set; }

        [ForeignKey("idCountry")]
        public virtual tblCountryMgmt tblCountryMgmt { get; set; }
        [ForeignKey("idState")]
        public virtual tblCountryStateMgmt tblCountryStateMgmt { get; set; }
        [ForeignKey("idCity")]
        public virtual tblStateCityMgmt tblStateCityMgmt { get; set; }
    }
}
