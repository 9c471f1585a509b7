/*
 * Reports the outcome of a server reply that removes orders. ProcessParameters[0] holds
 * comma-separated result codes and ProcessParameters[1] holds the matching comma-separated ticket
 * numbers, paired by position. Each code produces one toast and one journal entry. Codes -5, -4,
 * -3 and -2 map to localized failure or pending texts, and every other code is treated as a
 * deletion. After the loop the trade view model's selected managed IDs are cleared, and the orders
 * busy indicator is hidden when no order IDs remain selected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleDeleteSLTPOrderRequest : ServerResult
    {
        /// <summary>
        /// Does no work and returns null; the message is processed only through DoAction.
        /// </summary>
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // Ticket must have at least as many entries as OrderID because it is indexed by each
            // code's position. For example, codes "-3,17" with tickets "100,101" report ticket 100
            // as cancelled and ticket 101 as deleted.
            string[] OrderID = ProcessParameters[0].Split(',');
            string[] Ticket = ProcessParameters[1].Split(',');
            int Index = 0;
            foreach (var item in OrderID)
            {
                switch (item)
                {
                    case "-5":
                        App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Order") + " #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("TradingClosed"), true);
                        App.SaveInJournal("Order #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("TradingClosed") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                    case "-4":
                        App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Order") + " #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("DoneOrCancelled") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID), true);
                        App.SaveInJournal("Order #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("DoneOrCancelled"));
                        break;
                    case "-3":
                        App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Order") + " #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Cancelled"), true);
                        App.SaveInJournal("Order #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Cancelled") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                    case "-2":
                        App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Order") + " #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("OrderPended"), true);
                        App.SaveInJournal("Order #" + Ticket[Index] + " ," + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("OrderPended") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                    // Any code not listed above, including positive ones, counts as a successful
                    // deletion, and this is the only branch that passes false to ToastMSG.
                    default:
                        App.ToastMSG(Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("Order") + " #" + Ticket[Index] + " " + Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("HasDeleted"), false);
                        App.SaveInJournal(string.Format("Order #{0} has been deleted for {1}: {2}", Ticket[Index], VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        break;
                }
                // Advances in step with the foreach so that the next code reads its own ticket.
                Index++;
            }
            VertexAppManager.Instance.TradeViewModel.SelectedManagedIDs = "";
            // The busy indicator is hidden only when no order IDs remain selected; otherwise it is
            // left as it is.
            if (string.IsNullOrEmpty(VertexAppManager.Instance.TradeViewModel.SelectedOrderIDs))
            {
                VertexAppManager.Instance.TradeViewModel.BusyIndicatorOrdersVisible = false;
            }
        }
    }
}
