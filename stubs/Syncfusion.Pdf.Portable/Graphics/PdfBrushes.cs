// Stand-in for Syncfusion.Pdf.Graphics.PdfBrushes: the named brushes the app draws with.
using PdfSharpCore.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public static class PdfBrushes
    {
        public static PdfBrush White { get; } = new PdfBrush(XColors.White);
        public static PdfBrush Black { get; } = new PdfBrush(XColors.Black);
        public static PdfBrush DarkGray { get; } = new PdfBrush(XColors.DarkGray);
    }
}
