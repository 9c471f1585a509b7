// Stand-in for Syncfusion.SfChart.XForms.ChartColorPalette.
namespace Syncfusion.SfChart.XForms
{
    public enum ChartColorPalette
    {
        None,
        Pineapple,
        Custom
    }
}
