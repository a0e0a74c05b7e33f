/*
 * Country row with an int key and a name; tblCountryStateMgmt rows refer to it by idCountry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblCountryMgmt
    {
        [Key]
        public int id { get; set; }
        public string Country { get; set; }
    }
}
