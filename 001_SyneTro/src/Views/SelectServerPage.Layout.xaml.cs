using System;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.EffectsView;
using SyneTro.Converters;
using SyneTro.Helper;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
namespace SyneTro.Views
{
    public partial class SelectServerPage : ContentPage
    {
        #region Layout
        /// <summary>
        /// Builds the whole layout in code; the content grid's -190 top margin pulls the list card
        /// up over the 270-high banner. The constructors call it right after InitializeComponent,
        /// which loads SelectServerPage.xaml and its ServerItemTemplate.
        /// </summary>
        private void BuildLayout()
        {
            var appResources = Application.Current.Resources;

            Resources.Add("converter", new InverseBoolConverter());
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.SetOnAppTheme(VisualElement.BackgroundColorProperty, (Color)appResources["DefaulLighttGreyColor"], (Color)appResources["DefaultGreyColor"]);
            SetDynamicResource(VisualElement.FlowDirectionProperty, "FlowDirction");
            BindingContext = new SelectServerViewModel();

            var rootLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Header with back button and title
            var header = new Grid
            {
                Padding = new Thickness(10, 10),
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(header, 0);
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor1");
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var backBorder = new SfEffectsView
            {
                Margin = new Thickness(5, 0, 0, 0),
                Padding = new Thickness(0),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Highlight,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            Grid.SetColumn(backBorder, 0);
            backBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "BtnBackBorderColor");
            backBorder.SetValue(SfEffectsView.CornerRadiusProperty, new Thickness(21));

            var backButton = new SfEffectsView
            {
                Margin = new Thickness(1),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Scale,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            backButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "BtnBackBgColor");
            backButton.SetValue(SfEffectsView.CornerRadiusProperty, new Thickness(21));
            backButton.SetBinding(SfEffectsView.TouchDownCommandProperty, "BackCommand");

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
            header.Children.Add(backBorder);

            var titleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "SelectBroker" }.ProvideValue(null));
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            header.Children.Add(titleLabel);

            rootLayout.Children.Add(header);

            // Banner behind the list
            var banner = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            banner.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var bannerBackground = new BoxView { HeightRequest = 270 };
            Grid.SetRow(bannerBackground, 0);
            bannerBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor1");
            bannerBackground.SetDynamicResource(BoxView.ColorProperty, "PageBackgroundColor1");
            banner.Children.Add(bannerBackground);

            var bannerStack = new StackLayout
            {
                Margin = new Thickness(0, 30, 0, 0),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(bannerStack, 0);

            var hintLabel = new Label
            {
                FontFamily = "Calibrilight",
                FontSize = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Center
            };
            hintLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "SelectBrokerHint" }.ProvideValue(null));
            hintLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            bannerStack.Children.Add(hintLabel);
            banner.Children.Add(bannerStack);

            rootLayout.Children.Add(banner);

            // Content with search, list, help button and version
            var content = new Grid
            {
                Margin = new Thickness(20, -190, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var listFrame = new Frame
            {
                CornerRadius = 10,
                HasShadow = false
            };
            Grid.SetRow(listFrame, 0);
            listFrame.SetOnAppTheme(VisualElement.BackgroundColorProperty, (Color)appResources["DefaultWhiteColor"], (Color)appResources["DefaulLighttGreyColor"]);

            var listGrid = new Grid();
            listGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(43) });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            searchBar = new SearchBar
            {
                Margin = new Thickness(0),
                Opacity = 1,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.Black
            };
            Grid.SetRow(searchBar, 0);
            searchBar.SetOnAppTheme(SearchBar.CancelButtonColorProperty, (Color)appResources["DefaultGreyColor"], (Color)appResources["DefaultBlackColor"]);
            searchBar.SetBinding(SearchBar.PlaceholderProperty, new TranslateExtension { Text = "Broker" }.ProvideValue(null));
            searchBar.SetBinding(SearchBar.SearchCommandParameterProperty, new Binding("Text", source: searchBar));
            searchBar.Style = (Style)appResources["SearchBarStyle"];
            searchBar.TextColor = Color.Black;

            var stoppedTypingBehavior = new UserStoppedTypingBehavior
            {
                MinimumLengthThreshold = 0,
                StoppedTypingTimeThreshold = 500
            };
            stoppedTypingBehavior.SetBinding(UserStoppedTypingBehavior.CommandProperty, "SearchCommand");
            searchBar.Behaviors.Add(stoppedTypingBehavior);
            listGrid.Children.Add(searchBar);

            var separator = new BoxView
            {
                Margin = new Thickness(0, 2, 0, 10),
                HeightRequest = 1,
                Color = (Color)appResources["DefaultGreyColor"]
            };
            Grid.SetRow(separator, 1);
            listGrid.Children.Add(separator);

            var emptyStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 520,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(emptyStack, 2);
            emptyStack.SetBinding(VisualElement.IsVisibleProperty, "IsListEmpty");

            var emptyLabel = new Label
            {
                FontFamily = "Calibrilight",
                TextColor = Color.Black
            };
            emptyLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "NoBroker" }.ProvideValue(null));
            emptyStack.Children.Add(emptyLabel);
            listGrid.Children.Add(emptyStack);

            list = new SfListView
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsStickyGroupHeader = true,
                IsStickyHeader = true,
                ItemSpacing = new Thickness(6),
                SelectionGesture = TouchGesture.Tap,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(list, 2);
            list.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListEmpty", converter: (IValueConverter)Resources["converter"]));
            list.SetBinding(SfListView.ItemsSourceProperty, "Servers");
            list.DataSource.GroupDescriptors.Add(new Syncfusion.DataSource.GroupDescriptor { PropertyName = "HeaderTitle" });
            list.SelectionChanged += list_SelectionChanged;
            list.GroupHeaderTemplate = new DataTemplate(new GroupHeaderTemplate { root = this }.LoadDataTemplate);
            list.ItemTemplate = (DataTemplate)Resources["ServerItemTemplate"];
            listGrid.Children.Add(list);

            listFrame.Content = listGrid;
            content.Children.Add(listFrame);

            var findBrokerButton = new Button
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            findBrokerButton.Clicked += Button_Clicked;
            findBrokerButton.SetBinding(Button.TextProperty, new TranslateExtension { Text = "FindUrBroker" }.ProvideValue(null));
            findBrokerButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
            content.Children.Add(findBrokerButton);

            var versionLabel = new Label
            {
                Margin = new Thickness(2, 5, 2, 5),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(versionLabel, 1);
            versionLabel.Style = (Style)appResources["SmallLabelStyle"];
            versionLabel.SetBinding(Label.TextProperty, "Version");
            versionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            versionLabel.VerticalOptions = LayoutOptions.End;
            content.Children.Add(versionLabel);

            rootLayout.Children.Add(content);

            Content = rootLayout;
        }
        #endregion

        #region Event Handlers
#if FOREIGN_CODE
        // Pasted from another app (App.selectedServer, BrokerResultList); the page's handlers are in SelectServerPage.xaml.cs.
        private void list_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            var app = Xamarin.Forms.Application.Current as App;
            // Only the first added item is read; this assumes a selection event always carries at
            // least one added item, which tap selection on the list supplies.
            app.selectedServer = e.AddedItems[0] as BrokerResultList;
            // Replacing MainPage rather than pushing discards this page's navigation stack, so the
            // login screen has no back route here.
            Application.Current.MainPage = new LoginPage();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
#endif

        #endregion
    }
}
