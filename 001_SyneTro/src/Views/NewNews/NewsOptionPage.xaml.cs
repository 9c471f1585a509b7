/*
 * Code-behind for a page that registers itself and its view model with a shared app manager when
 * constructed, then shows a disclaimer popup each time it appears until acceptance is stored in
 * preferences.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace SyneTro.Views.NewNews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsOptionPage
    {      

        public NewsOptionViewModel ViewModel => BindingContext as NewsOptionViewModel;
        public NewsOptionPage()
        {
            InitializeComponent();

            // ViewModel is null unless BindingContext holds a NewsOptionViewModel after
            // InitializeComponent, and the next assignment would then throw.
            VertexAppManager.Instance.NewsOptionViewModel = ViewModel;
            VertexAppManager.Instance.NewsOptionPage = ViewModel.NewsOptionPage = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag defaults to false, so the popup keeps showing until it has been stored as
            // true.
            var DesclaimerPop = Xamarin.Essentials.Preferences.Get("isDesclaimer", false);
            if (!DesclaimerPop)
            {
                var notifyView = new DesclaimerPopup();
                notifyView.isRefresh += (se, ev) =>
                {
                    // The result arrives as the sender: only a boxed true counts as acceptance,
                    // and any other sender clears the flag and pops this page.
                    if (se is bool && (bool)se)
                    {

                        Preferences.Set("isDesclaimer", true);
                    }
                    else
                    {
                        Preferences.Set("isDesclaimer", false);
                        VertexAppManager.Instance.Navigation.PopAsync();
                    }
                };
                PopupNavigation.Instance.PushAsync(notifyView);
            }
        }

        
    }
}
