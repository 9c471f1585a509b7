// Stand-in for Syncfusion.SfChart.XForms.LegendPlacement.
namespace Syncfusion.SfChart.XForms
{
    public enum LegendPlacement
    {
        Bottom,
        Left
    }
}
