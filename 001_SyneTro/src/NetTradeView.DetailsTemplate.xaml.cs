/*
 * Builds the expanded body of a net-trade card in code: a rounded, touch-highlighted panel holding
 * a two-column grid of five caption/value rows for amount, average open price, current price,
 * commission and interest. DetailsTemplate passes LoadDataTemplate to a DataTemplate, so the view
 * tree is built whenever that template creates content. parentValues carries the owning
 * NetTradeView so converter lookups can reach its resources before the application's. Captions
 * come from translation keys, values bind to the item's properties, and colours are dynamic
 * resources, so resource changes restyle existing views.
 */
using Syncfusion.XForms.EffectsView;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace SyneTro
{
    public partial class NetTradeView : ContentView
    {
        /// <summary>
        /// Body of each net-trade card's expander (NetTradeView.xaml binds ContentTemplate to it).
        /// </summary>
        public DataTemplate DetailsTemplate => new DataTemplate(new OpenPositionTemplate.OpenPositionDetailsTemplate { parentValues = new object[] { this } }.LoadDataTemplate);

        private sealed partial class OpenPositionTemplate
        {
            internal sealed partial class OpenPositionDetailsTemplate
            {
                /// <summary>
                /// Searched in order by FindResource; DetailsTemplate fills it with only the owning
                /// view.
                /// </summary>
                internal object[] parentValues;

                internal object LoadDataTemplate()
                {
                    var detailsView = new SfEffectsView
                    {
                        Margin = new Thickness(10, 0),
                        Padding = new Thickness(0),
                        CornerRadius = new Thickness(0, 0, 10, 10),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        TouchDownEffects = SfEffects.Selection,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                    // A dynamic resource rather than a fixed colour, so replacing
                    // NTExpanderBgColor later recolours panels already shown.
                    detailsView.SetDynamicResource(VisualElement.BackgroundColorProperty, "NTExpanderBgColor");

                    // Five Auto rows, one per detail, and two equal Star columns: captions go in
                    // column 0 and values in column 1.
                    var detailsGrid = new Grid
                    {
                        Margin = new Thickness(0),
                        Padding = new Thickness(20, 10),
                        ColumnSpacing = 10,
                        RowSpacing = 5,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Star }
                        }
                    };

                    detailsGrid.Children.Add(CreateCaptionLabel(0, "AmountNT"));
                    detailsGrid.Children.Add(CreateValueLabel(0, new Binding("FormattedAmount")));
                    detailsGrid.Children.Add(CreateCaptionLabel(1, "AvgOpenPrice"));
                    detailsGrid.Children.Add(CreateValueLabel(1, new Binding("FormattedOpenPrice")));
                    detailsGrid.Children.Add(CreateCaptionLabel(2, "CurrentPrice"));
                    detailsGrid.Children.Add(CreateValueLabel(2, new Binding("FormattedCurrrentPrice")));
                    detailsGrid.Children.Add(CreateCaptionLabel(3, "CommissionNT"));
                    // Commission and interest share the commissiontostring converter. It is
                    // resolved once per load, so a missing key or a non-converter resource makes
                    // the load fail here.
                    detailsGrid.Children.Add(CreateValueLabel(3, new Binding("OpenCommission", converter: (IValueConverter)FindResource("commissiontostring"))));
                    detailsGrid.Children.Add(CreateCaptionLabel(4, "InterestNT"));
                    detailsGrid.Children.Add(CreateValueLabel(4, new Binding("Interest", converter: (IValueConverter)FindResource("commissiontostring"))));

                    detailsView.Content = detailsGrid;
                    return detailsView;
                }

                private static Label CreateCaptionLabel(int row, string textKey)
                {
                    var label = CreateDetailLabel(row, 0);
                    // ProvideValue gets a null service provider, and its result is applied with
                    // SetBinding, so the caption text is bound rather than assigned once.
                    label.SetBinding(Label.TextProperty, new TranslateExtension { Text = textKey }.ProvideValue(null));
                    label.SetDynamicResource(Label.TextColorProperty, "NTExpanderTextColor");
                    return label;
                }

                private static Label CreateValueLabel(int row, BindingBase binding)
                {
                    var label = CreateDetailLabel(row, 1);
                    label.SetBinding(Label.TextProperty, binding);
                    // Values use a separate colour key from captions, so the two can be themed
                    // independently.
                    label.SetDynamicResource(Label.TextColorProperty, "NTExpanderTextValueColor");
                    return label;
                }

                /// <summary>
                /// Holds the font and alignment shared by both label kinds and sets the Grid row
                /// and column, so callers only choose the row.
                /// </summary>
                private static Label CreateDetailLabel(int row, int column)
                {
                    var label = new Label
                    {
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    Grid.SetRow(label, row);
                    Grid.SetColumn(label, column);
                    return label;
                }

                /// <summary>
                /// Checks only each parent's own Resources dictionary, skipping entries that are
                /// not VisualElements, and returns the first match.
                /// </summary>
                private object FindResource(string key)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                    // Reached when no parent has the key; a key missing here as well makes the
                    // indexer throw.
                    return Application.Current.Resources[key];
                }
            }
        }
    }
}
