/*
 * Key/value row attached to a menu by the required idMenu, so a menu can carry any number of named
 * values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblMenuMetaMgmt
    {
        [Key]
        public int id { get; set; }
        public int idMenu { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }

        [ForeignKey("idMenu")]
        public virtual tblMenuMgmt tblMenuMgmt { get; set; }
    }
}
