// Stand-in for Syncfusion.Pdf.Grid.PdfGrid: a table with a column per public property of its data source's items,
// drawn with wrapped cells onto a page and on new pages of the same document when it runs past the bottom.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Grid
{
    public class PdfGrid
    {
        const double Padding = 2;
        object dataSource;
        bool styled;
        readonly List<PdfGridRow> rows = new List<PdfGridRow>();

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                var items = (value as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                Type type = value?.GetType().GetInterfaces().Concat(new[] { value.GetType() })
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0]
                    ?? items.FirstOrDefault()?.GetType();
                var properties = type?.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToList()
                    ?? new List<PropertyInfo>();
                Headers.Rows.Clear();
                Headers.Rows.Add(new PdfGridRow(properties.Select(p => (object)p.Name)));
                rows.Clear();
                rows.AddRange(items.Select(item => new PdfGridRow(properties.Select(p => p.GetValue(item)))));
            }
        }

        public PdfGridHeaderCollection Headers { get; } = new PdfGridHeaderCollection();

        /// <summary>
        /// The style argument is ignored: every built-in style gives the same green look here,
        /// unlike Syncfusion, which draws each differently.
        /// </summary>
        public void ApplyBuiltinStyle(PdfGridBuiltinStyle style)
        {
            styled = true;
        }

        /// <summary>
        /// Returns nothing here; Syncfusion returns a layout result giving the last page and where
        /// the grid ended.
        /// </summary>
        public void Draw(PdfPage page, PointF location)
        {
            var font = new PdfStandardFont(PdfFontFamily.Helvetica, 8);
            var headerFont = new PdfStandardFont(PdfFontFamily.Helvetica, 8, styled ? PdfFontStyle.Bold : PdfFontStyle.Regular);
            var accent = XColor.FromArgb(112, 173, 71);
            var border = new XPen(styled ? accent : XColors.Black, 0.5);
            var measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
            SizeF client = page.GetClientSize();
            int columns = Headers.Rows.Concat(rows).Select(r => r.Cells.Count).DefaultIfEmpty(0).Max();
            if (columns == 0)
            {
                return;
            }
            double x = location.X;
            double width = (client.Width - x) / columns;
            double y = location.Y;
            double lineHeight = font.XFont.GetHeight();
            foreach (var row in Headers.Rows.Concat(rows))
            {
                bool header = Headers.Rows.Contains(row);
                XFont xfont = (header ? headerFont : font).XFont;
                var lines = row.Cells.Select(c => Wrap(measure, xfont, Convert.ToString(c.Value) ?? "", width - 2 * Padding)).ToList();
                double height = lines.Max(l => l.Count) * lineHeight + 2 * Padding;
                if (y + height > client.Height && y > 0)
                {
                    page = page.Document.Pages.Add();
                    y = 0;
                }
                double top = y;
                page.Graphics.Add(g =>
                {
                    for (int i = 0; i < columns; i++)
                    {
                        double left = x + i * width;
                        if (header && styled)
                        {
                            g.DrawRectangle(new XSolidBrush(XColor.FromArgb(226, 239, 217)), left, top, width, height);
                        }
                        g.DrawRectangle(border, left, top, width, height);
                        var cell = i < lines.Count ? lines[i] : new List<string>();
                        for (int l = 0; l < cell.Count; l++)
                        {
                            g.DrawString(cell[l], xfont, XBrushes.Black, new XPoint(left + Padding, top + Padding + l * lineHeight), XStringFormats.TopLeft);
                        }
                    }
                });
                y += height;
            }
        }

        static List<string> Wrap(XGraphics measure, XFont font, string text, double width)
        {
            var lines = new List<string>();
            foreach (string paragraph in text.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string next = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && measure.MeasureString(next, font).Width > width)
                    {
                        lines.Add(line);
                        next = word;
                    }
                    line = next;
                    while (line.Length > 1 && measure.MeasureString(line, font).Width > width)
                    {
                        int cut = line.Length - 1;
                        while (cut > 1 && measure.MeasureString(line.Substring(0, cut), font).Width > width)
                        {
                            cut--;
                        }
                        lines.Add(line.Substring(0, cut));
                        line = line.Substring(cut);
                    }
                }
                lines.Add(line);
            }
            return lines;
        }
    }
}
