/*
 * Lets the user pick delivery items against a position, where each unit uses ItemWeight out of the
 * position's Amount. The constructor copies the position's delivery items into the view model,
 * sorts them by weight, and restores saved quantities from the symbol row's Cart JSON. Each add
 * click or quantity change edits the shared BucketList, then calls SaveBucketList, UpdateStatus
 * and UpdateListAddtoCartButton in that order, so the stored cart, the totals and the per-item
 * limits stay in step. UpdateStatus derives DeliveryTotal and RemaningBalance from BucketList, and
 * the button pass derives each item's MaximumQuantity, hint and enabled state from that balance.
 */
using System;
using System.Linq;
using SyneTro.ViewsModels;
using SyneTro.Responses;
using Xamarin.Forms;

using System.Collections.Generic;
using Newtonsoft.Json;
using static SyneTro.SqliteDB;
using Syncfusion.XForms.Buttons;
using Syncfusion.SfNumericUpDown.XForms;

namespace SyneTro.Views
{
    public partial class CartPage: ContentPage
    {
        #region SqliteDB.SymbolDB
        /// <summary>
        /// Symbol row loaded in the constructor; SaveBucketList writes the cart JSON into it and
        /// updates it, so it has to be set before any save.
        /// </summary>
        SymbolDB DBsymbol;
        #endregion
        public CartPage(OpenPosition position)
        {
            InitializeComponent();

            // CartViewModel is just BindingContext cast, so the binding context must already be a
            // CartViewModel here or these assignments throw.
            VertexAppManager.Instance.CartViewModel = CartViewModel;
            CartViewModel.CartPage = this;
            CartViewModel.Position = position;

            // Starting values only; UpdateStatus recomputes the balance and total at the end of
            // the constructor.
            CartViewModel.PortfolioHoldings = position.Amount;
            CartViewModel.RemaningBalance = position.Amount;
            CartViewModel.DeliveryTotal = decimal.Zero;

            list.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 };
            list.ItemTemplate = new DataTemplate(new DeliveryItemTemplate { root = this }.LoadDataTemplate);

            // Builds new DeliveryItem objects, so quantity and flag changes on this page touch
            // these copies and not the instances in PosSymbol.DeliveryItems.
            CartViewModel.DeliveryItems = CartViewModel.Position.PosSymbol.DeliveryItems.
                Select(x => new DeliveryItem()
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
                    Quantity = x.Quantity,
                    IsAddtoCartButtonClicked = x.IsAddtoCartButtonClicked,
                    IsInputLayoutError = x.IsInputLayoutError
                }).ToList();

            // Ascending by weight, e.g. weights 5, 1, 10 are listed as 1, 5, 10.
            CartViewModel.DeliveryItems = CartViewModel.DeliveryItems.OrderBy(o => o.ItemWeight).ToList();
            CartViewModel.SearchResults = CartViewModel.DeliveryItems;

            DBsymbol = VertexAppManager.Instance.DBConn.SelectSymbol (position.SymbolName);
            CartViewModel.DBsymbol = DBsymbol;

            // Cart is only parsed when non-empty; otherwise BucketList keeps the view model's own
            // value, which the Count check below needs to be non-null.
            if (!string.IsNullOrEmpty (DBsymbol?.Cart))
                CartViewModel.BucketList = new List<DeliveryItem> (JsonConvert.DeserializeObject<List<DeliveryItem>> (DBsymbol.Cart));
            
            if (CartViewModel.BucketList.Count > 0)
            {
                // The saved entries are separate deserialized objects, matched to the displayed
                // items by ItemID; each match takes the saved quantity and is shown as already
                // added.
                foreach (var item in CartViewModel.DeliveryItems)
                {
                    foreach (var itemBucketList in CartViewModel.BucketList)
                    {
                        if (itemBucketList.ItemID == item.ItemID)
                        {
                            item.Quantity = itemBucketList.Quantity;
                            // A saved quantity of zero keeps one unit's markup instead of zero.
                            if (item.Quantity == 0)
                            {
                                item.CurrentMarkup = item.Markup;
                            }
                            else
                            {
                                item.CurrentMarkup = item.Markup * item.Quantity;
                            }
                            item.IsAddtoCartButtonClicked = true;
                        }
                        
                    }

                }
            }

