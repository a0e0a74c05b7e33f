namespace Taps5.Models.Lookup
{
    /// <summary>A pair: a user with the user's roles.</summary>
    public class UserWithRoles<T1, T2>
    {
        public UserWithRoles(T1 user, T2 roles)
        {
            User = user;
            Roles = roles;
        }

        public T1 User { get; set; }
        public T2 Roles { get; set; }
    }
}
