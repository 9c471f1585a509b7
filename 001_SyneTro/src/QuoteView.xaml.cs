/*
 * Shows the quotes list together with a strip of header entries that filters it, all bound to the
 * shared QuoteViewModel held by VertexAppManager. The constructor reads three string preferences.
 * It uses two of them to choose one of four list controls through SetListView and UpdateListView,
 * then calls BuildMW. BuildMW binds the list, fills SymbolGroupCollection with Watchlist, All and
 * group entries, and selects the first entry. That selection picks which search the view model
 * runs. Tapping a header entry later runs the matching view model search.
 */
namespace SyneTro
{
    using Rg.Plugins.Popup.Services;
    using Syncfusion.ListView.XForms;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using SyneTro.CustomControls;
    using SyneTro.Responses;
    using SyneTro.ViewModels;
    using SyneTro.Views;
    using Xamarin.CommunityToolkit.Helpers;
    using Xamarin.Essentials;

    /// <summary>
    /// Quotes page class
    /// </summary>
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class QuoteView : Xamarin.Forms.ContentView
    {
        #region Private Properties

        /// <summary>
        /// After UpdateListView has run, exactly one of these four controls is non-null, because
        /// each branch creates one and sets the other three to null.
        /// </summary>
        private OneClickQuotesListView OneClickQuotesListView;
        private OneClickSimpleQuotesListView OneClickSimpleQuotesListView;
        private SimpleListView SimpleListView;
        private SimpleListViewAdvanceMode SimpleListViewAdvanceMode;
        /// <summary>
        /// OneClick and Advanced remember the last mode that was applied, so UpdateListView can
        /// skip a rebuild when the same pair is passed again; isFirstTime makes the first call
        /// build no matter what these hold.
        /// </summary>
        private bool OneClick = true;
        private bool Advanced = true;
        private bool isFirstTime = true;

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// Set to false by the constructor right after the first SetListView call.
        /// </summary>
        public bool IsFirstTimeMWOpenned = true;

        /// <summary>
        /// quotes page VM property
        /// </summary>
        public QuoteViewModel QuoteViewModel => this.BindingContext as QuoteViewModel;

        /// <summary>
        /// Gets the mode segment control.
        /// </summary>
        /// <value>The mode segment control.</value>
        public Syncfusion.XForms.Buttons.SfSegmentedControl ModeSegmentControl => this.segmentedControl;

        /// <summary>
        /// Recomputed by MakeFavCollection; CheckListIsGrouped reads it to choose between the
        /// favorites search and the first group's search.
        /// </summary>
        public bool isWatchListEmpty = true;

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="QuoteView"/> class.
        /// </summary>
        public QuoteView()
        {
            // This must come first, because the QuoteViewModel property is only a cast of
            // BindingContext and would be null for the rest of the constructor otherwise.
            this.BindingContext = VertexAppManager.Instance.QuoteViewModel;
            this.InitializeComponent();
            // headerWatchALLView is an element named in XAML, so it can only be used after
            // InitializeComponent.
            headerWatchALLView.ItemTemplate = SymbolGroupTemplate;

            // SetListItemSources reaches the view model through
            // VertexAppManager.Instance.QuotePage, so this registration has to happen before
            // BuildMW.
            QuoteViewModel.QuotePage = this;
            VertexAppManager.Instance.QuotePage = this;

            // A missing or null preference, or any value other than "true" in any letter case,
            // leaves the flag false.
            QuoteViewModel.IsGroupingListEnabled = string.Equals(App.ReadPreferences("IsGroupingListEnabled"), "true", StringComparison.OrdinalIgnoreCase);
            QuoteViewModel.IsOneClickTradingEnabled = string.Equals(App.ReadPreferences("IsOneClickTradingEnabled"), "true", StringComparison.OrdinalIgnoreCase);

            QuoteViewModel.SwitchOneClickImageSource = QuoteViewModel.IsOneClickTradingEnabled ? "oneclickselected" : "oneclickunselected";

            QuoteViewModel.IsAdvancedModeEnabled = string.Equals(App.ReadPreferences("IsAdvancedModeEnabled"), "true", StringComparison.OrdinalIgnoreCase);
            // Index 1 selects advanced mode and index 0 selects simple mode, matching the stored
            // preference.
            this.ModeSegmentControl.SelectedIndex = QuoteViewModel.IsAdvancedModeEnabled ? 1 : 0;

            // On this first call isFirstTime is still true, so a list control is always built
            // here.
            this.SetListView(QuoteViewModel.IsOneClickTradingEnabled, QuoteViewModel.IsAdvancedModeEnabled);
            IsFirstTimeMWOpenned = false;

            this.BuildMW();
        }

        #endregion

        #region Set List

        /// <summary>
        /// Off the main thread the update is only queued, so this method can return before the list
        /// control has been replaced.
        /// </summary>
        internal void SetListView(bool value, bool isAdvanced)
        {
            if (Xamarin.Essentials.MainThread.IsMainThread)
            {
                this.UpdateListView(value, isAdvanced);
            }
            else
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.UpdateListView(value, isAdvanced);
                });
            }
        }

        /// <summary>
        /// Rebuilds only when the mode pair changes. For example, (true, false) builds
        /// OneClickSimpleQuotesListView; calling again with (true, false) returns at once; then
        /// (true, true) replaces it with OneClickQuotesListView. In every case CurrentListView ends
        /// up pointing at the new control's inner SfListView.
        /// </summary>
        private void UpdateListView(bool isOneClick, bool isAdvanced)
        {
            // this should be done for the first time only.
            if (isFirstTime)
            {
                isFirstTime = false;
                OneClick = isOneClick;
                Advanced = isAdvanced;
            }
            else if (OneClick == isOneClick && Advanced == isAdvanced)
            {
                // do nothing
                return;
            }

            OneClick = isOneClick;
            Advanced = isAdvanced;
            // Removes the previous control so that only the newly built list sits in the stack.
            this.ListViewStack.Children.Clear();

            if (isOneClick)
            {
                // The one-click modes use a fixed orientation colour, while the other modes take
                // FilterBgColor from the application resources.
                QuoteViewModel.OriantationColor = Xamarin.Forms.Color.FromHex("#20387B");
                if (!isAdvanced)
                {
                    OneClickSimpleQuotesListView = new OneClickSimpleQuotesListView(QuoteViewModel);
                    SimpleListView = null;
                    SimpleListViewAdvanceMode = null;
                    OneClickQuotesListView = null;
                    QuoteViewModel.CurrentListView = OneClickSimpleQuotesListView.OneClickTradingQuoteList;
                    this.ListViewStack.Children.Add(OneClickSimpleQuotesListView);
                    OneClickSimpleQuotesListView.Margin = 0;
                    OneClickSimpleQuotesListView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    OneClickSimpleQuotesListView.OneClickTradingQuoteList.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                }
                else
                {
                    OneClickQuotesListView = new OneClickQuotesListView(QuoteViewModel);
                    SimpleListView = null;
                    SimpleListViewAdvanceMode = null;
                    OneClickSimpleQuotesListView = null;
                    QuoteViewModel.CurrentListView = OneClickQuotesListView.OneClickTradingQuoteList;
                    this.ListViewStack.Children.Add(OneClickQuotesListView);
                    OneClickQuotesListView.Margin = 0;
                    OneClickQuotesListView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    OneClickQuotesListView.OneClickTradingQuoteList.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                }
            }
            else
            {
                QuoteViewModel.OriantationColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["FilterBgColor"];
                if (!isAdvanced)
                {
                    SimpleListView = new SimpleListView(QuoteViewModel);
                    OneClickQuotesListView = null;
                    OneClickSimpleQuotesListView = null;
                    SimpleListViewAdvanceMode = null;
                    QuoteViewModel.CurrentListView = SimpleListView.QuoteList;
                    this.ListViewStack.Children.Add(SimpleListView);
                    SimpleListView.Margin = 0;
                    SimpleListView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    SimpleListView.QuoteList.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                }
                else
                {
                    SimpleListViewAdvanceMode = new SimpleListViewAdvanceMode(QuoteViewModel);
                    OneClickQuotesListView = null;
                    SimpleListView = null;
                    OneClickSimpleQuotesListView = null;
                    QuoteViewModel.CurrentListView = SimpleListViewAdvanceMode.QuoteList;
                    this.ListViewStack.Children.Add(SimpleListViewAdvanceMode);
                    SimpleListViewAdvanceMode.Margin = 0;
                    SimpleListViewAdvanceMode.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    SimpleListViewAdvanceMode.QuoteList.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                }
            }

            // Whichever control was built, its list is bound to the view model's Symbols and
            // refreshed, and ExecuteQuoteSearch then runs no matter which header entry is
            // selected.
            this.QuoteViewModel.CurrentListView.ItemsSource = this.QuoteViewModel.Symbols;
            this.QuoteViewModel.CurrentListView.DataSource.Refresh();
            this.QuoteViewModel.ExecuteQuoteSearch();
        }
        #endregion

        #region Buttons Events

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exceptions raised while building CustomizeMWPage, or while starting the navigation, are
        /// reported through TrackError instead of being thrown on.
        /// </summary>
        private void CustomizeMW(object sender, EventArgs e)
        {
            try
            {
                VertexAppManager.Instance.Navigation.PushAsync(new CustomizeMWPage(this.QuoteViewModel));
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// Headers the collection view_ selection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void headerCollectionView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Clears the flag on the previously selected entry and sets it on the new one, so the
            // header template can show a single selection. The search is then chosen by comparing
            // the entry's display name with the localized Watchlist and All texts; any other entry
            // runs the grouped search with its GroupID.
            var sfListView = sender as SfListView;
            if (sfListView != null)
            {
                // If ItemsSource is not an ObservableCollection of SymbolGroupModel, the
                // null-conditional yields null and no previous flag is cleared.
                var previousItem = (sfListView.ItemsSource as ObservableCollection<SymbolGroupModel>)?.FirstOrDefault(x => x.IsSelected);
                if (previousItem != null)
                {
                    previousItem.IsSelected = false;
                }

                var selectedItem = sfListView.SelectedItem as SymbolGroupModel;
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                    if (string.Equals(selectedItem.Name, LocalizationResourceManager.Current.GetValue("Watchlist"), StringComparison.OrdinalIgnoreCase))
                    {
                        this.QuoteViewModel.ExecuteFavQuotesSearch();
                    }
                    else if (string.Equals(selectedItem.Name, LocalizationResourceManager.Current.GetValue("All"), StringComparison.OrdinalIgnoreCase))
                    {
                        this.QuoteViewModel.ExecuteQuoteSearch();
                    }
                    else
                    {
                        this.QuoteViewModel.ExecuteGroupedQoutedSearch(selectedItem.GroupID);
                    }
                }
            }
        }

        /// <summary>
        /// Re-filtered from the symbols buffer on every access. Kept symbols have Type 1, are
        /// visible, used and displayed, and have an Id other than 1. AlertsSymbols applies the same
        /// filter except for IsDisplay.
        /// </summary>
        public List<MWSymbol> Symbols => VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(symbol => symbol.Type == 1 && symbol.IsVisible == true && symbol.IsUsed == true && symbol.IsDisplay == true && symbol.Id != 1).ToList();

        public List<MWSymbol> AlertsSymbols => VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(symbol => symbol.Type == 1 && symbol.IsVisible == true && symbol.IsUsed == true && symbol.Id != 1).ToList();

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            // With no eligible symbols, the alert page is not opened; instead a toast is shown and
            // the user name and account ID are written to the journal.
            if (AlertsSymbols.Count == 0)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSymbols"), true, false);
                App.SaveInJournal($"No symbols for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AlertPage());
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// The steps run in a fixed order. IsPageLoaded is cleared, the list is bound, then
        /// MakeFavCollection clears SymbolGroupCollection and adds the Watchlist and All entries.
        /// Only after that can RefreshGroupCollection append the groups. CheckListIsGrouped comes
        /// last, selects the first entry and sets IsPageLoaded again. BuildMW does not wait for the
        /// task it schedules.
        /// </summary>
        public void BuildMW()
        {
            Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                QuoteViewModel.IsPageLoaded = false;
                SetListItemSources();
                MakeFavCollection();
                RefreshGroupCollection();
                CheckListIsGrouped();
            });
        }

        /// <summary>
        /// The one-click amount is reloaded from preferences only while one-click trading is on.
        /// </summary>
        public void SetListItemSources()
        {
            if (QuoteViewModel.IsOneClickTradingEnabled)
                VertexAppManager.Instance.QuotePage.QuoteViewModel.OneClickTradingAmount = App.ReadPreferences("OneClickTradingAmount");

            QuoteViewModel.CurrentListView.ItemsSource = this.QuoteViewModel.Symbols;
            QuoteViewModel.CurrentListView.DataSource.Refresh();
        }

        /// <summary>
        /// A Watchlist entry is added only when at least one displayed symbol is a favorite. With
        /// grouping enabled, the groups follow later and IsGroupingListExist stays true even if
        /// nothing is added. With grouping disabled, Watchlist and All are both added when
        /// favorites exist. For example, three symbols with no favorites leave the collection empty
        /// and both header flags false, so CheckListIsGrouped runs ExecuteQuoteSearch.
        /// </summary>
        public void MakeFavCollection()
        {
            this.QuoteViewModel.SymbolGroupCollection.Clear();
            isWatchListEmpty = true;
            foreach (var symbol in this.QuoteViewModel.Symbols)
            {
                if (symbol.Value.IsDisplay && symbol.Value.IsFavorite)
                {
                    isWatchListEmpty = false;
                    QuoteViewModel.IsGroupingListExist = true;
                    break;
                }
            }

            if (QuoteViewModel.IsGroupingListEnabled)
            {
                if (!isWatchListEmpty)
                {
                    this.QuoteViewModel.SymbolGroupCollection.Add(new SymbolGroupModel
                    {
                        Name = LocalizationResourceManager.Current.GetValue("Watchlist"),
                        IsSelected = false,
                        GroupID = 99999,
                    });
                }

                QuoteViewModel.IsGroupingListExist = true;
            }
            else
            {
                if (!isWatchListEmpty)
                {
                    this.QuoteViewModel.SymbolGroupCollection.Add(new SymbolGroupModel
                    {
                        Name = LocalizationResourceManager.Current.GetValue("Watchlist"),
                        IsSelected = false,
                        GroupID = 99999,
                    });
                    this.QuoteViewModel.SymbolGroupCollection.Add(new SymbolGroupModel
                    {
                        Name = LocalizationResourceManager.Current.GetValue("All"),
                        IsSelected = false,
                        GroupID = 99998,
                    });
                    QuoteViewModel.IsGroupingListExist = true;
                }
                else
                {
                    QuoteViewModel.IsGroupingListExist = false;
                }
            }

            // The header strip is shown exactly when a grouping list exists.
            QuoteViewModel.IsHeaderListExist = QuoteViewModel.IsGroupingListExist;
        }
        /// <summary>
        /// Appends one entry for each group that has at least one symbol whose ParentId equals the
        /// group Id, in the enumeration order of SymbolGroups. It adds to the entries left by
        /// MakeFavCollection and never clears the collection itself.
        /// </summary>
        public void RefreshGroupCollection()
        {
            if (QuoteViewModel.IsGroupingListEnabled)
            {
                foreach (var item in this.QuoteViewModel.SymbolGroups)
                {
                    if (this.QuoteViewModel.Symbols.Count(x => x.Value.ParentId == item.Value.Id) > 0)
                    {
                        this.QuoteViewModel.SymbolGroupCollection.Add(new SymbolGroupModel
                        {
                            Name = item.Value.Name,
                            IsSelected = false,
                            GroupID = item.Value.Id,
                        });
                    }
                }
            }
        }

        /// <summary>
        /// When the collection has entries, the first one is selected. If favorites exist that
        /// entry is Watchlist, so the favorites search runs. Otherwise it is the first group: for
        /// example, groups with Ids 5 and 7 that both hold symbols give
        /// ExecuteGroupedQoutedSearch(5). An empty collection falls back to a refresh and the full
        /// quote search.
        /// </summary>
        public void CheckListIsGrouped()
        {
            // Set before any search runs, undoing the false value written at the start of BuildMW.
            QuoteViewModel.IsPageLoaded = true;

            if (QuoteViewModel.IsGroupingListExist)
            {
                var previousItem = this.QuoteViewModel.SymbolGroupCollection?.FirstOrDefault(x => x.IsSelected);
                if (previousItem != null)
                {
                    previousItem.IsSelected = false;
                }

                if (QuoteViewModel.SymbolGroupCollection.Count > 0)
                {
                    QuoteViewModel.IsGroupingListExist = true;
                    var firstItem = this.QuoteViewModel.SymbolGroupCollection[0];
                    if (firstItem != null)
                    {
                        firstItem.IsSelected = true;
                        if (isWatchListEmpty)
                        {
                            QuoteViewModel.ExecuteGroupedQoutedSearch(firstItem.GroupID);
                        }
                        else
                        {
                            QuoteViewModel.ExecuteFavQuotesSearch();
                        }
                    }
                }
                else
                {
                    QuoteViewModel.IsGroupingListExist = false;
                    QuoteViewModel.CurrentListView.DataSource.Refresh();
                    QuoteViewModel.ExecuteQuoteSearch();
                }
            }
            else
            {
                QuoteViewModel.ExecuteQuoteSearch();
            }
        }

        #endregion

        /// <summary>
        /// Each click flips the flyout between shown and hidden.
        /// </summary>
        private void SfButton_Clicked(object sender, EventArgs e)
        {
            VertexAppManager.Instance.FlyoutPage1.IsPresented = !VertexAppManager.Instance.FlyoutPage1.IsPresented;
        }

        /// <summary>
        /// Keeps the app-wide InfoboxFocused flag in step with the focus of informationBox; the
        /// Unfocused handler below clears it.
        /// </summary>
        private void informationBox_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            VertexAppManager.Instance.InfoboxFocused = true;
        }

        private void informationBox_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            VertexAppManager.Instance.InfoboxFocused = false;
        }
    }

}
