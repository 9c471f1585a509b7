// Stand-in for Syncfusion.Pdf.Graphics.PdfFont: a font family, size and style, made into a PdfSharpCore font.
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;

namespace Syncfusion.Pdf.Graphics
{
    public abstract class PdfFont
    {
        XFont font;

        static PdfFont()
        {
            GlobalFontSettings.FontResolver = FontFiles.Instance;
        }

        internal PdfFont(string family, float size, PdfFontStyle style)
        {
            Family = family;
            Size = size;
            Style = style;
        }

        internal string Family { get; }
        internal float Size { get; }
        internal PdfFontStyle Style { get; }

        /// <summary>
        /// Styles other than Bold draw regular, unlike Syncfusion.
        /// </summary>
        internal XFont XFont => font ?? (font = new XFont(Family, Size, Style == PdfFontStyle.Bold ? XFontStyle.Bold : XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode)));
    }
}
