/*
 * Sign-in form model; validation rejects a missing user name or password with the given messages,
 * while RememberMe is optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Taps5.Areas.TapsAdmin.Models
{
    public class LoginModel
    {
        [Required(ErrorMessage = "UserName is Required")]
        public string UserName { get; set; }

        [Required(ErrorMessage = "Password is Required  ")]
      public  string Password { get; set; }
        
        public bool RememberMe { get; set; }
    }
}
