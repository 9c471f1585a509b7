using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    /// <summary>
    /// The saved logins (UsersPage.OtherApp.xaml.cs holds another app's page and is left out of the build).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersPage : ContentPage
    {
        public UsersPage()
        {
            InitializeComponent();
            BindingContext = VertexAppManager.Instance.UsersViewModel = new UsersViewModel();
        }
    }
}
