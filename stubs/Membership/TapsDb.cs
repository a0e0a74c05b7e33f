// Shared SQLite access for TapsMembershipProvider and TapsRoleProvider (stand-ins for SqlMembershipProvider and SqlRoleProvider).
namespace Taps5.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Data.SQLite;

    internal class TapsDb
    {
        private readonly string _connectionString;

        public TapsDb(NameValueCollection config)
        {
            // A missing connection string name ends in NullReferenceException here, where
            // SqlMembershipProvider throws ProviderException.
            _connectionString = ConfigurationManager.ConnectionStrings[config["connectionStringName"]].ConnectionString;
            ApplicationName = config["applicationName"] ?? "/";
        }

        public string ApplicationName { get; set; }

        // Runs sql with @a bound to the application's id (the row is created when missing) and args as name, value pairs.
        public T Run<T>(string sql, Func<SQLiteCommand, T> run, params object[] args)
        {
            using (var conn = new SQLiteConnection(_connectionString))
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = "SELECT ApplicationId FROM aspnet_Applications WHERE LoweredApplicationName = @n";
                cmd.Parameters.AddWithValue("@n", ApplicationName.ToLowerInvariant());
                var id = cmd.ExecuteScalar();
                if (id == null)
                {
                    id = Guid.NewGuid();
                    cmd.CommandText = "INSERT INTO aspnet_Applications (ApplicationId, ApplicationName, LoweredApplicationName) VALUES (@a, @name, @n)";
                    cmd.Parameters.AddWithValue("@a", id);
                    cmd.Parameters.AddWithValue("@name", ApplicationName);
                    cmd.ExecuteNonQuery();
                }
                cmd.Parameters.Clear();
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@a", id);
                for (int i = 0; i < args.Length; i += 2)
                {
                    cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
                }
                return run(cmd);
            }
        }

        public static string[] Names(SQLiteCommand cmd)
        {
            var list = new List<string>();
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    list.Add(r.GetString(0));
                }
            }
            return list.ToArray();
        }
    }
}
