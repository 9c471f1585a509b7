// Stand-in for Syncfusion.XForms.Buttons.SfCheckBox: a button that turns IsChecked over when tapped and shows it as a box before its text.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfCheckBox : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfCheckBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfCheckBox)b).OnCheckedChanged());
        /// <summary>
        /// Both colours are stored only; this stub draws no box, unlike Syncfusion's SfCheckBox.
        /// </summary>
        public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfCheckBox), Color.Default);
        public static readonly BindableProperty UncheckedColorProperty = BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(SfCheckBox), Color.Default);

        public SfCheckBox()
        {
            Clicked += (s, e) => Toggle();
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }

        protected override string DisplayText => (IsChecked ? "[x] " : "[ ] ") + Text;

        protected virtual void Toggle()
        {
            IsChecked = !IsChecked;
        }

        protected virtual void OnCheckedChanged()
        {
            ShowText();
        }
    }
}
