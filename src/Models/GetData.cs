using System;
using System.Web;
using TapsDataAccess.Model;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

namespace Taps5.Models
{
    public class GetData
    {
       public DataTable getDatatable(string str)
        {
            DataTable dt = new DataTable();
            var db = new TapsEntities();

            try
            {
                SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["TapsString"].ConnectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandTimeout = 9099999;
                cmd.CommandText = str;

                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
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
