/*
 * MVC action filter that, before an action runs, redirects to the TapsManage controller's Index
 * action when the request's user name is empty.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Security.Principal;
using System.Web.Security;

namespace Taps5.Areas.TapsAdmin.Models.Classes
{
    public class RedirectingAction : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            base.OnActionExecuting(context);
            if (System.Web.HttpContext.Current.User.Identity.Name == string.Empty)
            {
                // Setting Result makes MVC skip the action and return this redirect.
                context.Result = new RedirectToRouteResult(new RouteValueDictionary(new { controller = "TapsManage", action = "Index" }));
            }

        }
    }
}
