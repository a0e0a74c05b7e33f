// Stands in for System.Web.Security.SqlMembershipProvider over the aspnet_Users and aspnet_Membership tables of the SQLite database.
namespace Taps5.Stubs
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration.Provider;
    using System.Data.SQLite;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Security;

    public class TapsMembershipProvider : MembershipProvider
    {
        private const string UserSql = "SELECT u.UserId, u.UserName, m.Email, m.PasswordQuestion, m.Comment, m.IsApproved, m.IsLockedOut, m.CreateDate, m.LastLoginDate, u.LastActivityDate, m.LastPasswordChangedDate FROM aspnet_Users u JOIN aspnet_Membership m ON m.UserId = u.UserId WHERE u.ApplicationId = @a";
        private const string UserIdSql = "(SELECT UserId FROM aspnet_Users WHERE ApplicationId = @a AND LoweredUserName = @u)";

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

        /// <summary>
        /// These settings are fixed here, whereas SqlMembershipProvider reads them from the
        /// provider's configuration attributes.
        /// </summary>
        public override bool EnablePasswordReset => true;
        public override bool EnablePasswordRetrieval => false;
        public override int MaxInvalidPasswordAttempts => int.MaxValue;
        public override int MinRequiredNonAlphanumericCharacters => 0;
        public override int MinRequiredPasswordLength => 1;
        public override int PasswordAttemptWindow => 0;
        public override MembershipPasswordFormat PasswordFormat => MembershipPasswordFormat.Hashed;
        public override string PasswordStrengthRegularExpression => "";
        public override bool RequiresQuestionAndAnswer => false;
        public override bool RequiresUniqueEmail => true;

        /// <summary>
        /// Unlike SqlMembershipProvider, this does not check password length or strength and
        /// accepts a null email even though RequiresUniqueEmail is true. It also ignores
        /// providerUserKey, always using a new Guid, and never stores passwordAnswer.
        /// </summary>
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            if (GetUser(username, false) != null)
            {
                status = MembershipCreateStatus.DuplicateUserName;
                return null;
            }
            if (email != null && GetUserNameByEmail(email) != null)
            {
                status = MembershipCreateStatus.DuplicateEmail;
                return null;
            }
            var salt = NewSalt();
            _db.Run("INSERT INTO aspnet_Users (UserId, ApplicationId, UserName, LoweredUserName, IsAnonymous, LastActivityDate) VALUES (@id, @a, @n, @u, 0, @d); "
                + "INSERT INTO aspnet_Membership (UserId, ApplicationId, Password, PasswordSalt, Email, LoweredEmail, PasswordQuestion, IsApproved, CreateDate, LastLoginDate, LastPasswordChangedDate) "
                + "VALUES (@id, @a, @p, @s, @e, @le, @q, @ok, @d, @d, @d)", c => c.ExecuteNonQuery(),
                "@id", Guid.NewGuid(), "@n", username, "@u", username.ToLowerInvariant(), "@d", DateTime.UtcNow,
                "@p", Hash(password, salt), "@s", salt,
                "@e", email, "@le", email?.ToLowerInvariant(), "@q", passwordQuestion, "@ok", isApproved);
            status = MembershipCreateStatus.Success;
            return GetUser(username, false);
        }

        /// <summary>
        /// No failed attempts are counted and IsLockedOut is never set, so
        /// MaxInvalidPasswordAttempts and PasswordAttemptWindow have no effect, whereas
        /// SqlMembershipProvider locks a user out after too many failures.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return false;
            }
            bool valid = _db.Run("SELECT m.Password, m.PasswordSalt FROM aspnet_Membership m WHERE m.IsApproved = 1 AND m.IsLockedOut = 0 AND m.UserId = " + UserIdSql, c =>
            {
                using (var r = c.ExecuteReader())
                {
                    return r.Read() && r.GetString(0) == Hash(password, r.GetString(1));
                }
            }, "@u", username.ToLowerInvariant());
            if (valid)
            {
                _db.Run("UPDATE aspnet_Membership SET LastLoginDate = @d WHERE UserId = " + UserIdSql + "; UPDATE aspnet_Users SET LastActivityDate = @d WHERE ApplicationId = @a AND LoweredUserName = @u",
                    c => c.ExecuteNonQuery(), "@d", DateTime.UtcNow, "@u", username.ToLowerInvariant());
            }
            return valid;
        }

        /// <summary>
        /// userIsOnline is ignored, whereas SqlMembershipProvider updates LastActivityDate when it
        /// is true.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            foreach (MembershipUser user in Users(UserSql + " AND u.LoweredUserName = @u", 0, 1, "@u", username.ToLowerInvariant()))
            {
                return user;
            }
            return null;
        }

        public override string GetUserNameByEmail(string email)
        {
            return _db.Run("SELECT u.UserName FROM aspnet_Users u JOIN aspnet_Membership m ON m.UserId = u.UserId WHERE u.ApplicationId = @a AND m.LoweredEmail = @e",
                c => c.ExecuteScalar() as string, "@e", email.ToLowerInvariant());
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            totalRecords = _db.Run("SELECT COUNT(*) FROM aspnet_Membership WHERE ApplicationId = @a", c => Convert.ToInt32(c.ExecuteScalar()));
            return Users(UserSql + " ORDER BY u.UserName", pageIndex, pageSize);
        }

        /// <summary>
        /// deleteAllRelatedData is ignored, and role links are always removed, whereas
        /// SqlMembershipProvider leaves the data in other tables when it is false.
        /// </summary>
        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            return _db.Run("DELETE FROM aspnet_UsersInRoles WHERE UserId = " + UserIdSql + "; DELETE FROM aspnet_Membership WHERE UserId = " + UserIdSql
                + "; DELETE FROM aspnet_Users WHERE ApplicationId = @a AND LoweredUserName = @u", c => c.ExecuteNonQuery() > 0, "@u", username.ToLowerInvariant());
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            if (!ValidateUser(username, oldPassword))
            {
                return false;
            }
            SetPassword(username, newPassword);
            return true;
        }

        public override string ResetPassword(string username, string answer)
        {
            var password = Membership.GeneratePassword(10, 1);
            SetPassword(username, password);
            return password;
        }

        private void SetPassword(string username, string password)
        {
            var s = NewSalt();
            if (_db.Run("UPDATE aspnet_Membership SET Password = @p, PasswordSalt = @s, LastPasswordChangedDate = @d WHERE UserId = " + UserIdSql, c => c.ExecuteNonQuery(),
                "@p", Hash(password, s), "@s", s, "@d", DateTime.UtcNow, "@u", username.ToLowerInvariant()) == 0)
            {
                throw new ProviderException("The user was not found.");
            }
        }

        private static string NewSalt()
        {
            var salt = new byte[16];
            new RNGCryptoServiceProvider().GetBytes(salt);
            return Convert.ToBase64String(salt);
        }

        private static string Hash(string password, string salt)
        {
            var s = Convert.FromBase64String(salt);
            var p = Encoding.Unicode.GetBytes(password);
            var all = new byte[s.Length + p.Length];
            s.CopyTo(all, 0);
            p.CopyTo(all, s.Length);
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(all));
            }
        }

        private MembershipUserCollection Users(string sql, int pageIndex, int pageSize, params object[] args)
        {
            var list = new object[args.Length + 4];
            args.CopyTo(list, 0);
            list[args.Length] = "@take";
            list[args.Length + 1] = pageSize;
            list[args.Length + 2] = "@skip";
            list[args.Length + 3] = (long)pageIndex * pageSize;
            return _db.Run(sql + " LIMIT @take OFFSET @skip", c =>
            {
                var users = new MembershipUserCollection();
                using (var r = c.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // LastLockoutDate is a fixed value here, not read from the row as
                        // SqlMembershipProvider does.
                        users.Add(new MembershipUser(Name, r.GetString(1), r.GetGuid(0), r[2] as string, r[3] as string, r[4] as string,
                            r.GetBoolean(5), r.GetBoolean(6), r.GetDateTime(7), r.GetDateTime(8), r.GetDateTime(9), r.GetDateTime(10), new DateTime(1754, 1, 1)));
                    }
                }
                return users;
            }, list);
        }

        /// <summary>
        /// Every member from here to the end throws NotSupportedException, whereas
        /// SqlMembershipProvider implements each of them.
        /// </summary>
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override int GetNumberOfUsersOnline()
        {
            throw new NotSupportedException();
        }

        public override string GetPassword(string username, string answer)
        {
            throw new NotSupportedException();
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            throw new NotSupportedException();
        }

        public override bool UnlockUser(string userName)
        {
            throw new NotSupportedException();
        }

        public override void UpdateUser(MembershipUser user)
        {
            throw new NotSupportedException();
        }
    }
}
