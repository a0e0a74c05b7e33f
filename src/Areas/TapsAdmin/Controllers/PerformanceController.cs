/*
 * Serves the admin performance pages, which only signed-in users in the Admin role can open.
 */
using System.Web.Mvc;

namespace Taps5.Areas.TapsAdmin.Controllers
{
    /// <summary>
    /// The role check covers both actions in this class.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class PerformanceController : Controller
    {
        // GET: TapsAdmin/Performance
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult WarrantyClaim()
        {
            return View();
        }
    }
}
