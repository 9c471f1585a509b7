using SyneTro.Views.AddTradesPage;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Syncfusion.SfNumericTextBox.XForms;

namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeEntiesView : ContentView
    {
        /// <summary>
        /// The view model this view drives; the constructor sets it, and every focus handler below
        /// reads it without a null check.
        /// </summary>
        AddTradesViewModel ViewModel;

        /// <summary>
        /// These getters expose the XAML-named numeric inputs to outside code without letting the
        /// references be replaced.
        /// </summary>
        public Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown TxtAtPrice { get => txtAtPrice; }
        public Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown TxtSL { get => txtSL; }
        public Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown TxtTP { get => txtTP; }

        public TradeEntiesView(AddTradesViewModel newTradeViewModel)
        {
            InitializeComponent();
            // The same object serves as the XAML binding source and as the target of the focus
            // handlers, so bindings and handlers see the same state.
            this.BindingContext = ViewModel = newTradeViewModel;
        }

        private void txtAtPrice_Focused(object sender, Syncfusion.SfNumericTextBox.XForms.FocusEventArgs e)
        {
             // The flag changes run on the main thread; if this handler is called off it, they are
             // queued and may land after the IncreaseAtPrice call below, which runs right away.
             MainThread.BeginInvokeOnMainThread(() => {
                ViewModel.AtPriceFocused = true;
                ViewModel.HasError = false;
            });
            // A blank field is seeded only on focus; an existing price is left as it is.
            if (!ViewModel.AtPrice.HasValue)
            {
                 ViewModel.IncreaseAtPrice();
            }
        }

        /// <summary>
        /// Same pattern as the price field, for the stop-loss value and its error flag.
        /// </summary>
        private void txtSL_Focused(object sender, Syncfusion.SfNumericTextBox.XForms.FocusEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() => {
                ViewModel.SLHasError = false;
                ViewModel.SLFocused = true;
            });
            if (!ViewModel.SL.HasValue)
            {
                ViewModel.IncreaseSL();

            }
        }

        /// <summary>
        /// Same pattern again, for the take-profit value and its error flag.
        /// </summary>
        private void txtTP_Focused(object sender, Syncfusion.SfNumericTextBox.XForms.FocusEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() => {

                ViewModel.TPFocused = true;
                ViewModel.TPHasError = false;
            });
            if (!ViewModel.TP.HasValue)
            {
                ViewModel.IncreaseTP();

            }
        }


        /// <summary>
        /// Leaving a field only clears its focus flag, and does so directly on the calling thread;
        /// error flags and values stay as they are.
        /// </summary>
        private void txtSL_Unfocused(object sender, Syncfusion.SfNumericTextBox.XForms.FocusEventArgs e)
        {
            ViewModel.SLFocused = false;
        }

        private void txtAtPrice_Unfocused(object sender, Syncfusion.SfNumericTextBox.XForms.FocusEventArgs e)
        {
            ViewModel.AtPriceFocused = false;
        }

        private void txtTP_Unfocused(object sender, Syncfusion.SfNumericTextBox.XForms.FocusEventArgs e)
        {
            ViewModel.TPFocused = false;
        }
    }
}
