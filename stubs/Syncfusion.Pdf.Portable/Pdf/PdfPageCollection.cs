// Stand-in for Syncfusion.Pdf.PdfPageCollection: the pages of a document, in order.
using System.Collections.Generic;

namespace Syncfusion.Pdf
{
    public class PdfPageCollection
    {
        readonly PdfDocument document;
        internal readonly List<PdfPage> List = new List<PdfPage>();

        internal PdfPageCollection(PdfDocument document)
        {
            this.document = document;
        }

        public PdfPage Add()
        {
            return Add(null);
        }

        internal PdfPage Add(PdfSharpCore.Pdf.PdfPage imported)
        {
            var page = new PdfPage(document, imported);
            List.Add(page);
            return page;
        }
    }
}
