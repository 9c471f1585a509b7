/*
 * Registers this page and its view model with a shared app manager, exposes its list view's data
 * source, and sends back presses to the view model's home navigation.
 */
using Syncfusion.XForms.ComboBox;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views.NewNews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BloomNewsPage : ContentPage
    {
        public Syncfusion.DataSource.DataSource DataSource
        {
            get
            {
                return this.listView.DataSource;
            }
        }

        public BloomNewsPage()
        {
            try
            {
                InitializeComponent();
                // Runs after InitializeComponent, because ViewModel reads BindingContext.
                VertexAppManager.Instance.BloomNewsViewModel = ViewModel;
                VertexAppManager.Instance.BloomNewsPage = ViewModel.BloomNewsPage = this;
            }
            catch (Exception ex)
            {
                var i = ex.Message;
            }
        }
        public BloomNewsViewModel ViewModel
        {
            // Null when BindingContext is not a BloomNewsViewModel.
            get { return BindingContext as BloomNewsViewModel; }
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            ViewModel.GoToHome(null);
            // Returning true marks the press as handled, so the platform does not pop the page
            // itself.
            return true;
        }
    }
}
