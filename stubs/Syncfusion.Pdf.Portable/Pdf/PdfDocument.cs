// Stand-in for Syncfusion.Pdf.PdfDocument: pages drawn or merged from other PDFs, written as a real PDF through PdfSharpCore.
using System.IO;
using PdfSharpCore.Pdf.IO;

namespace Syncfusion.Pdf
{
    public class PdfDocument
    {
        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        public PdfPageCollection Pages { get; }

        /// <summary>
        /// Ignored when pages are laid out or saved, unlike in Syncfusion.
        /// </summary>
        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        public void Save(Stream stream)
        {
            var output = new PdfSharpCore.Pdf.PdfDocument();
            foreach (var page in Pages.List)
            {
                page.WriteTo(output);
            }
            output.Save(stream, false);
        }

        public void Close(bool completely)
        {
            if (completely)
            {
                Pages.List.Clear();
            }
        }

        public static void Merge(PdfDocument destination, params Stream[] sources)
        {
            foreach (var source in sources)
            {
                if (source.CanSeek)
                {
                    source.Position = 0;
                }
                foreach (var page in PdfReader.Open(source, PdfDocumentOpenMode.Import).Pages)
                {
                    destination.Pages.Add(page);
                }
            }
        }
    }
}
