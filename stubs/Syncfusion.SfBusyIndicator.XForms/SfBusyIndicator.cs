// Stand-in for Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator: shows its Title in TextColor while it is on screen.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public class SfBusyIndicator : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator),
            propertyChanged: (b, o, n) => ((SfBusyIndicator)b).title.Text = (string)n);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfBusyIndicator), Color.Default,
            propertyChanged: (b, o, n) => ((SfBusyIndicator)b).title.TextColor = (Color)n);

        private readonly Label title = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public SfBusyIndicator()
        {
            Content = title;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        /// <summary>
        /// These values are only stored here, while Syncfusion's indicator draws its animation from
        /// them.
        /// </summary>
        public AnimationTypes AnimationType { get; set; }
        public double ViewBoxWidth { get; set; }
        public double ViewBoxHeight { get; set; }
    }
}
