/*
 * Vehicle record identified by engine, registration and chassis numbers, with an optional date of
 * loss and remarks; the model declares none of the three numbers unique.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TapsDataAccess.Model
{
    public class tblBlacklistedVehicle
    {
        [Key]
        public int id { get; set; }
        public string EngineNo { get; set; }
        public string RegistrationNo { get; set; }
        public string ChassisNo { get; set; }
        public DateTime? DateofLoss { get; set; }
        public string Remarks { get; set; }
    }
}
