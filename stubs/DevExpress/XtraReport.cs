// Stands in for DevExpress reporting (XtraReports and its MVC document viewer): a report keeps its data, and exporting downloads it as a plain HTML table.
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        public object DataSource { get; set; }
        public object DataAdapter { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// FromStream keeps only the stream's first line, as Name, and ignores loadState, whereas
        /// XtraReport.FromStream restores a saved report layout.
        /// </summary>
        public static XtraReport FromStream(Stream stream, bool loadState)
        {
            return new XtraReport { Name = new StreamReader(stream).ReadLine() };
        }
    }
}

namespace DevExpress.Web.Mvc
{
    public static class DocumentViewerExtension
    {
        public static ActionResult ExportTo(XtraReport report)
        {
            string name = string.IsNullOrEmpty(report.Name) ? report.GetType().Name : report.Name;
            var html = new StringBuilder("<html><head><title>" + HttpUtility.HtmlEncode(name) + "</title></head><body><h1>" + HttpUtility.HtmlEncode(name) + "</h1><table border=\"1\">");
            var dt = report.DataSource as DataTable;
            if (dt != null)
            {
                html.Append("<tr>");
                foreach (DataColumn c in dt.Columns)
                {
                    html.Append("<th>" + HttpUtility.HtmlEncode(c.ColumnName) + "</th>");
                }
                html.Append("</tr>");
                foreach (DataRow r in dt.Rows)
                {
                    html.Append("<tr>");
                    foreach (var v in r.ItemArray)
                    {
                        html.Append("<td>" + HttpUtility.HtmlEncode(v) + "</td>");
                    }
                    html.Append("</tr>");
                }
            }
            html.Append("</table></body></html>");
            return new FileContentResult(Encoding.UTF8.GetBytes(html.ToString()), "text/html") { FileDownloadName = name + ".html" };
        }
    }
}
