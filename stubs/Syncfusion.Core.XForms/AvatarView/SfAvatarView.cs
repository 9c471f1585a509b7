// Stand-in for Syncfusion.XForms.AvatarView.SfAvatarView: a circle showing the initials of AvatarName.
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.AvatarView
{
    public class SfAvatarView : ContentView
    {
        public static readonly BindableProperty AvatarNameProperty = Create(nameof(AvatarName), typeof(string), null);
        /// <summary>
        /// Shape and size are stored only; this stub draws no circle and sizes nothing, unlike
        /// Syncfusion's SfAvatarView.
        /// </summary>
        public static readonly BindableProperty AvatarShapeProperty = Create(nameof(AvatarShape), typeof(AvatarShape), AvatarShape.Circle);
        public static readonly BindableProperty AvatarSizeProperty = Create(nameof(AvatarSize), typeof(AvatarSize), AvatarSize.Medium);
        public static readonly BindableProperty ContentTypeProperty = Create(nameof(ContentType), typeof(ContentType), ContentType.Initials);
        public static readonly BindableProperty InitialsTypeProperty = Create(nameof(InitialsType), typeof(InitialsType), InitialsType.SingleCharacter);
        public static readonly BindableProperty InitialsColorProperty = Create(nameof(InitialsColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontAttributesProperty = Create(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);

        private readonly Label initials = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public SfAvatarView()
        {
            Content = initials;
        }

        public string AvatarName { get => (string)GetValue(AvatarNameProperty); set => SetValue(AvatarNameProperty, value); }
        public AvatarShape AvatarShape { get => (AvatarShape)GetValue(AvatarShapeProperty); set => SetValue(AvatarShapeProperty, value); }
        public AvatarSize AvatarSize { get => (AvatarSize)GetValue(AvatarSizeProperty); set => SetValue(AvatarSizeProperty, value); }
        public ContentType ContentType { get => (ContentType)GetValue(ContentTypeProperty); set => SetValue(ContentTypeProperty, value); }
        public InitialsType InitialsType { get => (InitialsType)GetValue(InitialsTypeProperty); set => SetValue(InitialsTypeProperty, value); }
        public Color InitialsColor { get => (Color)GetValue(InitialsColorProperty); set => SetValue(InitialsColorProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

        private void ShowInitials()
        {
            var words = (AvatarName ?? "").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            var letters = words.Take(InitialsType == InitialsType.SingleCharacter ? 1 : 2).Select(w => char.ToUpperInvariant(w[0]));
            // Any other content type shows nothing here, unlike Syncfusion, which can show an
            // image.
            initials.Text = ContentType == ContentType.Initials ? string.Concat(letters) : null;
            initials.TextColor = InitialsColor;
            initials.FontAttributes = FontAttributes;
        }

        private static BindableProperty Create(string name, System.Type type, object defaultValue)
        {
            return BindableProperty.Create(name, type, typeof(SfAvatarView), defaultValue, propertyChanged: (b, o, n) => ((SfAvatarView)b).ShowInitials());
        }
    }
}
