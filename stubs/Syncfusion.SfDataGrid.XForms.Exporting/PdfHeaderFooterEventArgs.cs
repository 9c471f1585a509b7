// Stand-in for Syncfusion.SfDataGrid.XForms.Exporting.PdfHeaderFooterEventArgs: the page and document template an export's header is drawn for.
using System;
using Syncfusion.Pdf;

namespace Syncfusion.SfDataGrid.XForms.Exporting
{
    public class PdfHeaderFooterEventArgs : EventArgs
    {
        public PdfHeaderFooterEventArgs(PdfPage pdfPage, PdfDocumentTemplate pdfDocumentTemplate)
        {
            PdfPage = pdfPage;
            PdfDocumentTemplate = pdfDocumentTemplate;
        }

        public PdfPage PdfPage { get; }
        public PdfDocumentTemplate PdfDocumentTemplate { get; }
    }
}
