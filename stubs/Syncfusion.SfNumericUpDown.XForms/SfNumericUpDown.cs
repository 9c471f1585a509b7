// Stand-in for Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown: an entry between a decrement and an increment
// button. Value is kept within Minimum..Maximum; the buttons step it by StepValue; typed text is taken on each key
// (OnKeyFocus) or when the entry completes or loses focus (OnLostFocus). What is typed or stepped, and what is
// shown, is rounded to MaximumDecimalDigits.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public class SfNumericUpDown : ContentView
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericUpDown), 0d, BindingMode.TwoWay,
            coerceValue: (b, v) => ((SfNumericUpDown)b).Coerce(v), propertyChanged: (b, o, n) => ((SfNumericUpDown)b).OnValueChanged(o, n));
        public static readonly BindableProperty MinimumProperty = Create(nameof(Minimum), double.MinValue);
        public static readonly BindableProperty MaximumProperty = Create(nameof(Maximum), double.MaxValue);
        public static readonly BindableProperty StepValueProperty = Create(nameof(StepValue), 1d);
        public static readonly BindableProperty MaximumDecimalDigitsProperty = Create(nameof(MaximumDecimalDigits), 2);
        public static readonly BindableProperty AllowNullProperty = Create(nameof(AllowNull), true);
        public static readonly BindableProperty ParsingModeProperty = Create(nameof(ParsingMode), ParsingMode.Double);
        public static readonly BindableProperty SpinButtonAlignmentProperty = Create(nameof(SpinButtonAlignment), SpinButtonAlignment.Right);
        public static readonly BindableProperty ValueChangeModeProperty = Create(nameof(ValueChangeMode), ValueChangeMode.OnLostFocus);
        public static readonly BindableProperty SpinValidationProperty = Create(nameof(SpinValidation), SpinValidation.Default);
        public static readonly BindableProperty TextAlignmentProperty = Create(nameof(TextAlignment), TextAlignment.Start);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), Color.Default);
        /// <summary>
        /// BorderColor and UpDownButtonColor are stored but never read in this stub, so neither the
        /// border nor the button colour changes, unlike Syncfusion's control, which draws them.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = Create(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty UpDownButtonColorProperty = Create(nameof(UpDownButtonColor), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = Create<string>(nameof(FontFamily), null);
        public static readonly BindableProperty WatermarkProperty = Create<string>(nameof(Watermark), null);
        public static readonly BindableProperty IncrementButtonSettingsProperty = BindableProperty.Create(nameof(IncrementButtonSettings), typeof(UpDownButtonSettings), typeof(SfNumericUpDown),
            propertyChanged: (b, o, n) => ((SfNumericUpDown)b).OnButtonSettingsChanged((UpDownButtonSettings)o, (UpDownButtonSettings)n));
        public static readonly BindableProperty DecrementButtonSettingsProperty = BindableProperty.Create(nameof(DecrementButtonSettings), typeof(UpDownButtonSettings), typeof(SfNumericUpDown),
            propertyChanged: (b, o, n) => ((SfNumericUpDown)b).OnButtonSettingsChanged((UpDownButtonSettings)o, (UpDownButtonSettings)n));

        private readonly Entry entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Button upButton = new Button { Text = "▲" };
        private readonly Button downButton = new Button { Text = "▼" };
        private readonly StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        private static readonly string[] ShownProperties = { nameof(Watermark), nameof(TextColor), nameof(FontFamily), nameof(TextAlignment), nameof(IsEnabled), nameof(SpinButtonAlignment) };
        private bool showingValue;

        public SfNumericUpDown()
        {
            upButton.Clicked += (s, e) => Step(StepValue);
            downButton.Clicked += (s, e) => Step(-StepValue);
            entry.TextChanged += (s, e) =>
            {
                if (ValueChangeMode == ValueChangeMode.OnKeyFocus)
                    TakeText(false);
            };
            entry.Completed += (s, e) => TakeText(true);
            entry.Focused += (s, e) => Focused?.Invoke(this, new FocusEventArgs(this, true));
            entry.Unfocused += (s, e) =>
            {
                TakeText(true);
                Unfocused?.Invoke(this, new FocusEventArgs(this, false));
            };
            ((VisualElement)this).Focused += (s, e) => Focused?.Invoke(this, new FocusEventArgs(this, true));
            ((VisualElement)this).Unfocused += (s, e) => Unfocused?.Invoke(this, new FocusEventArgs(this, false));
            Content = row;
            Arrange();
        }

        public event EventHandler<ValueEventArgs> ValueChanged;

        public new event EventHandler<FocusEventArgs> Focused;

        public new event EventHandler<FocusEventArgs> Unfocused;

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double StepValue { get => (double)GetValue(StepValueProperty); set => SetValue(StepValueProperty, value); }
        public int MaximumDecimalDigits { get => (int)GetValue(MaximumDecimalDigitsProperty); set => SetValue(MaximumDecimalDigitsProperty, value); }
        public bool AllowNull { get => (bool)GetValue(AllowNullProperty); set => SetValue(AllowNullProperty, value); }
        public ParsingMode ParsingMode { get => (ParsingMode)GetValue(ParsingModeProperty); set => SetValue(ParsingModeProperty, value); }
        public SpinButtonAlignment SpinButtonAlignment { get => (SpinButtonAlignment)GetValue(SpinButtonAlignmentProperty); set => SetValue(SpinButtonAlignmentProperty, value); }
        public ValueChangeMode ValueChangeMode { get => (ValueChangeMode)GetValue(ValueChangeModeProperty); set => SetValue(ValueChangeModeProperty, value); }
        public SpinValidation SpinValidation { get => (SpinValidation)GetValue(SpinValidationProperty); set => SetValue(SpinValidationProperty, value); }
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color UpDownButtonColor { get => (Color)GetValue(UpDownButtonColorProperty); set => SetValue(UpDownButtonColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public UpDownButtonSettings IncrementButtonSettings { get => (UpDownButtonSettings)GetValue(IncrementButtonSettingsProperty); set => SetValue(IncrementButtonSettingsProperty, value); }
        public UpDownButtonSettings DecrementButtonSettings { get => (UpDownButtonSettings)GetValue(DecrementButtonSettingsProperty); set => SetValue(DecrementButtonSettingsProperty, value); }

        private void Step(double step)
        {
            if (IsEnabled)
                Value = Round((Value == null ? 0 : Convert.ToDouble(Value, CultureInfo.InvariantCulture)) + step);
        }

        private void TakeText(bool showValue)
        {
            if (showingValue)
                return;
            showingValue = !showValue;
            if (string.IsNullOrWhiteSpace(entry.Text))
                Value = null;
            else if (double.TryParse(entry.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double typed))
                Value = Round(typed);
            showingValue = false;
            if (showValue)
                ShowValue();
        }

        private object Coerce(object value)
        {
            if (value == null || (value is string text && string.IsNullOrWhiteSpace(text)))
            {
                if (AllowNull)
                    return null;
                value = 0d;
            }
            if (!double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                return Value;
            number = Math.Max(Minimum, Math.Min(Maximum, number));
            return ParsingMode == ParsingMode.Decimal ? (object)(decimal)number : number;
        }

        private double Round(double number)
        {
            return MaximumDecimalDigits >= 0 && MaximumDecimalDigits <= 15 ? Math.Round(number, MaximumDecimalDigits) : number;
        }

        private void OnButtonSettingsChanged(UpDownButtonSettings oldSettings, UpDownButtonSettings newSettings)
        {
            if (oldSettings != null)
                oldSettings.PropertyChanged -= OnButtonSettingPropertyChanged;
            if (newSettings != null)
                newSettings.PropertyChanged += OnButtonSettingPropertyChanged;
            Arrange();
        }

        private void OnButtonSettingPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Arrange();
        }

        private void OnValueChanged(object oldValue, object newValue)
        {
            ShowValue();
            ValueChanged?.Invoke(this, new ValueEventArgs(newValue, oldValue));
        }

        private void ShowValue()
        {
            if (showingValue)
                return;
            showingValue = true;
            entry.Text = Value == null ? null : Convert.ToDouble(Value, CultureInfo.InvariantCulture).ToString("0." + new string('#', Math.Max(0, Math.Min(15, MaximumDecimalDigits))), CultureInfo.InvariantCulture);
            showingValue = false;
        }

        private void Arrange()
        {
            entry.Placeholder = Watermark;
            entry.TextColor = TextColor;
            entry.FontFamily = FontFamily;
            entry.HorizontalTextAlignment = TextAlignment;
            entry.IsEnabled = upButton.IsEnabled = downButton.IsEnabled = IsEnabled;
            IncrementButtonSettings?.ApplyTo(upButton);
            DecrementButtonSettings?.ApplyTo(downButton);
            row.Children.Clear();
            if (SpinButtonAlignment == SpinButtonAlignment.Both)
                row.Children.Add(downButton);
            else if (SpinButtonAlignment == SpinButtonAlignment.Left)
                row.Children.Add(upButton);
            if (SpinButtonAlignment == SpinButtonAlignment.Left)
                row.Children.Add(downButton);
            row.Children.Add(entry);
            if (SpinButtonAlignment != SpinButtonAlignment.Left)
                row.Children.Add(upButton);
            if (SpinButtonAlignment == SpinButtonAlignment.Right)
                row.Children.Add(downButton);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Minimum) || propertyName == nameof(Maximum) || propertyName == nameof(ParsingMode))
            {
                if (Value != null && !Equals(Coerce(Value), Value))
                    Value = Coerce(Value);
            }
            else if (propertyName == nameof(MaximumDecimalDigits) && entry != null)
            {
                ShowValue();
            }
            else if (Array.IndexOf(ShownProperties, propertyName) >= 0 && entry != null)
            {
                Arrange();
            }
        }

        private static BindableProperty Create<T>(string name, T defaultValue)
        {
            return BindableProperty.Create(name, typeof(T), typeof(SfNumericUpDown), defaultValue);
        }
    }
}
