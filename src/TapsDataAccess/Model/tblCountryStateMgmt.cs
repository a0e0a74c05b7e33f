/*
 * State row that belongs to one country through the required idCountry; addresses that store only
 * a state reach their country through this link.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblCountryStateMgmt
    {
        [Key]
        public int id { get; set; }
        public int idCountry { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int? Seq { get; set; }

        [ForeignKey("idCountry")]
        public virtual tblCountryMgmt tblCountryMgmt { get; set; }
    }
}
