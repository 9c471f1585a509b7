// Stand-in for Syncfusion.Pdf.Grid.PdfGridCell: one cell's value.
namespace Syncfusion.Pdf.Grid
{
    public class PdfGridCell
    {
        public object Value { get; set; }
    }
}
