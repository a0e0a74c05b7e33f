/*
 * Delivery address owned by one user, with required links to a state and a city. It stores no
 * country id, so the country is reached through the state's idCountry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblDeliveryAddress
    {
        [Key]
        public int id { get; set; }
        public Guid idUser { get; set; }
        public string Name { get; set; }
        public string ContactNo { get; set; }
        public int idState { get; set; }
        public int idCity { get; set; }
        public string Address { get; set; }

        /// <summary>
        /// idUser is a Guid so that it matches aspnet_Users.UserId.
        /// </summary>
        [ForeignKey("idUser")]
        public virtual aspnet_Users aspnet_Users { get; set; }
        [ForeignKey("idState")]
        public virtual tblCountryStateMgmt tblCountryStateMgmt { get; set; }
        [ForeignKey("idCity")]
        public virtual tblStateCityMgmt tblStateCityMgmt { get; set; }
    }
}
