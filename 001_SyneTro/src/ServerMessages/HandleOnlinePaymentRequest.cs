using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Pushed when an online payment ends: 0 ClientId, 1 AccountId, 2 amount, 3 result (above 0 the
    /// deposit is booked, else the error code), 4 the payment reference. A booked deposit on the
    /// selected account refreshes its summary.
    /// </summary>
    class HandleOnlinePaymentRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            long Result = long.Parse(ProcessParameters[3]);
            string Text = LocalizationResourceManager.Current.GetValue("Deposit") + " " + ProcessParameters[2] + " #" + ProcessParameters[4] + " ";
            if (Result > 0)
            {
                App.ToastMSG(Text + LocalizationResourceManager.Current.GetValue("Done"), false, false);
                if (VertexAppManager.Instance.SelectedAccount == long.Parse(ProcessParameters[1]))
                    VertexAppManager.Instance.ClientService.GetAccountSummary();
            }
            else
            {
                App.ToastMSG(Text + ClientService.getError(Result), true, false);
            }
            App.SaveInJournal(string.Format("Online payment #{0} of {1} to account {2}: {3}", ProcessParameters[4], ProcessParameters[2], ProcessParameters[1], Result));
        }
    }
}
