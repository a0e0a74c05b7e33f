/*
 * Form models for registration, sign-in by user name, and password change; they hold posted values
 * only and carry no validation attributes.
 */
namespace Taps5.Models
{
    public class RegisterViewModel
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Email1 { get; set; }
        public string Email2 { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Signs in by UserName, whereas the front area's LoginModel uses Email.
    /// </summary>
    public class AccountModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }

    public class ManageUserViewModel
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
