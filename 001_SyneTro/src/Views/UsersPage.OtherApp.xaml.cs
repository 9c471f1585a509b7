/*
 * Builds a page that lists user entries from UsersPageViewModel, where each entry shows a company
 * logo, a server name, a user name and a delete button. The constructor sets the view model and
 * starts a fetch if the list is empty, and OnAppearing checks again after a short delay.
 * OnAppearing also creates a filter popup that is seeded from Singleton.Instance.HasFilter and
 * wired to the apply and reset handlers. The page pairs with the shared progress bar on
 * Singleton.Instance: OnDisappearing shows it, and the finally block of OnAppearing hides it.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Syncfusion.XForms.EffectsView;
using SyneTro.Helpers;
using SyneTro.Models;
using SyneTro.ViewsModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersPage : ContentPage
    {
        /// <summary>
        /// Replaced with a new popup each time the page appears, so it always reflects the current
        /// shared filter flag.
        /// </summary>
        private FilterPopup _filterPopupView;

        public UsersPage()
        {
            InitializeComponent();

            // The single chained assignment makes the binding context and vm the same object, so
            // commands run through vm act on what the XAML is bound to.
            BindingContext = vm = new UsersPageViewModel();

            // The fetch runs only when no users are loaded yet, and OnAppearing repeats this check
            // later.
            if (vm.Users.Count <= 0)
                vm.FetchUsersCommand.Execute(null);
        }

        #region Methods
        /// <summary>
        /// Because this is async void, nothing outside can await or catch its errors, so the body
        /// handles its own exceptions.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                // The popup's handlers are subscribed on this new instance, so they are attached
                // once per appearance.
                _filterPopupView = new FilterPopup(Singleton.Instance.HasFilter);
                _filterPopupView.ApplyButtonClicked += FilterPopupView_ApplyButtonClicked;
                _filterPopupView.ResetButtonClicked += FilterPopupView_ResetButtonClicked;

                // If vm is null, the null-conditional call below skips the fetch, but the delay
                // and base.OnAppearing still run.
                if (vm == null || vm.Users.Count <= 0)
                {
                    // The fetch waits 200 ms before it starts, and base.OnAppearing only runs
                    // after that wait.
                    await Task.Delay(200);
                    vm?.FetchUsersCommand.Execute(null);
                }
                // This sits inside the try, so an exception from popup creation or the fetch skips
                // the base call.
                base.OnAppearing();
            }
            catch (Exception e)
            {
                // Errors are only written to the console and are not rethrown.
                Console.WriteLine(e.Message);
            }
            finally
            {
                // The hide is queued on the main thread whether or not an exception happened,
                // which clears the progress bar shown in OnDisappearing.
                Device.BeginInvokeOnMainThread(() => Singleton.Instance.HideProgressBar());
            }
        }

        /// <summary>
        /// The 100 ms wait comes before the progress bar is shown, and base.OnDisappearing runs
        /// after it.
        /// </summary>
        protected async override void OnDisappearing()
        {
            await Task.Delay(100);
            Singleton.Instance.ShowProgressbar();
            base.OnDisappearing();
        }

        /// <summary>
        /// The factory lambda runs once per realized item and builds a fresh view tree, and each
        /// binding inside resolves against that item's binding context.
        /// </summary>
        private DataTemplate CreateUserItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemFrame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = 10f,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(itemFrame, 1);
                // A dynamic resource updates the color whenever the resource dictionary entry
                // changes, for example on a theme switch.
                itemFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "mngFrmBgColor");
                itemFrame.SetDynamicResource(Frame.BorderColorProperty, "mngFrmContentBorderColor");

                var itemGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(10),
                    ColumnSpacing = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // There are three columns: the logo at its own width, the names filling the
                // remaining width, and the delete button at its own width.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Company logo
                var logoEffectsView = new SfEffectsView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(10, 0),
                    CornerRadius = new Thickness(21),
                    HeightRequest = 55,
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    TouchDownEffects = SfEffects.Highlight
                };
                Grid.SetColumn(logoEffectsView, 0);
                logoEffectsView.SetDynamicResource(VisualElement.BackgroundColorProperty, "mngImgBgColor");

                var logoImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(logoImage, 0);
                Grid.SetColumn(logoImage, 0);
                // A failed load shows CompanyLogoBackup, while CompanyLogo is used both as the
                // loading placeholder and as the final source.
                logoImage.SetBinding(CachedImage.ErrorPlaceholderProperty, "CompanyLogoBackup");
                logoImage.SetBinding(CachedImage.LoadingPlaceholderProperty, "CompanyLogo");
                logoImage.SetBinding(CachedImage.SourceProperty, "CompanyLogo");

                logoEffectsView.Content = logoImage;
                itemGrid.Children.Add(logoEffectsView);

                // Server and user names
                var namesStack = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(namesStack, 1);

                var serverNameLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Bound to the item's ServerName, shown in bold above the user name.
                serverNameLabel.SetBinding(Label.TextProperty, "ServerName");
                serverNameLabel.SetDynamicResource(Label.TextColorProperty, "mngContentHeaderTextColor");
                namesStack.Children.Add(serverNameLabel);

                var userNameLabel = new Label
                {
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Bound to the item's Username.
                userNameLabel.SetBinding(Label.TextProperty, "Username");
                userNameLabel.SetDynamicResource(Label.TextColorProperty, "mngCompanyTextColor");
                namesStack.Children.Add(userNameLabel);

                itemGrid.Children.Add(namesStack);

                // Delete button
                var deleteOuterView = new SfEffectsView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    CornerRadius = new Thickness(10),
                    HeightRequest = 26,
                    WidthRequest = 26,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TouchDownEffects = SfEffects.Highlight
                };
                Grid.SetColumn(deleteOuterView, 2);
                // This outer color shows through the inner view's 1-unit margin and forms a thin
                // ring around the button.
                deleteOuterView.SetDynamicResource(VisualElement.BackgroundColorProperty, "FilterDefaultColor");

                var deleteInnerView = new SfEffectsView
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(0),
                    CornerRadius = new Thickness(21),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    TouchDownEffects = SfEffects.Selection
                };
                deleteInnerView.SetDynamicResource(VisualElement.BackgroundColorProperty, "FilterBgColor");
                // The binding source is listView, so the command comes from the list's binding
                // context rather than from the item, which has no such command.
                deleteInnerView.SetBinding(SfEffectsView.TouchDownCommandProperty, new Binding("BindingContext.DeleteUserCommand", source: listView));
                // The "." path passes the whole item to DeleteUserCommand, so the command knows
                // which entry to remove.
                deleteInnerView.SetBinding(SfEffectsView.TouchDownCommandParameterProperty, ".");

                var crossImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 10,
                    WidthRequest = 10,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Source = ImageSource.FromFile("ic_cross")
                };

                deleteInnerView.Content = crossImage;
                deleteOuterView.Content = deleteInnerView;
                itemGrid.Children.Add(deleteOuterView);

                itemFrame.Content = itemGrid;
                return itemFrame;
            });
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised by the popup with the chosen FilterModel, and subscribed in OnAppearing.
        /// </summary>
        private async void FilterPopupView_ApplyButtonClicked(object sender, FilterModel e)
        {
        }

        /// <summary>
        /// Raised by the popup's reset button, and subscribed in OnAppearing.
        /// </summary>
        private async void FilterPopupView_ResetButtonClicked(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
