/*
 * Runs once at startup: it turns off EF database initialization, then registers area routes ahead
 * of the default route so the area routes are tried first.
 */
using System.Data.Entity;
using System.Web.Mvc;
using System.Web.Routing;
using TapsDataAccess.Model;

namespace Taps5
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            // EF will neither create nor check the database, so its schema must already fit the
            // model.
            Database.SetInitializer<TapsEntities>(null);
            AreaRegistration.RegisterAllAreas();
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // "/" resolves to Parts/Parts, and Taps5.Controllers is searched first for the
            // controller.
            RouteTable.Routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Parts", action = "Parts", id = UrlParameter.Optional },
                new[] { "Taps5.Controllers" }
            );
        }
    }
}
