// Stand-in for Syncfusion.Pdf.Graphics.PdfImage: a bitmap read from a stream, drawn through PdfSharpCore.
using System.IO;
using PdfSharpCore.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public class PdfImage
    {
        PdfImage(XImage image)
        {
            XImage = image;
        }

        internal XImage XImage { get; }

        public int Width => XImage.PixelWidth;
        public int Height => XImage.PixelHeight;

        public static PdfImage FromStream(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            byte[] bytes = data.ToArray();
            return new PdfImage(XImage.FromStream(() => new MemoryStream(bytes)));
        }
    }
}
