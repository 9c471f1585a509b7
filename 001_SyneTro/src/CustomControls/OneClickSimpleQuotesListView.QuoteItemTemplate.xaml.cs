/*
 * Builds, in code, the card shown for each quote in the one-click trading list, and supplies
 * helpers for buttons, resource lookup and translated text. LoadQuoteItemTemplate assembles a
 * frame holding a five-column grid: favourite star, bid price with a sell button, instrument name,
 * ask price with two alternative buy buttons, and a column of status icons with a drag handle.
 * Quote fields are read from the item's Value object. Button commands are read from the list's own
 * BindingContext and receive the whole item as their parameter. Colours and icons come through
 * dynamic resources, so they follow changes to the resource dictionaries after the card is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Syncfusion.XForms.Buttons;
using Syncfusion.ListView.XForms;
using FFImageLoading.Forms;

using SyneTro.Models;
using SyneTro.ViewModels;

namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneClickSimpleQuotesListView : ContentView
        {
        /// <summary>
        /// Runs the XAML loading step for the control; without it the XAML-declared part of the
        /// view is not built.
        /// </summary>
        public OneClickSimpleQuotesListView ()
            {
            InitializeComponent ();
            }

        // Builds one quote card of the list.
        internal object LoadQuoteItemTemplate ()
            {
            // The frame is the card's outer shell. Its background and border colours are dynamic
            // resources, so a theme swap in the resource dictionaries recolours cards already on
            // screen.
            var frame = new Frame
                {
                StyleId = "frame1",
                HasShadow = false,
                Margin = new Thickness (0),
                Padding = new Thickness (5, 10),
                CornerRadius = 10f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
                };
            frame.SetDynamicResource (VisualElement.BackgroundColorProperty, "AdvFrmBgColor");
            frame.SetDynamicResource (Frame.BorderColorProperty, "AdvFrmBorderColor");

            var grid = new Grid
                {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                ColumnSpacing = 5,
                RowSpacing = 0
                };
            // The two Auto columns size to the star button and the indicator strip, and the three
            // Star columns split what is left equally; with 300 units left over, bid, name and ask
            // each get 100.
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });

            // Favourite star
            var favoriteButton = new ImageButton
                {
                Margin = new Thickness (0),
                Padding = new Thickness (4),
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 27,
                HorizontalOptions = LayoutOptions.Center,
                Source = "ic_star_transparant",
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 27
                };
            // Each child is given its column before it is added; a child without one would fall
            // into column 0 on top of the star.
            Grid.SetColumn (favoriteButton, 0);
            // Inside a list item the BindingContext is the item, so the command is read from the
            // list's BindingContext instead, through an explicit source. The parameter "." passes
            // the whole item to the command, not just its Value.
            favoriteButton.SetBinding (ImageButton.CommandProperty, new Binding ("BindingContext.FavoriteButtonCommand", source: oneClickTradingQuoteList));
            favoriteButton.SetBinding (ImageButton.CommandParameterProperty, new Binding ("."));
            // The star starts with the transparent icon. It switches to "ic_start" only while
            // Value.IsFavorite matches "True"; when the trigger stops matching, the original
            // source comes back.
            var favoriteTrigger = new DataTrigger (typeof (ImageButton))
                {
                Binding = new Binding ("Value.IsFavorite"),
                Value = "True"
                };
            favoriteTrigger.Setters.Add (new Setter { Property = ImageButton.SourceProperty, Value = ImageSource.FromFile ("ic_start") });
            favoriteButton.Triggers.Add (favoriteTrigger);
            grid.Children.Add (favoriteButton);

            // Bid side
            var bidLayout = new StackLayout
                {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                Orientation = StackOrientation.Vertical,
                Spacing = 7
                };
            Grid.SetColumn (bidLayout, 1);

            var bidLabel = new Label
                {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
                };
            // Text and colour are both bound, so each quote update repaints the price and its
            // colour together.
            bidLabel.SetBinding (Label.TextProperty, new Binding ("Value.FormattedBidWithSpread"));
            bidLabel.SetBinding (Label.TextColorProperty, new Binding ("Value.BidProMWBgColor"));
            bidLayout.Children.Add (bidLabel);

            var sellButton = new SfButton
                {
                Margin = new Thickness (0, 5),
                BorderWidth = 0.5,
                CornerRadius = new Thickness (7),
                HeightRequest = 37,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
                };
            sellButton.SetDynamicResource (SfButton.BackgroundColorProperty, "AdvBtnBuyerColor");
            sellButton.SetDynamicResource (SfButton.BorderColorProperty, "AdvBtnBuyerColor");
            sellButton.SetBinding (SfButton.CommandProperty, new Binding ("BindingContext.SellButtonCommand", source: oneClickTradingQuoteList));
            sellButton.SetBinding (SfButton.CommandParameterProperty, new Binding ("."));
            // The converter is found by key through FindResource. If neither dictionary holds
            // "boolConverter", the as cast gives null and SellButtonDisabled reaches IsEnabled
            // unconverted.
            sellButton.SetBinding (VisualElement.IsEnabledProperty, new Binding ("Value.SellButtonDisabled", converter: FindResource ("boolConverter") as IValueConverter));
            // The caption is a translated binding rather than a fixed string, so it follows
            // whatever text the translation binding supplies.
            sellButton.SetBinding (SfButton.TextProperty, Translate ("SELL"));
            sellButton.SetDynamicResource (SfButton.TextColorProperty, "AdvBtnBuyerTextColor");
            bidLayout.Children.Add (sellButton);
            grid.Children.Add (bidLayout);

            // Instrument name
            var nameLayout = new StackLayout
                {
                Margin = new Thickness (0),
                Padding = new Thickness (0, 5, 0, 0),
                Orientation = StackOrientation.Vertical,
                Spacing = 7,
                VerticalOptions = LayoutOptions.FillAndExpand
                };
            Grid.SetColumn (nameLayout, 2);

            var nameLabel = new Label
                {
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center
                };
            // The name's colour is a dynamic resource and not a binding, so it is the same on
            // every card.
            nameLabel.SetBinding (Label.TextProperty, new Binding ("Value.Name"));
            nameLabel.SetDynamicResource (Label.TextColorProperty, "AdvCuruncyTextColor");
            nameLayout.Children.Add (nameLabel);
            grid.Children.Add (nameLayout);

            // Ask side
            var askLayout = new StackLayout
                {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                Orientation = StackOrientation.Vertical,
                Spacing = 7
                };
            Grid.SetColumn (askLayout, 3);

            var askLabel = new Label
                {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
                };
            // Same pattern as the bid side, using the ask-side fields.
            askLabel.SetBinding (Label.TextProperty, new Binding ("Value.FormattedAskWithSpread"));
            askLabel.SetBinding (Label.TextColorProperty, new Binding ("Value.AskProMWBgColor"));
            askLayout.Children.Add (askLabel);

            // The two buy buttons hide each other through Value.BuyText. With BuyText "BUY" only
            // this button shows. With "BuyFixing" only the next one shows. With any other value
            // both stay visible. Both buttons run the same BuyButtonCommand.
            var buyButton = CreateBuyButton ("BUY", "BuyFixing");
            askLayout.Children.Add (buyButton);

            var buyFixingButton = CreateBuyButton ("BuyFixing", "BUY");
            askLayout.Children.Add (buyFixingButton);
            grid.Children.Add (askLayout);

            // Status markers and drag handle
            var indicatorGrid = new Grid
                {
                Margin = new Thickness (0),
                Padding = new Thickness (5, 0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 20
                };
            Grid.SetColumn (indicatorGrid, 4);
            // Rows are Auto, Star, Auto: the closed icon sits at the top, the lock icon at the
            // bottom, and the middle row takes the remaining height.
            indicatorGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            indicatorGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
            indicatorGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

            // Shown only while Value.SymbolIsClosed is true. Its image is set as a dynamic
            // resource, so the icon can differ by theme.
            var closedImage = new CachedImage
                {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 21
                };
            Grid.SetRow (closedImage, 0);
            closedImage.SetBinding (VisualElement.IsVisibleProperty, new Binding ("Value.SymbolIsClosed"));
            closedImage.SetDynamicResource (CachedImage.SourceProperty, "ic_moon");
            indicatorGrid.Children.Add (closedImage);

            var ellipsisImage = new CachedImage
                {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 12
                };
            // The ellipsis and the drag indicator share row 1. The indicator is added later, so it
            // lies on top and fills the row, while the ellipsis stays visible beneath its
            // transparent background.
            Grid.SetRow (ellipsisImage, 1);
            ellipsisImage.SetDynamicResource (VisualElement.StyleProperty, "icon_ellips");
            indicatorGrid.Children.Add (ellipsisImage);

            // This is Syncfusion's drag handle for SfListView. It is given the list through
            // ListView so that dragging from this area can reorder that list.
            var dragIndicator = new DragIndicatorView
                {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ListView = oneClickTradingQuoteList,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 20
                };
            Grid.SetRow (dragIndicator, 1);
            indicatorGrid.Children.Add (dragIndicator);

            // Mirrors the closed icon, but is driven by Value.SymbolIsLocked and uses the lock
            // image.
            var lockedImage = new CachedImage
                {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 19
                };
            Grid.SetRow (lockedImage, 2);
            lockedImage.SetBinding (VisualElement.IsVisibleProperty, new Binding ("Value.SymbolIsLocked"));
            lockedImage.SetDynamicResource (CachedImage.SourceProperty, "ic_lock");
            indicatorGrid.Children.Add (lockedImage);

            grid.Children.Add (indicatorGrid);

            // Each call builds a new element tree and returns it as object, so the method fits the
            // Func<object> a DataTemplate constructor takes; every row then gets its own controls.
            frame.Content = grid;
            return frame;
            }

        // A buy button with the given caption, hidden while the quote's buy text equals hiddenWhen.
        private SfButton CreateBuyButton (string textKey, string hiddenWhen)
            {
            // Carries the same look, command wiring and translated caption as the sell button, but
            // without its border and without an IsEnabled binding.
            var button = new SfButton
                {
                Margin = new Thickness (0, 5),
                CornerRadius = new Thickness (7),
                HeightRequest = 37,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
                };
            button.SetDynamicResource (SfButton.BackgroundColorProperty, "AdvBtnBuyerColor");
            button.SetBinding (SfButton.CommandProperty, new Binding ("BindingContext.BuyButtonCommand", source: oneClickTradingQuoteList));
            button.SetBinding (SfButton.CommandParameterProperty, new Binding ("."));
            button.SetBinding (SfButton.TextProperty, Translate (textKey));
            button.SetDynamicResource (SfButton.TextColorProperty, "AdvBtnBuyerTextColor");

            // Hides the button only while Value.BuyText equals hiddenWhen. When the text changes
            // to anything else, the trigger's setter is undone and the button shows again.
            var trigger = new DataTrigger (typeof (SfButton))
                {
                Binding = new Binding ("Value.BuyText"),
                Value = hiddenWhen
                };
            trigger.Setters.Add (new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            button.Triggers.Add (trigger);
            return button;
            }

        /// <summary>
        /// Looks in the control's own Resources first, then in the application's, and stops at the
        /// first match. It does not search parent elements. It returns null when neither dictionary
        /// has the key or when Application.Current is null, so callers must handle null.
        /// </summary>
        private object FindResource (string key)
            {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue (key, out var appValue))
                return appValue;
            return null;
            }

        /// <summary>
        /// Uses the extension from code through its IMarkupExtension&lt;BindingBase&gt; interface,
        /// which returns a binding instead of a plain string. It passes no service provider (null),
        /// so it only works while the extension needs none to produce its binding.
        /// </summary>
        private static BindingBase Translate (string key)
            {
            IMarkupExtension<BindingBase> extension = new TranslateExtension { Text = key };
            return extension.ProvideValue (null);
            }
        }
    }
