/*
 * Handles the one-click trading disclaimer's two buttons. Both pop the page, push the choice into
 * the settings and quote view models when they exist, and persist IsOneClickTradingEnabled; Okay
 * also writes FirstTimeOneClickTradingDisclaimer as false and loads the saved trade amount into
 * the quote view model.
 */
using MvvmHelpers.Commands;
using MvvmHelpers.Interfaces;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class OneClickTradingDisclaimerViewModel : ViewModels.BaseViewModel
    {
        bool _isTermAndConditionsAccepted;
        public bool IsTermAndConditionsAccepted
        {
            get { return _isTermAndConditionsAccepted; }
            set { SetProperty(ref _isTermAndConditionsAccepted, value); }
        }

        public ICommand OkayCommand { get; }
        public ICommand CancelCommand { get; }

        public OneClickTradingDisclaimerViewModel()
        {
            OkayCommand = new MvvmHelpers.Commands.Command(ExecuteOkayButton);
            CancelCommand = new MvvmHelpers.Commands.Command(ExecuteCancelButton);
        }

        private void ExecuteCancelButton(object obj)
        {
            // PopAsync is not awaited, so the flag and preference writes below run while
            // navigation is still under way.
            VertexAppManager.Instance.Navigation.PopAsync();
            // Cancel writes only IsOneClickTradingEnabled; FirstTimeOneClickTradingDisclaimer is
            // left as it was.
            App.SavePreferences("IsOneClickTradingEnabled", "false");
            if (VertexAppManager.Instance.SettingViewModel != null)
            {
                VertexAppManager.Instance.SettingViewModel.IsOneClickTradingEnabled = false;

            }
            if (VertexAppManager.Instance.QuoteViewModel != null)
            {
                VertexAppManager.Instance.QuoteViewModel.IsOneClickTradingEnabled = false;

            }
        }

        private void ExecuteOkayButton(object obj)
        {
            VertexAppManager.Instance.Navigation.PopAsync();
            if (VertexAppManager.Instance.SettingViewModel != null)
            {
                VertexAppManager.Instance.SettingViewModel.IsOneClickTradingEnabled = true;

            }
            if (VertexAppManager.Instance.QuoteViewModel != null)
            {
                VertexAppManager.Instance.QuoteViewModel.IsOneClickTradingEnabled = true;

            }
            // Both preferences are stored as the strings "true" and "false", not as booleans.
            App.SavePreferences("IsOneClickTradingEnabled", "true");
            App.SavePreferences("FirstTimeOneClickTradingDisclaimer", "false");
            // The amount is applied only when QuoteViewModel exists, like the two checks above.
            if (VertexAppManager.Instance.QuoteViewModel != null)
                VertexAppManager.Instance.QuoteViewModel.OneClickTradingAmount = App.ReadPreferences("OneClickTradingAmount");
        }

        public override void OnCallBack()
        {
            
        }
    }
}
