// Stand-in for Syncfusion.SfChart.XForms.NumericalAxis: a numeric axis; Minimum is bindable.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class NumericalAxis : ChartAxis
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(NumericalAxis), double.NaN);

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public NumericalPadding RangePadding { get; set; }
    }
}
