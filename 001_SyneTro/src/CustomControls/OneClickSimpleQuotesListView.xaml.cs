/*
 * Shows one-click trading quotes in a Syncfusion list whose binding context is the QuoteViewModel
 * passed to the constructor, and routes every row action to that view model. Buy and sell buttons
 * read the symbol from their CommandParameter and either push the disclaimer page or run the
 * trade, depending on a stored preference. Dropping a dragged row starts a background task that
 * writes new order indexes for every displayed symbol, both on the symbol objects and in the
 * SQLite symbol table. Swipe handlers pick the swipe width from the direction, record the swiped
 * row on the view model and clear it after a short delay.
 */
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.ViewModels;
using SyneTro.Views;
using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    
    public partial class OneClickSimpleQuotesListView : ContentView
    {

        /// <summary>
        /// The single view model used for binding, trades, favourites, swipe state and the reorder
        /// mode checks.
        /// </summary>
        private QuoteViewModel QuoteViewModel;
        public OneClickSimpleQuotesListView(QuoteViewModel quoteViewModel)
        {
            InitializeComponent();
            QuoteViewModel = quoteViewModel;
            this.BindingContext = QuoteViewModel;
            oneClickTradingQuoteList.ItemDragging += OneClickTradingQuoteList_ItemDragging;
        }
        private async void buyButton_Clicked(object sender, EventArgs e)
        {

            // The cast expects the button's CommandParameter to be an MWSymbol itself, unlike the
            // favourite button below, which passes the whole key/value pair.
            var mwSymbol = (Responses.MWSymbol)((Button)sender).CommandParameter;
            // While the preference equals "true" in any letter case, the disclaimer page is pushed
            // and no trade runs; any other value lets the buy go through.
            if (String.Equals(App.ReadPreferences("FirstTimeOneClickTradingDisclaimer"), "true", StringComparison.OrdinalIgnoreCase))
            {
                await VertexAppManager.Instance.Navigation.PushAsync(new OneClickTradingDisclaimerPage());
               
            }
            else
            {
                QuoteViewModel.ExecuteBuy(mwSymbol);
               
            }

        }

        private async void sellButton_Clicked(object sender, EventArgs e)
        {

            var mwSymbol = (Responses.MWSymbol)((Button)sender).CommandParameter;
            if (String.Equals(App.ReadPreferences("FirstTimeOneClickTradingDisclaimer"), "true", StringComparison.OrdinalIgnoreCase))
            {
                await VertexAppManager.Instance.Navigation.PushAsync(new OneClickTradingDisclaimerPage());

            }
            else
            {
                QuoteViewModel.ExecuteSell(mwSymbol);
                
            }
        }

        void OneClickTradingQuoteList_ItemDragging(object sender, ItemDraggingEventArgs e)
        {
            try
            {
                // Only the final drop saves anything; the other drag actions fall through
                // untouched.
                if (e.Action == DragAction.Drop)
                {
                    // The task is not awaited, so the catch below only sees errors raised while
                    // starting it, not those inside the task.
                    Task.Run(async () =>
                    {
                        // The index field to rewrite is chosen once per drop: favourite index when
                        // a group named "watchlist" exists, else grouping index when grouping is
                        // enabled, else the all-symbols index.
                        var isFavGroupSelected = QuoteViewModel.IsGroupingListExist && QuoteViewModel.SymbolGroupCollection.Any(x => string.Equals(x.Name, "watchlist", StringComparison.OrdinalIgnoreCase));

                        await Task.Delay(250);
                        // Every displayed row advances the position, so the saved indexes match
                        // display positions; a row with no database record gets one.
                        int position = 0;
                        // The displayed order is copied on the UI thread so later list changes
                        // cannot disturb the walk below.
                        var displayedItems = await Device.InvokeOnMainThreadAsync(() => OneClickTradingQuoteListDataSource.DisplayItems.Cast<KeyValuePair<long, Responses.MWSymbol>>().ToList());
                        // Example: rows shown as C, A, B after C is dragged to the top in
                        // all-symbols mode give C AllIndex 0, A 1 and B 2, in memory and in the
                        // database.
                        foreach (KeyValuePair<long, Responses.MWSymbol> item in displayedItems)

                        {
                            var mwSymbol = item.Value;
                            var symbolDBModel = VertexAppManager.Instance.DBConn.SelectSymbol(mwSymbol.Name);
                            // A new record starts from the symbol's current indexes; the chosen
                            // one is overwritten just below.
                            if (symbolDBModel == null)
                                VertexAppManager.Instance.DBConn.db.Insert(symbolDBModel = new SqliteDB.SymbolDB { IsVisible = mwSymbol.IsDisplay, SymbolName = mwSymbol.Name, Index = mwSymbol.AllIndex, GroupingIndex = mwSymbol.GroupingIndex, FavIndex = mwSymbol.FavoritIndex, IsFavorite = mwSymbol.IsFavorite });
                            // The insert assigns the variable, so a newly created record also gets
                            // its index set and updated.
                            if (symbolDBModel != null)
                            {
                                if (isFavGroupSelected)
                                {
                                    mwSymbol.FavoritIndex = position;
                                    symbolDBModel.FavIndex = position;
                                }

                                else if (QuoteViewModel.IsGroupingListEnabled)
                                {
                                    mwSymbol.GroupingIndex = position;
                                    symbolDBModel.GroupingIndex = position;
                                }

                                else
                                {
                                    mwSymbol.AllIndex = position;
                                    symbolDBModel.Index = position;
                                }

                                VertexAppManager.Instance.DBConn.db.Update(symbolDBModel);
                            }

                            position++;
                        }
                        // Commit runs once, after every displayed row has been updated.
                        VertexAppManager.Instance.DBConn.db.Commit();

                    });
                }


            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }

        }

        public SfListView OneClickTradingQuoteList
        {
            get { return this.oneClickTradingQuoteList; }
        }
        /// <summary>
        /// The drop handler reads DisplayItems from here, so the saved order follows what the list
        /// currently shows.
        /// </summary>
        public Syncfusion.DataSource.DataSource OneClickTradingQuoteListDataSource
        {
            get { return this.oneClickTradingQuoteList.DataSource; }
        }

        private void oneClickTradingQuoteList_Swiping(object sender, SwipingEventArgs e)
        {
            // Left swipes open a 270-wide area and right swipes a 90-wide one; each threshold is
            // about half its offset.
            if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Left)
            {
                OneClickTradingQuoteList.SwipeOffset = 270;
                OneClickTradingQuoteList.SwipeThreshold = 140;
               
            }
            else
            {
                OneClickTradingQuoteList.SwipeOffset = 90;
                OneClickTradingQuoteList.SwipeThreshold = 45;
            }
        }

        void oneClickTradingQuoteList_SwipeStarted(System.Object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
            // The data source item is cast to a key/value pair, so items must be
            // KeyValuePair<long, MWSymbol>.
            QuoteViewModel.SwipedSymbol = (KeyValuePair<long, Responses.MWSymbol>)oneClickTradingQuoteList.DataSource.GetItemAt(e.ItemIndex);

        }
        void oneClickTradingQuoteList_SwipeReset(object sender, ResetSwipeEventArgs e)
        {
            Task.Run(async () =>
            {
                
                await Task.Delay(200);
                // A key of -1 with a null symbol marks that no row is swiped; it is set 200 ms
                // after the reset, off the UI thread.
                QuoteViewModel.SwipedSymbol = new KeyValuePair<long, Responses.MWSymbol>(-1, null);
            });
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            var mwSymbol = (KeyValuePair<long, Responses.MWSymbol>)((Button)sender).CommandParameter;
            QuoteViewModel.AddSymbolToFavoriteCommand1.Execute(mwSymbol);
        }

        void oneClickTradingQuoteList_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            // Starting a finger drag on the list collapses the quote page's information box
            // expander.
            if (e.ScrollState == Syncfusion.ListView.XForms.ScrollState.Dragging)
            {
                var oneClickTradingPage = QuoteViewModel.QuotePage;
                oneClickTradingPage.informationBox.MainExpander.IsExpanded = false;
            }
        }
    }
}
