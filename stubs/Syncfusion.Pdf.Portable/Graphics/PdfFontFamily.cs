// Stand-in for Syncfusion.Pdf.Graphics.PdfFontFamily: the standard font families used.
namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontFamily
    {
        Helvetica
    }
}
