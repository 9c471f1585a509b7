using Xamarin.Forms;

namespace VerTexFX.Extention
{
    /// <summary>
    /// Label drawn with a two-colour gradient; without a gradient renderer it shows TextColor1.
    /// </summary>
    public class GradientLabel : Label
    {
        /// <summary>
        /// Setting TextColor1 copies it into TextColor, so renderers without gradient support still
        /// draw it; left unset, TextColor stays untouched.
        /// </summary>
        public static readonly BindableProperty TextColor1Property = BindableProperty.Create(nameof(TextColor1), typeof(Color), typeof(GradientLabel), Color.Default, propertyChanged: (b, o, n) => ((GradientLabel)b).TextColor = (Color)n);
        /// <summary>
        /// No callback: TextColor2 affects only a gradient-aware renderer.
        /// </summary>
        public static readonly BindableProperty TextColor2Property = BindableProperty.Create(nameof(TextColor2), typeof(Color), typeof(GradientLabel), Color.Default);

        public Color TextColor1
        {
            get => (Color)GetValue(TextColor1Property);
            set => SetValue(TextColor1Property, value);
        }

        public Color TextColor2
        {
            get => (Color)GetValue(TextColor2Property);
            set => SetValue(TextColor2Property, value);
        }
    }
}
