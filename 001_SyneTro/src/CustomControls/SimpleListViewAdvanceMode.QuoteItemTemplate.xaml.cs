/*
 * Builds in code the visual tree for one quote row of an SfListView. The result is a Grid with
 * five columns and two rows: a favourite toggle, the instrument name, spread and time, bid and
 * low, ask and high, and a status column with closed and locked markers and a drag handle.
 * LoadDataTemplate first finds the list view named "quoteList" through the name scopes of the
 * objects in parentValues. That list view is the source for the favourite command binding and the
 * target of the drag indicator, so parentValues must be set before the template is loaded. The
 * static helpers build the stacked price columns, labels and spans, whose text comes from a
 * translated key or a "Value." path on the row's binding context.
 */
#pragma warning disable CS0108, CS0114, CS1591, CS0419, CS8669

using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using FFImageLoading.Forms;
using Syncfusion.ListView.XForms;
namespace SyneTro.CustomControls
{
    public partial class SimpleListViewAdvanceMode : global::Xamarin.Forms.ContentView
    {
        private sealed partial class QuoteItemTemplate
        {
            /// <summary>
            /// Objects searched in order by FindByName, and the first name scope that resolves a
            /// name wins. While this is null, every lookup returns null.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Resolved once per built row and shared by the favourite command binding and the
                // drag indicator below.
                var quoteList = FindByName("quoteList") as SfListView;

                // Row 0 holds the favourite toggle and the name, and row 1 holds the three price
                // columns. The status column spans both rows.
                var root = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(10, 10, 15, 10),
                    ColumnSpacing = 5,
                    RowSpacing = 10
                };
                // A dynamic resource rather than a fixed colour, so switching the theme recolours
                // rows that already exist.
                root.SetDynamicResource(VisualElement.BackgroundColorProperty, "AdvHorContentBgColor");
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Columns 0 and 4 size to their content, and columns 1 to 3 split the remaining
                // width equally.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Favourite toggle
                var favoriteButton = new ImageButton
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(4),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 27,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "ic_star_transparant",
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 27
                };
                // No row is set, so the button sits in row 0. StartAndExpand keeps it at the top
                // when the row grows.
                Grid.SetColumn(favoriteButton, 0);
                // The command is read from the list view's BindingContext rather than from the row
                // item, so the item does not need to own the command.
                favoriteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.FavoriteButtonCommand", source: quoteList));
                // The path "." passes the whole row item as the command parameter.
                favoriteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                // While Value.IsFavorite matches "True", the source becomes the filled star. When
                // it stops matching, the trigger restores the transparent star set above.
                var favoriteTrigger = new DataTrigger(typeof(ImageButton))
                {
                    Binding = new Binding("Value.IsFavorite"),
                    Value = "True"
                };
                favoriteTrigger.Setters.Add(new Setter
                {
                    Property = ImageButton.SourceProperty,
                    Value = ImageSource.FromFile("ic_start")
                });
                favoriteButton.Triggers.Add(favoriteTrigger);
                root.Children.Add(favoriteButton);

