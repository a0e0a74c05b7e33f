/*
 * List row for a role, with the same three fields as aspnet_Roles and a Guid key.
 */
using System;

namespace Taps5.Models.Lookup
{
    public class RoleList
    {
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public string Description { get; set; }
    }
}
