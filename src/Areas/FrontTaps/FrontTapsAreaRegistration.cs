/*
 * Registers the FrontTaps area so that URLs of the form FrontTaps/{controller}/{action}/{id} reach
 * its controllers.
 */
using System.Web.Mvc;

namespace Taps5.Areas.FrontTaps
{
    public class FrontTapsAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get {
                return "FrontTaps";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // With these defaults, FrontTaps/Shop resolves to Shop's Index action with no id.
            context.MapRoute(
                "FrontTaps_default",
                "FrontTaps/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
