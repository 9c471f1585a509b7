// Stand-in for Syncfusion.Pdf.Graphics.PdfGraphics: keeps what is drawn on a page (in points from the client area's top left) and paints it when the document is saved.
using System;
using System.Collections.Generic;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public class PdfGraphics
    {
        readonly List<Action<XGraphics>> drawings = new List<Action<XGraphics>>();

        internal bool IsEmpty => drawings.Count == 0;

        internal void Add(Action<XGraphics> drawing)
        {
            drawings.Add(drawing);
        }

        internal void Paint(XGraphics graphics)
        {
            foreach (var drawing in drawings)
            {
                drawing(graphics);
            }
        }

        public void DrawRectangle(PdfPen pen, RectangleF rectangle)
        {
            Add(g => g.DrawRectangle(pen.XPen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
        }

        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point)
        {
            XFont xfont = font.XFont;
            Add(g => g.DrawString(s ?? "", xfont, brush.XBrush, new XPoint(point.X, point.Y), XStringFormats.TopLeft));
        }

        public void DrawImage(PdfImage image, float x, float y, float width, float height)
        {
            Add(g => g.DrawImage(image.XImage, x, y, width, height));
        }
    }
}
