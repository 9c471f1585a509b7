/*
 * Adds delivery items to the data buffer from a server reply. Each parameter is one item record
 * whose fields are separated by R,@.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class GetDeliveryItemsResponse : ServerResult
    {
        string[] itemData;
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            foreach (string processParameter in ProcessParameters)
            {
                // Field 0 is not read, and fields 1 to 8 map onto the item in order. A record with
                // fewer than nine fields throws an IndexOutOfRangeException.
                itemData = processParameter.Split(new string[] { "R,@" }, StringSplitOptions.None);

                DeliveryItem deliveryItem = new DeliveryItem();
                deliveryItem.ItemID = itemData[1];
                deliveryItem.ItemName = itemData[2];
                deliveryItem.ItemDesc = itemData[3];
                deliveryItem.ItemProvider = itemData[4];
                deliveryItem.ImageLink = itemData[5];
                deliveryItem.NOP = long.Parse(itemData[6]);
                deliveryItem.IsEnabled = itemData[7] == "1" ? true : false;
                deliveryItem.Markup = Decimal.Parse(itemData[8]);


                // Items are appended without clearing the buffer first. With no catch here, a bad
                // number stops the loop, and the earlier rows stay added.
                VertexAppManager.Instance.DataBuffer.DeliveryItems.Add(deliveryItem);
            }
        }
    }
}
