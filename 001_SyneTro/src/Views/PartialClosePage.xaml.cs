/*
 * Shows a page for closing part of an open position; FillData must be called after construction to
 * fill the titles, hand the position to the bound view model and set the amount spinner's limits.
 * The largest closable amount is the position amount capped by the symbol's per-deal maximum, and
 * the spinner starts at that cap. PageVisible is true from FillData until the page disappears,
 * when a symbol change handler is also detached.
 */
using System;
using System.Globalization;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartialClosePage : ContentPage
    {
        public bool PageVisible;
        /// <summary>
        /// The position argument is not used here; the page's data arrives through FillData.
        /// </summary>
        public PartialClosePage(OpenPosition OpenPosition)
        {
            InitializeComponent();      
        }

        public void FillData(OpenPosition OpenPosition)
        {
            PageVisible = true;
            TitleText.Text = LocalizationResourceManager.Current.GetValue("ClosePosition") +
                string.Format(" #{0}", OpenPosition.Id);

            SubTitleText.Text = OpenPosition.PosDesc;

            PartialCloseViewModel.FillData(OpenPosition);

            txtAmount.MaximumDecimalDigits = (int)VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;

            // Caps the closable amount: an amount of 5 with a per-deal maximum of 3 gives Maximum
            // 3.
            if (OpenPosition.Amount > (OpenPosition.PosSymbol).MaxAmountPerDeal)
            {
                Maximum = OpenPosition.PosSymbol.MaxAmountPerDeal;
                PartialCloseViewModel.Amount = (double)OpenPosition.Amount;
            }
            else
            {
                Maximum = OpenPosition.Amount;
                PartialCloseViewModel.Amount = (double)OpenPosition.Amount;
            }

            txtAmount.StepValue = (double)OpenPosition.PosSymbol.MinAmountPerDeal;

            PartialCloseViewModel.MinAmount = Convert.ToDecimal(DALTETIXUtils.SetAmmount(OpenPosition.PosSymbol.MinAmountPerDeal, OpenPosition.PosSymbol));
            PartialCloseViewModel.MaxAmount = Convert.ToDecimal(DALTETIXUtils.SetAmmount((decimal)Maximum, OpenPosition.PosSymbol));

            PartialCloseViewModel.AmountHelperText = LocalizationResourceManager.Current.GetValue("Min") + String.Format(": {0}, ", PartialCloseViewModel.MinAmount) +
                LocalizationResourceManager.Current.GetValue("Max") + String.Format(":{0} {1}", PartialCloseViewModel.MaxAmount, OpenPosition.PosSymbol.AmountUnitDescription);

            txtAmount.Minimum = Convert.ToDouble(PartialCloseViewModel.MinAmount);
            txtAmount.Maximum = Convert.ToDouble(PartialCloseViewModel.MaxAmount);
            // Replaces the amount set in the branches above, so the spinner starts at the
            // converted maximum.
            PartialCloseViewModel.Amount = Convert.ToDouble(PartialCloseViewModel.MaxAmount);
        }

        /// <summary>
        /// Yields null when BindingContext is not a PartialCloseViewModel, so the context must be
        /// set before FillData runs.
        /// </summary>
        public PartialCloseViewModel PartialCloseViewModel
        { get { return BindingContext as PartialCloseViewModel; } }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PageVisible = false;
            // Detaches the handler through the page held by VertexAppManager, not through this
            // instance.
            VertexAppManager.Instance.PartialClosePage.PartialCloseViewModel.Position.PosSymbol.PropertyChanged -= VertexAppManager.Instance.PartialClosePage.PartialCloseViewModel.PosSymbol_PropertyChanged;
        }

        public decimal Maximum { get; private set; }

        private void txtAmount_ValueChanged(object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs e)
        {
            // NumberStyles.Float lets the parse accept exponent text such as 1E-05 from ToString;
            // a change from zero to zero returns early.
            if (decimal.Parse(e.Value.ToString(), NumberStyles.Float) == 0 &&
                decimal.Parse(e.OldValue.ToString(), NumberStyles.Float) == 0)
                return;
        }
    }
}
