// Stand-in for Syncfusion.Pdf.PdfPage: an A4 page with 40-point margins, or a page taken from another PDF.
using PdfSharpCore;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public class PdfPage
    {
        const float Margin = 40;
        readonly PdfSharpCore.Pdf.PdfPage imported;

        internal PdfPage(PdfDocument document, PdfSharpCore.Pdf.PdfPage imported)
        {
            Document = document;
            this.imported = imported;
        }

        internal PdfDocument Document { get; }

        public PdfGraphics Graphics { get; } = new PdfGraphics();

        public SizeF GetClientSize()
        {
            if (imported != null)
            {
                return new SizeF((float)imported.Width.Point - 2 * Margin, (float)imported.Height.Point - 2 * Margin);
            }
            return new SizeF(595 - 2 * Margin, 842 - 2 * Margin);
        }

        internal void WriteTo(PdfSharpCore.Pdf.PdfDocument output)
        {
            PdfSharpCore.Pdf.PdfPage page;
            if (imported != null)
            {
                page = output.AddPage(imported);
            }
            else
            {
                page = output.AddPage();
                // Always A4 portrait here; Syncfusion takes size and orientation from the
                // document's PageSettings.
                page.Size = PageSize.A4;
                page.Orientation = PageOrientation.Portrait;
            }
            if (!Graphics.IsEmpty)
            {
                using (var graphics = XGraphics.FromPdfPage(page))
                {
                    graphics.TranslateTransform(Margin, Margin);
                    Graphics.Paint(graphics);
                }
            }
        }
    }
}
