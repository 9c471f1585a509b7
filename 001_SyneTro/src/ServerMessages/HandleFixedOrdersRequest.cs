/*
 * Rebuilds the shared fixed-orders list from a server reply. Records are parsed on the calling
 * thread, while the clear and every add are queued to the main thread, where the list and the
 * trade page's list source are updated together. A parse error stops the loop and goes to
 * TrackError, leaving the cleared list holding only the records queued before the error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleFixedOrdersRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                // The clear is queued to the main thread ahead of the adds queued below.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Clear();
                });
                foreach (var Parameter in ProcessParameters)
                {
                    var Split = Parameter.Split(new string[] { "R,@" }, StringSplitOptions.None);
                    // A record without the "R,@" separator is skipped rather than parsed.
                    if (Split.Length == 1)
                    {
                        continue;
                    }

                    SyneTro.Responses.FixedOrder Order = new SyneTro.Responses.FixedOrder();
                    // Fields 1 and 8 are not read. At least ten fields are needed because
                    // MainTicket comes from index 9.
                    Order.Id = long.Parse(Split[0]);

                    Order.Time = Split[2];
                    Order.Symbol = long.Parse(Split[6]);
                    Order.OpenPrice = decimal.Parse(Split[5]);
                    Order.Amount = decimal.Parse(Split[3]);
                    Order.DeliveredAmount = decimal.Parse(Split[4]);

                    // Derived here rather than read from the record: an amount of 10 with 4
                    // delivered gives a remaining amount of 6.
                    Order.RemainingAmount = Order.Amount - Order.DeliveredAmount;
                    Order.Note = Split[7];
                    Order.MainTicket = long.Parse(Split[9]);
                    Order.FormatValues();
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Add(Order);
                        if (VertexAppManager.Instance.TradePage != null)
                        {
                            VertexAppManager.Instance.TradePage .FixedOrderListDataSource.Refresh();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
