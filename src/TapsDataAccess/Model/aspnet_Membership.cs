/*
 * Membership row that shares its key with aspnet_Users: UserId is both the primary key and the
 * foreign key, which makes a required one-to-one link.
 */
namespace TapsDataAccess.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class aspnet_Membership
    {
        [Key]
        public Guid UserId { get; set; }
        public string Email { get; set; }

        [ForeignKey("UserId"), Required]
        public virtual aspnet_Users aspnet_Users { get; set; }
    }
}
