// Stand-in for Syncfusion.SfChart.XForms.EdgeLabelsDrawingMode.
namespace Syncfusion.SfChart.XForms
{
    public enum EdgeLabelsDrawingMode
    {
        Center,
        Shift
    }
}
