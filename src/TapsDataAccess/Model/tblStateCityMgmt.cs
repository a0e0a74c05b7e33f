/*
 * Maps a city under a state. idState is a required int pointing to tblCountryStateMgmt through the
 * navigation property, and Seq may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblStateCityMgmt
    {
        [Key]
        public int id { get; set; }
        public int idState { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int? Seq { get; set; }

        [ForeignKey("idState")]
        public virtual tblCountryStateMgmt tblCountryStateMgmt { get; set; }
    }
}
