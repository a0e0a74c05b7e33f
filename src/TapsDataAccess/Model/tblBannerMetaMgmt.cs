/*
 * Key/value row attached to one banner entry, so an entry can carry any number of named values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblBannerMetaMgmt
    {
        [Key]
        public int id { get; set; }
        public int idBanner { get; set; }
        public string MetaKey { get; set; }
        public string MetaValue { get; set; }

        /// <summary>
        /// idBanner references tblBannerMgmt.id, not tblBanner.
        /// </summary>
        [ForeignKey("idBanner")]
        public virtual tblBannerMgmt tblBannerMgmt { get; set; }
    }
}
