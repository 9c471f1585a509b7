/*
 * Builds the page in code: a header with back and select-all buttons, a search bar that runs
 * SearchCommand after 500 ms without typing, the symbol list (IsListEmpty swaps in a no-data label
 * instead), and a save footer.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Extensions;
using Syncfusion.XForms.EffectsView;

namespace SyneTro.Views
{
    public partial class CustomizeMWPage : ContentPage
    {
        private Button btn;
        private SearchBar searchBar;
        private Syncfusion.ListView.XForms.SfListView listView;

        private static BindingBase Translate(string key)
        {
            // Calls the markup extension directly, with no service provider, to get a binding to
            // the text for the given key.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("BoolToImageConverter", new SyneTro.Helper.SelectionBoolToImageConverter());
            resources.Add("GroupingSelectionConverter", new SyneTro.Helper.GroupingSelectionConverter());
            resources.Add("BoolConverter", new SyneTro.Converters.InverseBoolConverter());
            Resources = resources;

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            BindingContext = new SyneTro.ViewModels.CustomizeMWViewModel();
            Behaviors.Add(new SyneTro.Helper.Behavior());

            var rootGrid = new Grid
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header: back button, title and select-all toggle
            var headerGrid = new Grid
            {
                Padding = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetRow(headerGrid, 0);

            var backBorder = new SfEffectsView
            {
                Margin = new Thickness(5, 0, 0, 0),
                Padding = new Thickness(0),
                CornerRadius = new Thickness(21),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Highlight,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            Grid.SetColumn(backBorder, 0);
            backBorder.SetDynamicResource(BackgroundColorProperty, "BtnBackBorderColor");

            var backButton = new SfEffectsView
            {
                Margin = new Thickness(1),
                Padding = new Thickness(0),
                CornerRadius = new Thickness(21),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Selection,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            backButton.SetDynamicResource(BackgroundColorProperty, "BtnBackBgColor");
            backButton.SetBinding(SfEffectsView.TouchDownCommandProperty, new Binding("BackCommand"));

            var backImage = new Image
            {
                HeightRequest = 12,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 12
            };
            backImage.SetDynamicResource(Image.SourceProperty, "icon_arrow_back");

            backButton.Content = backImage;
            backBorder.Content = backButton;
            headerGrid.Children.Add(backBorder);

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, Translate("ShowHideSymbols"));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            headerGrid.Children.Add(titleLabel);

            btn = new Button
            {
                Margin = new Thickness(0, 2, 0, 2),
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(btn, 2);
            btn.SetBinding(Button.CommandProperty, new Binding("SelectAllCommand"));
            btn.SetBinding(Button.TextProperty, new Binding("SelectUnselectText"));
            btn.SetDynamicResource(Button.TextColorProperty, "PageTitleColor");
            headerGrid.Children.Add(btn);

            rootGrid.Children.Add(headerGrid);

            // Search frame, shown on Android and Windows only
            var searchFrame = new Frame
            {
                Padding = new Thickness(10, 0),
                Margin = new Thickness(5, 0),
                CornerRadius = 50f,
                HasShadow = false,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(searchFrame, 1);
            searchFrame.SetDynamicResource(BackgroundColorProperty, "HstryFrmBgColor");
            searchFrame.SetDynamicResource(Frame.BorderColorProperty, "HstrySearchBorderColor");
            var frameVisibility = new OnPlatform<bool>();
            frameVisibility.Platforms.Add(new On { Platform = new List<string> { "Android", "Windows" }, Value = true });
            frameVisibility.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = false });
            searchFrame.IsVisible = frameVisibility;
            rootGrid.Children.Add(searchFrame);

            searchBar = new SearchBar
            {
                Opacity = 1,
                FontSize = 16
            };
            Grid.SetRow(searchBar, 1);
            searchBar.SetDynamicResource(BackgroundColorProperty, "TrdFrmBgColor");
            searchBar.SetBinding(SearchBar.PlaceholderProperty, Translate("SymbolName"));
            searchBar.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding("Text", source: searchBar));
            searchBar.SetDynamicResource(SearchBar.PlaceholderColorProperty, "AdvCuruncyTextColor");
            searchBar.SetDynamicResource(SearchBar.CancelButtonColorProperty, "AdvCuruncyTextColor");
            searchBar.SetDynamicResource(SearchBar.TextColorProperty, "AdvCuruncyTextColor");
            var stoppedTypingBehavior = new UserStoppedTypingBehavior
            {
                MinimumLengthThreshold = 0,
                StoppedTypingTimeThreshold = 500
            };
            stoppedTypingBehavior.SetBinding(UserStoppedTypingBehavior.CommandProperty, new Binding("SearchCommand"));
            searchBar.Behaviors.Add(stoppedTypingBehavior);
            rootGrid.Children.Add(searchBar);

            // Symbol list
            var listGrid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(listGrid, 2);

            var noDataLabel = new Label
            {
                FontSize = 13,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            noDataLabel.SetBinding(IsVisibleProperty, new Binding("IsListEmpty"));
            noDataLabel.SetBinding(Label.TextProperty, Translate("NoData"));
            noDataLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            listGrid.Children.Add(noDataLabel);

            listView = new Syncfusion.ListView.XForms.SfListView
            {
                Margin = new Thickness(5, 0),
                AllowGroupExpandCollapse = true,
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.None,
                ItemSize = 50,
                ItemsSourceChangeCachingStrategy = Syncfusion.ListView.XForms.ItemsSourceChangeCachingStrategy.RecycleItems,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            listView.SetDynamicResource(BackgroundColorProperty, "ListViewColor");
            listView.SetBinding(IsVisibleProperty, new Binding("IsListEmpty", converter: (IValueConverter)Resources["BoolConverter"]));
            listView.SetBinding(Syncfusion.ListView.XForms.SfListView.ItemsSourceProperty, new Binding("Symbols"));

            var groupHeaderLoader = new GroupHeaderTemplate { root = this };
            var groupHeaderTemplate = new DataTemplate(groupHeaderLoader.LoadDataTemplate);
            groupHeaderLoader.parentValues = new object[] { groupHeaderTemplate, listView, listGrid, rootGrid, this };
            listView.GroupHeaderTemplate = groupHeaderTemplate;

            listView.ItemTemplate = new DataTemplate(LoadWatchlistItemTemplate);

            listGrid.Children.Add(listView);
            rootGrid.Children.Add(listGrid);

            // Footer with save button
            var footer = new StackLayout();
            Grid.SetRow(footer, 3);
            footer.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var saveButton = new Button
            {
                Margin = new Thickness(10, 5, 10, 10),
                CornerRadius = 10,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            saveButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            saveButton.Clicked += Save_Clicked;
            saveButton.SetBinding(Button.TextProperty, Translate("Save"));
            saveButton.SetDynamicResource(Button.TextColorProperty, "TertiaryColor");
            footer.Children.Add(saveButton);

            rootGrid.Children.Add(footer);

            Content = rootGrid;
        }
    }
}
