// Stand-in for Syncfusion.Pdf.Graphics.PdfTextAlignment.
namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// Only Left and Center here; Syncfusion also defines Right and Justify.
    /// </summary>
    public enum PdfTextAlignment
    {
        Left,
        Center
    }
}
