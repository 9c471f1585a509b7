/*
 * Looks up the rejected order through GetOrder using the first parameter, removes it from
 * PendingOrdersBuffer and refreshes the trade page's order list when that page exists. Exceptions
 * raised by the removal or the refresh are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleRejectOrder : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            lock (new Object())
            {
                // Reads only ProcessParameters[0], so the list must hold at least one entry; this
                // lookup sits outside the try.
                PendingOrder po = VertexAppManager.Instance.DataBuffer.GetOrder(ProcessParameters[0]);
                try
                {
                    VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(po);
                    
                        if (VertexAppManager.Instance.TradePage != null)
                            VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();
                    
                } catch (Exception ex) { }
            }            
        }  
    }
}
