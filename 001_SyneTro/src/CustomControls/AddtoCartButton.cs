using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    /// <summary>
    /// Cart button that swaps its image and style when IsEnabled changes.
    /// </summary>
    public class AddtoCartButton : SfButton
    {
        /// <summary>
        /// Each of the four properties refreshes the look as soon as it is set, so the order they
        /// are assigned in does not matter.
        /// </summary>
        public static readonly BindableProperty EnabledImageProperty = BindableProperty.Create(nameof(EnabledImage), typeof(ImageSource), typeof(AddtoCartButton), null, propertyChanged: (b, o, n) => ((AddtoCartButton)b).UpdateLook());
        public static readonly BindableProperty DisabledImageProperty = BindableProperty.Create(nameof(DisabledImage), typeof(ImageSource), typeof(AddtoCartButton), null, propertyChanged: (b, o, n) => ((AddtoCartButton)b).UpdateLook());
        public static readonly BindableProperty EnabledStyleProperty = BindableProperty.Create(nameof(EnabledStyle), typeof(Style), typeof(AddtoCartButton), null, propertyChanged: (b, o, n) => ((AddtoCartButton)b).UpdateLook());
        public static readonly BindableProperty DisabledStyleProperty = BindableProperty.Create(nameof(DisabledStyle), typeof(Style), typeof(AddtoCartButton), null, propertyChanged: (b, o, n) => ((AddtoCartButton)b).UpdateLook());

        public ImageSource EnabledImage
        {
            get => (ImageSource)GetValue(EnabledImageProperty);
            set => SetValue(EnabledImageProperty, value);
        }

        public ImageSource DisabledImage
        {
            get => (ImageSource)GetValue(DisabledImageProperty);
            set => SetValue(DisabledImageProperty, value);
        }

        public Style EnabledStyle
        {
            get => (Style)GetValue(EnabledStyleProperty);
            set => SetValue(EnabledStyleProperty, value);
        }

        public Style DisabledStyle
        {
            get => (Style)GetValue(DisabledStyleProperty);
            set => SetValue(DisabledStyleProperty, value);
        }

        /// <summary>
        /// IsEnabled has no change callback of its own here, so this override watches for it to
        /// swap the image and style.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                UpdateLook();
            }
        }

        /// <summary>
        /// A null image or style for the current state leaves whatever is showing, so an unset
        /// DisabledImage keeps the enabled image after disabling.
        /// </summary>
        private void UpdateLook()
        {
            var image = IsEnabled ? EnabledImage : DisabledImage;
            var style = IsEnabled ? EnabledStyle : DisabledStyle;
            if (image != null)
            {
                ImageSource = image;
            }
            if (style != null)
            {
                Style = style;
            }
        }
    }
}
