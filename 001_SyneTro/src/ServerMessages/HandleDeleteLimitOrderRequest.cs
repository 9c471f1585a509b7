/*
 * Reports the outcome of a limit-order delete request. Field 0 holds comma-separated status codes
 * and field 1 the order numbers in the same order, so status i belongs to order i. Each pair gets
 * a localized toast and a journal line naming the username and account id. Afterwards the selected
 * order ids are cleared, and the orders busy indicator is hidden unless managed ids are still
 * selected.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class HandleDeleteLimitOrderRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            string[] StatusIDs = ProcessParameters[0].Split(',');
            string[] DeletedOrders = ProcessParameters[1].Split(',');
            // The loop runs over the status list, so field 1 needs at least as many entries as
            // field 0. For example, two statuses with "101,102" report order 101 with the first
            // status and 102 with the second.
            for (int i = 0; i < StatusIDs.Length; i++)
            {
                switch (long.Parse(StatusIDs[i]))
                {
                    case (long)DeleteOrderStatus.MARKET_CLOSED:
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + DeletedOrders[i] + " ," + LocalizationResourceManager.Current.GetValue("TradingClosed"), true, false);
                        App.SaveInJournal("Order #" + DeletedOrders[i] + " ," + LocalizationResourceManager.Current.GetValue("TradingClosed") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                    case (long)DeleteOrderStatus.ALREADY_DELETED_OR_EXECUTED:
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + DeletedOrders[i] + " ," + LocalizationResourceManager.Current.GetValue("DeleteOrExecuted"), true, false);
                        App.SaveInJournal("Order #" + DeletedOrders[i] + " ," + LocalizationResourceManager.Current.GetValue("DeleteOrExecuted") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                    case (long)DeleteOrderStatus.NOT_FOUND:
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + DeletedOrders[i] + " ," + LocalizationResourceManager.Current.GetValue("NotFound"), true, false);
                        App.SaveInJournal(LocalizationResourceManager.Current.GetValue("Order") + " #" + DeletedOrders[i] + " ," + LocalizationResourceManager.Current.GetValue("NotFound") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                    // Any code other than the three named failure statuses is reported as a
                    // deletion, with false as the second toast argument where the failures pass
                    // true.
                    default:
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + DeletedOrders[i] + " " + LocalizationResourceManager.Current.GetValue("HasDeleted"), false, false);
                        App.SaveInJournal(string.Format("Order #{0} has been deleted for {1}: {2}", DeletedOrders[i], VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                }
            }

            VertexAppManager.Instance.TradeViewModel.SelectedOrderIDs = "";
            // The busy indicator stays visible while SelectedManagedIDs is non-empty.
            if (string.IsNullOrEmpty(VertexAppManager.Instance.TradeViewModel.SelectedManagedIDs))
                VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = false;
        }
    }
}
