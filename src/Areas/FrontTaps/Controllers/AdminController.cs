/*
 * Serves the admin screens for roles and users: two actions return views, and the rest answer the
 * page's AJAX calls with JSON, each allowing GET. Roles are created, deleted and assigned through
 * the ASP.NET Roles and Membership providers, while role descriptions and renames are written
 * straight to the aspnet_Roles table with SQLite commands. Role lists are read through GetData or
 * TapsEntities, and vendor links are saved through TapsEntities. Replies are mostly dictionaries
 * with success or error and message keys, but several paths return a bare true or false instead,
 * so the client must handle both shapes. AddUserInRole calls RemoveUserFromRole for each current
 * role before adding the new one.
 */
namespace Taps5.Areas.FrontTaps.Controllers {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using System.Web;
    using System.Web.Configuration;
    using System.Web.Mvc;
    using System.Web.Script.Serialization;
    using System.Web.Security;
    using TapsDataAccess.Model;
    using Taps5.Models;
    using Taps5.Models.Lookup;

    /// <summary>
    /// Every action here, JSON endpoints included, requires the caller to be signed in and in the
    /// Admin role.
    /// </summary>
    [Authorize(Roles = "Admin")]
    public class AdminController : Controller {
        // GET: /FrontTaps/Admin/

        public ActionResult ManageRole() {
            getAllRoles();
            return View();
        }

        public ActionResult ManageUser() {
            return View();
        }

