/*
 * Code-behind for an alerts page that applies a themed background and registers itself and its
 * view model with the shared VertexAppManager instance.
 */
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.Responses;
using SyneTro.ViewsModels;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertsPage : ContentPage
    {
        public AlertsViewModel ViewModel => BindingContext as AlertsViewModel;
        public DataSource DataSource => listView.DataSource;

        public AlertsPage()
        {
            InitializeComponent();
            // Dynamic binding keeps the background following later replacements of this resource
            // key.
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");

            Application.Current.Resources.TryGetValue("PageBackgroundColor1", out var flowDirection);
            VertexAppManager.Instance.AlertsPage = this;

            // Read after InitializeComponent, so a XAML-set binding context is captured; otherwise
            // null is stored.
            VertexAppManager.Instance.AlertsViewModel = ViewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        
    }
}
