/*
 * Adds server-sent delivery items to the lists of symbols in the shared buffer. Each parameter is
 * one "R,@" record: symbol id, then item id, image link, name, description, weight and enabled
 * flag ("1").
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
   class HandleGetDeliveryItemsResponse :ServerResult
   {
        string[] itemData;
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            foreach (string Param in ProcessParameters)
            {
                itemData = Param.Split(new string[] { "R,@" }, StringSplitOptions.None);//record delimeter R,@
                MWSymbol symbol = new MWSymbol();
                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(itemData[0]), out symbol);
                DeliveryItem deliveryItem = new DeliveryItem
                {
                    ItemID = itemData[1],
                    ImageLink = itemData[2],
                    ItemName = itemData[3],
                    ItemDesc = itemData[4],
                    ItemWeight = double.Parse(itemData[5]),
                    ItemEnabled=(itemData[6]=="1")
                    };

                // An item whose ItemID is already listed is skipped, keeping the first copy; the
                // symbol id must be in the buffer, as TryGetValue otherwise leaves symbol null.
                if(!symbol.DeliveryItems.Exists(x=>x.ItemID== deliveryItem.ItemID))
                symbol.DeliveryItems.Add(deliveryItem);

            }
        }
    }
}
