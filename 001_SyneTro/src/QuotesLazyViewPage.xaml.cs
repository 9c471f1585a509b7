using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotesLazyViewPage : ContentPage
    {
        public QuotesLazyViewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs each time the page comes back, so the view is loaded only the first
            // time.
            if (!lazyView.IsLoaded)
            {
                _ = lazyView.LoadViewAsync();
            }
        }
    }
}
