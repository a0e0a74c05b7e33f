/*
 * Serves plain views for the front area's home pages; About and Contact pass a short message to
 * their views through ViewBag.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Taps5.Areas.FrontTaps.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult AccountReceivableReport()
        {
            return View();
        }

        public ActionResult Sample()
        {
            return View();
        }
        /// <summary>
        /// Any signed-in user may open Index; no role is required, unlike the admin controllers.
        /// </summary>
        [Authorize]
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
    }
}
