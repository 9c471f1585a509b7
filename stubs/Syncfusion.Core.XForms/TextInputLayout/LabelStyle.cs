// Stand-in for Syncfusion.XForms.TextInputLayout.LabelStyle: the font of a text input layout's labels.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public class LabelStyle : BindableObject
    {
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(LabelStyle), 12d);

        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    }
}