            // Totals come first because the button pass reads the RemaningBalance they produce.
            UpdateStatus();
            UpdateListAddtoCartButton();
          
            // Only departments with IsBranch set go into the picker's list.
            foreach (Departement item in VertexAppManager.Instance.DataBuffer.DepartmentsBuffer)
            {
                if (item.IsBranch)
                    CartViewModel.Departments.Add(item);
            }

        }

        public CartViewModel CartViewModel => BindingContext as CartViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// The cart indicator elsewhere is shown only while the bucket still holds items after
        /// leaving the page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (CartViewModel.BucketList.Count > 0)
                VertexAppManager.Instance.IsCartVisible = true;
            else
                VertexAppManager.Instance.IsCartVisible = false;
        }

        /// <summary>
        /// The button's CommandParameter carries the item; it is looked up again by ItemID so the
        /// page's own instance is the one changed.
        /// </summary>
        void addToCartButton_Clicked(object sender, System.EventArgs e)
        {
            SfButton senderButton = (SfButton)sender;
            DeliveryItem selectedItem = (DeliveryItem)senderButton.CommandParameter;

            DeliveryItem filteredItem = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(selectedItem.ItemID));
            
            if (filteredItem == null)
                return;

            filteredItem.IsAddtoCartButtonClicked = true;

            filteredItem.Quantity++;
            // Computed from the balance before this unit is counted, e.g. balance 25 and weight 10
            // give 2.5, cut to 2; UpdateListAddtoCartButton recomputes it below.
            filteredItem.MaximumQuantity = (long)(((CartViewModel.RemaningBalance / (decimal)filteredItem.ItemWeight) * ((decimal)1.0)));

            // If Quantity was -1, the increment leaves 0 and this raises it to 1.
            if (filteredItem.Quantity == 0)
                filteredItem.Quantity++;

            // Reaching 1 marks the first add, so the item enters BucketList once; later clicks
            // only raise Quantity on that same instance.
            if (filteredItem.Quantity == 1)
                CartViewModel.BucketList.Add(filteredItem);

            filteredItem.CurrentMarkup = (decimal)filteredItem.Quantity * filteredItem.Markup;

            SaveBucketList();
            UpdateStatus();
            UpdateListAddtoCartButton();
        }

        /// <summary>
        /// The control's Watermark carries the item's ID; the handler reads the item's Quantity
        /// rather than the event value.
        /// </summary>
        void quantityNumeric_ValueChanged(object sender, ValueEventArgs e)
        {
            SfNumericUpDown quantityUpDown = (SfNumericUpDown)sender;
            string id = quantityUpDown.Watermark;

            DeliveryItem filteredItem = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(id));

            // At zero the item loses its markup and added flag and leaves the bucket; the break
            // after Remove stops the loop before it continues over the changed list.
            if (filteredItem.Quantity == 0)
            {
                filteredItem.CurrentMarkup = (decimal)filteredItem.Quantity;
                filteredItem.IsAddtoCartButtonClicked = false;

                foreach (DeliveryItem item in CartViewModel.BucketList)
                {
                    if (item.ItemID == filteredItem.ItemID)
                    {
                        CartViewModel.BucketList.Remove(item);
                        break;
                    }
                }
            }

            else
            {
                // A nonzero quantity is copied to the bucket entry with the same ID; an item not
                // yet in the bucket is not added here.
                foreach (DeliveryItem item in CartViewModel.BucketList)
                {
                    if (item.ItemID == filteredItem.ItemID)
                    {
                        item.Quantity = filteredItem.Quantity;
                        filteredItem.CurrentMarkup = (decimal)filteredItem.Quantity * filteredItem.Markup;
                        break;
                    }
                }
            }
        

            SaveBucketList();
            UpdateStatus();
            UpdateListAddtoCartButton();
        }

        /// <summary>
        /// Example: holdings 100 and a bucket with weight 10 × 3 and weight 25 × 2 give a total of
        /// 80 and a remaining balance of 20.
        /// </summary>
        void UpdateStatus()
        {
            if (CartViewModel.BucketList.Count > 0)
            {
                CartViewModel.DeliveryTotal = 0;
                CartViewModel.RemaningBalance = CartViewModel.Position.Amount;

                foreach (DeliveryItem item in CartViewModel.BucketList)
                {
                    CartViewModel.DeliveryTotal += (((decimal)item.ItemWeight) * ((decimal)item.Quantity));
                }

                CartViewModel.RemaningBalance = CartViewModel.PortfolioHoldings - CartViewModel.DeliveryTotal;
                
                // When the cart is over the holdings, every quantity goes back to zero and the
                // balance is reset to the full amount; the BucketList is emptied and saved as well.
                if (CartViewModel.RemaningBalance < ((decimal)0.0))
                {
                    foreach (DeliveryItem item in CartViewModel.DeliveryItems)
                    {
                        item.Quantity = 0;
                        item.IsAddtoCartButtonClicked = false;
                        CartViewModel.DeliveryTotal = 0;
                        CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
                    }
                    CartViewModel.BucketList.Clear();
                    SaveBucketList();
                }
            }
        
            else
            {
                // An empty bucket means nothing is used, so the whole Amount is available.
                CartViewModel.DeliveryTotal = 0;
                CartViewModel.RemaningBalance = CartViewModel.Position.Amount;
            }
        }

        void UpdateListAddtoCartButton()
        {
            foreach (var item in CartViewModel.DeliveryItems)
            {
                UpdateMaxQuantity(item.ItemID);              
                UpdateItemHintText(item.ItemID);

                // An item stays enabled only while one unit still fits, e.g. balance 20 disables
                // an item of weight 25.
                if (((decimal)item.ItemWeight) * ((decimal)1.0) > CartViewModel.RemaningBalance)
                    item.IsEnabled = false;
               
                else
                    item.IsEnabled = true;
            }
        }

        void UpdateMaxQuantity(string id)
        {
            var filteredItem = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(id));
            // The limit is the current quantity plus what the balance still covers, e.g. balance
            // 20, weight 8 and quantity 3 give 2.5 + 3 = 5.5, cut to 5.
            var currectMaxQuantity = (CartViewModel.RemaningBalance / (decimal)filteredItem.ItemWeight) * ((decimal)1.0);
            var currentQuantity = filteredItem.Quantity;
            filteredItem.MaximumQuantity = (long)(currectMaxQuantity + currentQuantity);
        }

        void UpdateItemHintText(string id)
        {
            var filteredItem = CartViewModel.DeliveryItems.FirstOrDefault(x => x.ItemID.Equals(id));

            // Uses the MaximumQuantity just set, so UpdateMaxQuantity has to run before this for
            // each item.
            filteredItem.HintText = "Min: " + "0" + " and Max: " + filteredItem.MaximumQuantity; 
            filteredItem.IsInputLayoutError = false;
        }

        /// <summary>
        /// Stores the position Id in preferences, writes the bucket as JSON into the symbol row,
        /// then updates and commits; any exception is dropped, so the on-screen cart carries on
        /// even if the row is not written.
        /// </summary>
        void SaveBucketList()
        {
            try
            {
                App.SavePreferences(SyneTro.Helpers.Constant.CartPositionID, CartViewModel.Position.Id.ToString());
                DBsymbol.Cart = JsonConvert.SerializeObject(CartViewModel.BucketList);
                DBsymbol.Id = CartViewModel.Position.Id;
				VertexAppManager.Instance.DBConn.db.Update (DBsymbol);
                VertexAppManager.Instance.DBConn.db.Commit();

            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The flag is only ever set here, never cleared when the selection goes back to null.
        /// </summary>
        void pickerDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {      
            if (CartViewModel.SelectedDepartment != null)
                CartViewModel.IsDepartmentSelected = true;
        }

        /// <summary>
        /// The image button only moves focus to the department picker.
        /// </summary>
        void ImageButton_Clicked(object sender, EventArgs e)
        {
            pickerDepartment.Focus();
        }
    }
}
