// Stand-in for Syncfusion.Pdf.Graphics.PdfPen: the colour and width of stroked lines.
using PdfSharpCore.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public class PdfPen
    {
        public PdfPen(PdfBrush brush, float width)
        {
            XPen = new XPen(brush.Color, width);
        }

        internal XPen XPen { get; }
    }
}
