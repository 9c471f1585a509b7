/*
 * Builds in code the row shown for one watchlist entry: a two-row grid with a selection icon and a
 * name label side by side on top and a thin separator line below. The icon binds to
 * "TempIsDisplay" through a converter that FindStaticResource looks up in page resources first,
 * then application resources, and the label binds to "Name".
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyneTro.Views {
  public partial class CustomizeMWPage : ContentPage {
    private object LoadWatchlistItemTemplate() {
      var grid = new Grid {
        Margin = new Thickness (0.0, 6.0),
        ColumnSpacing = 0.0,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        RowSpacing = 2.0
      };
      // A dynamic resource, so the row's colour follows later changes to the "BackgroundColor"
      // resource.
      grid.SetDynamicResource (VisualElement.BackgroundColorProperty, "BackgroundColor");
      grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
      // The second row is fixed at 0.5 units to hold the separator, and the first row takes all
      // remaining height.
      grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (0.5) });

      var stackLayout = new StackLayout {
        Margin = new Thickness (0.0),
        Padding = new Thickness (0.0),
        BackgroundColor = Color.Transparent,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        Orientation = StackOrientation.Horizontal,
        Spacing = 0.0,
        WidthRequest = 200.0
      };

      var selectionImage = new Image {
        Margin = new Thickness (10.0, 0.0, 20.0, 0.0),
        Aspect = Aspect.AspectFit,
        BackgroundColor = Color.Transparent,
        VerticalOptions = LayoutOptions.Center,
        HeightRequest = 20.0,
        HorizontalOptions = LayoutOptions.Center,
        StyleId = "selectionImage"
      };
      // If the converter key is found in neither dictionary, the lookup yields null and the
      // binding runs with no converter.
      selectionImage.SetBinding (Image.SourceProperty, new Binding ("TempIsDisplay", converter: FindStaticResource ("BoolToImageConverter") as IValueConverter));
      selectionImage.WidthRequest = 30.0;
      stackLayout.Children.Add (selectionImage);

      var nameLabel = new Label {
        BackgroundColor = Color.Transparent,
        FontFamily = "Calibrilight",
        FontSize = 18.0,
        VerticalOptions = LayoutOptions.Center,
        HorizontalOptions = LayoutOptions.Center,
        StyleId = "nameLabel"
      };
      nameLabel.SetBinding (Label.TextProperty, new Binding ("Name"));
      nameLabel.SetDynamicResource (Label.TextColorProperty, "PageTitleColor");
      nameLabel.HorizontalTextAlignment = TextAlignment.Start;
      nameLabel.VerticalTextAlignment = TextAlignment.Center;
      stackLayout.Children.Add (nameLabel);
      grid.Children.Add (stackLayout);

      var separator = new BoxView {
        Margin = new Thickness (15.0, 0.0, 20.0, 0.0)
      };
      // The stack layout has no row set, so it stays in row 0, and this places the separator
      // beneath it.
      Grid.SetRow (separator, 1);
      separator.SetDynamicResource (VisualElement.BackgroundColorProperty, "PageTitleColor");
      separator.HeightRequest = 0.5;
      separator.Opacity = 0.2;
      grid.Children.Add (separator);

      var nameScope = new NameScope();
      // Each call makes a fresh scope on its own grid, so the names registered below don't clash
      // between rows.
      NameScope.SetNameScope (grid, nameScope);
      ((INameScope)nameScope).RegisterName ("selectionImage", selectionImage);
      ((INameScope)nameScope).RegisterName ("nameLabel", nameLabel);

      return grid;
    }

    private object FindStaticResource (string key) {
      object value;
      // A page-level entry wins over an application-level entry with the same key.
      if (Resources != null && Resources.TryGetValue (key, out value)) {
        return value;
      }
      if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value)) {
        return value;
      }
      // Reached when neither dictionary exists or neither holds the key.
      return null;
    }
  }
}
