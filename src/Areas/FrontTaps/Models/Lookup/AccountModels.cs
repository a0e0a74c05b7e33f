/*
 * Plain form models for the front area: a sign-in by email with password and a remember-me flag,
 * and an old/new password pair.
 */
namespace Taps5.Areas.FrontTaps.Models.Lookup
{
    public class LoginModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }

    public class ResetPasswordModel
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
