// Stand-in for Xamarin.CommunityToolkit.Effects.ShadowEffect: the shadow colour a view asks for
// (the stand-in phone draws no shadows).
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public static class ShadowEffect
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(ShadowEffect), Color.Default);

        public static Color GetColor(BindableObject bindable)
        {
            return (Color)bindable.GetValue(ColorProperty);
        }

        public static void SetColor(BindableObject bindable, Color value)
        {
            bindable.SetValue(ColorProperty, value);
        }
    }
}
