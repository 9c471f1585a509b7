using Xamarin.Forms;

namespace SyneTro.Views
{
    public partial class PaymentPage : ContentPage
    {

        /// <summary>
        /// page to view the payment link for charging an account
        /// </summary>
        public PaymentPage(OrderResponse order, Responses.Account account)
        {
            // Must run first, because it creates webview; before this call the field is null.
            InitializeComponent();
            // The string converts implicitly to a UrlWebViewSource, so the page loads the order's
            // payment link.
            webview.Source = order.Links.Payment.Href;
            Title = $"Charge Account {account.AccountId}";
        }
    }
}
