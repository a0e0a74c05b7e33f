/*
 * Uses the same four required links as tblModelTrimEngineTransmission plus a required year, so
 * each row names a complete model, trim, engine, transmission and year combination.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblModelTrimEngineTransmissionYear
    {
        [Key]
        public int id { get; set; }
        public int idModel { get; set; }
        public int idTrim { get; set; }
        public int idEngine { get; set; }
        public int idTransmission { get; set; }
        public int idYear { get; set; }
        /// <summary>
        /// A nullable plain column with no navigation; EF ties it to no table and stores whatever
        /// value it is given.
        /// </summary>
        public int? idModelTrimTransmission { get; set; }

        [ForeignKey("idModel")]
        public virtual tblModelMgmt tblModelMgmt { get; set; }
        [ForeignKey("idTrim")]
        public virtual tblTrimMgmt tblTrimMgmt { get; set; }
        [ForeignKey("idEngine")]
        public virtual tblEngine tblEngine { get; set; }
        [ForeignKey("idTransmission")]
        public virtual tblTransmission tblTransmission { get; set; }
        [ForeignKey("idYear")]
        public virtual tblYearMgmt tblYearMgmt { get; set; }
    }
}
