/*
 * Turns the items a user has put in a delivery cart into a delivery order. The order goes against
 * an open position, or against a fixed order while the data buffer reports fixing. The user can
 * also search the deliverable items by name. SubmitCommand runs SendDelivery, which checks that
 * the cart (BucketList) has items and a department is chosen, joins the items into comma-separated
 * strings, works out free margin from the account summary and hands it all to the client service.
 * After sending it clears the saved cart position preference, the symbol row's Cart column and
 * BucketList, then pops the current page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.ViewModels;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class CartViewModel : BaseViewModel, INotifyPropertyChanged, INotifyCollectionChanged
    {
        public ICommand SubmitCommand { get; private set; }
        /// <summary>
        /// Full list of deliverable items; ExecuteSearch hands either this same list or a filtered
        /// copy of it to SearchResults.
        /// </summary>
        List<DeliveryItem> _deliveryItems = new List<DeliveryItem>();
        string query;
        OpenPosition _position;
        FixedOrder _order;
        string _Comment;
        decimal _portfolioHoldings;
        decimal _deliveryTotal;
        decimal _remaningBalance;
        Departement _selectedDepartment;
        bool _isDepartmentSelected;
        public CartPage CartPage { get; internal set; }
        public CartPage2 CartPage2 { get; internal set; }
        public OpenPosition Position { get { return _position; } set { SetProperty(ref _position, value); } }
        public FixedOrder Order { get { return _order; } set { SetProperty(ref _order, value); } }
        public string Comment { get { return _Comment; } set { SetProperty(ref _Comment, value); } }
        public decimal PortfolioHoldings { get { return _portfolioHoldings; } set { SetProperty(ref _portfolioHoldings, value); } }
        public decimal DeliveryTotal { get { return _deliveryTotal; } set { SetProperty(ref _deliveryTotal, value); } }
        public decimal RemaningBalance { get { return _remaningBalance; } set { SetProperty(ref _remaningBalance, value); } }
        public Departement SelectedDepartment { get { return _selectedDepartment; } set { SetProperty(ref _selectedDepartment, value); } }
        public bool IsDepartmentSelected { get { return _isDepartmentSelected; } set { SetProperty(ref _isDepartmentSelected, value); } }
        public List<DeliveryItem> DeliveryItems { get { return _deliveryItems; } set { SetProperty(ref _deliveryItems, value); } }
        public List<DeliveryItem> BucketList { get { return _bucketList; } set { SetProperty(ref _bucketList, value); } }
        public ObservableCollection<Departement> Departments { get { return _departments; } set { SetProperty(ref _departments, value); } }
        /// <summary>
        /// Cart contents that SendDelivery turns into the order; after a send it is replaced by a
        /// new empty list rather than cleared in place, so bindings see the change through
        /// SetProperty.
        /// </summary>
        List<DeliveryItem> _bucketList = new List<DeliveryItem>();
        ObservableCollection<Departement> _departments = new ObservableCollection<Departement>();
        /// <summary>
        /// Stored symbol row whose Cart column is emptied and written back to the local database
        /// after a delivery is sent, then reloaded by symbol name.
        /// </summary>
        public SqliteDB.SymbolDB DBsymbol;

        public CartViewModel()
        {
            // Submitting goes through SendDelivery, which puts the comment, item weights and
            // department name into the order.
            SubmitCommand = new Command(() => SendDelivery());
            // The search box passes its text as the command parameter; null or blank text restores
            // the full item list.
            SearchCommand = new Command<string>((query) =>
            {
                ExecuteSearch(query);
            });
        }
        /// <summary>
        /// Sends the cart through NewDeliveryOrder with the same item string and free margin as
        /// SendDelivery, but always against Position and with an empty receive location; validation
        /// failures are also written to the journal with the user's name and account ID.
        /// </summary>
        private void ExecuteSubmit()
        {
            String itemsConsignment = "";
            if (BucketList.Count > 0 && SelectedDepartment != null)
            {
                foreach (var cartItem in BucketList)
                {
                    // Items are joined as alternating ID and quantity, all comma-separated: items
                    // (7, 2) and (9, 1) give "7,2,9,1".
                    if (itemsConsignment != "")
                        itemsConsignment += ",";
                    itemsConsignment += cartItem.ItemID + "," + cartItem.Quantity;
                }
                decimal freeMargin;
                // Margin accounts use the reported free margin; other accounts use Balance +
                // Credit - NetProfit, e.g. 1000 + 200 - 50 = 1150.
                if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                {
                    freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
                }
                else
                {
                    freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                }
                VertexAppManager.Instance.ClientService.NewDeliveryOrder(Position.SymbolId, 1, DeliveryTotal, Position.PosSymbol.AskWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, Position.PosSymbol.LastQuoteTime, "DeliveryFromMobileLite", "", itemsConsignment, Position.Id, SelectedDepartment.ID, "", "");

                // The stored cart position is cleared and the cart hidden before the database row
                // is touched, so preferences are already reset if the later database calls throw.
                App.SavePreferences(SyneTro.Helpers.Constant.CartPositionID, "");
                VertexAppManager.Instance.IsCartVisible = false;
                DBsymbol.Cart = "";
                BucketList = new List<DeliveryItem>();
                VertexAppManager.Instance.DBConn.db.Update(DBsymbol);
                VertexAppManager.Instance.DBConn.db.Commit();
                DBsymbol = VertexAppManager.Instance.DBConn.SelectSymbol(DBsymbol.SymbolName);
                VertexAppManager.Instance.Navigation.PopAsync();
            }
            else
            {
                // The empty cart is checked first, so when the cart is empty and no department is
                // chosen only the empty-cart message appears.
                if (BucketList.Count <= 0)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmptyCartError"), true, false);
                    App.SaveInJournal("Please add item to Cart for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                }
                else if (SelectedDepartment == null)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectDept"), true, false);
                    App.SaveInJournal("Please select department for delivery for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                }
            }
        }
        /// <summary>
        /// Needs a non-empty BucketList and a SelectedDepartment, otherwise it only shows a toast.
        /// On success it reads Order when the data buffer is fixing and Position otherwise, so the
        /// matching one must be set before the command runs.
        /// </summary>
        private void SendDelivery()
        {
            String itemsConsignment = "";
            String ques = "";
            if (BucketList.Count > 0 && SelectedDepartment != null)
            {
                foreach (var cartItem in BucketList)
                {
                    if (itemsConsignment != "")
                        itemsConsignment += ",";
                    itemsConsignment += cartItem.ItemID + "," + cartItem.Quantity;
                    if (ques != "")
                        ques += ",";
                    // A second string also carries the weight, in triples: (7, 2, 0.5) and (9, 1,
                    // 1.2) give "7,2,0.5,9,1,1.2".
                    ques += cartItem.ItemID + "," + cartItem.Quantity + "," + cartItem.ItemWeight;
                }
                string receiveLocation = "";
                // The receive location is the weighted item string, then "--", then the comment
                // followed by "//" when there is one, then the department text. With no comment
                // and department "Sales" it ends "--Delivery Process For Department:Sales".
                if (string.IsNullOrEmpty(Comment))
                {
                    receiveLocation = ques + "--" + "Delivery Process For Department:" + SelectedDepartment.Name;
                }
                else
                {
                    receiveLocation = ques + "--" + Comment + "//" + "Delivery Process For Department:" + SelectedDepartment.Name;
                }
                decimal freeMargin;
                if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                {
                    freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
                }
                else
                {
                    freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                }
                {
                    // While fixing, the order uses the fixed Order's symbol and ID, with 1 and the
                    // order's own MainTicket as the last two arguments. Otherwise it uses the open
                    // Position, with 0 and the ticket chosen below.
                    if (VertexAppManager.Instance.DataBuffer.isFixing)
                    {
                        VertexAppManager.Instance.ClientService.SendDeliveryOrder(Order.OrderSymbol.Id, 1, DeliveryTotal, Order.OrderSymbol.AskWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, Order.OrderSymbol.LastQuoteTime, "DeliveryFromMobileLite", receiveLocation, itemsConsignment, Order.Id, SelectedDepartment.ID, "", "", 1, Order.MainTicket);
                    }
                    else
                    {
                        long MainTicket = 0;
                        // A position with PosCounts above zero sends main ticket 0; otherwise the
                        // position's own Id is sent as the main ticket.
                        if (Position.PosCounts > 0)
                        {
                            MainTicket = 0;
                        }
                        else
                        {
                            MainTicket = Position.Id;
                        }
                        VertexAppManager.Instance.ClientService.SendDeliveryOrder(Position.SymbolId, 1, DeliveryTotal, Position.PosSymbol.AskWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, Position.PosSymbol.LastQuoteTime, "DeliveryFromMobileLite", receiveLocation, itemsConsignment, Position.Id, SelectedDepartment.ID, "", "", 0, MainTicket);
                    }
                }
                App.SavePreferences(SyneTro.Helpers.Constant.CartPositionID, "");
                VertexAppManager.Instance.IsCartVisible = false;
                // When DBsymbol is null, the Cart reset here and the reload after the commit are
                // skipped.
                if (DBsymbol != null)
                {
                    DBsymbol.Cart = "";
                }
                BucketList = new List<DeliveryItem>();
                VertexAppManager.Instance.DBConn.db.Update(DBsymbol);
                VertexAppManager.Instance.DBConn.db.Commit();
                if (DBsymbol != null)
                {
                    DBsymbol = VertexAppManager.Instance.DBConn.SelectSymbol(DBsymbol.SymbolName);
                }
                VertexAppManager.Instance.Navigation.PopAsync();
            }
            else
            {
                // Same message order as ExecuteSubmit, without the journal entries.
                if (BucketList.Count <= 0)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmptyCartError"), true, false);
                }
                else if (SelectedDepartment == null)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectDept"), true, false);
                }
            }
        }

        List<DeliveryItem> searchResults;
        /// <summary>
        /// Bound results of the last search; null after a search that threw.
        /// </summary>
        public List<DeliveryItem> SearchResults
        {
            get { return searchResults; }
            set { SetProperty(ref searchResults, value); }
        }
        /// <summary>
        /// Matches ItemName case-insensitively as a substring by upper-casing both sides, so "ring"
        /// matches "Gold Ring". Null or whitespace-only text gives back DeliveryItems itself, not a
        /// copy.
        /// </summary>
        private void ExecuteSearch(String SearchText)
        {
            try
            {
                if (SearchText == null)
                {
                    SearchResults = DeliveryItems;
                    return;
                }

                if (SearchText.Trim().Length > 0)
                    SearchResults = DeliveryItems.Where(item => item.ItemName.ToUpper().Contains(SearchText.ToUpper())).ToList();
                else
                    SearchResults = DeliveryItems;
            }
            catch (Exception)
            {
                // Any exception, such as an item whose ItemName is null, leaves SearchResults null
                // instead of the previous results.
                SearchResults = null;
            }
        }

        /// <summary>
        /// Predicate against the query field using lower-cased text. When query is not empty, obj
        /// must be a DeliveryItem, since any other object makes the as-cast null and the member
        /// access throw.
        /// </summary>
        private Boolean FilterSearch(object obj)
        {
            // If there's no query, return true.
            if (String.IsNullOrEmpty(query))
                return true;
            else
            {
                // Return true only if the item name contains the query term.
                if ((obj as DeliveryItem).ItemName.ToLower().Contains(query.ToLower()))
                    return true;
                else
                    return false;

            }
        }

        #region MVVMHelper
        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs under the default
        /// equality comparer, and returns whether it changed. For the list properties that is
        /// reference equality, so assigning a new list notifies but adding to the existing one does
        /// not. onChanged runs after the store and before the event.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs changeAction) => CollectionChanged?.Invoke(this, changeAction);

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public ICommand SearchCommand { get; private set; }

        /// <summary>
        /// Overrides the base hook with an empty body.
        /// </summary>
        public override void OnCallBack()
        {
        }
    }
}
