// Stand-in for Syncfusion.XForms.PopupLayout.PopupStyle: colours and borders of a popup; an Element so that its colours can be dynamic resources.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class PopupStyle : Element
    {
        public static readonly BindableProperty AcceptButtonTextColorProperty = BindableProperty.Create(nameof(AcceptButtonTextColor), typeof(Color), typeof(PopupStyle), Color.Default);
        public static readonly BindableProperty FooterBackgroundColorProperty = BindableProperty.Create(nameof(FooterBackgroundColor), typeof(Color), typeof(PopupStyle), Color.Default);
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(PopupStyle), Color.Default);

        /// <summary>
        /// Internal and read-only here, unlike Syncfusion's public get-set properties.
        /// </summary>
        internal Color AcceptButtonTextColor => (Color)GetValue(AcceptButtonTextColorProperty);
        internal Color FooterBackgroundColor => (Color)GetValue(FooterBackgroundColorProperty);
        internal Color HeaderBackgroundColor => (Color)GetValue(HeaderBackgroundColorProperty);

        public Color AcceptButtonBackgroundColor { get; set; } = Color.Default;
        public Color BorderColor { get; set; } = Color.Default;
        public double BorderThickness { get; set; }
        public double HeaderFontSize { get; set; }
    }
}
