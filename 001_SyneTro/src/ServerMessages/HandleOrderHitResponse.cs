/*
 * Processes one order-status push from the server. The record is split on "R,@" into 16 positional
 * fields, and the method then checks orderStatus against a series of independent if blocks, of
 * which at most one can match because the values are distinct. Most outcomes show a toast, write a
 * journal line, remove the order from PendingOrdersBuffer and refresh the trade page's order list.
 * A close (19/119) can also send an opposite-side order when an inverse position exists. Requote
 * statuses ask the user to accept or reject within RequoteTimer seconds and report the answer
 * through ClientService. DoAction starts DoActionAsync without waiting for it.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    internal class HandleOrderHitResponse : ServerResult
    {
        /// <summary>
        /// The returned task is not awaited. Control comes back to the caller at the first await,
        /// which only the requote dialog reaches, so the caller never waits for the user's answer.
        /// </summary>
        public void DoAction(List<string> ProcessParameters)
        {
            DoActionAsync(ProcessParameters);
        }

        public async Task  DoActionAsync(List<string> ProcessParameters)
        {
            // The source is armed with CancelAfter only in the requote branch. Its token bounds
            // the confirmation dialog, and the catch block checks it to tell a timeout from other
            // errors.
            CancellationTokenSource source = new CancellationTokenSource();
            CancellationToken token = source.Token;

            object _lock;
            string responsedata = ProcessParameters[0];
            // Fields are separated by the three-character delimiter "R,@", so "7R,@x" splits into
            // "7" and "x". At least 16 fields are needed. A shorter record throws
            // IndexOutOfRangeException in the lines below, which sit before the try block and so
            // outside its catch.
            string[] myresponsedata = responsedata.Split(new string[] {"R,@"}, StringSplitOptions.None);
            string requestId = myresponsedata[0];
            string login = myresponsedata[1];
            string session = myresponsedata[2];

            // orderID stays a string. It is the key for every DataBuffer.GetOrder lookup and the
            // number shown in messages.
            string orderID = myresponsedata[3];
            string orderStatus = myresponsedata[4];

            // A non-empty value marks the executed order as an SL or TP attached to an open
            // position, which the 5/15 branch looks up by this id.
            string managedOrderID = myresponsedata[5];
            // Used only as the key passed to GetInversePosition when an order is closed.
            string OrCpIoId = myresponsedata[6];
            string newMargin = myresponsedata[7];
            string newBuy = myresponsedata[8];
            string NewSell = myresponsedata[9];
            // In the accepted branch this field is read as the holding quantity, not as a price.
            string newPrice = myresponsedata[10];
            string orderUpdateCode = myresponsedata[11];
            string OldBuy = myresponsedata[12];
            string OldSell = myresponsedata[13];
            string BuySell = myresponsedata[14];
            string lastmodificationTime = myresponsedata[15];

            try
            {
                _lock = new Object();

#pragma warning disable RCS1046

                // Statuses 20, 120 and 22 mean accepted. If GetOrder finds no order in the buffer,
                // neither the toast nor the journal line is produced.
                if (orderStatus == "20" || orderStatus == "120" || orderStatus == "22")
                {
                    PendingOrder acceptedOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                    if (acceptedOrder != null)
                    {
                        // The value is parsed with NumberStyles.Float under the current culture,
                        // and zero means no cap applies. For example, with Amount 10 and
                        // holdingEquity 6 the message reports 6 executed under the holding-maximum
                        // text. With holdingEquity 0 or 10 or more, the plain accepted text is
                        // used.
                        decimal holdingEquity = decimal.Parse(newPrice, System.Globalization.NumberStyles.Float);
                        if (acceptedOrder.Amount > holdingEquity && holdingEquity != 0)
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("HoldigMaxEquity") + "," + LocalizationResourceManager.Current.GetValue("Order") + string.Format(" #{0} [{1} {2} {3}]", orderID, acceptedOrder.BuySellDesc, holdingEquity, acceptedOrder.OrderSymbol.AmountUnitDescription) + LocalizationResourceManager.Current.GetValue("Excuted"),false,false);
                            App.SaveInJournal(string.Format("Holding Max quantity reached, Order #{0} [{1} {2} {3}] excuted for {4}: {5}", orderID, acceptedOrder.BuySellDesc, holdingEquity, acceptedOrder.OrderSymbol.AmountUnitDescription, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        }
                        else
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("HasAccepted"),false,false);
                            App.SaveInJournal(string.Format("Order #{0} has accepted for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                        }

                        lock (_lock)
                        {
                            // The refresh and the removal from the buffer are queued to the UI
                            // thread and run after this method has moved on. Inside the lambda the
                            // list is refreshed first and the order removed second.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }

                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(acceptedOrder);
                            });
                        }
                    }
                } 
                // The toast and journal line are written even when the order is no longer in the
                // buffer.
                if (orderStatus == "-2")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("CanceledDueToNoMoney"),false,false);
                    App.SaveInJournal(string.Format("Order #{0} has been canceled due to no enough money for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        // Exceptions from Remove or Refresh are swallowed, so they neither reach
                        // TrackError nor stop the later status checks.
                        PendingOrder canceledOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (canceledOrder != null)
                        {
                            try
                            {
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(canceledOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                // Statuses 19 and 119 mean closed. Everything after the toast runs later on the UI
                // thread, outside this method's try/catch.
                if (orderStatus == "19" || orderStatus == "119")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("Close"),false,false);
                    App.SaveInJournal(string.Format("Order #{0} closed for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PendingOrder closedOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (closedOrder != null)
                        {
                            // A non-zero result means an inverse position is recorded for this
                            // OrCpIoId, and it triggers an opposite order. Zero skips straight to
                            // removing the closed order.
                            long pos = VertexAppManager.Instance.DataBuffer.GetInversePosition(OrCpIoId);


                            if (pos != 0)
                            {
                                decimal Balance;
                                // The funds figure sent with the new order is free margin for
                                // margin accounts. Otherwise it is Balance + Credit - NetProfit,
                                // so 1000 + 200 - 50 gives 1150.
                                if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                                {
                                    Balance = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
                                }
                                else
                                {
                                    Balance = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                                }

                                // A closed order with BuySell -1 is reopened as a buy (side 1) at
                                // AskWithSpread. One with BuySell 1 becomes a sell (side -1) at
                                // BidWithSpread. Both keep the same symbol, amount and note. For
                                // any other BuySell value no order is sent and pos stays in
                                // InversePositions.
                                if (closedOrder.BuySell == -1)
                                {
                                    //then it will be a Buy order
                                    VertexAppManager.Instance.ClientService.NewBuyOrder(closedOrder.OrderSymbol.Id, 1, closedOrder.Amount, closedOrder.OrderSymbol.AskWithSpread, Balance, VertexAppManager.Instance.DataBuffer.LastTickTime, closedOrder.OrderSymbol.LastQuoteTime, "", closedOrder.Note,"",0, -1 ,"","");
                                    lock (_lock)
                                    {
                                        VertexAppManager.Instance.DataBuffer.InversePositions.Remove(pos);
                                    }

                                }
                                if (closedOrder.BuySell == 1)
                                {
                                    //then it will be a Sell order
                                    VertexAppManager.Instance.ClientService.newSellOrder(closedOrder.OrderSymbol.Id, -1, closedOrder.Amount, closedOrder.OrderSymbol.BidWithSpread, Balance,VertexAppManager.Instance.DataBuffer.LastTickTime, closedOrder.OrderSymbol.LastQuoteTime, "", closedOrder.Note,"",0, -1, "","");

                                    VertexAppManager.Instance.DataBuffer.InversePositions.Remove(pos);
                                }

                            }

                            // The closed order is removed from the pending list whether or not an
                            // opposite order was sent.
                            lock (_lock)
                            {
                                try
                                {
                                    VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(closedOrder);
                                    if (VertexAppManager.Instance.TradePage != null)
                                    {
                                        VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                    });
                }

                // Statuses 5 and 15 mean executed.
                if (orderStatus == "5" || orderStatus == "15")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + "  #" + orderID + " " + LocalizationResourceManager.Current.GetValue("HasExecuted"),false,false);
                    App.SaveInJournal(string.Format("Order  #{0} has been executed for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        // The SL/TP removal comes first because it looks the order up with
                        // GetOrder. That lookup must run before the order leaves
                        // PendingOrdersBuffer below, or it would find nothing.
                        if (managedOrderID != "")
                        {
                            //this is an opened SL or TP order, so I
                            //need to find the position and remove it
                            //also from there.
                            OpenPosition position = new OpenPosition();
                            position = VertexAppManager.Instance.DataBuffer.GetOpenPosition(managedOrderID);
                            if (position != null)
                            {
                                position.RemoveSLTPOrder(VertexAppManager.Instance.DataBuffer.GetOrder(orderID));
                            }
                        }

                        PendingOrder executedOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (executedOrder != null)
                        {
                            try
                            {
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(executedOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                // Statuses 30 to 33 mean requoted. BuySell "1" compares the old and new buy prices
                // and "-1" the sell prices. Any other value leaves both empty, so the message
                // reads "From  To ".
                if (orderStatus == "30" || orderStatus == "31" || orderStatus == "32" || orderStatus == "33") //re-quoted
                {
                    string currentPrice = "";
                    string newprice = "";
                    string message = "";
                    if (BuySell == "1")
                    {
                        currentPrice = OldBuy;
                        newprice = newBuy;
                    }
                    else if (BuySell == "-1")
                    {
                        currentPrice = OldSell;
                        newprice = NewSell;
                    }

                    message = LocalizationResourceManager.Current.GetValue("From") + " " + currentPrice + " " + LocalizationResourceManager.Current.GetValue("To2") + " " + newprice;
                    // RequoteTimer is in seconds and is converted to milliseconds, so 10 gives
                    // 10000 ms. After that the token cancels the pending dialog.
                    source.CancelAfter(VertexAppManager.Instance.DataBuffer.GlobalsBuffer.RequoteTimer * 1000);

#pragma warning disable RCS1046
                    // Accept sends AcceptRequotedOrder with the old and new price for the order's
                    // side, and Reject sends RejectRequotedOrder. If BuySell is neither "1" nor
                    // "-1", accepting sends nothing.
                    if (await UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current.GetValue("AcceptOrderConfirmation"), LocalizationResourceManager.Current.GetValue("PriceChanged") + " " + message, LocalizationResourceManager.Current.GetValue("Accept"), LocalizationResourceManager.Current.GetValue("Reject"), token))
#pragma warning restore RCS1046
                    {
                        if (BuySell == "1")
                        {
                            VertexAppManager.Instance.ClientService.AcceptRequotedOrder(orderID, OldBuy, newBuy);
                        }
                        else if (BuySell == "-1")
                        {
                            VertexAppManager.Instance.ClientService.AcceptRequotedOrder(orderID, OldSell, NewSell);
                        }
                    }
                    else
                    {
                        VertexAppManager.Instance.ClientService.RejectRequotedOrder(orderID);
                    }
                }

                // Statuses -33, -52, -53 and 21 all cancel the order. Each shows its own reason
                // with true as the second toast argument, then removes and refreshes in the same
                // way as -2.
                if (orderStatus == "-33")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("CanceledDueToInvalidAmt"),true,false);
                    App.SaveInJournal(string.Format("Order #{0} canceled due to invalid amount for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        PendingOrder canceledOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (canceledOrder != null)
                        {
                            try
                            {
            
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(canceledOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                // -4 is reported with the same executed text as 5/15, but skips the SL/TP position
                // step.
                if (orderStatus == "-4")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + "  #" + orderID + " " + LocalizationResourceManager.Current.GetValue("HasExecuted"),false,false);
                    App.SaveInJournal(string.Format("Order  #{0} has been executed for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        PendingOrder executedOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (executedOrder != null)
                        {
                            try
                            {
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(executedOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                if (orderStatus == "-52")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("CanceledDueToMaxAmt"),true,false);
                    App.SaveInJournal(string.Format("Order #{0} canceled due to maximum quantity for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        PendingOrder canceledOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (canceledOrder != null)
                        {
                            try
                            {
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(canceledOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
                if (orderStatus == "-53")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("CanceledDueToMaxLiqPoint"),true,false);
                    App.SaveInJournal(string.Format("Order #{0} canceled due to maximum liquidation point for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        PendingOrder canceledOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (canceledOrder != null)
                        {
                            try
                            {
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(canceledOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }

                if (orderStatus == "21")
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + orderID + " " + LocalizationResourceManager.Current.GetValue("CanceledDueToInvalidPrice"),true,false);
                    App.SaveInJournal(string.Format("Order #{0} was canceled due to an invalid Price for {1}: {2}", orderID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    lock (_lock)
                    {
                        PendingOrder canceledOrder = VertexAppManager.Instance.DataBuffer.GetOrder(orderID);
                        if (canceledOrder != null)
                        {
                            try
                            {
                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(canceledOrder);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                }
#pragma warning restore RCS1046
            }
            catch (Exception ex)
            {
                // When the requote timer has fired, an exception reaching here is answered by
                // rejecting the requote, and it is not tracked. Any other exception goes to
                // TrackError. Code queued with BeginInvokeOnMainThread runs outside this handler.
                if (source.IsCancellationRequested)
                {
                    VertexAppManager.Instance.ClientService.RejectRequotedOrder(orderID);
                    return;
                }
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
