/*
 * Builds the view in code: shared colors, converters and a themed button style, then a list sorted
 * by Value.AllIndex whose drag-and-drop reorders its source.
 */
using System.Reflection;
using Syncfusion.ListView.XForms;
using SyneTro.Converters;
using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace SyneTro.CustomControls {
    public partial class OneClickSimpleQuotesListView : ContentView {
        /// <summary>
        /// Assigned once in InitializeComponent to the same list that is registered by name and set
        /// as Content.
        /// </summary>
        private SfListView oneClickTradingQuoteList;

        private void InitializeComponent() {
            BindingBase ThemeBinding(Setter target, string lightKey, string darkKey) {
                var extension = new AppThemeBindingExtension {
                    Light = Application.Current.Resources[lightKey],
                    Dark = Application.Current.Resources[darkKey],
                };
                var serviceProvider = new XamlServiceProvider();
                serviceProvider.Add(typeof(IProvideValueTarget), new SimpleValueTargetProvider(new object[] { target }, typeof(Setter).GetRuntimeProperty("Value"), null));
                return ((IMarkupExtension<BindingBase>)extension).ProvideValue(serviceProvider);
            }

            var resources = new ResourceDictionary();
            resources.Add("LocalOrangeColor", new Color(0.9960784316062927, 0.3529411852359772, 0d, 1d));
            resources.Add("LocalGreyColor", new Color(0.3686274588108063, 0.3686274588108063, 0.3686274588108063, 1d));
            resources.Add("LocalYellowColor", new Color(0.9960784316062927, 0.7607843279838562, 0d, 1d));
            resources.Add("LocalBlueColor", new Color(0d, 0.572549045085907, 0.9960784316062927, 1d));
            resources.Add("decimaltostring", new AmountsConverter());
            resources.Add("commissiontostring", new CommisionToString());
            resources.Add("priceConverter", new PriceConverter());
            resources.Add("boolConverter", new InverseBoolConverter());

            var normalBackgroundColorSetter = new Setter { Property = VisualElement.BackgroundColorProperty };
            normalBackgroundColorSetter.Value = ThemeBinding(normalBackgroundColorSetter, "LightBackgroundColor", "DarkBackgroundColor");
            var normalTextColorSetter = new Setter { Property = Button.TextColorProperty };
            normalTextColorSetter.Value = ThemeBinding(normalTextColorSetter, "DefaultBlackColor", "DefaultWhiteColor");

            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(normalBackgroundColorSetter);
            normalState.Setters.Add(normalTextColorSetter);

            var disabledState = new VisualState { Name = "Disabled" };
            disabledState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            disabledState.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Gray });
            disabledState.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Gray });

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(normalState);
            commonStates.States.Add(disabledState);
            var visualStateGroups = new VisualStateGroupList { commonStates };

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = visualStateGroups });
            resources.Add(buttonStyle);

            FlowDirection = FlowDirection.LeftToRight;
            BindingContext = new QuoteViewModel();
            Resources = resources;

            var quoteList = new SfListView {
                Margin = new Thickness(0d),
                ListViewCachingStrategy = Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate,
                ItemsSourceChangeCachingStrategy = ItemsSourceChangeCachingStrategy.ClearItems,
                AllowSwiping = false,
                SwipeOffset = 270d,
                SwipeThreshold = 140d,
                AutoFitMode = AutoFitMode.None,
                ItemSize = 110d,
                ItemSpacing = new Thickness(6d),
                BackgroundColor = new Color(0.501960813999176, 0.501960813999176, 0.501960813999176, 0.20000000298023224),
                DragStartMode = DragStartMode.OnHold | DragStartMode.OnDragIndicator,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            quoteList.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
            quoteList.SetValue(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ListView.IsFastScrollEnabledProperty, false);
            quoteList.SwipeReset += oneClickTradingQuoteList_SwipeReset;
            quoteList.SwipeStarted += oneClickTradingQuoteList_SwipeStarted;
            quoteList.Swiping += oneClickTradingQuoteList_Swiping;
            quoteList.ScrollStateChanged += oneClickTradingQuoteList_ScrollStateChanged;
            quoteList.SetBinding(SfListView.TapCommandProperty, "QuotesTapCommand");

            var itemTemplate = new DataTemplate(LoadQuoteItemTemplate);
            quoteList.SetValue(SfListView.ItemTemplateProperty, itemTemplate);

            var dataSource = new Syncfusion.DataSource.DataSource();
            dataSource.SortDescriptors.Add(new Syncfusion.DataSource.SortDescriptor {
                Direction = Syncfusion.DataSource.ListSortDirection.Ascending,
                PropertyName = "Value.AllIndex",
            });
            quoteList.SetValue(SfListView.DataSourceProperty, dataSource);
            quoteList.DragDropController = new DragDropController { UpdateSource = true };

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("oneClickTradingQuoteList", quoteList);
            if (quoteList.StyleId == null) {
                quoteList.StyleId = "oneClickTradingQuoteList";
            }
            oneClickTradingQuoteList = quoteList;

            Content = quoteList;
        }
    }
}
