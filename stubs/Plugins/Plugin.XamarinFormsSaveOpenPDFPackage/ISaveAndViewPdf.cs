// Stand-in for the interface of Plugin.XamarinFormsSaveOpenPDFPackage's Current.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.XamarinFormsSaveOpenPDFPackage
{
    public interface ISaveAndViewPdf
    {
        Task SaveAndView(string fileName, string contentType, MemoryStream stream, PDFOpenContext context);
    }
}