                // Instrument name
                var nameLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 1);
                // The name spans columns 1 and 2, which leaves column 3 of row 0 empty.
                Grid.SetColumnSpan(nameLabel, 2);
                nameLabel.SetBinding(Label.TextProperty, "Value.Name");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "AdvHorContentTextColor");
                root.Children.Add(nameLabel);

                // Spread and last quote time
                var spreadStack = CreatePriceColumn(1, LayoutOptions.StartAndExpand);
                // The caption is built from three spans. With Value.PriceSpread = 12, it shows the
                // translated "Spread" text followed by ":12".
                var spreadLabel = CreateCaptionLabel();
                var spreadText = new FormattedString();
                spreadText.Spans.Add(CreateTranslatedSpan("Spread"));
                spreadText.Spans.Add(new Span { Text = ":" });
                spreadText.Spans.Add(CreateBoundSpan("Value.PriceSpread"));
                spreadLabel.FormattedText = spreadText;
                spreadStack.Children.Add(spreadLabel);

                var quoteTimeLabel = CreateCaptionLabel();
                // Overrides nothing set by CreateCaptionLabel; it only makes the background
                // explicit for this second line.
                quoteTimeLabel.BackgroundColor = Color.Transparent;
                quoteTimeLabel.SetBinding(Label.TextProperty, "Value.LastQuoteTime1");
                spreadStack.Children.Add(quoteTimeLabel);
                root.Children.Add(spreadStack);

                // Bid and low
                var bidStack = CreatePriceColumn(2, LayoutOptions.FillAndExpand);
                // Both the text and the colour of the bid come from the item, so the price colour
                // follows Value.BidColor.
                bidStack.Children.Add(CreatePriceLabel("Value.FormattedBidWithSpread", "Value.BidColor"));
                var lowLabel = CreateCaptionLabel();
                var lowText = new FormattedString();
                // Unlike the spread caption, no colon span is added between the translated word
                // and the value.
                lowText.Spans.Add(CreateTranslatedSpan("Low1"));
                lowText.Spans.Add(CreateBoundSpan("Value.TextLow"));
                lowLabel.FormattedText = lowText;
                bidStack.Children.Add(lowLabel);
                root.Children.Add(bidStack);

                // Ask and high
                var askStack = CreatePriceColumn(3, LayoutOptions.FillAndExpand);
                // Mirrors the bid column, with the ask price and Value.AskColor.
                askStack.Children.Add(CreatePriceLabel("Value.FormattedAskWithSpread", "Value.AskColor"));
                var highLabel = CreateCaptionLabel();
                var highText = new FormattedString();
                highText.Spans.Add(CreateTranslatedSpan("High1"));
                highText.Spans.Add(CreateBoundSpan("Value.TextHigh"));
                highLabel.FormattedText = highText;
                askStack.Children.Add(highLabel);
                root.Children.Add(askStack);

                // Status markers and drag handle
                var statusGrid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 21
                };
                // No row definitions are added to this inner grid. Its children are placed by row
                // index 0, 1 and 2.
                Grid.SetRow(statusGrid, 0);
                Grid.SetRowSpan(statusGrid, 2);
                Grid.SetColumn(statusGrid, 4);

                var closedImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 21
                };
                // Shown only while Value.SymbolIsClosed is true. The image source must be defined
                // under "ic_moon" in the resources.
                closedImage.SetBinding(VisualElement.IsVisibleProperty, "Value.SymbolIsClosed");
                closedImage.SetDynamicResource(CachedImage.SourceProperty, "ic_moon");
                statusGrid.Children.Add(closedImage);

                var ellipsisImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 12,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10
                };
                Grid.SetRow(ellipsisImage, 1);
                // This image takes a whole Style from the "icon_ellips" resource instead of a
                // direct source.
                ellipsisImage.SetDynamicResource(VisualElement.StyleProperty, "icon_ellips");
                statusGrid.Children.Add(ellipsisImage);

                // It shares row 1 with the ellipsis image. Because it is added later, it is drawn
                // above the ellipsis and receives touches there.
                var dragIndicator = new DragIndicatorView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ListView = quoteList
                };
                // Setting ListView to quoteList ties dragging to the same list the row belongs to.
                Grid.SetRow(dragIndicator, 1);
                dragIndicator.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                statusGrid.Children.Add(dragIndicator);

                var lockedImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 18,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    WidthRequest = 19
                };
                Grid.SetRow(lockedImage, 2);
                // Shown only while Value.SymbolIsLocked is true. Row 2 places it at the bottom of
                // the status column.
                lockedImage.SetBinding(VisualElement.IsVisibleProperty, "Value.SymbolIsLocked");
                lockedImage.SetDynamicResource(CachedImage.SourceProperty, "ic_lock");
                statusGrid.Children.Add(lockedImage);

                root.Children.Add(statusGrid);
                // Returned as object, so callers must cast it to use it as a View.
                return root;
            }

            /// <summary>
            /// Walks parentValues in order and asks each bindable object's name scope for the name.
            /// It skips entries that are not BindableObject or that have no scope. It returns the
            /// first non-null match, or null when nothing matches.
            /// </summary>
            private object FindByName(string name)
            {
                if (parentValues == null)
                    return null;
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// Every price column goes into row 1 of the outer grid at the given column. Only the
            /// horizontal options differ: the spread column uses StartAndExpand, while the bid and
            /// ask columns fill their cells.
            /// </summary>
            private static StackLayout CreatePriceColumn(int column, LayoutOptions horizontalOptions)
            {
                var stack = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = horizontalOptions,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 3,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(stack, 1);
                Grid.SetColumn(stack, column);
                return stack;
            }

            /// <summary>
            /// Shared by the spread, time, low and high captions: 12-point, centred text, with the
            /// theme's content text colour.
            /// </summary>
            private static Label CreateCaptionLabel()
            {
                var label = new Label
                {
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetDynamicResource(Label.TextColorProperty, "AdvHorContentTextColor");
                return label;
            }

            /// <summary>
            /// Unlike captions, no theme colour is set here, so the text colour depends entirely on
            /// the colorPath binding.
            /// </summary>
            private static Label CreatePriceLabel(string textPath, string colorPath)
            {
                var label = new Label
                {
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, textPath);
                label.SetBinding(Label.TextColorProperty, colorPath);
                return label;
            }

            /// <summary>
            /// Calls TranslateExtension directly with no service provider. The binding it returns
            /// drives the span text, so the text follows what that binding resolves for the key.
            /// </summary>
            private static Span CreateTranslatedSpan(string key)
            {
                var span = new Span();
                var translation = ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
                span.SetBinding(Span.TextProperty, translation);
                return span;
            }

            /// <summary>
            /// The span inherits its binding context from its label, so the path resolves against
            /// the row item.
            /// </summary>
            private static Span CreateBoundSpan(string path)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, path);
                return span;
            }
        }
    }
}
