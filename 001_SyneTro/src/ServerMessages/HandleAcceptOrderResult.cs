/*
 * Reacts to the server's answer on a pending order. The order named by parameter 0 is removed from
 * the pending-order buffer on the main thread, and parameter 1 chooses the toast and journal text.
 * Codes 0 and -7 both report the order as already processed; any other code reports it as
 * accepted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleAcceptOrderResult : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            lock (new object())
            {
                // remove the order that has been accepted by the server
                PendingOrder pendingorder = VertexAppManager.Instance.DataBuffer.GetOrder(ProcessParameters[0]);

                if (pendingorder != null)
                {
                    // The buffer removal and the trade page refresh are posted to the main thread.
                    // When the order is not found, neither happens, but the toast below is still
                    // shown.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (VertexAppManager.Instance.TradePage != null)
                        {
                            VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                        }
                        VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(pendingorder);
                    });
                }
            }
            if (ProcessParameters[1] == "0")
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("OrderAlreadyProcessed"), false);
                App.SaveInJournal($"Order already processed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
            }
            else if (ProcessParameters[1] == "-7")
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("OrderAlreadyProcessed"), false);
                App.SaveInJournal($"Order already processed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
            }
            else
            {
                // The order number comes straight from parameter 0; for example, 42 gives "Order
                // #42 Accepted", with the words localized.
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + ProcessParameters[0] + " " + LocalizationResourceManager.Current.GetValue("Accepted"), false);
                App.SaveInJournal($"Order #{ProcessParameters[0]} Accepted for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
            }
        }
    }
}
