// Stand-in for Syncfusion.Pdf.Graphics.PdfStandardFont: Helvetica, embedded as the machine's sans-serif TrueType font.
namespace Syncfusion.Pdf.Graphics
{
    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily family, float size) : this(family, size, PdfFontStyle.Regular)
        {
        }

        public PdfStandardFont(PdfFontFamily family, float size, PdfFontStyle style) : base(family.ToString(), size, style)
        {
        }
    }
}
