/*
 * Code-behind for a Xamarin.Forms page that turns focusing an entry into running the bound view
 * model's server-selection command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddClientPage : ContentPage
    {
        public AddClientPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires the sender to be an Entry and the BindingContext an AddUserViewModel.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            (sender as Entry).Unfocus();
            (this.BindingContext as ViewModels.AddUserViewModel).SelectServerCommand.Execute(null);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
