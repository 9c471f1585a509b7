// Stand-in for Syncfusion.Pdf.PdfDocumentTemplate: the bands repeated on the pages of a document.
namespace Syncfusion.Pdf
{
    public class PdfDocumentTemplate
    {
        public PdfPageTemplateElement Top { get; set; }
    }
}
