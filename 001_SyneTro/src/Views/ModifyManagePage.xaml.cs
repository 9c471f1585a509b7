/*
 * A Xamarin.Forms page for modifying a pending order. The constructor builds a
 * ModifyManageOrderViewModel from the order, then FillData sets the title, binds the page to the
 * view model and sets up the amount, stop-loss and take-profit inputs from the order's symbol
 * limits. Focus handlers record in the view model which of SL and TP is focused and seed any empty
 * input through the view model. The amount's ValueChanged handler sets or clears the view model's
 * amount error, and OnDisappearing detaches the view model from the symbol's PropertyChanged
 * event.
 */
using System;
using Syncfusion.DataSource.Extensions;
using VFXConnections;
using SyneTro.CustomControls;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModifyManagePage : ContentPage
    {
        ModifyManageOrderViewModel manageOrderViewModel;

        public ModifyManagePage(PendingOrder order)
        {
            InitializeComponent();

            manageOrderViewModel = new ModifyManageOrderViewModel(order);
            FillData(order);
           
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Stops the symbol's PropertyChanged event from reaching this view model once the page
            // leaves the screen.
            manageOrderViewModel.Order.OrderSymbol.PropertyChanged -= manageOrderViewModel.Value_PropertyChanged;
        }
        public void FillData(PendingOrder order)
        {
            Title.Text = $"{LocalizationResourceManager.Current.GetValue("ModifyOrder")} #{order.Id}";
            manageOrderViewModel.FillData(order);

            BindingContext = manageOrderViewModel;

            txtAmount.Minimum = 0;

            decimal maxAmount = order.Amount;
            decimal managedAmount = 0;
            // Sums the amounts of every manage order on the position, this order's own amount
            // included.
            order.ManagedPosition.ManageOrders.ForEach(x => {
                managedAmount += x.Amount;
            });
            // Takes out the other manage orders but not this one; for example, position 10 with
            // manage orders 3 (this one) and 4 gives 10 - (7 - 3) = 6.
            maxAmount = order.ManagedPosition.Amount - (managedAmount - order.Amount);

            // The per-deal maximum of the symbol is a hard cap on top of what the position leaves
            // free.
            if (maxAmount > order.OrderSymbol.MaxAmountPerDeal)
                maxAmount = order.OrderSymbol.MaxAmountPerDeal;

            txtAmount.Maximum = (double)maxAmount;
            // From here on Maximum follows the view model's MaxAmount through the binding, in
            // place of the value set on the line above.
            txtAmount.SetBinding(Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown.MaximumProperty, new Xamarin.Forms.Binding("MaxAmount"));
            txtAmount.MaximumDecimalDigits = (int)VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;

            txtAmount.StepValue = (double)order.OrderSymbol.MinAmountPerDeal;

            // One step is one tick, TickPip times ten to the PipLocation, worked in decimal;
            // TickPip 1 with PipLocation -4 gives 0.0001 and four decimal digits.
            txtSL.StepValue = (double)((decimal)order.OrderSymbol.TickPip * (decimal)Math.Pow(10, order.OrderSymbol.PipLocation));
            txtSL.MaximumDecimalDigits = Math.Abs(order.OrderSymbol.PipLocation);

            txtTP.StepValue = (double)((decimal)order.OrderSymbol.TickPip * (decimal)Math.Pow(10, order.OrderSymbol.PipLocation));
            txtTP.MaximumDecimalDigits = Math.Abs(order.OrderSymbol.PipLocation);
        }

        private void txtTP_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            manageOrderViewModel.TPFocused = true;
            manageOrderViewModel.TPHasError = false;

            // An empty TP box gets a starting value from the view model when focused.
            if (txtTP.Value == null)
            {
                manageOrderViewModel.IncreaseTP();
            }
        }
        private void txtSL_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            manageOrderViewModel.SLFocused = true;
            manageOrderViewModel.SLHasError = false;
            if (txtSL.Value == null)
            {
                manageOrderViewModel.IncreaseSL();
            }
        }

        private void txtAmount_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            // Unlike SL and TP, the amount keeps no focus or error flags and is only seeded when
            // empty.
            if (txtAmount.Value == null)
            {
                manageOrderViewModel.IncreaseAmount();
            }
        }

        private void txtSL_Unfocused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            manageOrderViewModel.SLFocused = false;
        }

        private void txtTP_Unfocused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            manageOrderViewModel.TPFocused = false;
        }

        private void txtAmount_ValueChanged(object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs e)
        {
            // A cleared value and one below the symbol's minimum per deal give the same error
            // text, with the helper text appended.
            if (e.Value == null)
            {
                manageOrderViewModel.HasAmountError = true;
                manageOrderViewModel.AmountError = $"{LocalizationResourceManager.Current.GetValue("InvalidAmount")} ({manageOrderViewModel.AmountHelperText})";
            }
            else if (decimal.Parse(e.Value.ToString(), System.Globalization.NumberStyles.Float) < manageOrderViewModel.Order.OrderSymbol.MinAmountPerDeal)
            {
                manageOrderViewModel.HasAmountError = true;
                manageOrderViewModel.AmountError = $"{LocalizationResourceManager.Current.GetValue("InvalidAmount")} ({manageOrderViewModel.AmountHelperText})";
            }
            else
            {
                manageOrderViewModel.HasAmountError = false;                
            }
        }
    }
}
