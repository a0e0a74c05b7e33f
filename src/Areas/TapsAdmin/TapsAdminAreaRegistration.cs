/*
 * Registers the TapsAdmin MVC area with one route, TapsAdmin/{controller}/{action}/{id}. The
 * action defaults to Index and id is optional, but the URL must name a controller.
 */
using System.Web.Mvc;

namespace Taps5.Areas.TapsAdmin
{
    public class TapsAdminAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "TapsAdmin";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "TapsAdmin_default",
                "TapsAdmin/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
