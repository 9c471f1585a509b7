/*
 * Removes the delivery item whose ItemID equals field 0 from DeliveryItems.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleDeleteDeliveryItemRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // FirstOrDefault yields null when no item matches, and that null is what Remove then
            // receives.
            var SelectedDelItm = VertexAppManager.Instance.DataBuffer.DeliveryItems.Where(a => a.ItemID == ProcessParameters[0]).FirstOrDefault();
            VertexAppManager.Instance.DataBuffer.DeliveryItems.Remove(SelectedDelItm);
        }
    }
}
