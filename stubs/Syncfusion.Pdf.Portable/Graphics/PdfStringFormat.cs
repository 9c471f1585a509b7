// Stand-in for Syncfusion.Pdf.Graphics.PdfStringFormat: text layout options.
namespace Syncfusion.Pdf.Graphics
{
    public class PdfStringFormat
    {
        public PdfTextAlignment Alignment { get; set; }
    }
}
