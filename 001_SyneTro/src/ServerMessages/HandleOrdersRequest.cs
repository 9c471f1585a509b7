/*
 * Rebuilds the pending-order list from a full server reply and then starts the follow-up data
 * requests. The buffer is cleared, each row is split on "R,@" into a PendingOrder, and each order
 * is added on the UI thread. Afterwards the loading flags are reset and the loading dialog hidden,
 * whether parsing succeeded or not. A background task then reloads the trade, history and
 * net-trade pages and asks for departments, mails and news when RequestAllData is set. It always
 * requests delivery items according to the server type, and then alerts. DoActionAsync does no
 * work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using SyneTro.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;

namespace SyneTro.ServerMessages
{
    internal class HandleOrdersRequest : ServerResult
    {
#pragma warning disable RCS1046
        public Task DoActionAsync(List<string> ProcessParameters)
#pragma warning restore RCS1046
        {
            return null;
        }

        public void DoAction (List<string> ProcessParameters)
        {
            string[] rowData;
            try
            {
                // The clear happens at once, but the adds are queued to the UI thread. The buffer
                // therefore stays empty until those queued adds run.
                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Clear();
                for(int i=0;i<ProcessParameters.Count;i++)
                {
                    rowData = ProcessParameters[i].Split(new string[] { "R,@" }, StringSplitOptions.None);
                    // A row with no delimiter, such as an empty string, splits into one element
                    // and is skipped. Other rows need at least 12 fields, up to index 11.
                    if (rowData.Length != 1)
                    {
                        PendingOrder order = new PendingOrder();
                        order.Id = long.Parse(rowData[0]);
                        order.Time = rowData[1];
                        order.BuySell = long.Parse(rowData[2]);
                        order.Amount = decimal.Parse(rowData[3], System.Globalization.NumberStyles.Float);
                        order.Symbol = long.Parse(rowData[4]);
                        // Empty OpenPrice, Sl and Tp fields are left unset rather than parsed,
                        // since decimal.Parse would throw on "".
                        if(rowData[5] != "")
                        {
                            order.OpenPrice = decimal.Parse(rowData[5], System.Globalization.NumberStyles.Float);
                        }
                        order.TypeDesc = rowData[6];
                        if (rowData[8] != "")
                        {
                            order.Sl = decimal.Parse(rowData[8], System.Globalization.NumberStyles.Float);
                        }
                            
                        if (rowData[9] != "")
                        {
                            order.Tp = decimal.Parse(rowData[9], System.Globalization.NumberStyles.Float);
                        }
                            
                        order.Note = rowData[11];
                        order.ManagedTktid = rowData[7];
                        order.TransType = rowData[6];
                        order.FormatValues();
                        // order is declared inside the loop, so each queued lambda adds its own
                        // order. Each order's SL/TP is applied to its managed position, when one
                        // exists, before the order enters the buffer.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            order.ManagedPosition?.updateSLTP(order);
                            VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Add(order);
                            if (VertexAppManager.Instance.TradePage != null)
                            {
                                VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                            }
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // A parse failure stops the remaining rows. Rows already queued are still added,
                // and the lines below still run.
                VertexAppManager.Instance.TrackError(e);
            }
#pragma warning disable RCS1118
            VertexAppManager.Instance.DataBuffer.isLoadingAccount = false;
#pragma warning restore RCS1118
            VertexAppManager.Instance.ClientService.IsBusy = false;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            // The task is not awaited, so DoAction returns before any of these requests are sent.
            Task.Run(async () =>
            {
                VertexAppManager.Instance.ClientService.WaitForSwitchUser = true;
                if(VertexAppManager.Instance.ClientService.RequestAllData)
                {
                    // The flag is cleared first, so this block runs once each time RequestAllData
                    // is set.
                    VertexAppManager.Instance.ClientService.RequestAllData = false;
                    // We have to create new blocks.
                    // Old blocks contain data that has already been rendered, and UI won't be updated
                    try
                    {
                        // The try covers only the queuing. The lambda runs later on the UI thread,
                        // so exceptions thrown by the casts or LoadPage calls are not caught here.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (VertexAppManager.Instance.MainPage != null)
                            {
                                ((VertexAppManager.Instance.MainPage.Children[2] as TradesLazyViewPage)).LoadPage();
                                ((VertexAppManager.Instance.MainPage.Children[3] as HistoryLazyViewPage)).LoadPage();
                                ((VertexAppManager.Instance.MainPage.Children[4] as NetTradeLazyViewPage)).LoadPage();
                            }
                        });
                    }
                    catch (Exception)
                    { }
                    VertexAppManager.Instance.ClientService.getDepartments();
                    VertexAppManager.Instance.ClientService.GetMails();
                    VertexAppManager.Instance.ClientService.GetNews();
                    if (VertexAppManager.Instance.ClientService.AccountSwitched)
                    {
                        VertexAppManager.Instance.ClientService.AccountSwitched = false;
#pragma warning disable RCS1059
                        if (VertexAppManager.Instance.HistoryPage != null)
                        {
                            VertexAppManager.Instance.HistoryPage.SelectedAccountChanged = true;
                        }
#pragma warning restore RCS1059
                    }
                    if (VertexAppManager.Instance.ClientService.IsHiddenLogin)
                    {
                        VertexAppManager.Instance.ClientService.IsHiddenLogin = false;
                    }
                }

                // New-delivery servers get fixed orders, providers and delivery items. Other
                // servers get only the second delivery-items request.
                if (VertexAppManager.Instance.SelectedServer.isNewDelivery == true)
                {
                    VertexAppManager.Instance.ClientService.GetFixedOrders();
                    VertexAppManager.Instance.ClientService.GetALLProvider();
                    VertexAppManager.Instance.ClientService.GetAllSymbolsDelivryItems();
                }
                else
                {
                    VertexAppManager.Instance.ClientService.GetAllSymbolsDelivryItems2();
                }
              
                // Alerts are requested on every call, whatever the flags above.
                VertexAppManager.Instance.ClientService.GetAlerts();
            });
        }
    }
}
