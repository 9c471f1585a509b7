using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryLazyViewPage : ContentPage
    {
        public HistoryLazyViewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPage();
        }

        public void LoadPage()
        {
            // The IsLoaded check stops each reappearance from loading again.
            if (!lazyView.IsLoaded)
            {
                // Not awaited, so OnAppearing returns before loading finishes.
                _ = lazyView.LoadViewAsync();
            }
        }
    }
}
