/*
 * Page that registers itself and its view model on the shared VertexAppManager and resets the view
 * model's defaults each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.ViewsModels;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JournalPage : ContentPage
    {
        /// <summary>
        /// Yields null when BindingContext is not a JournalViewModel, because of the "as" cast.
        /// </summary>
        public JournalViewModel ViewModel { get { return this.BindingContext as JournalViewModel; } }

        public DataSource DisplayListDataSource
        {
            get { return listView.DataSource; }
        }
         
        public DatePicker DatePicker
        {
            get { return datePicker; }
        }

        public JournalPage()
        {
            InitializeComponent();

            VertexAppManager.Instance.JournalViewModel = ViewModel;
            VertexAppManager.Instance.JournalPage = ViewModel.JournalPage = this;
        }

        protected override void OnAppearing()
        {
            // Defaults are restored on every appearance, before the base handler runs.
            ViewModel.SetDefaultValue();
            base.OnAppearing();
        }
    }
}
