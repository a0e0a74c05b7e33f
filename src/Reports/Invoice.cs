namespace Taps5.Reports
{
    /// <summary>
    /// The order invoice report; it shows the DataTable the order controllers give it.
    /// </summary>
    public class Invoice : DevExpress.XtraReports.UI.XtraReport
    {
    }
}
