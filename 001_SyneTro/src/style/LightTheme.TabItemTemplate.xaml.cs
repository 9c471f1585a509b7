/*
 * Builds a tab item's look in code: a two-row Grid with an icon on top and a caption below, both
 * bound to properties of the templated parent control.
 */
using Xamarin.Forms;
namespace SyneTro.style
{
    public partial class LightTheme
    {
        object LoadTabItemTemplate()
        {
            var grid = new Grid { RowSpacing = 0 };
            // The star row takes whatever height the auto row, sized to the caption, leaves free.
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
            // RelativeBindingSource.TemplatedParent makes the binding read from the control using
            // this template, not from a BindingContext.
            icon.SetBinding(Image.SourceProperty, new Binding("CurrentIcon", source: RelativeBindingSource.TemplatedParent));
            grid.Children.Add(icon);

            var caption = new Label
            {
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(caption, 1);
            caption.SetBinding(Label.FontSizeProperty, new Binding("FontSize", source: RelativeBindingSource.TemplatedParent));
            caption.SetBinding(Label.TextProperty, new Binding("Text", source: RelativeBindingSource.TemplatedParent));
            // Font size, text and colour all come from the templated parent, so the caption
            // changes whenever those properties change.
            caption.SetBinding(Label.TextColorProperty, new Binding("CurrentTextColor", source: RelativeBindingSource.TemplatedParent));
            grid.Children.Add(caption);

            return grid;
        }
    }
}
