/*
 * Inserts or updates one pending order from a server push, but only for the currently selected
 * account. The third parameter holds the order fields separated by the string "R,@". They run in
 * this order: id, time, direction, amount, symbol, open price, type, managed ticket id, stop loss,
 * take profit, an unread field and note. An order already known by its id is changed in place and
 * re-added on the main thread. An unknown one is built fresh and added at once on the calling
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleNewOrderRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            // Messages for any other account are dropped before the order text is split.
            if (long.Parse(ProcessParameters[1])!= VertexAppManager.Instance.SelectedAccount)
            {
                return;
            }
            // The separator is the whole string "R,@", not any single character of it. A text
            // without it gives one piece and the message is ignored, while fewer than twelve
            // pieces throw on the note lookup.
            var data = ProcessParameters[2].Split(new[] { "R,@" }, StringSplitOptions.None);
            if (data.Length != 1)
            {
                
                
                PendingOrder curOrder = VertexAppManager.Instance.DataBuffer.GetOrder(data[0]);
                if (curOrder != null)
                {
                    curOrder.Id = long.Parse(data[0]);
                    curOrder.Time = data[1];
                    curOrder.BuySell = long.Parse(data[2]);
                    curOrder.Amount = decimal.Parse(data[3], System.Globalization.NumberStyles.Float);
                    curOrder.Symbol = long.Parse(data[4]);
                    // An empty open price leaves the existing value in place, whereas empty stop
                    // loss and take profit below reset to 0.
                    if (data[5] != "")
                        curOrder.OpenPrice = decimal.Parse(data[5], System.Globalization.NumberStyles.Float);
                    curOrder.TypeDesc = data[6];
                    if (data[8] != "")
                        curOrder.Sl = decimal.Parse(data[8], System.Globalization.NumberStyles.Float);
                    else
                        curOrder.Sl = 0;
                    if (data[9] != "")
                        curOrder.Tp = decimal.Parse(data[9], System.Globalization.NumberStyles.Float);
                    else
                        curOrder.Tp = 0;
                    curOrder.Note = data[11];
                    // The type text in piece 6 fills both TypeDesc and TransType.
                    curOrder.ManagedTktid = data[7];
                    curOrder.TransType = data[6];
                    curOrder.FormatValues();


                  object _lock = new object();

                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {

                        lock (_lock)
                        {
                            // Inside the main-thread callback, the same instance is removed and
                            // added back, so the changed order is re-inserted into the buffer
                            // before the list refresh.
                            VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(curOrder);
                            VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Add(curOrder);
                            if (VertexAppManager.Instance.TradePage != null)
                            {
                                VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                            }
                        }

                    });
                }
                else
                {

                    SyneTro.Responses.PendingOrder order = new SyneTro.Responses.PendingOrder();
                    order.Id = long.Parse(data[0]);
                    order.Time = data[1];
                    order.BuySell = long.Parse(data[2]);
                    order.Amount = decimal.Parse(data[3], System.Globalization.NumberStyles.Float);
                    order.Symbol = long.Parse(data[4]);
                    if (data[5] != "")
                        order.OpenPrice = decimal.Parse(data[5], System.Globalization.NumberStyles.Float);
                    order.TypeDesc = data[6];
                    // In this branch an empty stop loss or take profit leaves the new order's
                    // default value instead of an explicit 0.
                    if (data[8] != "")
                        order.Sl = decimal.Parse(data[8], System.Globalization.NumberStyles.Float);
                    if (data[9] != "")
                        order.Tp = decimal.Parse(data[9], System.Globalization.NumberStyles.Float);
                    order.Note = data[11];
                    order.ManagedTktid = data[7];
                    order.TransType = data[6];
                    // This add and refresh run on the calling thread, not the main thread as in
                    // the update branch. An SL/TP order joins its position first.
                    order.ManagedPosition?.updateSLTP(order);
                    VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Add(order);
                    if (VertexAppManager.Instance.TradePage != null)
                    {
                        VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                    }
                }
            }

        }

    }
}
