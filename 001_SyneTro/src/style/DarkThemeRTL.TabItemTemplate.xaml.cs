/*
 * Builds a tab view as a two-row grid, with a centred image in the top row and a caption label in
 * the bottom row. Each shown value comes from a TemplatedParent binding, so the grid only fills in
 * when used inside a control template whose parent provides those properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.style {
    public partial class DarkThemeRTL : global::Xamarin.Forms.ResourceDictionary {
        private static View CreateIconTabTemplate () {
            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
            // The star row takes whatever height is left after the auto row is sized to fit the
            // caption.
            grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

            // The margin of 3 on each side makes the icon take about 66 by 44 units in total.
            var icon = new Image {
                Margin = new Thickness (3),
                HeightRequest = 38,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow (icon, 0);
            // The image source follows CurrentIcon, so the tab can swap its icon without
            // rebuilding this view.
            icon.SetBinding (Image.SourceProperty, new Binding ("CurrentIcon", source: RelativeBindingSource.TemplatedParent));
            grid.Children.Add (icon);

            var caption = new Label {
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow (caption, 1);
            caption.SetBinding (Label.FontSizeProperty, new Binding ("FontSize", source: RelativeBindingSource.TemplatedParent));
            caption.SetBinding (Label.TextProperty, new Binding ("Text", source: RelativeBindingSource.TemplatedParent));
            caption.SetBinding (Label.TextColorProperty, new Binding ("CurrentTextColor", source: RelativeBindingSource.TemplatedParent));
            grid.Children.Add (caption);

            return grid;
        }
    }
}
