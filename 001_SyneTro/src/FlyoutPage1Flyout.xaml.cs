/*
 * Code-behind for the flyout menu page. The constructor binds a new view model and registers both
 * the page and that view model on the VertexAppManager singleton, through which other code and the
 * menu taps reach them. Menu taps pass the tapped item's ClassId as an integer to the view model's
 * NavigateCommand.
 */
using System.Collections.ObjectModel;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.EffectsView;
using Xamarin.Forms;
using SyneTro.Responses;

namespace SyneTro
{
    public partial class FlyoutPage1Flyout : ContentPage
    {
        public Image CompanyLogo
        {
            get
            {
                return companyLogo;
            }
        }

        public Label CompanyName
        {
            get
            {
                return companyName;
            }
        }

        public Label Username
        {
            get
            {
                return userName;
            }
        }

        public SfListView ListView;
        public ObservableCollection<FlyoutPage1FlyoutMenuItem> MenuItems { get; set; }

        private FlyoutPage1FlyoutViewModel ViewModel = new FlyoutPage1FlyoutViewModel();

        public UserInfo UserInfo;

        public FlyoutPage1Flyout()
        {
            InitializeComponent();
            this.IconImageSource = "list.png";
            this.Title = "Menu Page";
            // Registered just below, so the singleton holds the same view model the bindings use.
            BindingContext = ViewModel;
            VertexAppManager.Instance.FlyoutPage1Flyout = this;
            VertexAppManager.Instance.FlyoutPage1FlyoutViewModel = ViewModel;
        }

        void btnMenu_clicked(object sender, System.EventArgs e)
        {
            try
            {
                var frame = sender as SfEffectsView;
                // A ClassId of "3" executes the command with 3. A null sender or non-numeric
                // ClassId ends in the empty catch.
                VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.NavigateCommand.Execute(int.Parse(frame.ClassId));
            }
            catch (System.Exception) { }
        }

        public void SetUsername(Account account)
        {
            // UI properties are set on the main thread, so callers may run on any thread.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
            {
                demoFrame.IsVisible = account.IsDemo;
                // Produces, for example, "Ann Lee : 42".
                Username.Text = account.FirstName + " " + account.LastName + " : " + account.AccountId;
            });
        }

        void LogoAndCompanyNameTapped(System.Object sender, System.EventArgs e)
        {
            // The push is not awaited.
            VertexAppManager.Instance.Navigation.PushAsync(new SyneTro.Views.AboutPage());
        }
    }
}
