/*
 * Registers the page and its NewsViewModel binding context with the shared VertexAppManager
 * instance on construction, exposes the list view's data source, and refreshes the view model's
 * empty-list flag on each appearance.
 */
using SyneTro.ViewsModels;
using Xamarin.Forms;
using Syncfusion.DataSource;
using static Xamarin.Forms.ResourceDictionary;
using SyneTro.Responses;
using static SyneTro.VertexAppManager;
using Acr.UserDialogs;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TextInputLayout;

namespace SyneTro.Views
{
    public partial class NewsPage : ContentPage
    {
        public Syncfusion.DataSource.DataSource DataSource { get { return listView.DataSource; } }
        public NewsViewModel ViewModel { get { return this.BindingContext as NewsViewModel; } }
        public NewsPage()
        {
            // Runs before ViewModel is read below, which casts the BindingContext.
            InitializeComponent();
            VertexAppManager.Instance.NewsViewModel = ViewModel;
            // The chained assignment stores this page on both the manager and the view model.
            VertexAppManager.Instance.NewsPage = ViewModel.NewsPage = this;
        }
        protected override void OnAppearing()
        {
            // Recomputed on every appearance; zero News items sets the flag true.
            ViewModel.IsListEmpty = ViewModel.News.Count == 0;
            base.OnAppearing();
        }
    }
}
