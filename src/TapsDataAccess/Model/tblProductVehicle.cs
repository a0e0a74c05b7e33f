/*
 * Links one product row to make, model, trim/transmission and year rows. Every link id is
 * nullable, so a row can carry any mix of them, and each id has a virtual navigation property that
 * the ForeignKey attribute ties to it. The two NotMapped properties at the end are computed on
 * read, and no column backs them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblProductVehicle
    {
        [Key]
        public int id { get; set; }
        public int? idProduct { get; set; }
        public int? idMake { get; set; }
        public int? idMakeModel { get; set; }
        public int? idModelTrimTransmission { get; set; }
        public int? idModelYear { get; set; }

        [ForeignKey("idProduct")]
        public virtual tblProductMgmt tblProductMgmt { get; set; }
        [ForeignKey("idMake")]
        public virtual tblMakeMgmt tblMakeMgmt { get; set; }
        [ForeignKey("idMakeModel")]
        public virtual tblModelMgmt tblModelMgmt { get; set; }
        [ForeignKey("idModelTrimTransmission")]
        public virtual tblModelTrimEngineTransmission tblModelTrimEngineTransmission { get; set; }
        [ForeignKey("idModelYear")]
        public virtual tblYearMgmt tblYearMgmt { get; set; }

        // Older names read by the vendor portal: the year id and the product's vendor.
        [NotMapped]
        public int? YearId { get { return idModelYear; } }
        [NotMapped]
        public int? idVendor { get { return tblProductMgmt == null ? null : tblProductMgmt.idVendor; } }
    }
}
