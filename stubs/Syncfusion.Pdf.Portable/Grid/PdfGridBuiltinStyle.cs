// Stand-in for Syncfusion.Pdf.Grid.PdfGridBuiltinStyle: the table look the app picks.
namespace Syncfusion.Pdf.Grid
{
    public enum PdfGridBuiltinStyle
    {
        GridTable3Accent6
    }
}
