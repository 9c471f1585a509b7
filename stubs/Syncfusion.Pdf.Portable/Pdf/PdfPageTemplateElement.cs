// Stand-in for Syncfusion.Pdf.PdfPageTemplateElement: a band of the given size with its own graphics.
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public class PdfPageTemplateElement
    {
        public PdfPageTemplateElement(float width, float height)
        {
            Width = width;
            Height = height;
        }

        internal float Width { get; }
        internal float Height { get; }

        public PdfGraphics Graphics { get; } = new PdfGraphics();
    }
}
