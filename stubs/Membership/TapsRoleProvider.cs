// Stands in for System.Web.Security.SqlRoleProvider over the aspnet_Roles and aspnet_UsersInRoles tables of the SQLite database.
namespace Taps5.Stubs
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration.Provider;
    using System.Web.Security;

    public class TapsRoleProvider : RoleProvider
    {
        private const string UserIdSql = "(SELECT UserId FROM aspnet_Users WHERE ApplicationId = @a AND LoweredUserName = @u)";
        private const string RoleIdSql = "(SELECT RoleId FROM aspnet_Roles WHERE ApplicationId = @a AND LoweredRoleName = @r)";
        private const string JoinSql = " FROM aspnet_Users u JOIN aspnet_UsersInRoles ur ON ur.UserId = u.UserId JOIN aspnet_Roles r ON r.RoleId = ur.RoleId WHERE u.ApplicationId = @a";

        private TapsDb _db;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            _db = new TapsDb(config);
        }

        public override string ApplicationName
        {
            get { return _db.ApplicationName; }
            set { _db.ApplicationName = value; }
        }

        public override void CreateRole(string roleName)
        {
            _db.Run("INSERT INTO aspnet_Roles (RoleId, ApplicationId, RoleName, LoweredRoleName) VALUES (@id, @a, @n, @r)", c => c.ExecuteNonQuery(),
                "@id", Guid.NewGuid(), "@n", roleName, "@r", roleName.ToLowerInvariant());
        }

        public override bool RoleExists(string roleName)
        {
            return _db.Run("SELECT COUNT(*) FROM aspnet_Roles WHERE ApplicationId = @a AND LoweredRoleName = @r", c => Convert.ToInt32(c.ExecuteScalar()) > 0,
                "@r", roleName.ToLowerInvariant());
        }

        public override string[] GetAllRoles()
        {
            return _db.Run("SELECT RoleName FROM aspnet_Roles WHERE ApplicationId = @a ORDER BY RoleName", TapsDb.Names);
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            if (throwOnPopulatedRole && GetUsersInRole(roleName).Length > 0)
            {
                throw new ProviderException("This role cannot be deleted because there are users present in it.");
            }
            return _db.Run("DELETE FROM aspnet_UsersInRoles WHERE RoleId = " + RoleIdSql + "; DELETE FROM aspnet_Roles WHERE ApplicationId = @a AND LoweredRoleName = @r",
                c => c.ExecuteNonQuery() > 0, "@r", roleName.ToLowerInvariant());
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            foreach (var username in usernames)
            {
                foreach (var roleName in roleNames)
                {
                    if (_db.Run("INSERT INTO aspnet_UsersInRoles (UserId, RoleId) SELECT " + UserIdSql + ", " + RoleIdSql + " WHERE " + UserIdSql + " IS NOT NULL AND " + RoleIdSql + " IS NOT NULL",
                        c => c.ExecuteNonQuery(), "@u", username.ToLowerInvariant(), "@r", roleName.ToLowerInvariant()) == 0)
                    {
                        throw new ProviderException("The user '" + username + "' or the role '" + roleName + "' was not found.");
                    }
                }
            }
        }

        /// <summary>
        /// Pairs that match no membership row are skipped silently here, while SqlRoleProvider
        /// throws a ProviderException when a user is not in one of the named roles.
        /// </summary>
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            foreach (var username in usernames)
            {
                foreach (var roleName in roleNames)
                {
                    _db.Run("DELETE FROM aspnet_UsersInRoles WHERE UserId = " + UserIdSql + " AND RoleId = " + RoleIdSql, c => c.ExecuteNonQuery(),
                        "@u", username.ToLowerInvariant(), "@r", roleName.ToLowerInvariant());
                }
            }
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            return _db.Run("SELECT COUNT(*)" + JoinSql + " AND u.LoweredUserName = @u AND r.LoweredRoleName = @r", c => Convert.ToInt32(c.ExecuteScalar()) > 0,
                "@u", username.ToLowerInvariant(), "@r", roleName.ToLowerInvariant());
        }

        public override string[] GetRolesForUser(string username)
        {
            return _db.Run("SELECT r.RoleName" + JoinSql + " AND u.LoweredUserName = @u ORDER BY r.RoleName", TapsDb.Names, "@u", username.ToLowerInvariant());
        }

        public override string[] GetUsersInRole(string roleName)
        {
            return _db.Run("SELECT u.UserName" + JoinSql + " AND r.LoweredRoleName = @r ORDER BY u.UserName", TapsDb.Names, "@r", roleName.ToLowerInvariant());
        }

        /// <summary>
        /// This stub always throws, while SqlRoleProvider returns the role's users whose names
        /// match the given pattern.
        /// </summary>
        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            throw new NotSupportedException();
        }
    }
}
