/*
 * Runs a caller-supplied SQL string as-is against the SQLite database named by the TapsString
 * connection string and returns the rows of its first result set in a new DataTable.
 */
using System;
using System.Web;
using TapsDataAccess.Model;
using System.Data;
using System.Data.SQLite;
using System.Web.Configuration;

namespace Taps5.Models
{
    public class GetData
    {
       public DataTable getDatatable(string query)
        {
            DataTable dt = new DataTable();

            try
            {
                SQLiteConnection conn = new SQLiteConnection(WebConfigurationManager.ConnectionStrings["TapsString"].ConnectionString);
                SQLiteCommand cmd = new SQLiteCommand();
                cmd.Connection = conn;
                cmd.CommandTimeout = 9099999;
                cmd.CommandText = query;

                SQLiteDataAdapter adapter = new SQLiteDataAdapter();
                adapter.SelectCommand = cmd;
                // Fill opens the connection itself when it is closed and closes it again
                // afterwards, so no explicit Open call is needed here.
                adapter.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }
}
