// Stand-in for Syncfusion.SfChart.XForms.NumericalPadding.
namespace Syncfusion.SfChart.XForms
{
    public enum NumericalPadding
    {
        Auto,
        Round
    }
}
