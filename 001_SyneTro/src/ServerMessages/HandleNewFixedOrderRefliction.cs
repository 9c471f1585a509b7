/*
 * Applies fixed order changes pushed by the server, with field 0 choosing the action: 1 adds a new
 * order, 2 updates one already held, 3 removes one. Existing orders are found by ID through
 * GetFixedOrder. Adds and removes change the buffer on the main thread and refresh the trade
 * page's list when that page is open. A single-field message is ignored, and errors go to
 * TrackError.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleNewFixedOrderRefliction : ServerResult
    {


        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {

            try
            {

                if (ProcessParameters.Count != 1)
                {
                    if (ProcessParameters[0] == "1")
                    {
                        var order = new FixedOrder();
                        // Fields: 1 ID, 4 time, 5 amount, 6 delivered amount, 7 open price, 8
                        // symbol ID, 9 note.
                        order.Id = long.Parse(ProcessParameters[1]);
                        order.Time = ProcessParameters[4];
                        order.Symbol = long.Parse(ProcessParameters[8]);
                        order.OpenPrice = decimal.Parse(ProcessParameters[7]);
                        order.Amount = decimal.Parse(ProcessParameters[5]);
                        order.DeliveredAmount = decimal.Parse(ProcessParameters[6]);
                        // Remaining is amount minus delivered: 10 ordered with 4 delivered leaves
                        // 6. FormatValues is called after all values are set, here and in the
                        // update branch.
                        order.RemainingAmount = order.Amount - order.DeliveredAmount;
                        order.Note = ProcessParameters[9];
                        order.FormatValues();
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Add(order);
                            if (VertexAppManager.Instance.TradePage != null)
                            {

                                VertexAppManager.Instance.TradePage.FixedOrderListDataSource.Refresh();
                            }
                        });


                    }
                    else
                    if (ProcessParameters[0] == "2")
                    {
                        // An update changes only the time, delivered amount, remaining amount and
                        // note; amount, price and symbol keep their earlier values. It runs off
                        // the main thread and does not refresh the list. An unknown ID is ignored.
                        var order = VertexAppManager.Instance.DataBuffer.GetFixedOrder(ProcessParameters[1]);
                        if (order != null)
                        {
                            order.Time = ProcessParameters[4];
                            order.DeliveredAmount = decimal.Parse(ProcessParameters[6]);
                            order.RemainingAmount = order.Amount - order.DeliveredAmount;
                            order.Note = ProcessParameters[9];
                            order.FormatValues();

                        }
                    }
                    else
                    if (ProcessParameters[0] == "3")
                    {
                        // A removal for an ID not in the buffer is ignored.
                        var order = VertexAppManager.Instance.DataBuffer.GetFixedOrder(ProcessParameters[1]);
                        if (order != null)
                        {
                            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                            {
                                VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Remove(order);
                                if (VertexAppManager.Instance.TradePage != null)
                                {
                                    VertexAppManager.Instance.TradePage.FixedOrderListDataSource.Refresh();
                                }
                            });

                        }
                    }
                }
            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
            }


        }

    }
}
