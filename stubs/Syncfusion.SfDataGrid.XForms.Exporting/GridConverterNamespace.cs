// Part of the grid export stand-in: makes the namespace Syncfusion.SfGridConverter.XForms, which the app only imports.
namespace Syncfusion.SfGridConverter.XForms
{
    internal static class GridConverterNamespace
    {
    }
}
