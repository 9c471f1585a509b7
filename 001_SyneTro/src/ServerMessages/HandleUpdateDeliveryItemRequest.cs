/*
 * Overwrites the buffered delivery item whose id is in field 0 with fields 1 to 7, and sets its
 * enabled flag when field 7 is "1". It then copies the new name, description, provider, image,
 * quantity, markup and ItemEnabled value onto the matching item of every symbol.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleUpdateDeliveryItemRequest : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // When no item has this id, oldDI is null and the next line throws; nothing here
            // catches it.
            DeliveryItem oldDI = VertexAppManager.Instance.DataBuffer.DeliveryItems.Where(a=>a.ItemID == ProcessParameters[0]).FirstOrDefault();
            oldDI.ItemID = ProcessParameters[0];
            oldDI.ItemName = ProcessParameters[1];
            oldDI.ItemDesc = ProcessParameters[2];
            oldDI.ItemProvider = ProcessParameters[3];
            oldDI.ImageLink = ProcessParameters[4];
            oldDI.Quantity = int.Parse(ProcessParameters[5]);
            oldDI.Markup = decimal.Parse(ProcessParameters[6]);
            oldDI.IsEnabled = ProcessParameters[7]=="1";

            foreach(MWSymbol symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values)
            {
                // Only the first item in each symbol with this id is updated.
                DeliveryItem di = symbol.DeliveryItems.Where(a=>a.ItemID == oldDI.ItemID).FirstOrDefault();
                if(di != null)
                {
                    di.ItemName = oldDI.ItemName;
                    di.ItemDesc = oldDI.ItemDesc;
                    di.ItemProvider = oldDI.ItemProvider;
                    di.ImageLink = oldDI.ImageLink;
                    di.Quantity = oldDI.Quantity;
                    di.Markup = oldDI.Markup;
                    // Either branch leaves di.ItemEnabled equal to oldDI.ItemEnabled.
                    if (oldDI.ItemEnabled)
                    {
                        di.ItemEnabled = oldDI.ItemEnabled;
                    }
                    else
                        di.ItemEnabled = false;
                }
            }
        }
    }
}
