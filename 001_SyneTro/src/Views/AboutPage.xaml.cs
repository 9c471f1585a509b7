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
            // leaves the button visible. Visibility is set once here and never refreshed.
            FB.IsVisible = VertexAppManager.Instance.SelectedServer.Facebook != "";
            YT.IsVisible = VertexAppManager.Instance.SelectedServer.Youtube != "";
            TW.IsVisible = VertexAppManager.Instance.SelectedServer.Twitter != "";
            LI.IsVisible = VertexAppManager.Instance.SelectedServer.Linkedin != "";
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
