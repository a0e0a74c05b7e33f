/*
 * Admin-only endpoints for roles and user-role membership. The role list is read with a SQL query
 * through GetData into a DataTable, then reshaped into per-row dictionaries for JSON. Users and
 * role membership go through the ASP.NET Membership and Roles providers. RemoveUserFromRole
 * redirects back to the ManageRole page instead of returning JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TapsDataAccess.Model;
using System.Web.Security;
using Taps5.Models;
using System.Data.SQLite;
using System.Web.Configuration;
using System.Data;
using System.Web.Script.Serialization;
using System.Net.Mail;

namespace Taps5.Controllers
{
    [Authorize(Roles = "Admin")]
    public class AdminController : Controller
    {

        #region Manage Role

        public ActionResult ManageRole()
        {
            // The JSON result is discarded; the view is rendered on its own.
            getAllRoles();
            return View();
        }
        public ActionResult ManageUser()
        {
            return View();
        }

        public JsonResult getAllRoles()
        {
            SQLiteConnection con = new SQLiteConnection(WebConfigurationManager.ConnectionStrings["TapsString"].ConnectionString);

            String query = String.Empty;
            Dictionary<string, object> iDic = new Dictionary<string, object>();

            SQLiteCommand cmd = con.CreateCommand();
            query = query + "SELECT RoleName,Description,RoleId FROM aspnet_Roles";

            if (query != String.Empty)
            {
                DataTable dt = new DataTable();
                GetData d = new GetData();
                dt = d.getDatatable(query);
                List<Dictionary<String, Object>> dataRows = new List<Dictionary<String, Object>>();
                // Each DataRow becomes a dictionary keyed by column name, for example {RoleName,
                // Description, RoleId}, so the response is an array of plain objects under
                // "list1".
                dt.Rows.Cast<DataRow>().ToList().ForEach(delegate(DataRow dataRow)
                {
                    Dictionary<String, Object> row = new Dictionary<String, Object>();
                    dt.Columns.Cast<DataColumn>().ToList().ForEach(delegate(DataColumn column)
                    {
                        row.Add(column.ColumnName, dataRow[column]);
                    });
                    dataRows.Add(row);
                });

                iDic.Add("list1", dataRows);
                iDic.Add("message", "No records founds");
            }
            else
            {
                iDic.Add("message", "No records founds");
            }


            return Json(iDic, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetAllUsers()
        {
            // The Membership provider's whole user collection is sent under "list1".
            var vList = Membership.GetAllUsers();

            Dictionary<string, object> iDic = new Dictionary<string, object>();
            iDic.Add("list1", vList);

            return Json(iDic, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns true when the user was already in the role, with nothing changed. Returns false
        /// after adding them. For example, the first call for a user and role returns false, and a
        /// repeat returns true.
        /// </summary>
        public JsonResult AddUserInRole(string userName, string roleName)
        {
            if (Roles.IsUserInRole(userName, roleName))
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            else
            {
                Roles.AddUserToRole(userName, roleName);
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult FetchUserByRole(string roleName)
        {
            // User names in the role are sent under "list2", separate from the "list1" key that
            // GetAllUsers uses.
            String[] userList = Roles.GetUsersInRole(roleName);

            Dictionary<string, object> iDic = new Dictionary<string, object>();
            iDic.Add("list2", userList);

            return Json(iDic, JsonRequestBehavior.AllowGet);
        }

        public ActionResult RemoveUserFromRole(string userName, string roleName)
        {
            Roles.RemoveUserFromRole(userName, roleName);
            return RedirectToAction("ManageRole", "Admin");
        }
        #endregion


    }
}
