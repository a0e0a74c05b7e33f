/*
 * User row keyed by a Guid; its optional aspnet_Membership navigation is the principal side of the
 * shared-key link declared on aspnet_Membership.
 */
namespace TapsDataAccess.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class aspnet_Users
    {
        [Key]
        public Guid UserId { get; set; }
        public string UserName { get; set; }

        public virtual aspnet_Membership aspnet_Membership { get; set; }
    }
}
