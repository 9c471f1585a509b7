/*
 * Shows a One-Click Trading disclaimer on a Xamarin.Forms page. The constructor loads the XAML
 * layout and then fills the label lbltxt with the full disclaimer text in code, so the wording
 * lives here rather than in the markup. The page exposes its binding context as a typed view model
 * but never reads or sets that context itself, and its appearing hook only defers to the base
 * class.
 */
using SyneTro.ViewsModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneClickTradingDisclaimerPage : ContentPage
    {
        /// <summary>
        /// The as cast gives null instead of throwing when BindingContext is unset or holds another
        /// type, so callers must check for null before using the view model.
        /// </summary>
        public OneClickTradingDisclaimerViewModel ViewModel => BindingContext as OneClickTradingDisclaimerViewModel;

        /// <summary>
        /// Constructing the page is enough to show the disclaimer, since the label is filled here
        /// without any binding context.
        /// </summary>
        public OneClickTradingDisclaimerPage()
        {
            // Must run before lbltxt is touched, because the XAML loading creates the named
            // element and assigns the field; setting the text first would hit a null field.
            InitializeComponent();
            // Line breaks use \r\n and each numbered item has a tab after its number, so the
            // text's layout depends on how the label renders these characters. The text begins and
            // ends with a line break.
            lbltxt.Text = "\r\nDisclaimer\r\nYou are about to activate the One-Click Trading mode for placing market orders. By clicking \"I Accept these Terms and Conditions\" below, you acknowledge that you have read and understood the following terms and conditions, and you agree to them. If you do not consent to these Terms and Conditions, please close this tab and do not activate the One-Click Trading mode or click “I Accept these Terms and Conditions”. This build of Mobile Trader  you to choose between 2 modes for market order placing either by the One-Click Trading mode directly from the Quotes screen or using the regular trade screen.\r\n1.\tDefault mode for placing market orders using  Mobile App is the regular mode: click on the symbol you want to trade, select ‘Trade’, fill the amount you want to trade, and confirm your market order by pressing on the BUY or SELL option buttons.\r\n\r\n2.\tOne-Click Trading mode from the quotes screen directly: Press on SELL or BUY price buttons on the quotes screen to place direct market orders according to the lots that you have set previously on the settings page.\r\n\r\n3.\tFrom the  Mobile Chart you can control all your market orders and limit orders with one click. You can Open market orders, Close market orders directly from the chart and place SL/TP by dragging the market orders lines. Additionally, you can update the Limit orders (Buy Limit, Sell Limit, Buy Stop, Sell Stop, TP/SL) by dragging them among the chart or canceling them directly from the chart.\r\nYou can activate/deactivate One-Click Trading mode in your mobile terminal from the settings page or the quotes screen by clicking the one-click trading button.\r\nBy activating the One-Click Trading mode from the quotes screen you have to change the default amount of trading from the setting page for the 1st time.\r\nBy selecting the One-Click Trading mode, you understand that market orders will be placed at market prices at the moment of pressing SELL or BUY without any further order confirmation and closed at the market price if you close them directly from the chart, but a confirmation for orders closing or canceling or updating will be prompt from the chart trading. You agree to accept all risks associated with the use of the order submission mode you have chosen, including, without limitation, the risk of errors, commissions, or mistakes made in submitting any order.\r\nYou hereby acknowledge and agree to fully indemnify and hold harmless our company, from any and all losses, costs, and expenses that it may incur as a result of any such errors, omissions, or mistakes by you, your trading manager, or any other person trading on your behalf.\r\nIt is important to emphasise that we cannot be liable for any injury, harm, loss, loss of revenue/profits, damage or anything else that occurs to you while using our services.\r\nFurthermore, we cannot guarantee any specific results such as profit when using our services. In fact, we cannot be held liable or responsible, under any circumstances whatsoever, in the event that you have self-imposed certain goals, targets or results that were not accomplished while using our services.\r\nCorrespondingly, it is important to emphasise that you hereby agree and acknowledge that you run the financial risk of losing the principal amount you have invested when using our services because just like all investing, investing has risks associated with it.\r\n";

        }

        /// <summary>
        /// Only forwards to the base implementation, so appearing behaves as on any ContentPage.
        /// </summary>
        protected override void OnAppearing()
        {
            // Keeping the base call preserves the standard Appearing event for any subscribers.
            base.OnAppearing();
        }
    }
}
