/*
 * Reports the result of a market order request and, for one reply kind, records a pending order. A
 * known negative code in the first parameter yields an error toast and a journal line with the
 * logged-in username and account ID. A positive code is an order number. When the second parameter
 * is not 2, the amount in the reply is compared with the current client request to choose between
 * a holding-limit message and a plain execution message. When it is 2, a delivery tag only sends a
 * notice; otherwise a pending market order is queued into the shared buffer on the main thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandleNewMarketRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {

            return null;
        }
       public void DoAction(List<string>ProcessParameters)
        {
            // Parsing the first parameter throws on non-numeric text and nothing here catches it;
            // the same text is parsed again in the default branch.
            switch (long.Parse(ProcessParameters[0]))
            {

                // Each listed code pairs a localized toast, shown with true as the second
                // argument, with an English journal line; case order does not matter because every
                // label is a distinct constant.
                case -53:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EquityReached"), true);
                    App.SaveInJournal("Maximum equity already reached for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -52:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("QuantityReached"), true);
                    App.SaveInJournal("Maximum holding quantity already reached for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -51:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("BadConnection"), true);
                    App.SaveInJournal("Disconnected due to bad connection for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -50:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("MarketConditionViolated"), true);
                    App.SaveInJournal("Cannot place order, market Condition Violated for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -32:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidData"), true);
                    App.SaveInJournal("Invalid Data for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -33:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                    App.SaveInJournal("Cannot place order, invalid Amount for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -31:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidItem"), true);
                    App.SaveInJournal("Cannot make delivery, Invalid Item for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -11:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("IsPended"), true);
                    App.SaveInJournal("Position is Pended for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -10:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("PositionIsClosed"), true);
                    App.SaveInJournal("Position is closed for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -2:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoEnoughMoney"), true);
                    App.SaveInJournal("Not enough Money to take new trades for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -1:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsDeleted"), true);
                    App.SaveInJournal("Account is deleted for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -5:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("TradeIsClose"), true);
                    App.SaveInJournal("Trading Is Closed for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                // Reached by zero, by positive numbers and by negative codes not listed above.
                default:
                    // Zero and unlisted negative codes fail this test and end without any toast or
                    // journal entry.
                    if (long.Parse(ProcessParameters[0]) > 0)
                    {
                        // The second parameter is parsed as an int, so any value other than 2,
                        // such as 1, takes the execution path, while 2 takes the pending or
                        // delivery path.
                        if (int.Parse(ProcessParameters[1]) != 2)
                        {
                            // This compares the fifth parameter of the client service's current
                            // request with the amount in the fourth reply parameter, so it relies
                            // on that request still being the one this reply answers. For example,
                            // 10 in the request and 6 in the reply gives the holding-limit message
                            // with 6, while 10 and 10 gives the plain execution message.
                            if (decimal.Parse((VertexAppManager.Instance.ClientService.CurrentClientRequest.ParameterList[4]), System.Globalization.NumberStyles.Float) > decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float))
                            {
                               
                                // Direction text comes from the fifth parameter. "1" gives Buy and
                                // "-1" gives Sell. Anything else leaves it empty, so the bracket
                                // opens with a lone space before the amount.
                                string OrderDirection = "";
                                if (ProcessParameters[4] == "1")
                                    OrderDirection = "Buy";
                                if (ProcessParameters[4] == "-1")
                                    OrderDirection = "Sell";
                                MWSymbol holdingSymbol;
                                // When the symbol in the seventh parameter is cached, its amount
                                // unit description follows the amount; otherwise the same message
                                // is built without it.
                                if (VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(ProcessParameters[6]), out holdingSymbol))
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("HoldigMaxEquity") + ", Order #" + ProcessParameters[0] + " [" + OrderDirection + " " + decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float) + " " + holdingSymbol.AmountUnitDescription + "]" + LocalizationResourceManager.Current.GetValue("Excuted"), false);
                                    App.SaveInJournal("Holding Max quantity reached, Order #" + ProcessParameters[0] + " [" + OrderDirection + " " + decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float) + " " + holdingSymbol.AmountUnitDescription + "] excuted for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                                }
                                else
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("HoldigMaxEquity") + ", Order #" + ProcessParameters[0] + " [" + OrderDirection + " " + decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float) + "]" + LocalizationResourceManager.Current.GetValue("Excuted"), false);
                                    App.SaveInJournal("Holding Max quantity reached, Order #" + ProcessParameters[0] + " [" + OrderDirection + " " + decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float) + "] excuted for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                                }
                            }
                            else
                            {
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("Positions") + " #" + ProcessParameters[0] + " " + LocalizationResourceManager.Current.GetValue("WasExecuted"), false);
                                App.SaveInJournal("Position #" + ProcessParameters[0] + " was executed for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                            }
                        }
                        else
                        {

                            // The eighth parameter marks a delivery request; the break leaves the
                            // whole switch, so no pending order is created for it.
                            if (ProcessParameters[7] == "DeliveryFromMobileLite")
                            {
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("DeliveryOrderSent"), false);
                                App.SaveInJournal("Delivery order has been sent for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                                break;
                            }
                            // Here direction is read from parameter 4 as a number, and the order
                            // gets an empty managed ticket id plus market price texts.
                            SyneTro.Responses.PendingOrder order = new SyneTro.Responses.PendingOrder();
                            order.Id = long.Parse(ProcessParameters[0]);
                            order.ManagedTktid = "";
                            order.Symbol = long.Parse(ProcessParameters[6]);
                            order.Time = ProcessParameters[2];
                            // As above, NumberStyles.Float lets the amount use exponent notation.
                            order.Amount = decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float);
                            order.BuySell = long.Parse(ProcessParameters[4]);
                            order.TransType = "Market Order";
                            order.FormattedOpenPrice = "Market";
                            order.FormattedCurrentAndOpenPrice = "Market";
                            // The toast and journal line run now, before the queued add below, so
                            // the user may be told of an order that is not yet in the buffer.
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + " #" + ProcessParameters[0] + " " + LocalizationResourceManager.Current.GetValue("IsPlaced"), false);
                            App.SaveInJournal("Order #" + ProcessParameters[0] + " is placed for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);


                            // Only the add is queued to the main thread. Unlike the other order
                            // handlers in these files, no trade page refresh follows.
                            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {

                                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Add(order);

                            });

                        }
                    }
                    // Ends the default branch for every outcome that did not already break out for
                    // delivery.
                    break;
            }
        }

    }
}
