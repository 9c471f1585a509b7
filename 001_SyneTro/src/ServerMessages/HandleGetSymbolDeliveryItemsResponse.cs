/*
 * Rebuilds one symbol's delivery item list from server records and then decides whether the user
 * may go on to the cart. The symbol comes from field 1 of the first record; each record picks a
 * catalogue item by field 3 and sets its weight, enabled flag, NOP and provider name. While
 * looping, two flags note whether any usable item exists and whether one fits the current order's
 * amount. On the main thread, those flags lead either to CartPage2 or to a toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleGetSymbolDeliveryItemsResponse : ServerResult
    {
        private   string[] itemData;
        private   string[] itemData1;

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // productionFound means some item is enabled both by the server flag and by IsEnabled;
            // enoughBalance means one such item weighs no more than the available amount.
            bool productionFound = false;
            bool enoughBalance = false;
            MWSymbol symbol = new MWSymbol();
            itemData1 = ProcessParameters[0].Split(new string[] { "R,@" }, StringSplitOptions.None);
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(itemData1[1]), out symbol);
            // Cleared first so the list holds only this response's items; the id must be in the
            // buffer, since a failed TryGetValue leaves symbol null.
            symbol.DeliveryItems.Clear();

            foreach (string Param in ProcessParameters)
            {
                itemData = Param.Split(new string[] { "R,@" }, StringSplitOptions.None);
                var deliveryItem = VertexAppManager.Instance.DataBuffer.GetDeliveryItem(itemData[3]);
                deliveryItem.ItemWeight = double.Parse(itemData[4]);
                deliveryItem.NOP = long.Parse(itemData[7]);
                deliveryItem.ProviderName = VertexAppManager.Instance.DataBuffer
                    .GetProvider(deliveryItem.ItemProvider).ProvidertName;
                deliveryItem.ItemEnabled = (itemData[5] == "1");
                if (deliveryItem.ItemEnabled&& deliveryItem.IsEnabled)
                {
                    // The available amount is the fixed order's RemainingAmount while fixing,
                    // otherwise the delivery order's Amount; Amount 50 with weights 100 and 20
                    // sets enoughBalance through the 20 item.
                    if(VertexAppManager.Instance.DataBuffer.isFixing)
                    {
                        if (VertexAppManager.Instance.DataBuffer.DeliveryFixedOrder.RemainingAmount >= (decimal)deliveryItem.ItemWeight)
                        {
                            enoughBalance = true;
                        }
                    }
                else
                    {
                        if (VertexAppManager.Instance.DataBuffer.DeliveryOrder.Amount >= (decimal)deliveryItem.ItemWeight)
                        {
                            enoughBalance = true;
                        }
                    }
                    productionFound = true;
                }
                // IsEnabled alone decides membership, so items the server flags disabled are still
                // listed; repeats of an ItemID are dropped.
                if (!symbol.DeliveryItems.Exists(x => x.ItemID == deliveryItem.ItemID)&& deliveryItem.IsEnabled)
                    symbol.DeliveryItems.Add(deliveryItem);
            }
            // No usable item and no item within the amount lead to the same NoDeliveryItem toast
            // and a hidden loading dialog.
            if (productionFound)
            {
                if (enoughBalance)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (VertexAppManager.Instance.DataBuffer.isFixing)
                        {
                            var item = VertexAppManager.Instance.DataBuffer.DeliveryFixedOrder;
                        // This test reads the order's own symbol list and also needs a nonzero
                        // NOP, which the balance test did not, so an item can pass there and still
                        // end in the NoDeliver toast.
                        if (item.OrderSymbol.DeliveryItems.Where(a => a.ItemEnabled && a.ItemWeight!=0 && a.NOP!=0).FirstOrDefault() != null)
                        { 
                            await VertexAppManager.Instance.Navigation.PushAsync(new CartPage2(item), true);
                            }
                        else
                            {
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoDeliver"), true, false);
                                UserDialogs.Instance.HideLoading();
                            }
                    }
                    else
                        {
                            var item = VertexAppManager.Instance.DataBuffer.DeliveryOrder;
                            if (VertexAppManager.Instance.DataBuffer.DeliveryOrder.PosSymbol.DeliveryItems.Where(a => a.ItemEnabled && a.ItemWeight != 0 && a.NOP != 0).FirstOrDefault() != null)
                            {
                                
                                await VertexAppManager.Instance.Navigation.PushAsync(new CartPage2(item), true);

                            }
                            else
                            {
                                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoDeliver"), true, false);
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                    });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoDeliveryItem"), true,false);
                        UserDialogs.Instance.HideLoading();
                    });
                }
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoDeliveryItem"), true,false);
                    UserDialogs.Instance.HideLoading();
                });
            }
        }
    }
}
