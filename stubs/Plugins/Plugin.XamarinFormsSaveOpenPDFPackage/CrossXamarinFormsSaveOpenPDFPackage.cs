// Stand-in for Plugin.XamarinFormsSaveOpenPDFPackage.CrossXamarinFormsSaveOpenPDFPackage: saves the
// document in the app's data folder and shows its path on the phone stand-in's screen.
namespace Plugin.XamarinFormsSaveOpenPDFPackage
{
    public static class CrossXamarinFormsSaveOpenPDFPackage
    {
        public static ISaveAndViewPdf Current { get; } = new DataFolderPdf();
    }
}
