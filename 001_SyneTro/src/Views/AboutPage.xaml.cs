using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.ViewModels;
                                
namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            // Each social button shows unless its link is exactly the empty string, so a null link
            // leaves the button visible; without a selected server all four are hidden.
            // Visibility is set once here and never refreshed.
            var server = VertexAppManager.Instance.SelectedServer;
            FB.IsVisible = server != null && server.Facebook != "";
            YT.IsVisible = server != null && server.Youtube != "";
            TW.IsVisible = server != null && server.Twitter != "";
            LI.IsVisible = server != null && server.Linkedin != "";

        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
