/*
 * Drives the market-watch quote list. It filters and sorts symbols from the app manager's data
 * buffer into CurrentListView and runs each per-symbol action. Tapping a row stores its symbol in
 * the `symbol` property and opens a drawer; the parameterless handlers act on that stored symbol,
 * while the variants suffixed 1 take the row's key/value pair as their command parameter.
 * Favourite toggles rebuild SymbolGroupCollection, which may start with the Watchlist entry (ID
 * 99999), and then pick one of three filters, each with a matching sort. Display modes go to
 * preferences as lowercase "true"/"false", symbol flags go to the SQLite table, and one-click
 * amounts are checked before an order is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Syncfusion.ListView.XForms;
using Xamarin.CommunityToolkit.ObjectModel;
using Syncfusion.DataSource;
using SyneTro.Responses;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using SyneTro.Models;
using static SyneTro.SqliteDB;
using Xamarin.CommunityToolkit.Helpers;
using SyneTro.Views;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using System.Threading.Tasks;

namespace SyneTro.ViewModels
{
    public class QuoteViewModel : BaseViewModel
    {
        /// <summary>
        /// The Syncfusion list view that every filter, sort and favourite routine here works on. It
        /// must be assigned before any search, sort or favourite toggle runs, because those
        /// routines read its DataSource directly.
        /// </summary>
        public SfListView CurrentListView;
        bool _isDrawerOpen;
        public bool firstTimeAfterLogin = true;
        Xamarin.Forms.Color _filterColor = Xamarin.Forms.Color.FromHex("#FFFFFF");

        public bool IsDrawerOpen
        {
            get => _isDrawerOpen;
            set => SetProperty(ref _isDrawerOpen, value);
        }

        ImageSource _OneClickImage;
        public ImageSource OneClickImage
        {
            get => _OneClickImage;
            set => SetProperty(ref _OneClickImage, value);
        }

        Xamarin.Forms.Color _oriantationColor;
        public Xamarin.Forms.Color OriantationColor
        {
            get => _oriantationColor;
            set => SetProperty(ref _oriantationColor, value);
        }

        bool _isFilter;
        public bool IsFilter
        {
            get => _isFilter;
            set => SetProperty(ref _isFilter, value);
        }

        public Xamarin.Forms.Color FilterColor
        {
            get => _filterColor;
            set => SetProperty(ref _filterColor, value);
        }

        bool _isOriantation;
        public bool IsOriantation
        {
            get => _isOriantation;
            set => SetProperty(ref _isOriantation, value);
        }

        bool _isPopupVisible;

        public bool IsPopupVisible
        {
            get => _isPopupVisible;
            set => SetProperty(ref _isPopupVisible, value);
        }

        string _spread;
        public string Spread
        {
            get { return _spread; }
            set { SetProperty(ref _spread, value); }
        }
        decimal _contractSize;
        public decimal ContractSize
        {
            get { return _contractSize; }
            set { SetProperty(ref _contractSize, value); }
        }
        decimal _symbolCommission;
        public decimal SymbolCommission
        {
            get { return _symbolCommission; }
            set { SetProperty(ref _symbolCommission, value); }
        }
        string _maxWithUnit;
        public string MaxWithUnit
        {
            get { return _maxWithUnit; }
            set { SetProperty(ref _maxWithUnit, value); }
        }

        string _minWithUnit;
        public string MinWithUnit
        {
            get { return _minWithUnit; }
            set { SetProperty(ref _minWithUnit, value); }
        }
        decimal _maxAmount;
        public decimal MaxAmount
        {
            get { return _maxAmount; }
            set { SetProperty(ref _maxAmount, value); }
        }

        string symbolDesc;
        public string SymbolDesc
        {
            get { return symbolDesc; }
            set { SetProperty(ref symbolDesc, value); }
        }
        decimal _minAmount;
        public decimal MinAmount
        {
            get { return _minAmount; }
            set { SetProperty(ref _minAmount, value); }
        }

        string _expiryDate;
        public string ExpiryDate
        {
            get { return _expiryDate; }
            set { SetProperty(ref _expiryDate, value); }
        }

        string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        string _symbolSearchText;
        public string SymbolSearchText
        {
            get => _symbolSearchText;
            set => SetProperty(ref _symbolSearchText, value);
        }
        bool _isOneClickTradingEnabled;
        /// <summary>
        /// Switching one-click trading collapses the information box, swaps the icon name between
        /// "oneclickselected" and "oneclickunselected", stores the flag, and has the page rebuild
        /// its list view with the current advanced-mode value. The rebuild is skipped while
        /// QuotePage.IsFirstTimeMWOpenned is true. QuotePage must already be set, because the
        /// setter dereferences it on every assignment, including assignments that do not change the
        /// value.
        /// </summary>
        public bool IsOneClickTradingEnabled
        {
            get { return _isOneClickTradingEnabled; }
            set
            {
                QuotePage.informationBox.MainExpander.IsExpanded = false;
                SwitchOneClickImageSource = value ? "oneclickselected" : "oneclickunselected";
                SetProperty(ref _isOneClickTradingEnabled, value);

                if (!QuotePage.IsFirstTimeMWOpenned)
                {
                    SetListView(value, IsAdvancedModeEnabled);
                }
            }
        }

        /// <summary>
        /// Hands the rebuild to the QuotePage held by the app manager, not to this instance's
        /// QuotePage property, and passes the one-click and advanced-mode flags.
        /// </summary>
        void SetListView(bool value, bool isAdvanced)
        {
            VertexAppManager.Instance.QuotePage.SetListView(value, isAdvanced);
        }

        string _switchOneClickImageSource;


        public string SwitchOneClickImageSource
        {
            get => _switchOneClickImageSource;
            set => SetProperty(ref _switchOneClickImageSource, value);
        }

        string _enabledGroupingImageSource;


        public string EnabledGroupingImageSource
        {
            get => _enabledGroupingImageSource;
            set => SetProperty(ref _enabledGroupingImageSource, value);
        }

        string _oneClickTradingAmount;

        public string OneClickTradingAmount
        {
            get => _oneClickTradingAmount;
            set => SetProperty(ref _oneClickTradingAmount, value);
        }
        bool _isAdvancedModeEnabled;

        public bool IsAdvancedModeEnabled
        {
            get { return _isAdvancedModeEnabled; }
            set { SetProperty(ref _isAdvancedModeEnabled, value); }
        }
        ObservableCollection<SfSegmentItem> segmantItems = new ObservableCollection<SfSegmentItem>();
        public ObservableCollection<SfSegmentItem> SegSource { get; set; }

        ObservableCollection<SymbolGroupModel> _symbolGroupCollection = new ObservableCollection<SymbolGroupModel>();
        /// <summary>
        /// The favourite handlers build this collection with the Watchlist entry (GroupID 99999)
        /// first. It is followed either by All (99998) or by the groups that have symbols,
        /// depending on whether grouping is on.
        /// </summary>
        public ObservableCollection<SymbolGroupModel> SymbolGroupCollection
        {
            get => _symbolGroupCollection;
            set => SetProperty(ref _symbolGroupCollection, value);
        }
        bool _isGroupingListEnabled;


        /// <summary>
        /// The grouping icon name ("groupselected"/"groupunselected") is set before the flag itself
        /// is stored, so the two stay in step.
        /// </summary>
        public bool IsGroupingListEnabled
        {
            get => _isGroupingListEnabled;
            set
            {
                EnabledGroupingImageSource = value ? "groupselected" : "groupunselected";

                SetProperty(ref _isGroupingListEnabled, value);
            }
        }

        bool _isGroupingListExist;
        /// <summary>
        /// Setting this also recomputes IsHeaderListExist, which is true only when a bar exists and
        /// there is no search text. With a bar and SymbolSearchText "eur" the header is hidden;
        /// with a bar and empty text it shows.
        /// </summary>
        public bool IsGroupingListExist
        {
            get => _isGroupingListExist;
            set
            {
                SetProperty(ref _isGroupingListExist, value);
                IsHeaderListExist = value && string.IsNullOrEmpty(SymbolSearchText);
            }
        }
        bool _isHeaderListExist;
        public bool IsHeaderListExist
        {
            get => _isHeaderListExist;
            set => SetProperty(ref _isHeaderListExist, value);
        }
        /// <summary>
        /// Every tradable row: entries of type 1 that are visible, used and displayed, excluding
        /// the symbol with Id 1. The list is rebuilt from the shared buffer on each read, so a
        /// caller that reads it inside a loop filters the whole buffer again on every pass.
        /// </summary>
        public IList<KeyValuePair<long, MWSymbol>> Symbols
        {
            get => VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Where(symbol => symbol.Value.Type == 1 && symbol.Value.IsVisible && symbol.Value.IsUsed
                && symbol.Value.IsDisplay && symbol.Value.Id != 1).ToList();
        }
        /// <summary>
        /// Group entries are type 2. A symbol belongs to a group when its ParentId equals the
        /// group's Id, and that is how groups are matched to symbols when the group bar is built.
        /// </summary>
        public IList<KeyValuePair<long, MWSymbol>> SymbolGroups => VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Where(symbol => symbol.Value.Type == 2).ToList();

        bool _isCartVisible;
        /// <summary>
        /// The getter reports the app manager's cart flag, not the local field. The setter only
        /// writes the local field through SetProperty, so the value read back always comes from the
        /// manager.
        /// </summary>
        public bool IsCartVisible
        {
            get
            {
                return VertexAppManager.Instance.IsCartVisible;
            }
            set
            {
                SetProperty(ref _isCartVisible, value);
            }
        }
        bool _isListEmpty;
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set { SetProperty(ref _isListEmpty, value); }
        }
        bool _isPageLoaded;

        /// <summary>
        /// Read by the three search routines to choose which rule sets IsListEmpty.
        /// </summary>
        public bool IsPageLoaded
        {
            get => _isPageLoaded;
            set => SetProperty(ref _isPageLoaded, value);
        }
        /// <summary>
        /// Id of the group the grouped filter shows. It survives rebuilds of SymbolGroupCollection,
        /// so the same group can be reselected when it is still in the new bar.
        /// </summary>
        long SelectedGroupID;
        /// <summary>
        /// Symbol of the row whose swipe is in progress; one-click buy and sell ignore a tap on
        /// this symbol. Changing the list mode resets it to key -1 with a null value.
        /// </summary>
        internal KeyValuePair<long, MWSymbol> SwipedSymbol;
        public QuoteView QuotePage { get; internal set; }
        /// <summary>
        /// Gate for one-click orders. When it is false, buy and sell return after the disclaimer
        /// check without placing anything.
        /// </summary>
        internal bool EnableClick = true;

        public Xamarin.Forms.Command QuoteSearchCommand { get; }
        public Xamarin.Forms.Command FocusedCommand { get; }
        public Xamarin.Forms.Command QuoteSearchCommand1 { get; }
        public IAsyncCommand<Syncfusion.ListView.XForms.ItemTappedEventArgs> QuotesTapCommand { get; }
        public Xamarin.Forms.Command FavoriteCommand { get; }
        /// <summary>
        /// These expression-bodied command properties build a new Command on every read, so a
        /// binding that reads one twice gets two distinct instances.
        /// </summary>
        public Xamarin.Forms.Command MenuCommand => new Xamarin.Forms.Command(OpenMenuAsync);
        /// <summary>
        /// Favourite, buy and sell receive the row's key/value pair. Buy and sell pass only its
        /// MWSymbol on, while favourite passes the whole pair to AddSymbolToFavoriteCommand1.
        /// </summary>
        public Xamarin.Forms.Command FavoriteButtonCommand => new Xamarin.Forms.Command<KeyValuePair<long, MWSymbol>>((symbol) => FavoriteAsync(symbol));
        public Xamarin.Forms.Command BuyButtonCommand => new Xamarin.Forms.Command<KeyValuePair<long, MWSymbol>>((symbol) => ExecuteBuy(symbol.Value));
        public Xamarin.Forms.Command SellButtonCommand => new Xamarin.Forms.Command<KeyValuePair<long, MWSymbol>>((symbol) => ExecuteSell(symbol.Value));
        public Xamarin.Forms.Command CustomizeSymbolsCommand => new Xamarin.Forms.Command(CustomizeMW);
        public Xamarin.Forms.Command OpenSymbolTradeCommand { get; }
        public Xamarin.Forms.Command OpenSymbolTradeCommand1 { get; }
        public Xamarin.Forms.Command AddSymbolToFavoriteCommand { get; }
        public Xamarin.Forms.Command AddSymbolToFavoriteCommand1 { get; }
        public Xamarin.Forms.Command OpenSymbolChartCommand { get; }
        public Xamarin.Forms.Command OpenSymbolChartCommand1 { get; }
        public Xamarin.Forms.Command OpenSymbolTradeCommand2 { get; }
        public Xamarin.Forms.Command HideSymbolCommand { get; }
        public Xamarin.Forms.Command HideSymbolCommand1 { get; }
        public Xamarin.Forms.Command SelectModeCommand { get; }
        public Xamarin.Forms.Command OpenAlertCommand { get; }
        public Xamarin.Forms.Command OpenCartCommand { get; }
        public Xamarin.Forms.Command SwitchOneClickMWCommand { get; }
        public Xamarin.Forms.Command ChangeGroupingCommand { get; }
        public Xamarin.Forms.Command OpenDetailsPageCommand { get; }
        public Xamarin.Forms.Command CloseDrawerCommand => new Xamarin.Forms.Command(CloseDrawerAsync);

        /// <summary>
        /// Builds the mode segments first and then binds each command to its handler. Index 0 is
        /// Simple and index 1 is Advanced, which matches the index test in UpdateModeView.
        /// </summary>
        public QuoteViewModel()
        {
            SegSource = new ObservableCollection<SfSegmentItem>()
            {
                new SfSegmentItem() { Text = LocalizationResourceManager.Current.GetValue("Simple") },
                new SfSegmentItem() { Text = LocalizationResourceManager.Current.GetValue("Advanced") }
            };

            // QuoteSearchCommand is created only when the app manager does not yet hold a quote
            // view model; for any later instance it stays null. QuoteSearchCommand1 is always
            // created.
            if (VertexAppManager.Instance.QuoteViewModel == null)
            {
                QuoteSearchCommand = new Xamarin.Forms.Command(() => ExecuteQuoteSearch());
            }
            QuoteSearchCommand1 = new Xamarin.Forms.Command(() => ExecuteQuoteSearch());
            // Each tapped item is cast to KeyValuePair<long, MWSymbol>, so the list's items must
            // be such pairs or the tap throws InvalidCastException.
            QuotesTapCommand = new AsyncCommand<Syncfusion.ListView.XForms.ItemTappedEventArgs>(query => ItemSelectionChanged(((KeyValuePair<long, MWSymbol>)query.ItemData)));
            // HideSymbolCommand binds to the object overload of ExecuteHideSymbol, the only
            // overload that fits Command's Action<object> constructor. AddSymbolToFavoriteCommand
            // binds to the parameterless ExecuteAddSymbolToFavorite, the only overload that fits
            // Action.
            OpenSymbolTradeCommand = new Xamarin.Forms.Command(ExecuteOpenSymbolTrade);
            AddSymbolToFavoriteCommand = new Xamarin.Forms.Command(ExecuteAddSymbolToFavorite);
            AddSymbolToFavoriteCommand1 = new Xamarin.Forms.Command(ExecuteAddSymbolToFavorite1);
            OpenSymbolChartCommand = new Xamarin.Forms.Command(ExecuteOpenSymbolChart);
            OpenSymbolChartCommand1 = new Xamarin.Forms.Command(ExecuteOpenSymbolChart1);
            OpenSymbolTradeCommand2 = new Xamarin.Forms.Command(ExecuteOpenSymbolTrade1);
            HideSymbolCommand = new Xamarin.Forms.Command(ExecuteHideSymbol);
            HideSymbolCommand1 = new Xamarin.Forms.Command(ExecuteHideSymbol1);
            OpenAlertCommand = new Xamarin.Forms.Command(ExecuteOpenAlert);
            OpenCartCommand = new Xamarin.Forms.Command(ExecuteOpenCart);
            SwitchOneClickMWCommand = new Xamarin.Forms.Command(ExecuteSwitchOneClickMW);
            ChangeGroupingCommand = new Xamarin.Forms.Command(ExecuteChangeGrouping);
            OpenDetailsPageCommand = new Xamarin.Forms.Command(OpenDetailsPage);
            // A typed Command whose parameter is the segmented control's selection event
            // arguments; ExecuteSelectMode reads the selected index from them.
            SelectModeCommand = new Xamarin.Forms.Command<Syncfusion.XForms.Buttons.SelectionChangedEventArgs>(ExecuteSelectMode);

            _ = AppInfo.RequestedTheme;
        }

        public void CloseDrawerAsync()
        {
            IsDrawerOpen = false;
        }

        public void OpenMenuAsync()
        {
            QuotePage.informationBox.MainExpander.IsExpanded = false;
            VertexAppManager.Instance.FlyoutPage1.IsPresented = true;
        }

        public override void OnCallBack()
        {
        }

        /// <summary>
        /// Pushes the details page, without animation, for the symbol stored by the last row tap.
        /// The drawer is closed only after the push has completed.
        /// </summary>
        public async void OpenDetailsPage()
        {
            await VertexAppManager.Instance.Navigation.PushAsync(new SymbolsDetailsPage(symbol), false);
            IsDrawerOpen = false;
        }

        /// <summary>
        /// Opens the cart for the position whose Id is stored in the CartPositionID preference,
        /// using the last matching position in PositionsBuffer. When no position matches, nothing
        /// happens. On servers flagged isNewDelivery, the position becomes the buffer's
        /// DeliveryOrder with isFixing cleared, and the client service is asked for the symbol's
        /// delivery items instead of opening CartPage. An empty preference shows the CartIsEmpty
        /// toast and writes a journal entry.
        /// </summary>
        private async void ExecuteOpenCart()
        {

            if (!string.IsNullOrEmpty(App.ReadPreferences(SyneTro.Helpers.Constant.CartPositionID)))
            {
                // The preference is converted inside the lambda, once per compared position. A
                // stored value that is not a valid Int64 makes Convert.ToInt64 throw, except when
                // the buffer is empty, because then no conversion runs at all.
                var position = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(x => x.Id == Convert.ToInt64(App.ReadPreferences(SyneTro.Helpers.Constant.CartPositionID))).LastOrDefault();
                if (position != null)
                {

                    if (VertexAppManager.Instance.SelectedServer.isNewDelivery)
                    {
                        VertexAppManager.Instance.DataBuffer.isFixing = false;
                        VertexAppManager.Instance.DataBuffer.DeliveryOrder = position;
                        VertexAppManager.Instance.ClientService.GetSymbolDeliveryItems(position.SymbolId);
                    }
                    else
                    {
                        await VertexAppManager.Instance.Navigation.PushAsync(new CartPage(position), false);
                    }
                }
            }
            else
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("CartIsEmpty"));
                App.SaveInJournal($"The cart is empty for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
            }

        }
        /// <summary>
        /// Toggles IsFilter and then the grouping bar. The work is queued from a thread-pool task
        /// back onto the main thread, so the await finishes once the call is queued, not once the
        /// bar is rebuilt. The catch sees only errors raised while queuing, not those thrown inside
        /// AddGroupingBarInView.
        /// </summary>
        private async void ExecuteChangeGrouping(object obj)
        {

            QuotePage.informationBox.MainExpander.IsExpanded = false;
            try
            {
                IsFilter = !IsFilter;
                await Task.Run(() => { MainThread.BeginInvokeOnMainThread(() => { AddGroupingBarInView(); }); });

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Flips grouping and saves it under IsGroupingListEnabled; ToString gives "True"/"False",
        /// lowered to "true"/"false". The page then rebuilds the list in the new mode.
        /// </summary>
        private void AddGroupingBarInView()
        {
            IsGroupingListEnabled = !IsGroupingListEnabled;
            App.SavePreferences("IsGroupingListEnabled", IsGroupingListEnabled.ToString().ToLower());
            QuotePage.BuildMW();
        }

        /// <summary>
        /// IsOriantation flips on every press, including presses where UpdateMWView only shows the
        /// disclaimer page and leaves one-click mode unchanged.
        /// </summary>
        private async void ExecuteSwitchOneClickMW(object obj)
        {
            QuotePage.informationBox.MainExpander.IsExpanded = false;
            IsOriantation = !IsOriantation;
            try
            {
                await Task.Run(() => { MainThread.BeginInvokeOnMainThread(() => { UpdateMWView(); }); });
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// When the FirstTimeOneClickTradingDisclaimer preference is "true" (in any case), only
        /// switching one-click off happens directly; switching it on pushes the disclaimer page and
        /// leaves the flag as it is. Without that preference the flag simply flips. Whenever the
        /// flag changes, the saved amount is reloaded into OneClickTradingAmount and the new state
        /// is saved as lowercase text. The flag's setter also collapses the info box and may
        /// rebuild the list.
        /// </summary>
        private void UpdateMWView()
        {
            if (string.Equals(App.ReadPreferences("FirstTimeOneClickTradingDisclaimer"), "true", StringComparison.OrdinalIgnoreCase))
            {
                if (IsOneClickTradingEnabled)
                {
                    IsOneClickTradingEnabled = !IsOneClickTradingEnabled;

                    OneClickTradingAmount = App.ReadPreferences("OneClickTradingAmount");

                    App.SavePreferences("IsOneClickTradingEnabled", IsOneClickTradingEnabled.ToString().ToLower());
                }
                else
                {
                    // The push is not awaited, so this method returns before the disclaimer page
                    // appears.
                    VertexAppManager.Instance.Navigation.PushAsync(new OneClickTradingDisclaimerPage());
                }
            }
            else
            {
                IsOneClickTradingEnabled = !IsOneClickTradingEnabled;

                OneClickTradingAmount = App.ReadPreferences("OneClickTradingAmount");

                App.SavePreferences("IsOneClickTradingEnabled", IsOneClickTradingEnabled.ToString().ToLower());
            }
        }

        /// <summary>
        /// Closes the drawer first. When the page has no alert symbols, it shows a NoSymbols toast
        /// and writes a journal entry. Otherwise it creates an AlertPage for the last tapped
        /// symbol, keeps it on the app manager and pushes it.
        /// </summary>
        private async void ExecuteOpenAlert()
        {
            IsDrawerOpen = false;

            if (QuotePage.AlertsSymbols.Count == 0)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSymbols"));
                App.SaveInJournal($"No symbols for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            VertexAppManager.Instance.AlertPage = new AlertPage(symbol);
            await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.AlertPage, false);
        }

        /// <summary>
        /// Mode changes are ignored while the market watch is opening for the first time. Otherwise
        /// the update is queued onto the main thread in the same way as grouping changes.
        /// </summary>
        private async void ExecuteSelectMode(Syncfusion.XForms.Buttons.SelectionChangedEventArgs obj)
        {
            if (QuotePage.IsFirstTimeMWOpenned) return;
            await Task.Run(() => { MainThread.BeginInvokeOnMainThread(() => { UpdateModeView(obj.Index); }); });
        }
        /// <summary>
        /// Index 0 selects simple mode and any other index selects advanced mode. The swiped symbol
        /// is reset to (-1, null), so a swipe left over from the old layout no longer blocks buy or
        /// sell. The choice is then saved as lowercase text, and the list is rebuilt with the
        /// current one-click flag.
        /// </summary>
        private void UpdateModeView(int selectedIndex)
        {
            IsAdvancedModeEnabled = selectedIndex != 0;
            SwipedSymbol = new KeyValuePair<long, MWSymbol>(-1, null);

            App.SavePreferences("IsAdvancedModeEnabled", IsAdvancedModeEnabled.ToString().ToLower());
            SetListView(IsOneClickTradingEnabled, IsAdvancedModeEnabled);
        }


        /// <summary>
        /// Hides the given symbol by marking it not displayed and not favourite. Its SQLite row,
        /// found by name, is inserted or updated with the visibility, the favourite flag and all
        /// three ordering indexes, then committed, and the page rebuilds the list. This overload
        /// also writes GroupingIndex and FavIndex, and it leaves the drawer untouched.
        /// </summary>
        private void ExecuteHideSymbol(MWSymbol symbol)
        {
            symbol.IsDisplay = false;
            symbol.IsFavorite = false;
            SymbolDB s = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
            if (s == null)
            {
                s = new SymbolDB()
                {
                    IsVisible = symbol.IsDisplay,
                    SymbolName = symbol.Name,
                    Index = symbol.AllIndex,
                    GroupingIndex = symbol.GroupingIndex,
                    FavIndex = symbol.FavoritIndex,
                    IsFavorite = symbol.IsFavorite
                };
                VertexAppManager.Instance.DBConn.db.Insert(s);
            }
            else
            {
                s.IsVisible = symbol.IsDisplay;
                s.Index = symbol.AllIndex;
                s.GroupingIndex = symbol.GroupingIndex;
                s.FavIndex = symbol.FavoritIndex;
                s.IsFavorite = symbol.IsFavorite;
                VertexAppManager.Instance.DBConn.db.Update(s);
            }
            VertexAppManager.Instance.DBConn.db.Commit();
            VertexAppManager.Instance.QuotePage.BuildMW();
        }
        /// <summary>
        /// Applies the same hiding steps to the symbol in the key/value pair passed as parameter,
        /// and also closes the drawer. Only visibility, Index and the favourite flag are written,
        /// so an existing row keeps its stored GroupingIndex and FavIndex.
        /// </summary>
        private void ExecuteHideSymbol1(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            var s = pair.Value;
            s.IsDisplay = false;
            s.IsFavorite = false;
            IsDrawerOpen = false;
            SymbolDB n = VertexAppManager.Instance.DBConn.SelectSymbol(s.Name);
            if (n == null)
            {
                n = new SymbolDB()
                {
                    IsVisible = s.IsDisplay,
                    SymbolName = s.Name,
                    Index = s.AllIndex,
                    IsFavorite = s.IsFavorite
                };
                VertexAppManager.Instance.DBConn.db.Insert(n);
            }
            else
            {
                n.IsVisible = s.IsDisplay;
                n.Index = s.AllIndex;
                n.IsFavorite = s.IsFavorite;
                VertexAppManager.Instance.DBConn.db.Update(n);
            }
            VertexAppManager.Instance.DBConn.db.Commit();
            VertexAppManager.Instance.QuotePage.BuildMW();
        }
        /// <summary>
        /// Object overload bound to HideSymbolCommand. Its parameter is ignored; it hides the
        /// symbol stored by the last row tap and writes the same fields as ExecuteHideSymbol1. A
        /// null stored symbol makes it throw at the first assignment.
        /// </summary>
        private void ExecuteHideSymbol(object obj)
        {
            symbol.IsDisplay = false;
            symbol.IsFavorite = false;
            IsDrawerOpen = false;
            SymbolDB s = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
            if (s == null)
            {
                s = new SymbolDB()
                {
                    IsVisible = symbol.IsDisplay,
                    SymbolName = symbol.Name,
                    Index = symbol.AllIndex,
                    IsFavorite = symbol.IsFavorite
                };
                VertexAppManager.Instance.DBConn.db.Insert(s);
            }
            else
            {
                s.IsVisible = symbol.IsDisplay;
                s.Index = symbol.AllIndex;
                s.IsFavorite = symbol.IsFavorite;
                VertexAppManager.Instance.DBConn.db.Update(s);
            }
            VertexAppManager.Instance.DBConn.db.Commit();
            VertexAppManager.Instance.QuotePage.BuildMW();
        }

        /// <summary>
        /// The loading indicator stays up for a fixed two seconds after the chart tab is selected.
        /// If there is no client service, the method returns early, before the indicator is shown.
        /// </summary>
        private async void ExecuteOpenSymbolChart(object obj)
        {
            if (VertexAppManager.Instance.ClientService == null) return;
            UserDialogs.Instance.ShowLoading();
            // With no chart page on the app manager, a new one for the symbol is placed in the
            // tabbed main page's second child. An existing page is switched only when its
            // SymbolName differs, so reopening the same symbol makes no SetSymbol call.
            if (VertexAppManager.Instance.WebChartPage == null)
                VertexAppManager.Instance.MainPage.Children[1] = new WebChartPage(symbol);
            else
            {
                if (VertexAppManager.Instance.WebChartPage.SymbolName != symbol.Name)
                    VertexAppManager.Instance.WebChartPage.SetSymbol(symbol);
            }
            // The tab switches to the chart before the wait. The swipe reset and the drawer close
            // run only after the delay has finished.
            VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[1];

            await Task.Run(async () =>
            {
                await Task.Delay(2000);
                UserDialogs.Instance.HideLoading();
            });

            MainThread.BeginInvokeOnMainThread(() => { CurrentListView.ResetSwipe(false); });
            IsDrawerOpen = false;
        }

        /// <summary>
        /// Same steps as ExecuteOpenSymbolChart, but for the symbol in the key/value pair passed as
        /// parameter. The cast runs before the client-service check, so a parameter of another type
        /// throws even when there is no client service.
        /// </summary>
        private async void ExecuteOpenSymbolChart1(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            var s = pair.Value;
            if (VertexAppManager.Instance.ClientService == null) return;
            UserDialogs.Instance.ShowLoading();
            if (VertexAppManager.Instance.WebChartPage == null)
                VertexAppManager.Instance.MainPage.Children[1] = new WebChartPage(s);
            else
            {
                if (VertexAppManager.Instance.WebChartPage.SymbolName != s.Name)
                    VertexAppManager.Instance.WebChartPage.SetSymbol(s);
            }
            VertexAppManager.Instance.MainPage.CurrentPage = VertexAppManager.Instance.MainPage.Children[1];

            await Task.Run(async () =>
            {
                await Task.Delay(2000);
                UserDialogs.Instance.HideLoading();
            });

            MainThread.BeginInvokeOnMainThread(() => { CurrentListView.ResetSwipe(false); });
            IsDrawerOpen = false;
        }

        /// <summary>
        /// True only when the first entry's name equals the localized Watchlist text, compared
        /// without case. This test goes by name, while the favourite handlers' hasGroup test goes
        /// by GroupID 99999; the entry those handlers create satisfies both.
        /// </summary>
        public bool CheckWatchlistGroupExist()
        {
            if (SymbolGroupCollection == null)
                return false;
            if (SymbolGroupCollection.Count == 0)
                return false;
            return string.Equals(SymbolGroupCollection[0].Name, LocalizationResourceManager.Current.GetValue("Watchlist"), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Toggles the favourite flag of the given symbol and reshapes the group bar. For example,
        /// unfavouriting the only favourite leaves the watchlist empty. With grouping on, the
        /// Watchlist entry is then removed and the previously selected group, or else the first
        /// remaining one, is shown. With grouping off, the bar is cleared and the full list is
        /// shown.
        /// </summary>
        private void ExecuteAddSymbolToFavorite(MWSymbol symbol)
        {
            bool hasGroup;
            bool IsWatchlistGroupSelected = false;
            // An empty collection counts as having no Watchlist entry. Otherwise only the first
            // entry is checked, because every build here adds the Watchlist entry first. Both
            // values are read before the toggle, so they describe the bar as it was.
            if (SymbolGroupCollection.Count < 1)
                hasGroup = false;
            else
            {
                hasGroup = SymbolGroupCollection.FirstOrDefault().GroupID == 99999; //Watchlist
                IsWatchlistGroupSelected = hasGroup && SymbolGroupCollection.FirstOrDefault().IsSelected;
            }

            symbol.IsFavorite = !symbol.IsFavorite;
            UpdateSymbolDB(symbol);
            // Once no displayed symbol is a favourite, the Watchlist entry is dropped. When the
            // first entry is not a Watchlist entry, neither branch runs and the bar stays as it
            // is.
            if (CheckIsWatchListEmpty())
            {
                if (IsGroupingListEnabled && CheckWatchlistGroupExist())
                {
                    // After the Watchlist entry is removed, a SelectedGroupID of 99999 matches
                    // nothing, so the first remaining group becomes selected. At least one group
                    // must remain; otherwise the fallback dereferences null.
                    SymbolGroupCollection.RemoveAt(0);
                    SymbolGroupModel selectedGroup = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                    if (selectedGroup == null)
                    {
                        SelectedGroupID = SymbolGroupCollection.FirstOrDefault().GroupID;
                        selectedGroup = SymbolGroupCollection.FirstOrDefault();
                    }
                    selectedGroup.IsSelected = true;
                    ExecuteGroupedQoutedSearch(selectedGroup.GroupID);
                }
                else if (CheckWatchlistGroupExist())
                {
                    IsGroupingListExist = false;
                    SymbolGroupCollection.Clear();
                    ExecuteQuoteSearch();
                }
            }
            else
            {
                // The watchlist now has favourites but the bar had no Watchlist entry, so the bar
                // is built from scratch.
                if (!hasGroup)
                {
                    if (IsGroupingListEnabled)
                    {
                        SymbolGroupCollection.Clear();
                        // With grouping on, the bar holds the Watchlist entry followed by every
                        // group that has at least one displayable symbol, in buffer order. If the
                        // previous SelectedGroupID is not among them, the first entry, which is
                        // the Watchlist, is selected and its ID is passed to the grouped filter.
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("Watchlist"), IsSelected = false, GroupID = 99999 });
                        foreach (var item in SymbolGroups)
                        {
                            if (Symbols.Count(x => x.Value.ParentId == item.Value.Id) > 0)
                                SymbolGroupCollection.Add(new SymbolGroupModel() { Name = item.Value.Name, IsSelected = false, GroupID = item.Value.Id });
                        }
                        SymbolGroupModel selectedGroup = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                        if (selectedGroup == null)
                        {
                            SelectedGroupID = SymbolGroupCollection.FirstOrDefault().GroupID;
                            selectedGroup = SymbolGroupCollection.FirstOrDefault();
                        }
                        selectedGroup.IsSelected = true;
                        ExecuteGroupedQoutedSearch(selectedGroup.GroupID);
                    }
                    else
                    {
                        // With grouping off, the bar holds only Watchlist (selected) and All, and
                        // the favourite filter is applied.
                        SymbolGroupCollection.Clear();
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("Watchlist"), IsSelected = true, GroupID = 99999 });
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("All"), IsSelected = false, GroupID = 99998 });
                        SelectedGroupID = SymbolGroupCollection[0].GroupID;
                        ExecuteFavQuotesSearch();
                    }
                }
                else
                {
                    // The bar already has a Watchlist entry, so the filter that matches the
                    // current selection is run again to pick up the toggled flag.
                    if (IsGroupingListEnabled)
                    {
                        if (IsWatchlistGroupSelected)
                            ExecuteFavQuotesSearch();
                        else
                        {
                            var selectedGroup2 = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                            ExecuteGroupedQoutedSearch(selectedGroup2.GroupID);
                        }
                    }
                    else if (IsWatchlistGroupSelected)
                        ExecuteFavQuotesSearch();
                    else
                        ExecuteQuoteSearch();
                }

                // Every path with a non-empty watchlist ends with the bar marked present, and that
                // setter also updates IsHeaderListExist.
                IsGroupingListExist = true;
            }
            // The swipe reset is posted to the main thread and, from there, run on a thread-pool
            // task.
            MainThread.BeginInvokeOnMainThread(() => { Task.Run(() => { CurrentListView.ResetSwipe(false); }); });
        }

        /// <summary>
        /// Parameterless form bound to AddSymbolToFavoriteCommand. It applies the same logic to the
        /// symbol stored by the last row tap, and it also closes the drawer and ends with a direct
        /// swipe reset and a DataSource refresh.
        /// </summary>
        private void ExecuteAddSymbolToFavorite()
        {
            bool hasGroup;
            bool IsWatchlistGroupSelected = false;
            if (SymbolGroupCollection.Count < 1)
                hasGroup = false;
            else
            {
                hasGroup = SymbolGroupCollection.FirstOrDefault().GroupID == 99999; //Watchlist
                IsWatchlistGroupSelected = hasGroup && SymbolGroupCollection.FirstOrDefault().IsSelected;
            }
            IsDrawerOpen = false;
            symbol.IsFavorite = !symbol.IsFavorite;
            UpdateSymbolDB(symbol);
            if (CheckIsWatchListEmpty())
            {
                if (IsGroupingListEnabled && CheckWatchlistGroupExist())
                {
                    SymbolGroupCollection.RemoveAt(0);
                    SymbolGroupModel selectedGroup = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                    if (selectedGroup == null)
                    {
                        SelectedGroupID = SymbolGroupCollection.FirstOrDefault().GroupID;
                        selectedGroup = SymbolGroupCollection.FirstOrDefault();
                    }
                    selectedGroup.IsSelected = true;
                    ExecuteGroupedQoutedSearch(selectedGroup.GroupID);
                }
                else if (CheckWatchlistGroupExist())
                {
                    IsGroupingListExist = false;
                    SymbolGroupCollection.Clear();
                    ExecuteQuoteSearch();
                }
            }
            else
            {
                if (!hasGroup)
                {
                    if (IsGroupingListEnabled)
                    {
                        SymbolGroupCollection.Clear();
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("Watchlist"), IsSelected = false, GroupID = 99999 });
                        foreach (var item in SymbolGroups)
                        {
                            if (Symbols.Count(x => x.Value.ParentId == item.Value.Id) > 0)
                                SymbolGroupCollection.Add(new SymbolGroupModel() { Name = item.Value.Name, IsSelected = false, GroupID = item.Value.Id });
                        }
                        SymbolGroupModel selectedGroup = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                        if (selectedGroup == null)
                        {
                            SelectedGroupID = SymbolGroupCollection.FirstOrDefault().GroupID;
                            selectedGroup = SymbolGroupCollection.FirstOrDefault();
                        }
                        selectedGroup.IsSelected = true;
                        ExecuteGroupedQoutedSearch(selectedGroup.GroupID);
                    }
                    else
                    {
                        SymbolGroupCollection.Clear();
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("Watchlist"), IsSelected = true, GroupID = 99999 });
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("All"), IsSelected = false, GroupID = 99998 });
                        SelectedGroupID = SymbolGroupCollection[0].GroupID;
                        ExecuteFavQuotesSearch();
                    }
                }
                else
                {
                    if (IsGroupingListEnabled)
                    {
                        if (IsWatchlistGroupSelected)
                            ExecuteFavQuotesSearch();
                        else
                        {
                            var selectedGroup2 = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                            ExecuteGroupedQoutedSearch(selectedGroup2.GroupID);
                        }
                    }
                    else if (IsWatchlistGroupSelected)
                        ExecuteFavQuotesSearch();
                    else
                        ExecuteQuoteSearch();
                }

                IsGroupingListExist = true;
            }
            CurrentListView.ResetSwipe(false);
            CurrentListView.DataSource.Refresh();
        }

        /// <summary>
        /// Form bound to AddSymbolToFavoriteCommand1, which FavoriteButtonCommand reaches through
        /// FavoriteAsync. It applies the same logic to the symbol in the key/value pair, closes the
        /// drawer, and refreshes the DataSource at the end.
        /// </summary>
        private void ExecuteAddSymbolToFavorite1(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            // This local shadows the `symbol` property, so the symbol stored by the last tap is
            // left untouched.
            var symbol = pair.Value;
            bool hasGroup;
            bool IsWatchlistGroupSelected = false;
            if (SymbolGroupCollection.Count < 1)
                hasGroup = false;
            else
            {
                hasGroup = SymbolGroupCollection.FirstOrDefault().GroupID == 99999; //Watchlist
                IsWatchlistGroupSelected = hasGroup && SymbolGroupCollection.FirstOrDefault().IsSelected;
            }
            IsDrawerOpen = false;
            symbol.IsFavorite = !symbol.IsFavorite;
            UpdateSymbolDB(symbol);
            if (CheckIsWatchListEmpty())
            {
                if (IsGroupingListEnabled && CheckWatchlistGroupExist())
                {
                    SymbolGroupCollection.RemoveAt(0);
                    SymbolGroupModel selectedGroup = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                    if (selectedGroup == null)
                    {
                        SelectedGroupID = SymbolGroupCollection.FirstOrDefault().GroupID;
                        selectedGroup = SymbolGroupCollection.FirstOrDefault();
                    }
                    selectedGroup.IsSelected = true;
                    ExecuteGroupedQoutedSearch(selectedGroup.GroupID);
                }
                else if (CheckWatchlistGroupExist())
                {
                    IsGroupingListExist = false;
                    SymbolGroupCollection.Clear();
                    ExecuteQuoteSearch();
                }
            }
            else
            {
                if (!hasGroup)
                {
                    if (IsGroupingListEnabled)
                    {
                        SymbolGroupCollection.Clear();
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("Watchlist"), IsSelected = false, GroupID = 99999 });
                        foreach (var item in SymbolGroups)
                        {
                            if (Symbols.Count(x => x.Value.ParentId == item.Value.Id) > 0)
                                SymbolGroupCollection.Add(new SymbolGroupModel() { Name = item.Value.Name, IsSelected = false, GroupID = item.Value.Id });
                        }
                        SymbolGroupModel selectedGroup = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                        if (selectedGroup == null)
                        {
                            SelectedGroupID = SymbolGroupCollection.FirstOrDefault().GroupID;
                            selectedGroup = SymbolGroupCollection.FirstOrDefault();
                        }
                        selectedGroup.IsSelected = true;
                        ExecuteGroupedQoutedSearch(selectedGroup.GroupID);
                    }
                    else
                    {
                        SymbolGroupCollection.Clear();
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("Watchlist"), IsSelected = true, GroupID = 99999 });
                        SymbolGroupCollection.Add(new SymbolGroupModel() { Name = LocalizationResourceManager.Current.GetValue("All"), IsSelected = false, GroupID = 99998 });
                        SelectedGroupID = SymbolGroupCollection[0].GroupID;
                        ExecuteFavQuotesSearch();
                    }
                }
                else
                {
                    if (IsGroupingListEnabled)
                    {
                        if (IsWatchlistGroupSelected)
                            ExecuteFavQuotesSearch();
                        else
                        {
                            var selectedGroup2 = SymbolGroupCollection.Where(x => x.GroupID == SelectedGroupID).FirstOrDefault();
                            ExecuteGroupedQoutedSearch(selectedGroup2.GroupID);
                        }
                    }
                    else if (IsWatchlistGroupSelected)
                        ExecuteFavQuotesSearch();
                    else
                        ExecuteQuoteSearch();
                }

                IsGroupingListExist = true;
            }
            CurrentListView.ResetSwipe(false);
            CurrentListView.DataSource.Refresh();
        }

        /// <summary>
        /// Upserts the symbol's SQLite row by name with its display and favourite flags, and writes
        /// 99 as FavIndex on both insert and update. Index and GroupingIndex are not touched. The
        /// commit runs after either path.
        /// </summary>
        void UpdateSymbolDB(MWSymbol symbol)
        {
            SymbolDB s = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
            if (s == null)
            {
                s = new SymbolDB()
                {
                    IsVisible = symbol.IsDisplay,
                    SymbolName = symbol.Name,
                    FavIndex = 99,
                    IsFavorite = symbol.IsFavorite
                };
                VertexAppManager.Instance.DBConn.db.Insert(s);
            }
            else
            {
                s.IsVisible = symbol.IsDisplay;
                s.FavIndex = 99;
                s.IsFavorite = symbol.IsFavorite;
                VertexAppManager.Instance.DBConn.db.Update(s);
            }
            VertexAppManager.Instance.DBConn.db.Commit();
        }

        /// <summary>
        /// Checks only the first entry's ID, so it throws on an empty collection; at least one
        /// entry must exist before it is called.
        /// </summary>
        bool CheckIsWatchListExist()
        {
            return SymbolGroupCollection[0].GroupID == 99999;
        }
        /// <summary>
        /// True when no symbol in Symbols is both displayed and favourite. An empty Symbols list
        /// also counts as empty. The loop stops at the first match.
        /// </summary>
        bool CheckIsWatchListEmpty()
        {
            bool isEmpty = true;
            foreach (var symbol in Symbols)
            {
                if (symbol.Value.IsDisplay && symbol.Value.IsFavorite)
                {
                    isEmpty = false;
                    break;
                }
            }
            return isEmpty;
        }

        /// <summary>
        /// Opens the trade page for the symbol in the pair. A symbol flagged JustClose only gets a
        /// SymbolJustClose toast and a journal entry. Otherwise, the app manager's AddTradePage is
        /// created on first use. On later uses it is reused: its history segment is reset to 0 and
        /// the symbol is selected in its combo once the push completes. The swipe reset and drawer
        /// close run on both paths, but not when there is no client service.
        /// </summary>
        private void ExecuteOpenSymbolTrade1(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            var symbol = pair.Value;
            if (VertexAppManager.Instance.ClientService == null) return;
            if (symbol.JustClose)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SymbolJustClose"));
                App.SaveInJournal(LocalizationResourceManager.Current.GetValue("SymbolJustClose") + $" for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
            }
            else
            {
                if (VertexAppManager.Instance.AddTradePage == null)
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        VertexAppManager.Instance.AddTradePage = new Views.AddTradesPage.AddTradePage(symbol);
                        await Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.AddTradePage);
                    });
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        VertexAppManager.Instance.AddTradePage.tradesViewModel.HistorySegmentIndex = 0;
                        await Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.AddTradePage);
                        VertexAppManager.Instance.AddTradePage.SymbolsCombo.SelectedItem = symbol;
                    });
                }
            }
            MainThread.BeginInvokeOnMainThread(() => { CurrentListView.ResetSwipe(false); });
            IsDrawerOpen = false;
        }

        /// <summary>
        /// Same flow for the symbol stored by the last row tap, pushing through the app manager's
        /// Navigation. Errors raised before the main-thread work is queued are caught and dropped
        /// by the outer catch.
        /// </summary>
        private void ExecuteOpenSymbolTrade()
        {
            try
            {
                if (VertexAppManager.Instance.ClientService == null) return;
                if (symbol.JustClose)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("SymbolJustClose"));
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("SymbolJustClose") + $" for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
                else
                {
                    if (VertexAppManager.Instance.AddTradePage == null)
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            VertexAppManager.Instance.AddTradePage = new Views.AddTradesPage.AddTradePage(symbol);
                            await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.AddTradePage);
                        });
                    }
                    else
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                VertexAppManager.Instance.AddTradePage.tradesViewModel.HistorySegmentIndex = 0;
                                await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.AddTradePage);
                                VertexAppManager.Instance.AddTradePage.SymbolsCombo.SelectedItem = symbol;
                            }
                            catch(Exception)
                            {
                                // A failure while reusing the existing page, during the push or
                                // the combo selection, is answered by building a fresh trade page
                                // for the symbol and pushing that instead.
                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    VertexAppManager.Instance.AddTradePage = new Views.AddTradesPage.AddTradePage(symbol);
                                    await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.AddTradePage);
                                });
                            }
                        });
                    }
                }
                MainThread.BeginInvokeOnMainThread(() => { CurrentListView.ResetSwipe(false); });
                IsDrawerOpen = false;
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// One-click sell. It does nothing when the symbol is the swiped one or the device lacks
        /// internet access. When the disclaimer preference is "true" it shows the disclaimer
        /// instead, and it stops when EnableClick is false. The amount is parsed from
        /// OneClickTradingAmount with NumberStyles.Float under the current culture. It must lie
        /// within the symbol's deal limits and be a whole multiple of MinAmountPerDeal. Any
        /// exception, including a parse failure, is caught and dropped.
        /// </summary>
        public async void ExecuteSell(MWSymbol symbol)
        {
            try{
                if (symbol == SwipedSymbol.Value) return;
                if (Connectivity.NetworkAccess != NetworkAccess.Internet) return;
                if (string.Equals(App.ReadPreferences("FirstTimeOneClickTradingDisclaimer"), "true", StringComparison.OrdinalIgnoreCase))
                {
                    await VertexAppManager.Instance.Navigation.PushAsync(new OneClickTradingDisclaimerPage());
                    return;
                }
                if (!EnableClick) return;

                if (decimal.Parse(OneClickTradingAmount, NumberStyles.Float) >= symbol.MinAmountPerDeal && decimal.Parse(OneClickTradingAmount, NumberStyles.Float) <= symbol.MaxAmountPerDeal)
                {
                    // Worked example: with MinAmountPerDeal 0.1 and MaxAmountPerDeal 10, an amount
                    // of 0.3 leaves remainder 0 and is sent, while 0.25 leaves 0.05 and is
                    // refused. A MinAmountPerDeal of 0 makes Remainder throw
                    // DivideByZeroException, which the catch absorbs.
                    if (decimal.Remainder(decimal.Parse(OneClickTradingAmount, NumberStyles.Float), symbol.MinAmountPerDeal) != 0)
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                        App.SaveInJournal(LocalizationResourceManager.Current.GetValue("InvalidAmtMsg") + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID.ToString());
                        return;
                    }

                    // The margin figure sent with the order. For margin accounts it is FreeMargin
                    // + FloatingPL, e.g. 1000 + (-50) = 950. Otherwise it is Balance + Credit -
                    // NetProfit, e.g. 1000 + 200 - 100 = 1100.
                    decimal freeMargin;
                    if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                    {
                        freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                    }
                    else
                    {
                        freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                    }
                    // The order carries BidWithSpread as its price, along with the buffer's last
                    // tick time and the symbol's last quote time; the remaining arguments are
                    // fixed values passed as shown.
                    VertexAppManager.Instance.ClientService.newSellOrder(symbol.Id, -1, decimal.Parse(OneClickTradingAmount, NumberStyles.Float), symbol.BidWithSpread,
                        freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, symbol.LastQuoteTime, "", "", "", 0, -1, "", "");
                }
                else
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                }
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// One-click buy, with the same amount rules and margin figure as sell, using AskWithSpread
        /// as the price. The swiped-symbol and disclaimer checks run before the try, so only later
        /// failures are caught; those are reported through TrackError rather than dropped.
        /// </summary>
        public async void ExecuteBuy(MWSymbol symbol)
        {

            if (symbol == SwipedSymbol.Value) return;
            if (string.Equals(App.ReadPreferences("FirstTimeOneClickTradingDisclaimer"), "true", StringComparison.OrdinalIgnoreCase))
            {
                await VertexAppManager.Instance.Navigation.PushAsync(new OneClickTradingDisclaimerPage());
                return;
            }
            try
            {
                if (!EnableClick) return;
                // For example, an OneClickTradingAmount of "abc" throws FormatException when
                // parsed, and a null amount throws ArgumentNullException; both end in TrackError.
                if (decimal.Parse(OneClickTradingAmount, NumberStyles.Float) >= symbol.MinAmountPerDeal && decimal.Parse(OneClickTradingAmount, NumberStyles.Float) <= symbol.MaxAmountPerDeal)
                {
                    if (decimal.Remainder(decimal.Parse(OneClickTradingAmount, NumberStyles.Float), symbol.MinAmountPerDeal) != 0)
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                        App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        return;
                    }
                    decimal freeMargin;
                    // Same margin rule as in ExecuteSell; here FloatingPL is copied into a local
                    // before being added to FreeMargin.
                    if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                    {
                        decimal adjustFree = VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                        freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin + adjustFree;
                    }
                    else
                    {
                        freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                    }
                    VertexAppManager.Instance.ClientService.NewBuyOrder(symbol.Id, 1, decimal.Parse(OneClickTradingAmount, NumberStyles.Float), symbol.AskWithSpread,
                        freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, symbol.LastQuoteTime, "", "", "", 0, -1, "", "");
                }
                else
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }


        /// <summary>
        /// Shows one group's symbols. It stores the group ID for the filter, applies
        /// FilterGroupedQuotes and re-runs it, then sets GroupingIndex ordering. IsListEmpty then
        /// follows one of three cases. After load with search text, it is true when the filtered
        /// view shows nothing. Before load with no search text, it is false. In every other case it
        /// is true when no symbol has both TempIsDisplay and IsDisplay set.
        /// </summary>
        public void ExecuteGroupedQoutedSearch(long groupId)
        {
            SelectedGroupID = groupId;
            CurrentListView.DataSource.Filter = FilterGroupedQuotes;
            CurrentListView.DataSource.RefreshFilter();
            // SortGroupedList only replaces the sort descriptors and, unlike the other two sort
            // helpers, does not call DataSource.Refresh.
            SortGroupedList();
            if (IsPageLoaded && !string.IsNullOrEmpty(SymbolSearchText))
                IsListEmpty = CurrentListView.DataSource.DisplayItems.Count == 0;
            else if (!IsPageLoaded && string.IsNullOrEmpty(SymbolSearchText))
                IsListEmpty = false;
            else
                IsListEmpty = !Symbols.Any(x => x.Value.TempIsDisplay && x.Value.IsDisplay);
        }
        /// <summary>
        /// Without search text, a row passes only when it is a displayable symbol whose ParentId is
        /// the selected group. With search text the group is ignored, and any displayable symbol
        /// whose name contains the text, ignoring case, passes; for example "usd" matches "EURUSD"
        /// in every group.
        /// </summary>
        private bool FilterGroupedQuotes(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            var cellValue = pair.Value;
            if (string.IsNullOrEmpty(SymbolSearchText))
            {
                return cellValue.Type == 1 && cellValue.ParentId == SelectedGroupID && cellValue.IsVisible && cellValue.IsUsed && cellValue.IsDisplay && cellValue.Id != 1;
            }
            else if (cellValue.Type == 1 && cellValue.IsVisible && cellValue.IsUsed &&
                cellValue.IsDisplay && cellValue.Id != 1 && cellValue.Name.IndexOf(SymbolSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies the favourite filter and FavoritIndex ordering, with the same three-case
        /// IsListEmpty rule as the grouped search. When the DataSource is null, nothing changes,
        /// including IsListEmpty.
        /// </summary>
        public void ExecuteFavQuotesSearch()
        {
            if (CurrentListView.DataSource != null)
            {
                CurrentListView.DataSource.Filter = FilterFavQuotes;
                CurrentListView.DataSource.RefreshFilter();
                SortFavGroupList();
                if (IsPageLoaded && !string.IsNullOrEmpty(SymbolSearchText))
                    IsListEmpty = CurrentListView.DataSource.DisplayItems.Count == 0;
                else if (!IsPageLoaded && string.IsNullOrEmpty(SymbolSearchText))
                    IsListEmpty = false;
                else
                    IsListEmpty = !Symbols.Any(x => x.Value.TempIsDisplay && x.Value.IsDisplay);
            }
        }
        /// <summary>
        /// Without search text, only displayable favourites pass. With search text the favourite
        /// flag is not checked, so the search covers every displayable symbol whose name contains
        /// the text.
        /// </summary>
        private bool FilterFavQuotes(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            var cellValue = pair.Value;
            if (string.IsNullOrEmpty(SymbolSearchText))
            {
                return cellValue.Type == 1 && cellValue.IsFavorite && cellValue.IsVisible && cellValue.IsUsed && cellValue.IsDisplay && cellValue.Id != 1;
            }
            else if (cellValue.Type == 1 && cellValue.IsVisible && cellValue.IsUsed &&
                cellValue.IsDisplay && cellValue.Id != 1 && cellValue.Name.IndexOf(SymbolSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes this view model to the customize page, so that page works on this same instance.
        /// </summary>
        private async void CustomizeMW()
        {
            QuotePage.informationBox.MainExpander.IsExpanded = false;
            await Application.Current.MainPage.Navigation.PushAsync(new CustomizeMWPage(this), false);
        }

        public void Fucosed()
        {
        }

        /// <summary>
        /// Re-applies the filter that fits the current mode. With grouping on, a selected Watchlist
        /// entry (ID 99999) gives the favourite filter with FavoritIndex order; any other
        /// selection, or an empty bar, gives the grouped filter with GroupingIndex order. With
        /// grouping off, a present bar whose selected entry is the Watchlist gives the favourite
        /// filter; otherwise the full filter with AllIndex order is used. The header and
        /// IsListEmpty are then updated on every path.
        /// </summary>
        public void ExecuteQuoteSearch()
        {
            QuotePage.informationBox.MainExpander.IsExpanded = false;
            if (CurrentListView.DataSource != null)
            {
                if (IsGroupingListEnabled) //grouped listview
                {
                    if (SymbolGroupCollection.Count != 0)
                    {
                        // A non-empty bar must have a selected entry. With none selected,
                        // FirstOrDefault returns null and reading GroupID throws.
                        if (SymbolGroupCollection.Where(x => x.IsSelected).FirstOrDefault().GroupID == 99999) //Watchlist
                        {
                            CurrentListView.DataSource.Filter = FilterFavQuotes;
                            CurrentListView.DataSource.RefreshFilter();
                            SortFavGroupList();
                        }
                        else
                        {
                            CurrentListView.DataSource.Filter = FilterGroupedQuotes;
                            CurrentListView.DataSource.RefreshFilter();
                            SortGroupedList();
                        }
                    }
                    else
                    {
                        CurrentListView.DataSource.Filter = FilterGroupedQuotes;
                        CurrentListView.DataSource.RefreshFilter();
                        SortGroupedList();
                    }
                }
                else //all ListView
                {
                    if (IsGroupingListExist)
                    {
                        if (SymbolGroupCollection.Count != 0)
                        {
                            if (SymbolGroupCollection.Where(x => x.IsSelected).FirstOrDefault().GroupID == 99999) //Watchlist
                            {
                                CurrentListView.DataSource.Filter = FilterFavQuotes;
                                CurrentListView.DataSource.RefreshFilter();
                                SortFavGroupList();
                            }
                            else
                            {
                                CurrentListView.DataSource.Filter = FilterQuotes;
                                CurrentListView.DataSource.RefreshFilter();
                                SortFullList();
                            }
                        }
                        else
                        {
                            CurrentListView.DataSource.Filter = FilterQuotes;
                            CurrentListView.DataSource.RefreshFilter();
                            SortFullList();
                        }
                    }
                    else
                    {
                        CurrentListView.DataSource.Filter = FilterQuotes;
                        CurrentListView.DataSource.RefreshFilter();
                        SortFullList();
                    }
                }
            }
            // The header shows only when there is no search text and a group bar exists.
            if (string.IsNullOrEmpty(SymbolSearchText))
                IsHeaderListExist = IsGroupingListExist;
            else
                IsHeaderListExist = false;
            // Example of the empty rule: after the page has loaded, a search for "xyz" that
            // matches nothing leaves DisplayItems.Count at 0, so IsListEmpty becomes true.
            if (IsPageLoaded && !string.IsNullOrEmpty(SymbolSearchText))
                IsListEmpty = CurrentListView.DataSource.DisplayItems.Count == 0;
            else if (!IsPageLoaded && string.IsNullOrEmpty(SymbolSearchText))
                IsListEmpty = false;
            else
                IsListEmpty = !Symbols.Any(x => x.Value.TempIsDisplay && x.Value.IsDisplay);
        }
        /// <summary>
        /// Full-list filter. Without search text, every displayable symbol passes; with text, only
        /// those whose name contains it, ignoring case. Displayable here means type 1, visible,
        /// used, displayed and not Id 1, the same rule as the Symbols property.
        /// </summary>
        private bool FilterQuotes(object obj)
        {
            var pair = (KeyValuePair<long, MWSymbol>)obj;
            var cellValue = pair.Value;
            if (string.IsNullOrEmpty(SymbolSearchText))
            {
                return cellValue.Type == 1 && cellValue.IsVisible && cellValue.IsUsed && cellValue.IsDisplay && cellValue.Id != 1;
            }
            else if (cellValue.Type == 1 && cellValue.IsVisible && cellValue.IsUsed &&
                cellValue.IsDisplay && cellValue.Id != 1 && cellValue.Name.IndexOf(SymbolSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Items are key/value pairs, so each sort path goes through Value. Each helper clears the
        /// existing descriptors first, so only one sort is active at a time.
        /// </summary>
        public void SortFavGroupList()
        {
            CurrentListView.DataSource.SortDescriptors.Clear();
            CurrentListView.DataSource.SortDescriptors.Add(new SortDescriptor
            {
                PropertyName = "Value.FavoritIndex",
                Direction = ListSortDirection.Ascending
            });
            CurrentListView.DataSource.Refresh();
        }
        public void SortFullList()
        {
            CurrentListView.DataSource.SortDescriptors.Clear();
            CurrentListView.DataSource.SortDescriptors.Add(new SortDescriptor
            {
                PropertyName = "Value.AllIndex",
                Direction = ListSortDirection.Ascending
            });
            CurrentListView.DataSource.Refresh();
        }
        public void SortGroupedList()
        {
            CurrentListView.DataSource.SortDescriptors.Clear();
            CurrentListView.DataSource.SortDescriptors.Add(new SortDescriptor
            {
                PropertyName = "Value.GroupingIndex",
                Direction = ListSortDirection.Ascending
            });
        }

        MWSymbol _mwsymbol;
        /// <summary>
        /// Symbol of the last tapped row, set in ItemSelectionChanged before its null check.
        /// OpenDetailsPage, ExecuteOpenAlert, ExecuteOpenSymbolChart, ExecuteOpenSymbolTrade, the
        /// parameterless ExecuteAddSymbolToFavorite and the object ExecuteHideSymbol all read it.
        /// </summary>
        public MWSymbol symbol
        {
            get => _mwsymbol;
            set => SetProperty(ref _mwsymbol, value);
        }

        /// <summary>
        /// Routes the favourite button through AddSymbolToFavoriteCommand1, so the button and that
        /// command share one handler. The parameter name shadows the `symbol` property.
        /// </summary>
        public void FavoriteAsync(KeyValuePair<long, MWSymbol> symbol)
        {
            AddSymbolToFavoriteCommand1.Execute(symbol);
        }

        /// <summary>
        /// Handles a row tap: collapses the information box, stores the tapped symbol and opens the
        /// drawer. The symbol is stored before the check, so tapping a row whose value is null
        /// clears the stored symbol. When there is no client service, the drawer stays closed.
        /// </summary>
        private async Task ItemSelectionChanged(KeyValuePair<long, MWSymbol> SymbolValuePair)
        {
            QuotePage.informationBox.MainExpander.IsExpanded = false;
            symbol = SymbolValuePair.Value;
            if (symbol == null || VertexAppManager.Instance.ClientService == null) return;
            string message = "";
            if (symbol.IsFavorite)
            {
                message = LocalizationResourceManager.Current.GetValue("Unfavorite");
            }
            else
            {
                message = LocalizationResourceManager.Current.GetValue("Favorite");
            }
            try
            {
                IsDrawerOpen = true;
            }
            catch (Exception)
            {

            }
        }
    }
}