        /// <summary>
        /// Reads every row of aspnet_Roles through GetData and turns each DataRow into a
        /// column-name-to-value dictionary, so the serialized list1 is a plain array of objects
        /// with RoleName, Description and RoleId keys.
        /// </summary>
        public JsonResult getAllRoles() {
            SQLiteConnection sqlconn = new SQLiteConnection(WebConfigurationManager.ConnectionStrings["TapsString"].ConnectionString);
            string strsql = string.Empty;
            Dictionary<string, object> tmpRoles = new Dictionary<string, object>();
            // scope
            {
                SQLiteCommand sqlcmd = sqlconn.CreateCommand();

                strsql = "SELECT RoleName,Description,RoleId FROM aspnet_Roles";


                if (strsql != string.Empty) {
                    var dt = new DataTable();
                    GetData gd = new GetData();
                    dt = gd.getDatatable(strsql);

                    var serializer = new JavaScriptSerializer();
                    var dataRows = new List<Dictionary<string, object>>();
                    // For each row, every column is copied into a fresh dictionary; two roles
                    // therefore yield two dictionaries of three entries each.
                    dt.Rows.Cast<DataRow>().ToList().ForEach(dataRow =>
                    {
                        var row = new Dictionary<string, object>();
                        dt.Columns.Cast<DataColumn>().ToList().ForEach(column =>
                        {
                            row.Add(column.ColumnName, dataRow[column]);
                        });
                        dataRows.Add(row);
                    });
                    tmpRoles["list1"] = dataRows;

                    tmpRoles["message"] = "No records founds";
                }
                else {
                    tmpRoles["message"] = "No records founds";
                }
            }
            return Json(tmpRoles, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Creates a role when RoleId is Guid.Empty and otherwise edits the role with that id. A
        /// name already taken makes the method return a bare JSON false rather than the message
        /// dictionary; any exception is reported as error 2 with its message.
        /// </summary>
        public JsonResult CreateRoleList(aspnet_Roles o) {

            Dictionary<string, object> tmpRoles = new Dictionary<string, object>();
            try {
                SQLiteConnection sqlconn = new SQLiteConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["TapsString"].ConnectionString);
                SQLiteCommand sqlcmd = sqlconn.CreateCommand();
                if (o.RoleId == Guid.Empty) {
                    if (!Roles.RoleExists(o.RoleName)) {
                        Roles.CreateRole(o.RoleName);
                        // The provider call above takes no description, so the description is
                        // written afterwards, finding the new row by the lowercased application
                        // name and lowercased role name.
                        sqlcmd.CommandText = "UPDATE aspnet_Roles SET Description = @Description WHERE ApplicationId = (SELECT ApplicationId FROM aspnet_Applications WHERE LoweredApplicationName = @ApplicationName) AND  LoweredRoleName = @LoweredRoleName";
                        sqlcmd.Parameters.AddWithValue("@Description", o.Description ?? string.Empty);
                        sqlcmd.Parameters.AddWithValue("@ApplicationName", Roles.ApplicationName.ToLower());
                        sqlcmd.Parameters.AddWithValue("@LoweredRoleName", o.RoleName.ToLower());
                        sqlcmd.CommandType = CommandType.Text;
                        sqlconn.Open();
                        sqlcmd.ExecuteNonQuery();
                        sqlconn.Close();
                        tmpRoles["success"] = 1;
                        tmpRoles["message"] = "Role Created successfully";
                    }
                    else {
                        return Json(false, JsonRequestBehavior.AllowGet);
                    }
                }
                else {
                    // sameRole is true when the row with this id already carries exactly this
                    // name, so only the description is being edited. Example: role X named Sales
                    // resubmitted as Sales gives RoleExists true but sameRole true, so the update
                    // runs; renaming X to a name another role already uses fails both tests and
                    // returns false.
                    bool sameRole;
                    using (TapsEntities db = new TapsEntities()) {
                        sameRole = db.aspnet_Roles.Any(r => r.RoleId == o.RoleId && r.RoleName == o.RoleName);
                    }
                    if (!Roles.RoleExists(o.RoleName) || sameRole) {
                        // RoleName and LoweredRoleName are written together so the lowered column,
                        // which the create path above matches on, stays in step with the new name.
                        sqlcmd.CommandText = "UPDATE aspnet_Roles SET Description = @Description, RoleName = @RoleName, LoweredRoleName = @LoweredRoleName WHERE RoleId = @RoleId";
                        sqlcmd.Parameters.AddWithValue("@Description", o.Description ?? string.Empty);
                        sqlcmd.Parameters.AddWithValue("@RoleName", o.RoleName);
                        sqlcmd.Parameters.AddWithValue("@LoweredRoleName", o.RoleName.ToLower());
                        sqlcmd.Parameters.AddWithValue("@RoleId", o.RoleId);
                        sqlcmd.CommandType = CommandType.Text;
                        sqlconn.Open();
                        sqlcmd.ExecuteNonQuery();
                        sqlconn.Close();
                        tmpRoles["success"] = 1;
                        tmpRoles["message"] = "Role Updated successfully";
                    }
                    else {
                        return Json(false, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception ex) {
                tmpRoles["error"] = 2;
                tmpRoles["message"] = ex.Message;
            }
            return Json(tmpRoles, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Looks up roles by exact name and returns the matches projected to RoleList, giving the
        /// form the id, name and description; an unknown name yields an empty array.
        /// </summary>
        public JsonResult UpdateRole(string RoleName) {
            List<RoleList> lst = new List<RoleList>();
            using (TapsEntities db = new TapsEntities()) {
                lst = (from r in db.aspnet_Roles
                       where r.RoleName == RoleName
                       select new RoleList
                       {
                           RoleId = r.RoleId,
                           RoleName = r.RoleName,
                           Description = r.Description
                       }).ToList();
            }
            return Json(lst, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// The one-argument IsUserInRole tests the signed-in user making this request, so deletion
        /// is refused when that admin belongs to the named role; a refusal and any exception both
        /// return JSON false.
        /// </summary>
        public JsonResult DeleteRole(string roleName) {
            try {
                if (!Roles.IsUserInRole(roleName.ToLower())) {
                    Roles.DeleteRole(roleName);
                    return Json(true, JsonRequestBehavior.AllowGet);
                }
                else {
                    ViewData["error"] = 1;
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception) {
                ViewData["error"] = 1;
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the provider's full user collection under list1, unfiltered and unpaged.
        /// </summary>
        public JsonResult GetAllUsers() {
            var lst = Membership.GetAllUsers();
            Dictionary<string, object> MbrList = new Dictionary<string, object>();
            MbrList["list1"] = lst;
            return Json(MbrList, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Makes roleName the user's only role: every current role is removed first through
        /// RemoveUserFromRole, then the new one is added. For the vendor role, compared
        /// case-insensitively via ToLower, a tblVendor row linking VendorCode to the user's
        /// aspnet_Users id is created when no vendor already has that code or that user.
        /// </summary>
        public JsonResult AddUserInRole(string userName, string roleName, string VendorCode) {
            Dictionary<string, object> ObjRole = new Dictionary<string, object>();
            TapsEntities db = new TapsEntities();
            var rolesToBeRemoved = Roles.GetRolesForUser(userName);
            if (rolesToBeRemoved != null) {
                foreach (string s in rolesToBeRemoved) {
                    // The ActionResult returned here is discarded; only the provider call inside
                    // matters.
                    RemoveUserFromRole(userName, s);
                }
            }
            if (Roles.IsUserInRole(userName, roleName)) {
                ObjRole["success"] = false;
                ObjRole["message"] = "This user already has the role specified";
            }
            else {
                Roles.AddUserToRole(userName, roleName);
                if (roleName.ToLower() == "vendor") {
                    var UserId = db.aspnet_Users.Where(x => x.UserName == userName).FirstOrDefault().UserId;
                    // Either match blocks the insert, so a code maps to one user and a user to one
                    // code; when a match exists the role is still granted and success is still
                    // reported.
                    if (!db.tblVendors.Any(u => u.VendorCode == VendorCode || u.idUser == UserId)) {
                        tblVendor tblven = new tblVendor();
                        tblven.idUser = UserId;
                        tblven.Password = null;
                        tblven.VendorCode = VendorCode;
                        db.tblVendors.Add(tblven);
                        db.SaveChanges();
                    }
                }
                ObjRole["success"] = true;
                ObjRole["message"] = "Username added to the role succesfully";

            }
            return Json(ObjRole, JsonRequestBehavior.AllowGet);
        }

        public JsonResult FetchUserByRole(string roleName) {
            Dictionary<string, object> MbrList = new Dictionary<string, object>();
            // The Select is lazy, so Roles.GetRolesForUser runs once per user while the JSON
            // result is serialized, not before this method returns.
            var lst = Membership.GetAllUsers().Cast<MembershipUser>().Select(u => new UserWithRoles<MembershipUser, string[]>(u, Roles.GetRolesForUser(u.UserName)));

            /* UserWithRoles<MembershipUser, string[]>:
             * MembershipUser holds info about a single user and 
             * GetRolesForUser(u.UserName) returns all the roles for that user */
            MbrList["list2"] = lst;

            return Json(MbrList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Always answers JSON false whatever the provider call did; AddUserInRole also calls this
        /// directly for each role it strips.
        /// </summary>
        public ActionResult RemoveUserFromRole(string userName, string roleName) {
            Roles.RemoveUserFromRole(userName, roleName);
            return Json(false, JsonRequestBehavior.AllowGet);
        }
    }
}
