/*
 * Builds a delivery item from the server's fields and adds it to the buffer's DeliveryItems list.
 * It then copies the item's values onto the first item with the same ID in each symbol's own
 * delivery list. Symbols without that ID are left as they are, and the item is added even if its
 * ID is already in the buffer.
 */
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Collections.Generic;
using SyneTro.Responses;
using System.Linq;

namespace SyneTro.ServerMessages
{
    class HandleNewDeliveryItemRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            var item = new DeliveryItem();
            item.ItemID = ProcessParameters[0];
            item.ItemName = ProcessParameters[1];
            item.ItemDesc = ProcessParameters[2];
            item.ItemProvider = ProcessParameters[3];
            item.ImageLink = ProcessParameters[4];
            // Quantity and Markup are parsed strictly and throw on bad text; the item is enabled
            // only when field 7 is "1".
            item.Quantity = int.Parse(ProcessParameters[5]);
            item.Markup = decimal.Parse(ProcessParameters[6]);
            item.ItemEnabled = (ProcessParameters[7] == "1") ? true : false;
            VertexAppManager.Instance.DataBuffer.DeliveryItems.Add(item);

            foreach (var symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values)
            {
                var di = symbol.DeliveryItems.FirstOrDefault(a => a.ItemID == item.ItemID);
                if (di != null)
                {
                    di.ItemName = item.ItemName;
                    di.ItemDesc = item.ItemDesc;
                    di.ItemProvider = item.ItemProvider;
                    di.ImageLink = item.ImageLink;
                    di.Quantity = item.Quantity;
                    di.Markup = item.Markup;
                    di.ItemEnabled = item.ItemEnabled;
                }
            }
        }
    }
}
