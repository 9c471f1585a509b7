/*
 * Builds in code a tab item view that places an icon above a caption, meant to be used inside a
 * control template. Each element gets its values through bindings to the templated parent. The
 * host control's CurrentIcon, Text, FontSize and CurrentTextColor properties therefore drive what
 * is shown, and no binding context is needed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
    public partial class LightThemeRTL : ResourceDictionary
    {
        private View LoadIconTextTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0
            };
            // The icon row takes the remaining height and the caption row sizes to its text, so
            // the caption stays at the bottom.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var icon = new Image
            {
                Margin = new Thickness(3),
                HeightRequest = 38,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(icon, 0);
            icon.SetBinding(Image.SourceProperty, new Binding("CurrentIcon", source: RelativeBindingSource.TemplatedParent));
            grid.Children.Add(icon);

            var caption = new Label
            {
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(caption, 1);
            caption.SetBinding(Label.FontSizeProperty, new Binding("FontSize", source: RelativeBindingSource.TemplatedParent));
            caption.SetBinding(Label.TextProperty, new Binding("Text", source: RelativeBindingSource.TemplatedParent));
            caption.SetBinding(Label.TextColorProperty, new Binding("CurrentTextColor", source: RelativeBindingSource.TemplatedParent));
            grid.Children.Add(caption);

            return grid;
        }
    }
}
