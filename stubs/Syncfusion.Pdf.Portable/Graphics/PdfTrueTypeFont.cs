// Stand-in for Syncfusion.Pdf.Graphics.PdfTrueTypeFont: a TrueType font read from a stream and embedded.
using System;
using System.IO;

namespace Syncfusion.Pdf.Graphics
{
    public class PdfTrueTypeFont : PdfFont
    {
        public PdfTrueTypeFont(Stream fontStream, float size, PdfFontStyle style) : base(FontFiles.Instance.Add(Read(fontStream)), size, style)
        {
        }

        static byte[] Read(Stream fontStream)
        {
            if (fontStream == null)
            {
                throw new ArgumentNullException(nameof(fontStream));
            }
            if (fontStream.CanSeek)
            {
                fontStream.Position = 0;
            }
            var data = new MemoryStream();
            fontStream.CopyTo(data);
            return data.ToArray();
        }
    }
}
