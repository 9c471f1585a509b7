/*
 * Turns a server reply about a fixing order into user feedback and, for one reply kind, a new
 * pending order. A positive first parameter is an order number. With a second parameter of "1" it
 * only shows a success toast. With "2" it also builds a buy market order and queues it into the
 * shared pending orders buffer on the main thread. A zero or negative first parameter is a result
 * code mapped to a localized error toast, and zero or an unlisted code shows nothing. Any
 * exception raised here while parsing or indexing the parameters is handed to TrackError and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleNewFixedOrderRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {

                // The first parameter is parsed here and again for the switch; a non-numeric value
                // throws and lands in the catch below.
                if (long.Parse(ProcessParameters[0]) > 0)
                {
                    if (ProcessParameters[1] == "1")
                    {
                        // For reply kind "1" the number shown comes from the tenth parameter, not
                        // the first, so a reply with fewer than ten parameters throws here.
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("FixingOrder") + " #" + ProcessParameters[9] + " " + LocalizationResourceManager.Current.GetValue("WasExcuted"), false);
                    }
                    else
                        if (ProcessParameters[1] == "2")
                        {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("FixingOrder") + " #" + ProcessParameters[0] + " " + LocalizationResourceManager.Current.GetValue("WasExcuted"), false);
                        // The order is always recorded as a buy with market price texts, whatever
                        // the reply holds; only id, time, symbol and amount come from parameters
                        // 0, 2, 6 and 3.
                        SyneTro.Responses.PendingOrder order = new SyneTro.Responses.PendingOrder();
                        order.Id = long.Parse(ProcessParameters[0]);
                        order.BuySell = 1;
                        order.Time = ProcessParameters[2];
                        order.TypeDesc = "BUY";
                        order.Symbol = long.Parse(ProcessParameters[6]);
                        order.TransType = "Market Order";
                        order.FormattedCurrrentPrice = "Market";
                        order.FormattedOpenPrice = "Market";
                        order.FormattedCurrentAndOpenPrice = "Market";
                        // NumberStyles.Float accepts a sign, a decimal point and an exponent but
                        // no thousands separators, so "1.5e2" gives 150 and "1,000" throws.
                        order.Amount = decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float);

                            // The add and the list refresh are queued together on the main thread,
                            // so the refresh sees the new order, but DoAction returns before
                            // either runs and the catch below does not cover them.
                            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {
                            VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Add(order);
                            if (VertexAppManager.Instance.TradePage != null)
                            {
                                VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                            }
                        });

                    }
                }
                else
                {
                    // Each listed code shows its localized text with true as the second toast
                    // argument, where the success toasts above pass false.
                    switch (long.Parse(ProcessParameters[0]))
                    {

                        case -53:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("EquityReached"), true);
                            break;
                        case -52:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("QuantityReached"), true);
                            break;
                        case -51:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("BadConnection"), true);
                            break;
                        case -50:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("MarketConditionViolated"), true);
                            break;
                    case -33:
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                                break;
                        case -32:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidData"), true);
                            break;
                            case -31:
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidItem"), true);
                                break;
                            case -5:
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("TradeIsClose"), true);
                                break;
                            case -3:
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoItemDelivered"), true);
                                break;
                        case -2:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoEnoughMoney"), true);
                                break;
                        case -1:
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("AccountIsDeleted"), true);
                                break;


                    }
                }

            }
            catch (Exception e)
            {
                // A malformed reply is reported through TrackError instead of reaching the caller,
                // so it only loses its toast or order.
                VertexAppManager.Instance.TrackError(e); 

            }
        }
    }
}
