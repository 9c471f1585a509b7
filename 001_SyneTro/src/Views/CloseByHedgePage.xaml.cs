/*
 * Closes one open position against a second one the user picks, for an amount the user enters. The
 * constructor that takes a position sets the page texts, the view model and the amount spinner's
 * digits, zero minimum and step. Picking a position stores its Id in SelectedID and sets the
 * default amount and the view model's MaxAmount. The amount handler turns the close button on or
 * off, and the click handler checks the amount again before it sends the request through the
 * client service. The parameterless constructor leaves position and the view model unset, and the
 * handlers read both.
 */
using Syncfusion.SfNumericUpDown.XForms;
using System;
using System.Collections.Generic;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseByHedgePage : ContentPage
    {
        /// <summary>
        /// Id of the picked position to hedge against. It stays 0 until a picker selection, and
        /// Button_Clicked takes 0 to mean nothing was picked.
        /// </summary>
        public long SelectedID;
        CloseByHedgeViewModel closeByHedgeViewModel;
        protected override void OnAppearing()
        {
            // Setting index 0 each time the page appears can raise PosPicker_SelectedIndexChanged,
            // which fills SelectedID, the amount and MaxAmount.
            PosPicker.SelectedIndex = 0;
            base.OnAppearing();

        }
        public CloseByHedgePage()
        {
            InitializeComponent();
        }
        public CloseByHedgePage(OpenPosition pos)
        {
            position = pos;
            InitializeComponent();
            TitleText.Text = LocalizationResourceManager.Current.GetValue("CloseByHedgePosition") + string.Format(" #{0}", position.Id.ToString());
            SubTitleText.Text = pos.PosDesc;
            closeByHedgeViewModel = new CloseByHedgeViewModel(pos);
            // The number of decimal places the spinner allows comes from the global lots setting,
            // and each step changes the value by the symbol's minimum deal size.
            txtAmount.MaximumDecimalDigits = (int)VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;
            txtAmount.Minimum = 0;
            txtAmount.StepValue = (double)position.PosSymbol.MinAmountPerDeal;
            BindingContext = closeByHedgeViewModel;
        }
        public IList<OpenPosition> Positions { get; }
        public OpenPosition position { get; private set; }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            if (SelectedID != 0)
            {
                OpenPosition posSelect = VertexAppManager.Instance.DataBuffer.GetOpenPosition(SelectedID);
                if (txtAmount.Value == null)
                {

                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmptyAmtError"));

                    App.SaveInJournal($"Account can't be empty for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                    return;
                }
                // The amount must lie between the symbol's minimum deal and the MaxAmount stored
                // by the picker handler. NumberStyles.Float lets exponent forms of the double's
                // text parse.
                if (decimal.Parse(txtAmount.Value.ToString(), System.Globalization.NumberStyles.Float) > (decimal)closeByHedgeViewModel.MaxAmount || decimal.Parse(txtAmount.Value.ToString(), System.Globalization.NumberStyles.Float) < position.PosSymbol.MinAmountPerDeal)
                {

                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));

                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                    return;
                }
                decimal Amount;
                decimal.TryParse(txtAmount.Value.ToString(), out Amount);
                // The amount must be a whole multiple of the minimum deal. With a minimum of 0.01,
                // 0.25 passes, while 0.255 leaves a remainder of 0.005 and is refused.
                if (decimal.Remainder(Amount, position.PosSymbol.MinAmountPerDeal) == 0)
                {
                    // Sends the ids of both positions and the amount as text. When the symbol has
                    // no reference symbol, 1 is passed for both ask and bid.
                    VertexAppManager.Instance.ClientService.CloseByHedge(position.Id.ToString(),
                        SelectedID.ToString(),
                        txtAmount.Value.ToString(),
                        position.PosSymbol.ReferenceSymbol == null ? 1 : position.PosSymbol.ReferenceSymbol.AskWithSpread,
                        position.PosSymbol.ReferenceSymbol == null ? 1 : position.PosSymbol.ReferenceSymbol.BidWithSpread);


                    // Leaves the page right after sending, without awaiting the navigation.
                    VertexAppManager.Instance.Navigation.PopAsync();
                }
                else
                {

                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));


                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                    return;
                }
            }
            else
            {

                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectTicket"));


                App.SaveInJournal($"Please Select Ticket for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
            }
        }

        void PosPicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            double MaxAmount = 0;
            var item = PosPicker.SelectedItem as OpenPosition;
            Picker.HelperText = item.PosDesc;
            SelectedID = item.Id;

            // The default amount is the smaller of the two positions' amounts. For example, 2.0
            // open against 1.5 picked gives 1.5.
            if (item.Amount < position.Amount)
            {
                txtAmount.Value = (double)item.Amount;
                MaxAmount = (double)item.Amount;
            }
            else
            {               
                txtAmount.Value = (double)position.Amount;
                MaxAmount = (double)position.Amount;
            }
            // MaxAmount is then capped at the symbol's MaxAmountPerDeal. The spinner value is set
            // before this cap, so it can be larger than MaxAmount.
            if ((decimal)MaxAmount > position.PosSymbol.MaxAmountPerDeal)
            {
                MaxAmount = (double)position.PosSymbol.MaxAmountPerDeal;
            }
            closeByHedgeViewModel.AmountHasError = false;
            closeByHedgeViewModel.MaxAmount = MaxAmount;
            txtAmount.Value = txtAmount.Value;
        }

        void txtAmount_ValueChanged(System.Object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs e)
        {
            if (e.Value == null)
            {
                CloseBtn.IsEnabled = false;
            }
            else
            {
                // The button is on only when a value exists and it is at least the minimum deal.
                // The upper limit is checked only when the button is clicked.
                if (decimal.Parse(e.Value.ToString(), System.Globalization.NumberStyles.Float) < closeByHedgeViewModel.Position.PosSymbol.MinAmountPerDeal)
                {
                    CloseBtn.IsEnabled = false;
                }
                else
                {
                    CloseBtn.IsEnabled = true;
                }

            }

        }
    }
}
