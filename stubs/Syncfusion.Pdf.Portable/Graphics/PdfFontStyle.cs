// Stand-in for Syncfusion.Pdf.Graphics.PdfFontStyle.
namespace Syncfusion.Pdf.Graphics
{
    public enum PdfFontStyle
    {
        Regular,
        Bold
    }
}
