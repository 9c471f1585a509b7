// Stand-in for Syncfusion.XForms.Buttons.SfButton: a bordered view showing its icon and Text; a tap (its own tap
// gesture, or SendClicked) raises Clicked and runs Command with CommandParameter.
using System;
using System.Windows.Input;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : SfBorder
    {
        public static readonly BindableProperty TextProperty = Create(nameof(Text), typeof(string), null);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = Create(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontFamilyProperty = Create(nameof(FontFamily), typeof(string), null);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
        public static readonly BindableProperty VerticalTextAlignmentProperty = Create(nameof(VerticalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
        public static readonly BindableProperty ImageSourceProperty = Create(nameof(ImageSource), typeof(ImageSource), null);
        public static readonly BindableProperty ShowIconProperty = Create(nameof(ShowIcon), typeof(bool), false);
        /// <summary>
        /// Stored only: this stub draws no ripple on a tap, unlike Syncfusion's SfButton.
        /// </summary>
        public static readonly BindableProperty EnableRippleEffectProperty = Create(nameof(EnableRippleEffect), typeof(bool), true);
        public static readonly BindableProperty CommandProperty = Create(nameof(Command), typeof(ICommand), null);
        public static readonly BindableProperty CommandParameterProperty = Create(nameof(CommandParameter), typeof(object), null);

        private readonly Image icon = new Image { IsVisible = false };
        private readonly Label label = new Label();

        public SfButton()
        {
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { icon, label } };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SendClicked) });
            ShowText();
        }

        public event EventHandler Clicked;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public bool ShowIcon { get => (bool)GetValue(ShowIconProperty); set => SetValue(ShowIconProperty, value); }
        public bool EnableRippleEffect { get => (bool)GetValue(EnableRippleEffectProperty); set => SetValue(EnableRippleEffectProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        /// <summary>A tap on the button, when it is enabled.</summary>
        public void SendClicked()
        {
            if (!IsEnabled)
                return;
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }

        /// <summary>The text the button shows.</summary>
        protected virtual string DisplayText => Text;

        protected void ShowText()
        {
            label.Text = DisplayText;
            label.TextColor = TextColor;
            if (FontSize > 0)
                label.FontSize = FontSize;
            label.FontFamily = FontFamily;
            label.HorizontalTextAlignment = HorizontalTextAlignment;
            label.VerticalTextAlignment = VerticalTextAlignment;
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            icon.Source = ImageSource;
            icon.IsVisible = ShowIcon && ImageSource != null;
        }

        private static BindableProperty Create(string name, Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(SfButton), defaultValue, propertyChanged: (b, o, n) => ((SfButton)b).ShowText());
        }
    }
}
