/*
 * Renders the MotorEclaim view with no model; the controller holds no state or data access.
 */
namespace Taps5.Controllers
{
    using System.Web.Mvc;
    using Taps5.Models.Lookup;
    using Taps5.Models;
    using System.Web.Security;

    public class MotorEclaimController : Controller
    {
    
        public ActionResult MotorEclaim()
        {
            return View();
        }
    }
}
