/*
 * Loads a stored report layout from the database named by the ReportServerString connection string
 * and turns it into a DevExpress XtraReport object. The getreportdesign1 stored procedure is
 * called with the requested report name and a fixed pname value. The first column of the first
 * returned row is read as raw bytes, and those bytes are deserialized through a MemoryStream.
 */
using System;
using System.IO;
using System.Web;
using TapsDataAccess.Model;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;
namespace Taps5.Models
{
    public class GetReport
    {

     
        
        public static DevExpress.XtraReports.UI.XtraReport RunUpdateReportDataAsync(string reportname)
        {
          

            DataTable dt = new DataTable();
            DevExpress.XtraReports.UI.XtraReport rpt = new DevExpress.XtraReports.UI.XtraReport();
            try
            {

                SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ReportServerString"].ConnectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.CommandText = "getreportdesign1";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = conn;
                cmd.CommandTimeout = 9099999;


                SqlParameter param1 = new SqlParameter("@reportname", SqlDbType.VarChar);
                SqlParameter param2 = new SqlParameter("@pname", SqlDbType.VarChar);

                param1.Value = reportname;
                // The pname parameter is always "Hostel Report" here, so only reportname varies
                // between calls.
                param2.Value = "Hostel Report";
                cmd.Parameters.Add(param1);
                cmd.Parameters.Add(param2);
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(dt);


                byte[] data;
                // An empty result throws IndexOutOfRangeException and a NULL cell throws
                // InvalidCastException; either one reaches the caller through the catch block.
                data = (byte[])dt.Rows[0][0];

                MemoryStream m = new MemoryStream(data);

                rpt = DevExpress.XtraReports.UI.XtraReport.FromStream(m, true);
                return rpt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

      






    }
}
