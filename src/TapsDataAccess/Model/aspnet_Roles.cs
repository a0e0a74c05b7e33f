/*
 * Role row keyed by a Guid RoleId, with a name and description; no link to users is mapped here.
 */
namespace TapsDataAccess.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class aspnet_Roles
    {
        [Key]
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public string Description { get; set; }
    }
}
