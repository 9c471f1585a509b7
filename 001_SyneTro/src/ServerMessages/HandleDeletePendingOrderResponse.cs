/*
 * Removes a deleted pending order for the selected account. An order of type "ST" is first
 * detached from its managed position through RemoveSLTPOrder. The order is then removed from
 * PendingOrdersBuffer on the main thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandleDeletePendingOrderResponse : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (long.Parse(ProcessParameters[1]) != VertexAppManager.Instance.SelectedAccount)
                return;

            PendingOrder PendOrder = VertexAppManager.Instance.DataBuffer.GetOrder(ProcessParameters[2]);
            if (PendOrder != null && PendOrder.TransType == "ST")
            {
                PendOrder.ManagedPosition.RemoveSLTPOrder(PendOrder);
            }

            object _lock = new object();
            MainThread.BeginInvokeOnMainThread(() =>
            {
                lock (_lock)
                {
                    // The order is looked up again inside the callback instead of reusing
                    // PendOrder.
                    VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(VertexAppManager.Instance.DataBuffer.GetOrder(ProcessParameters[2]));
                }
            });

        }
    }
}
