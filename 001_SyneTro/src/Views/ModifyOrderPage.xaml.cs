/*
 * Fills an order-editing page from a pending order, passes the order to a view model that becomes
 * the binding context, and sizes the price, amount, stop-loss and take-profit spinners from the
 * order's symbol. Focusing an empty stop-loss or take-profit box calls the view model's matching
 * increase method. Amount changes set the view model's error flag and message. The page keeps the
 * order so that later amount checks can use its symbol's minimum.
 */
using System;
using System.Globalization;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfNumericUpDown.XForms;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.Views
{
    public partial class ModifyOrderPage : ContentPage
    {
        public PendingOrder Order;
        public ModifyOrderViewModel ModifyOrderOrderViewModel;

        public ModifyOrderPage(PendingOrder order)
        {
            InitializeComponent();
            // The view model must exist before FillData runs, because FillData calls into it
            // first.
            ModifyOrderOrderViewModel = new ModifyOrderViewModel(order);
            FillData(order);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaches the view model's handler from the symbol's PropertyChanged, so changes to
            // that symbol stop reaching this view model once the page leaves.
            ModifyOrderOrderViewModel.Order.OrderSymbol.PropertyChanged -= 
                ModifyOrderOrderViewModel.OrderSymbol_PropertyChanged;
        }
        public void FillData(PendingOrder order)
        {
            ModifyOrderOrderViewModel.FillData(order);
            Order = order;
            TitleText.Text = $"" +
                $"{LocalizationResourceManager.Current.GetValue("ModifyOrder")} #{order.Id}";
            SubTitleText.Text = order.OrderDesc;
            BindingContext = ModifyOrderOrderViewModel;

            // The digit count comes from the absolute pip location, so a location of -4 allows 4
            // decimals.
            txtAtPrice.MaximumDecimalDigits = Math.Abs(order.OrderSymbol.PipLocation);
            // Each step is one tick: a PipValue of 0.0001 times a TickPip of 5 moves the price by
            // 0.0005.
            txtAtPrice.StepValue = (double)(order.OrderSymbol.PipValue * (decimal)order.OrderSymbol.TickPip);

            txtAmount.Minimum = 0;
            // The amount is capped by the symbol's per-deal maximum and steps by its per-deal
            // minimum, so each click adds one minimum lot.
            txtAmount.Maximum = (double)order.OrderSymbol.MaxAmountPerDeal;
            txtAmount.MaximumDecimalDigits = (int)VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;
            txtAmount.StepValue = (double)order.OrderSymbol.MinAmountPerDeal;

            txtSL.StepValue = (double)(order.OrderSymbol.PipValue * (decimal)order.OrderSymbol.TickPip);
            txtSL.MaximumDecimalDigits = Math.Abs(order.OrderSymbol.PipLocation);

            txtTP.StepValue = (double)(order.OrderSymbol.PipValue * (decimal)order.OrderSymbol.TickPip);
            txtTP.MaximumDecimalDigits = Math.Abs(order.OrderSymbol.PipLocation);

            // An empty note leaves the comment box unchanged.
            if (order.Note != "")
            {
                txtComment.Text = order.Note;
            }
        }

       
        private void txtTP_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            // Only an empty take-profit box calls IncreaseTP, so an existing value is kept.
            if (txtTP.Value == null)
            {
                ModifyOrderOrderViewModel.IncreaseTP();
            }
        }

        private void txtAtPrice_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            var value = txtTP.Value;
        }

        private void txtSL_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            if (txtSL.Value == null)
            {
                ModifyOrderOrderViewModel.IncreaseSL();
            }
        }

        private void txtAmount_Focused(object sender, Syncfusion.SfNumericUpDown.XForms.FocusEventArgs e)
        {
            var value = txtAmount.Value;
        }

        private void numericUpDown_ValueChanged(object sender, ValueEventArgs e)
        {
            // A cleared box counts as invalid, and the message includes the amount helper text.
            if (e.Value == null)
            {
                ModifyOrderOrderViewModel.HasAmountError = true;
                ModifyOrderOrderViewModel.AmountError =
                    LocalizationResourceManager.Current.GetValue("InvalidAmount") + " (" + ModifyOrderOrderViewModel.AmountHelperText + ")";
                return;
            }
            // The value is parsed from its string form. With a minimum of 0.01, entering 0.005
            // sets the error, while 0.01 clears it.
            var amount = decimal.Parse(e.Value.ToString(), NumberStyles.Float);
            if (amount < Order.OrderSymbol.MinAmountPerDeal)
            {
                ModifyOrderOrderViewModel.HasAmountError = true;
                ModifyOrderOrderViewModel.AmountError =
                    LocalizationResourceManager.Current.GetValue("InvalidAmount") + " (" + ModifyOrderOrderViewModel.AmountHelperText + ")";
                return;
            }
            ModifyOrderOrderViewModel.HasAmountError = false;
        }
    }
}
