using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// 0 ClientId, 1 AccountId, 2 amount, 3 result, 4 payment. The reply to the request has result
    /// 0 and the payment order (JSON), whose page is opened; the push that ends the payment has a
    /// result above 0 (booked, 4 its reference) or an error code. A booked deposit on the selected
    /// account refreshes its summary.
    /// </summary>
    class HandleOnlinePaymentRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            long AccountId = long.Parse(ProcessParameters[1]);
            long Result = long.Parse(ProcessParameters[3]);
            if (Result == 0)
            {
                var order = JsonConvert.DeserializeObject<OrderResponse>(ProcessParameters[4]);
                var account = VertexAppManager.Instance.DataBuffer.AccountsBuffer.FirstOrDefault(x => x.AccountId == AccountId);
                MainThread.BeginInvokeOnMainThread(() => VertexAppManager.Instance.Navigation.PushAsync(new Views.PaymentPage(order, account)));
                return;
            }
            string Text = LocalizationResourceManager.Current.GetValue("Deposit") + " " + ProcessParameters[2] + " #" + ProcessParameters[4] + " ";
            if (Result > 0)
            {
                App.ToastMSG(Text + LocalizationResourceManager.Current.GetValue("Done"), false, false);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (VertexAppManager.Instance.Navigation.NavigationStack.LastOrDefault() is Views.PaymentPage)
                        VertexAppManager.Instance.Navigation.PopAsync();
                });
                if (VertexAppManager.Instance.SelectedAccount == AccountId)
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
