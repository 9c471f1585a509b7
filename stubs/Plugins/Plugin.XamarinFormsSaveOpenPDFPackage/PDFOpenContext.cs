// Stand-in for Plugin.XamarinFormsSaveOpenPDFPackage.PDFOpenContext.
namespace Plugin.XamarinFormsSaveOpenPDFPackage
{
    public enum PDFOpenContext
    {
        InApp,
        ChooseApp
    }
}
