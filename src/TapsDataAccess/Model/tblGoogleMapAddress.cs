/*
 * Map point for a workshop, tied to tblWorkshopMgmt by the required idAuthorizeWorkshop. Latitude
 * and Longitude are nullable doubles, so a row may hold an address without coordinates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblGoogleMapAddress
    {
        [Key]
        public int id { get; set; }
        public int idAuthorizeWorkshop { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Address { get; set; }
        public string Title { get; set; }

        [ForeignKey("idAuthorizeWorkshop")]
        public virtual tblWorkshopMgmt tblWorkshopMgmt { get; set; }
    }
}
