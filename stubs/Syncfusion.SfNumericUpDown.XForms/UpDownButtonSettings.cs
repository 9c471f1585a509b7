// Stand-in for Syncfusion.SfNumericUpDown.XForms.UpDownButtonSettings: the look of an up or down button.
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public class UpDownButtonSettings : View
    {
        public static readonly BindableProperty ButtonFontIconProperty = BindableProperty.Create(nameof(ButtonFontIcon), typeof(string), typeof(UpDownButtonSettings));
        public static readonly BindableProperty ButtonFontSizeProperty = BindableProperty.Create(nameof(ButtonFontSize), typeof(double), typeof(UpDownButtonSettings), -1d);
        public static readonly BindableProperty ButtonFontColorProperty = BindableProperty.Create(nameof(ButtonFontColor), typeof(Color), typeof(UpDownButtonSettings), Color.Default);
        public static readonly BindableProperty ButtonHeightProperty = BindableProperty.Create(nameof(ButtonHeight), typeof(double), typeof(UpDownButtonSettings), -1d);
        public static readonly BindableProperty ButtonWidthProperty = BindableProperty.Create(nameof(ButtonWidth), typeof(double), typeof(UpDownButtonSettings), -1d);

        public string ButtonFontIcon { get => (string)GetValue(ButtonFontIconProperty); set => SetValue(ButtonFontIconProperty, value); }
        public double ButtonFontSize { get => (double)GetValue(ButtonFontSizeProperty); set => SetValue(ButtonFontSizeProperty, value); }
        public Color ButtonFontColor { get => (Color)GetValue(ButtonFontColorProperty); set => SetValue(ButtonFontColorProperty, value); }
        public double ButtonHeight { get => (double)GetValue(ButtonHeightProperty); set => SetValue(ButtonHeightProperty, value); }
        public double ButtonWidth { get => (double)GetValue(ButtonWidthProperty); set => SetValue(ButtonWidthProperty, value); }

        internal void ApplyTo(Button button)
        {
            if (!string.IsNullOrEmpty(ButtonFontIcon))
                button.Text = ButtonFontIcon;
            if (ButtonFontSize > 0)
                button.FontSize = ButtonFontSize;
            button.TextColor = ButtonFontColor;
            button.HeightRequest = ButtonHeight;
            button.WidthRequest = ButtonWidth;
            button.Margin = Margin;
            button.VerticalOptions = VerticalOptions;
        }
    }
}
