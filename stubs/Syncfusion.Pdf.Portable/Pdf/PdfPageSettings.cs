// Stand-in for Syncfusion.Pdf.PdfPageSettings: the pages of a document are A4, portrait.
namespace Syncfusion.Pdf
{
    public class PdfPageSettings
    {
        public PdfPageOrientation Orientation { get; set; }
    }
}
