/*
 * Builds the one-click quote list in code. It first creates the resources, the theme-aware button
 * style and the view model. It then sets up an SfListView with drag-and-drop, multiple selection
 * and sorting by Value.AllIndex. Each row is built by QuoteItemTemplate. That template wires the
 * favourite and sell buttons to this view's Clicked handlers and the buy button to a command on
 * the list's binding context. CreateThemeBinding and SetterValueTarget let a Setter take a
 * light/dark colour pair chosen from the app theme.
 */
using System;
using System.Reflection;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using SyneTro.Converters;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AndroidListView = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ListView;

namespace SyneTro.CustomControls
{
    public partial class OneClickQuotesListView : ContentView
    {
        private SfListView oneClickTradingQuoteList;

        public OneClickQuotesListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources is assigned before the template can load, because LoadDataTemplate reads
        /// root.Resources["boolConverter"] for every row. BindingContext is the new QuoteViewModel,
        /// and the list inherits it once it becomes Content, so the tap binding resolves
        /// "QuotesTapCommand" on that view model.
        /// </summary>
        private void InitializeComponent()
        {
            var viewModel = new QuoteViewModel();

            var resources = new ResourceDictionary
            {
                { "LocalOrangeColor", Color.FromHex("#FE5A00") },
                { "LocalGreyColor", Color.FromHex("#5E5E5E") },
                { "LocalYellowColor", Color.FromHex("#FEC200") },
                { "LocalBlueColor", Color.FromHex("#0092FE") },
                { "decimaltostring", new AmountsConverter() },
                { "commissiontostring", new CommisionToString() },
                { "priceConverter", new PriceConverter() },
                { "boolConverter", new InverseBoolConverter() }
            };

            var normalState = new VisualState { Name = "Normal" };
            var normalBackground = new Setter { Property = VisualElement.BackgroundColorProperty };
            normalBackground.Value = CreateThemeBinding(normalBackground, "LightBackgroundColor", "DarkBackgroundColor");
            normalState.Setters.Add(normalBackground);
            var normalText = new Setter { Property = Button.TextColorProperty };
            normalText.Value = CreateThemeBinding(normalText, "DefaultBlackColor", "DefaultWhiteColor");
            normalState.Setters.Add(normalText);

            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            disabledState.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Gray });
            disabledState.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Gray });

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            commonStates.States.Add(disabledState);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList { commonStates }
            });
            resources.Add(buttonStyle);

            FlowDirection = FlowDirection.LeftToRight;
            BindingContext = viewModel;
            Resources = resources;

            oneClickTradingQuoteList = new SfListView { StyleId = "oneClickTradingQuoteList" };
            oneClickTradingQuoteList.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            oneClickTradingQuoteList.SetValue(AndroidListView.IsFastScrollEnabledProperty, false);
            oneClickTradingQuoteList.SetValue(SfListView.AutoFitModeProperty, AutoFitMode.None);
            oneClickTradingQuoteList.SwipeReset += oneClickTradingQuoteList_SwipeReset;
            oneClickTradingQuoteList.SwipeStarted += oneClickTradingQuoteList_SwipeStarted;
            oneClickTradingQuoteList.SetValue(SfListView.SwipeOffsetProperty, 290d);
            oneClickTradingQuoteList.SetValue(SfListView.SwipeThresholdProperty, 140d);
            oneClickTradingQuoteList.SetValue(SfListView.AllowSwipingProperty, false);
            oneClickTradingQuoteList.SetValue(SfListView.ItemSizeProperty, 160d);
            oneClickTradingQuoteList.SetValue(SfListView.DragStartModeProperty, DragStartMode.OnHold | DragStartMode.OnDragIndicator);
            oneClickTradingQuoteList.ScrollStateChanged += oneClickTradingQuoteList_ScrollStateChanged;
            oneClickTradingQuoteList.SetValue(SfListView.IsScrollBarVisibleProperty, false);
            oneClickTradingQuoteList.SetValue(SfListView.IsScrollingEnabledProperty, true);
            oneClickTradingQuoteList.SetValue(SfListView.ListViewCachingStrategyProperty, Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate);
            oneClickTradingQuoteList.SetValue(SfListView.ItemsSourceChangeCachingStrategyProperty, ItemsSourceChangeCachingStrategy.ClearItems);
            oneClickTradingQuoteList.BackgroundColor = Color.FromHex("#33808080");
            oneClickTradingQuoteList.HorizontalOptions = LayoutOptions.FillAndExpand;
            oneClickTradingQuoteList.SetValue(SfListView.ItemSpacingProperty, new Thickness(6));
            oneClickTradingQuoteList.SetValue(SfListView.SelectionModeProperty, Syncfusion.ListView.XForms.SelectionMode.Multiple);
            oneClickTradingQuoteList.SetDynamicResource(SfListView.SelectionBackgroundColorProperty, "TransparentColor");
            oneClickTradingQuoteList.SetBinding(SfListView.TapCommandProperty, new Binding("QuotesTapCommand"));
            oneClickTradingQuoteList.VerticalOptions = LayoutOptions.FillAndExpand;

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new QuoteItemTemplate
            {
                parentValues = new object[] { itemTemplate, oneClickTradingQuoteList, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            oneClickTradingQuoteList.SetValue(SfListView.ItemTemplateProperty, itemTemplate);

            var dataSource = new DataSource();
            dataSource.SortDescriptors.Add(new SortDescriptor
            {
                PropertyName = "Value.AllIndex",
                Direction = ListSortDirection.Ascending
            });
            oneClickTradingQuoteList.SetValue(SfListView.DataSourceProperty, dataSource);

            oneClickTradingQuoteList.DragDropController = new DragDropController { UpdateSource = true };

            Content = oneClickTradingQuoteList;
        }

        /// <summary>
        /// Both colours are looked up in Application.Current.Resources when the style is built, so
        /// the keys must already exist at that point.
        /// </summary>
        private static BindingBase CreateThemeBinding(Setter setter, string lightKey, string darkKey)
        {
            var themeBinding = new AppThemeBindingExtension
            {
                Light = Application.Current.Resources[lightKey],
                Dark = Application.Current.Resources[darkKey]
            };
            // The extension asks its provider for IProvideValueTarget. SetterValueTarget answers
            // as the given setter's Value property, which yields a BindingBase.
            return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(new SetterValueTarget(setter));
        }

        private sealed class QuoteItemTemplate
        {
            /// <summary>
            /// Holds the template, the list and this view, in that order. Only index 1, the list,
            /// is read, as the source of the buy command binding.
            /// </summary>
            internal object[] parentValues;
            internal OneClickQuotesListView root;

            // One quote card: favourite star and name, bid and ask, then the one-click SELL and BUY buttons.
            internal object LoadDataTemplate()
            {
                var grid = new Grid { Padding = new Thickness(10, 5), ColumnSpacing = 5, RowSpacing = 5 };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "AdvFrmBgColor");
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The page's handlers read the symbol from CommandParameter, so it carries Value.
                var favorite = new Button { BackgroundColor = Color.Transparent, ImageSource = "ic_star_transparant", WidthRequest = 40 };
                favorite.SetBinding(Button.CommandParameterProperty, "Value");
                favorite.Clicked += root.Button_Clicked;
                grid.Children.Add(favorite, 0, 0);

                var name = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, "Value.Name");
                name.SetDynamicResource(Label.TextColorProperty, "AdvCuruncyTextColor");
                // Spans columns 1 through 2 of row 0, so the name sits above both prices.
                grid.Children.Add(name, 1, 3, 0, 1);

                grid.Children.Add(CreatePriceLabel("Value.FormattedBidWithSpread", "Value.BidProMWBgColor"), 1, 1);
                grid.Children.Add(CreatePriceLabel("Value.FormattedAskWithSpread", "Value.AskProMWBgColor"), 2, 1);

                var sell = new Button { CornerRadius = 7 };
                sell.SetBinding(Button.CommandParameterProperty, "Value");
                // Goes through the inverse converter, so the button is enabled only while
                // Value.SellButtonDisabled is false.
                sell.SetBinding(VisualElement.IsEnabledProperty, new Binding("Value.SellButtonDisabled", converter: (IValueConverter)root.Resources["boolConverter"]));
                sell.SetBinding(Button.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "SELL" }).ProvideValue(null));
                sell.Clicked += root.sellButton_Clicked;
                grid.Children.Add(sell, 1, 2);

                var buy = new Button { CornerRadius = 7 };
                // Resolves BuyButtonCommand on the list's binding context, not on the row's item.
                // The parameter "." then passes the whole item.
                buy.SetBinding(Button.CommandProperty, new Binding("BindingContext.BuyButtonCommand", source: parentValues[1]));
                buy.SetBinding(Button.CommandParameterProperty, ".");
                buy.SetBinding(Button.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "BUY" }).ProvideValue(null));
                grid.Children.Add(buy, 2, 2);
                return grid;
            }

            /// <summary>
            /// Binds both text and colour to the row's item, so each price can take its own colour
            /// per quote.
            /// </summary>
            private static Label CreatePriceLabel(string textPath, string colorPath)
            {
                var label = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16, HorizontalTextAlignment = TextAlignment.Center };
                label.SetBinding(Label.TextProperty, textPath);
                label.SetBinding(Label.TextColorProperty, colorPath);
                return label;
            }
        }

        private sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
        {
            public SetterValueTarget(Setter setter)
            {
                TargetObject = setter;
            }

            public object TargetObject { get; }

            /// <summary>
            /// Gives the reflected PropertyInfo for Setter.Value.
            /// </summary>
            public object TargetProperty => typeof(Setter).GetRuntimeProperty("Value");

            public object GetService(Type serviceType)
            {
                // Only IProvideValueTarget is served; any other service request gets null.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
