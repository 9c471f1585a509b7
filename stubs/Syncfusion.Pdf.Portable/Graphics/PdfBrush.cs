// Stand-in for Syncfusion.Pdf.Graphics.PdfBrush: a solid colour to fill text and shapes.
using PdfSharpCore.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public class PdfBrush
    {
        internal PdfBrush(XColor color)
        {
            Color = color;
        }

        internal XColor Color { get; }
        internal XBrush XBrush => new XSolidBrush(Color);
    }
}
