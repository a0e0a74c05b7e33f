/*
 * Key/value row attached to a page by the required idPage, so a page can carry any number of named
 * values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblPageMetaMgmt
    {
        [Key]
        public int id { get; set; }
        public int idPage { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }

        [ForeignKey("idPage")]
        public virtual tblPageMgmt tblPageMgmt { get; set; }
    }
}
