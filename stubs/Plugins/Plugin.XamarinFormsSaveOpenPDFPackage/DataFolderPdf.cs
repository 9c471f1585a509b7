// Stand-in for Plugin.XamarinFormsSaveOpenPDFPackage's implementation: the stream is written to a
// file of the app's data folder, whose path the phone stand-in shows as the document opened.
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.XamarinFormsSaveOpenPDFPackage
{
    internal sealed class DataFolderPdf : ISaveAndViewPdf
    {
        public Task SaveAndView(string fileName, string contentType, MemoryStream stream, PDFOpenContext context)
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, fileName);
            File.WriteAllBytes(path, stream.ToArray());
            PhoneScreen.Show("Document: " + path + " (" + contentType + ")");
            return Task.CompletedTask;
        }
    }
}
