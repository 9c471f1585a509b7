/*
 * Builds a cart screen in which the user chooses delivery items against a balance, taken from
 * either an open position or a fixed order. Each constructor copies the symbol's enabled, in-stock
 * items into the view model, sorted by weight. It then restores a cart saved as JSON on the
 * symbol's database row, recomputes totals and enables the items that still fit the balance. The
 * add button and the quantity box change BucketList, save it back to the row, rerun the matching
 * status method (UpdateStatus for a position, UpdateStatus2 for an order) and refresh each item's
 * limits. If the chosen weight exceeds the holdings, a status method clears the whole cart. The
 * page and CartViewModel share state both ways: the view model holds a reference to the page, and
 * the app manager holds the view model.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using SyneTro.Helpers;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class CartPage2 : ContentPage
    {
        /// <summary>
        /// Database row for the symbol, found by symbol name; it stores the serialized cart and the
        /// Id of the position or order that cart belongs to. The constructors set it, and
        /// SaveBucketList writes to it.
        /// </summary>
        SqliteDB.SymbolDB DBsymbol = null;
        /// <summary>
        /// Sets up the cart for an open position, using the position's Amount as both the holdings
        /// and the starting remaining balance.
        /// </summary>
        public CartPage2(OpenPosition position)
        {
            InitializeComponent();
            // The view model comes from BindingContext (see the CartViewModel property). It is
            // registered with the app manager and given a reference back to this page.
            VertexAppManager.Instance.CartViewModel = CartViewModel;
            CartViewModel.CartPage2 = this;
            CartViewModel.Position = position;
            CartViewModel.PortfolioHoldings = position.Amount;
            CartViewModel.RemaningBalance = position.Amount;
            CartViewModel.DeliveryTotal = 0;
            // Lays the items out in a vertical list with 10 units between rows.
            list.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = (10) };
            // Each enabled item with NOP above zero is copied into a new DeliveryItem, so quantity
            // and markup edits change the copy and not the symbol's own list. CurrentMarkup starts
            // at the unit Markup, and ProviderName is looked up from the item's provider.
            CartViewModel.DeliveryItems = CartViewModel.Position.PosSymbol.DeliveryItems.Where(a => a.ItemEnabled && a.NOP > 0)
                                        .Select(x => new DeliveryItem
                                        {
                                            SymbolID = x.SymbolID,
                                            ItemID = x.ItemID,
                                            ItemDesc = x.ItemDesc,
                                            ItemEnabled = x.ItemEnabled,
                                            ItemName = x.ItemName,
                                            ItemNumber = x.ItemNumber,
                                            ItemWeight = x.ItemWeight,
                                            ImageLink = x.ImageLink,
                                            ErrorText = x.ErrorText,
                                            HintText = x.HintText,
                                            Markup = x.Markup,
                                            CurrentMarkup = x.Markup,
                                            Quantity = x.Quantity,
                                            NOP = x.NOP,
                                            ItemProvider = x.ItemProvider,
                                            ProviderName = VertexAppManager.Instance.DataBuffer.GetProvider(x.ItemProvider).ProvidertName,
                                            IsAddtoCartButtonClicked = x.IsAddtoCartButtonClicked,
                                            IsInputLayoutError = x.IsInputLayoutError
                                        })
                                        .ToList();

            // Sorts by ascending ItemWeight. SearchResults is given the same list instance, not a
            // copy.
            CartViewModel.DeliveryItems = CartViewModel.DeliveryItems.OrderBy(o => o.ItemWeight).ToList();
            CartViewModel.SearchResults = CartViewModel.DeliveryItems;

            // SelectSymbol may return null; the null-conditional checks below keep the page usable
            // without a stored row.
            DBsymbol = VertexAppManager.Instance.DBConn.SelectSymbol(position.SymbolName);
            CartViewModel.DBsymbol = DBsymbol;
            if (!string.IsNullOrEmpty(DBsymbol?.Cart))
            {
                // The saved cart is deserialized into a separate list. Its entries are distinct
                // objects from the DeliveryItems built above and are matched to them by ItemID.
                CartViewModel.BucketList = new List<DeliveryItem>(JsonConvert.DeserializeObject<List<DeliveryItem>>(DBsymbol.Cart));
            }
            // The row's Id records which position the cart was saved for. A different Id means the
            // cart belongs to another position, so it is not restored.
            if (DBsymbol != null && DBsymbol.Id != position.Id)
            {
                //This is a different coin, to clear the bucket list
                CartViewModel.BucketList.Clear();
            }
            // Restores saved quantities onto the listed items. Example: NOP is 4 and the saved
            // Quantity is 6. The bucket entry is clamped to 4, the item shows 4, and CurrentMarkup
            // becomes Markup × 4.
            if (CartViewModel.BucketList.Count > 0)
            {
                foreach (DeliveryItem dit in CartViewModel.DeliveryItems)
                {
                    foreach (DeliveryItem bdi in CartViewModel.BucketList)
                    {
                        if (bdi.ItemID == dit.ItemID)
                        {
                            if (dit.ItemEnabled && dit.NOP > 0)
                            {
                                if (dit.ItemEnabled == true)
                                {
                                    //update quantity
                                    if (dit.NOP < bdi.Quantity)
                                    {
                                        bdi.Quantity = dit.NOP;
                                    }
                                    dit.Quantity = bdi.Quantity;
                                    if (dit.Quantity == 0)
                                    {
                                        // A zero quantity shows the unit price instead of a total
                                        // of zero.
                                        dit.CurrentMarkup = dit.Markup;
                                    }
                                    else
                                    {
                                        dit.CurrentMarkup = dit.Markup * dit.Quantity;
                                    }
                                    // Marks the item as already in the cart, which sets its button
                                    // state for the list.
                                    dit.IsAddtoCartButtonClicked = true;
                                }

                            }
                            else
                            {
                                //reset
                                dit.Quantity = 0;
                                dit.IsAddtoCartButtonClicked = false;
                                bdi.Quantity = 0;
                            }
                        }
                        // Only a bucket entry that no listed item matches has its quantity zeroed.
                        if (!CartViewModel.DeliveryItems.Any(x => x.ItemID == bdi.ItemID))
                        {
                            bdi.Quantity = 0;
                        }

                    }
                    
                }
            }
            else
            {
                // With nothing restored, every item shows its unit markup.
                foreach (DeliveryItem dit in CartViewModel.DeliveryItems)
                {
                    dit.CurrentMarkup = dit.Markup;
                }
            }
            // Totals must be computed before UpdateListAddtoCartButton, because that method
            // compares each item's weight with RemaningBalance.
            UpdateStatusForPos();
            UpdateListAddtoCartButton();
            // Only departments flagged IsBranch are offered in the department picker.
            foreach (Departement d in VertexAppManager.Instance.DataBuffer.DepartmentsBuffer)
            {
                if (d.IsBranch)
                {
                    CartViewModel.Departments.Add(d);
                }
            }
            // Closes the Acr.UserDialogs loading indicator once the page is built.
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Same setup as the position constructor, but for a fixed order. The holdings and balance
        /// come from RemainingAmount, and the totals are computed with UpdateStatus2.
        /// </summary>
        public CartPage2(FixedOrder position)
        {
            InitializeComponent();
            VertexAppManager.Instance.CartViewModel = CartViewModel;
            CartViewModel.CartPage2 = this;
            CartViewModel.Order = position;
            CartViewModel.PortfolioHoldings = position.RemainingAmount;
            CartViewModel.RemaningBalance = position.RemainingAmount;
            CartViewModel.DeliveryTotal = 0;
            list.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = (10) };
            CartViewModel.DeliveryItems = CartViewModel.Order.OrderSymbol.DeliveryItems.Where(a => a.ItemEnabled && a.NOP > 0)
                                        .Select(x => new DeliveryItem
                                        {
                                            SymbolID = x.SymbolID,
                                            ItemID = x.ItemID,
                                            ItemDesc = x.ItemDesc,
                                            ItemEnabled = x.ItemEnabled,
                                            ItemName = x.ItemName,
                                            ItemNumber = x.ItemNumber,
                                            ItemWeight = x.ItemWeight,
                                            ImageLink = x.ImageLink,
                                            ErrorText = x.ErrorText,
                                            HintText = x.HintText,
                                            Markup = x.Markup,
                                            Quantity = x.Quantity,
                                            NOP = x.NOP,
                                            CurrentMarkup = x.Markup,
                                            ItemProvider = x.ItemProvider,
                                            ProviderName = VertexAppManager.Instance.DataBuffer.GetProvider(x.ItemProvider).ProvidertName,
                                            IsAddtoCartButtonClicked = x.IsAddtoCartButtonClicked,
                                            IsInputLayoutError = x.IsInputLayoutError
                                        })
                                        .ToList();

            CartViewModel.DeliveryItems = CartViewModel.DeliveryItems.OrderBy(o => o.ItemWeight).ToList();
            CartViewModel.SearchResults = CartViewModel.DeliveryItems;

            DBsymbol = VertexAppManager.Instance.DBConn.SelectSymbol(position.SymbolName);
            CartViewModel.DBsymbol = DBsymbol;
            // Here both loading the cart and comparing the Id sit under an explicit null check on
            // the row.
            if(DBsymbol != null)
            {
                if (!string.IsNullOrEmpty(DBsymbol.Cart))
                {
                    CartViewModel.BucketList = new List<DeliveryItem>(JsonConvert.DeserializeObject<List<DeliveryItem>>(DBsymbol.Cart));
                }
                if(DBsymbol.Id != position.Id)
                {
                    //This is a different coin, to clear the bucket list
                    CartViewModel.BucketList.Clear();
                }
            }
           
            // Restores quantities exactly as in the position constructor: each is clamped to NOP,
            // and CurrentMarkup becomes Markup × Quantity.
            if (CartViewModel.BucketList.Count > 0)
            {
                foreach (DeliveryItem dit in CartViewModel.DeliveryItems)
                {
                    foreach (DeliveryItem bdi in CartViewModel.BucketList)
                    {

                        if (bdi.ItemID == dit.ItemID)
                        {
                            if (dit.ItemEnabled && dit.NOP > 0)
                            {
                                if (dit.ItemEnabled == true)
                                {
                                    //update quantity
                                    if (dit.NOP < bdi.Quantity)
                                    {
                                        bdi.Quantity = dit.NOP;
                                    }
                                    dit.Quantity = bdi.Quantity;
                                    if (dit.Quantity == 0)
                                    {
                                        dit.CurrentMarkup = dit.Markup;
                                    }
                                    else
                                    {
                                        dit.CurrentMarkup = dit.Markup * dit.Quantity;
                                    }
                                    dit.IsAddtoCartButtonClicked = true;
                                }
                            }
                            else
                            {
                                //reset
                                dit.Quantity = 0;
                                dit.IsAddtoCartButtonClicked = false;
                                bdi.Quantity = 0;
                            }
                            
                        }
                        if (!CartViewModel.DeliveryItems.Any(x => x.ItemID == bdi.ItemID))
                        {
                            bdi.Quantity = 0;
                        }
                    }
                }
            }
            else
            {
                foreach (DeliveryItem dit in CartViewModel.DeliveryItems)
                {
                    dit.CurrentMarkup = dit.Markup;
                }
            }
            // Computes totals before the buttons are refreshed, so the item limits use the
            // restored balance.
            UpdateStatus2();
            UpdateListAddtoCartButton();
            foreach (Departement d in VertexAppManager.Instance.DataBuffer.DepartmentsBuffer)
            {
                if (d.IsBranch)
                {
                    CartViewModel.Departments.Add(d);
                }
            }
            // Closes the loading indicator after construction finishes.
            UserDialogs.Instance.HideLoading();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Tells the app manager whether a non-empty cart remains, so other screens can decide
        /// whether to show it.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (CartViewModel.BucketList.Count > 0)
            {
                VertexAppManager.Instance.IsCartVisible = true;
            }
            else
            {
                VertexAppManager.Instance.IsCartVisible = false;
            }
        }

        /// <summary>
        /// Returns null if BindingContext is not a CartViewModel. All handlers and constructors
        /// depend on this property.
        /// </summary>
        public CartViewModel CartViewModel => BindingContext as CartViewModel;
        /// <summary>
        /// Adds one unit of the tapped item, finds the item in DeliveryItems by ItemID, and puts
        /// that same instance into BucketList. Later quantity changes therefore update the bucket
        /// entry directly.
        /// </summary>
        private void addToCartButton_Clicked(object sender, EventArgs e)
        {
            //Note:  performing Add operation would be as same as you performing an increase in the quanity box

            var button = (SfButton)sender;
            // The button's CommandParameter carries the DeliveryItem bound to that row.
            var selectedItem = (DeliveryItem)button.CommandParameter;

            var data = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(selectedItem.ItemID));
            if (data == null) return;
            data.IsAddtoCartButtonClicked = true;
            data.Quantity = data.Quantity + 1;
            // The maximum is the number of whole units that fit the remaining balance. Casting to
            // long truncates, so a balance of 10 and a weight of 3 give 3.
            data.MaximumQuantity = (long)(CartViewModel.RemaningBalance / (decimal)data.ItemWeight * 1);
            // Quantity can be zero here only if it was -1 before the increment; this bumps it to
            // 1.
            if (data.Quantity == 0)
            {
                data.Quantity++;
            }
            if (data.Quantity >= 1)
            {
                CartViewModel.BucketList.Add(data);
            }
         
            // Example: Quantity 2 and Markup 1.5 give a CurrentMarkup of 3.0.
            data.CurrentMarkup = data.Quantity * data.Markup;

            // The cart is persisted before the totals are recomputed. A later reset in the status
            // methods saves the emptied cart again.
            SaveBucketList();
            // Position takes precedence. An order page has a null Position and goes to
            // UpdateStatus2.
            if (CartViewModel.Position != null)
            {
                UpdateStatus();
            }
            else if (CartViewModel.Order != null)
            {
                UpdateStatus2();
            }
            UpdateListAddtoCartButton();
        }

        /// <summary>
        /// Handles edits from a row's quantity box. The box's Watermark holds the ItemID, which is
        /// used to find the item.
        /// </summary>
        void quantityNumeric_ValueChanged(object sender, ValueEventArgs e)
        {
            string id = ((SfNumericUpDown)sender).Watermark;
            var selectedItem = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(id));
            // Dropping to zero removes the item from the cart and restores its unit markup and add
            // button.
            if (selectedItem.Quantity == 0)
            {
                selectedItem.IsAddtoCartButtonClicked = false;
                selectedItem.CurrentMarkup = selectedItem.Markup;
                foreach (DeliveryItem bdi in CartViewModel.BucketList)
                {
                    if (bdi.ItemID == selectedItem.ItemID)
                    {
                        CartViewModel.BucketList.Remove(bdi);
                        // Stops the loop at once, because removing from a list while iterating
                        // over it with foreach would throw on the next step.
                        break;
                    }
                }
            }
            else
            {
                // Copies the new quantity to the matching bucket entry. If no entry matches,
                // neither CurrentMarkup nor the bucket is changed.
                foreach (DeliveryItem bdi in CartViewModel.BucketList)
                {
                    if (bdi.ItemID == selectedItem.ItemID)
                    {
                        selectedItem.CurrentMarkup = selectedItem.Quantity * selectedItem.Markup;
                        bdi.Quantity = selectedItem.Quantity;
                        break;
                    }
                }
            }
            // Saves first and then recomputes totals. As in the add handler, an overspend reset
            // saves the emptied cart again.
            SaveBucketList();
            if (CartViewModel.Position != null)
            {
                UpdateStatus();
            }
            else if (CartViewModel.Order != null)
            {
                UpdateStatus2();
            }

            UpdateListAddtoCartButton();
        }
        /// <summary>
        /// Recomputes the position's totals from scratch: DeliveryTotal is the sum of ItemWeight ×
        /// Quantity over the bucket, and RemaningBalance is PortfolioHoldings minus that sum.
        /// Example: holdings 10 and one entry of weight 2.5 with quantity 3 give a total of 7.5 and
        /// a balance of 2.5; a quantity of 5 would give -2.5 and trigger the reset.
        /// </summary>
        void UpdateStatus()
        {
            try
            {
                if (CartViewModel.BucketList.Count > 0)
                {
                    CartViewModel.DeliveryTotal = 0;
                    CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
                    foreach (DeliveryItem deliveryItem in CartViewModel.BucketList)
                    {
                        CartViewModel.DeliveryTotal += (decimal)deliveryItem.ItemWeight * (decimal)deliveryItem.Quantity;
                    }
                    CartViewModel.RemaningBalance = CartViewModel.PortfolioHoldings - CartViewModel.DeliveryTotal;
                    // Overspending clears every displayed item's quantity and button state,
                    // empties BucketList and saves the empty cart. The totals set inside the
                    // loop are the same on each pass.
                    if (CartViewModel.RemaningBalance < 0)
                    {
                        //Reset
                        foreach (var i in CartViewModel.DeliveryItems)
                        {
                            i.Quantity = 0;
                            i.IsAddtoCartButtonClicked = false;
                            CartViewModel.DeliveryTotal = 0;
                            CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
                        }
                        CartViewModel.BucketList.Clear();
                        SaveBucketList();
                    }
                }
                else
                {
                    CartViewModel.DeliveryTotal = 0;
                    CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
                }
            }
            catch
            {
                // Any exception, such as a null Position on an order page, hands over to the
                // order-based variant.
                UpdateStatus2();
            }

        }
        /// <summary>
        /// Order counterpart of UpdateStatus. The balance falls back to the order's RemainingAmount
        /// when the cart is empty or has just been reset.
        /// </summary>
        void UpdateStatus2()
        {
            try
            {
                if (CartViewModel.BucketList.Count > 0)
                {
                    CartViewModel.DeliveryTotal = 0;
                    CartViewModel.RemaningBalance = CartViewModel.Order.RemainingAmount;
                    foreach (DeliveryItem deliveryItem in CartViewModel.BucketList)
                    {
                        CartViewModel.DeliveryTotal += (decimal)deliveryItem.ItemWeight * (decimal)deliveryItem.Quantity;
                    }
                    CartViewModel.RemaningBalance = CartViewModel.PortfolioHoldings - CartViewModel.DeliveryTotal;
                    // Overspending zeroes every displayed quantity, empties the bucket and saves
                    // the empty cart.
                    if (CartViewModel.RemaningBalance < 0)
                    {
                        //Reset
                        foreach (var i in CartViewModel.DeliveryItems)
                        {
                            i.Quantity = 0;
                            i.IsAddtoCartButtonClicked = false;
                            CartViewModel.DeliveryTotal = 0;
                            CartViewModel.RemaningBalance = CartViewModel.Order.RemainingAmount;
                        }
                        CartViewModel.BucketList.Clear();
                        SaveBucketList();
                    }
                }
                else
                {
                    CartViewModel.DeliveryTotal = 0;
                    CartViewModel.RemaningBalance = CartViewModel.Order.RemainingAmount;
                }
            }
            catch (Exception)
            {
                // Any exception hands over to the position-based variant.
                UpdateStatus();
            }
        }
        /// <summary>
        /// Constructor-time variant for positions. Unlike UpdateStatus, its reset does not call
        /// SaveBucketList, so the stored cart is not rewritten here; any exception hands over to
        /// UpdateStatus.
        /// </summary>
        void UpdateStatusForPos()
        {
            try
            {
                if (CartViewModel.BucketList.Count > 0)
                {
                    CartViewModel.DeliveryTotal = 0;
                    CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
                    foreach (DeliveryItem deliveryItem in CartViewModel.BucketList)
                    {
                        CartViewModel.DeliveryTotal += (decimal)deliveryItem.ItemWeight * (decimal)deliveryItem.Quantity;
                    }
                    CartViewModel.RemaningBalance = CartViewModel.PortfolioHoldings - CartViewModel.DeliveryTotal;
                    if (CartViewModel.RemaningBalance < 0)
                    {
                        //Reset
                        foreach (var i in CartViewModel.DeliveryItems)
                        {
                            i.Quantity = 0;
                            i.IsAddtoCartButtonClicked = false;
                            CartViewModel.DeliveryTotal = 0;
                            CartViewModel.RemaningBalance = CartViewModel.Order.RemainingAmount;
                        }
                        CartViewModel.BucketList.Clear();
                    }
                }
                else
                {
                    CartViewModel.DeliveryTotal = 0;
                    CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
                }
            }
            catch (Exception)
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// An item is enabled only if its weight is nonzero and one unit fits the remaining
        /// balance. For example, a balance of 2.5 with a weight of 3 disables the item. Only
        /// enabled items get their maximum and hint refreshed; disabled items keep earlier values.
        /// </summary>
        void UpdateListAddtoCartButton()
        {
            foreach (var item in CartViewModel.DeliveryItems)
            {
                if (item.ItemWeight == 0)
                {
                    // A zero weight is excluded before UpdateMaxQuantity runs, which divides by
                    // ItemWeight.
                    item.IsEnabled = false;
                }
                else if ((decimal)item.ItemWeight * 1 > CartViewModel.RemaningBalance)
                {
                    item.IsEnabled = false;
                }
                else
                {
                    item.IsEnabled = true;
                    UpdateMaxQuantity(item.ItemID);
                    UpdateItemHintText(item.ItemID);
                }
            }
        }

        /// <summary>
        /// The maximum is the units that still fit the balance plus the units already chosen,
        /// capped at NOP. Example: balance 10, weight 2.5 and quantity 1 give 4 + 1 = 5, and a NOP
        /// of 3 lowers it to 3.
        /// </summary>
        void UpdateMaxQuantity(string id)
        {
            var data = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(id));
            var maxQty = CartViewModel.RemaningBalance / (decimal)data.ItemWeight * 1;
            long currentQty = data.Quantity;
            // The sum is cast to long, so the fraction is dropped: 3.6 + 1 becomes 4.
            data.MaximumQuantity = (long)(maxQty + currentQty);
            if(data.MaximumQuantity > data.NOP)
            {
                data.MaximumQuantity = data.NOP;
            }
        }

        /// <summary>
        /// Sets the localized hint "Min: 0 Max: N" from the MaximumQuantity just computed, and
        /// clears the error flag on the input layout.
        /// </summary>
        void UpdateItemHintText(string id)
        {
            var data = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(id));
            data.HintText = $"{LocalizationResourceManager.Current.GetValue("Min")}: 0    " +
                $" {LocalizationResourceManager.Current.GetValue("Max")}: {data.MaximumQuantity}";

            data.IsInputLayoutError = false;
        }

        /// <summary>
        /// Writes BucketList as JSON to the symbol's row and stamps the row with the owner's Id, so
        /// the constructors restore the cart only for that same position or order.
        /// </summary>
        void SaveBucketList()
        {
            try
            {
                if (CartViewModel.Position != null)
                {
                    // Only the position branch also records the owning Id in app preferences; the
                    // order branch does not.
                    App.SavePreferences(SyneTro.Helpers.Constant.CartPositionID, CartViewModel.Position.Id.ToString());
                    // An empty bucket is written too, so removing the last item empties the
                    // stored cart.
                    if(DBsymbol != null)
                    {
                        //update
                        DBsymbol.Cart = JsonConvert.SerializeObject(CartViewModel.BucketList);
                        DBsymbol.Id = CartViewModel.Position.Id;
                        VertexAppManager.Instance.DBConn.db.Update(DBsymbol);
                        VertexAppManager.Instance.DBConn.db.Commit();
                    }

                }
                else if (CartViewModel.Order != null)
                {
                    // An order's cart is stored on the row in the same way, under the order's Id.
                    if (DBsymbol != null)
                    {
                        DBsymbol.Cart = JsonConvert.SerializeObject(CartViewModel.BucketList);
                        DBsymbol.Id = CartViewModel.Order.Id;
                        VertexAppManager.Instance.DBConn.db.Update(DBsymbol);
                        VertexAppManager.Instance.DBConn.db.Commit();
                    }
                }
            }
            catch (Exception)
            {

            }
 
        }

        /// <summary>
        /// Marks a department as chosen once the picker has a selection. Nothing here sets the flag
        /// back to false.
        /// </summary>
        void pickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CartViewModel.SelectedDepartment != null)
            {
                CartViewModel.IsDepartmentSelected = true;

            }
        }

        /// <summary>
        /// The image button focuses the department picker, which opens it.
        /// </summary>
        void ImageButton_Clicked(object sender, EventArgs e)
        {
            pickerDepartment.Focus();
        }
    }
}
