/*
 * Edits an existing alert by binding the page to a view model built from it, then setting the view
 * model's price from the alert and detaching its symbol handler when the page disappears.
 */
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class EditAlertPage : ContentPage
    {
        public AlertViewModel alertsViewModel;
        public EditAlertPage(Alert alert)
        {
            alertsViewModel = new AlertViewModel(alert);
            BindingContext = alertsViewModel;
            InitializeComponent();
            alertsViewModel.PriceValue = alert.Value;
        }

        protected override void OnDisappearing()
        {
            // Removing the handler stops the symbol's change events from reaching this view model
            // once the page is gone.
            alertsViewModel.Symbol.PropertyChanged -= alertsViewModel.Symbol_PropertyChanged;
            base.OnDisappearing();
        }

    }
}
