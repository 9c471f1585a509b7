/*
 * Drives a Syncfusion list of MWSymbol quotes for one-click trading against a QuoteViewModel that
 * is passed to the constructor and also used as the binding context. Button and swipe handlers
 * pass the tapped or swiped symbol to the view model. A drop handler renumbers every displayed
 * symbol and writes the new positions to the SQLite symbol table. Scrolling by drag collapses the
 * quote page's information expander.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using SyneTro.Responses;
using SyneTro.Views;

namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneClickQuotesListView : ContentView
    {
        /// <summary>
        /// Assigned once in the constructor and read by every handler below.
        /// </summary>
        QuoteViewModel QuoteViewModel;


        public OneClickQuotesListView (QuoteViewModel quoteViewModel)
		{
			InitializeComponent ();

            QuoteViewModel = quoteViewModel;
            BindingContext = QuoteViewModel;
            // Subscribed after InitializeComponent, because the list control is created there.
            oneClickTradingQuoteList.ItemDragging += OneClickTradingQuoteList_ItemDragging;
		}

        private async void sellButton_Clicked(object sender, EventArgs e)
        {
            var data = (MWSymbol)((Button)sender).CommandParameter;

            // When this preference reads "true" (case-insensitive), the disclaimer page is pushed
            // and no sell is executed on this click.
            if (string.Equals(App.ReadPreferences("FirstTimeOneClickTradingDisclaimer"), "true", StringComparison.OrdinalIgnoreCase))
            {
                
                await VertexAppManager.Instance.Navigation.PushAsync(new OneClickTradingDisclaimerPage());
            }
            else
            {
                QuoteViewModel.ExecuteSell(data);
            }
            
        }


        private void OneClickTradingQuoteList_ItemDragging(object sender, ItemDraggingEventArgs e)
        {
            try
            {
                if (e.Action == DragAction.Drop)
                {
                    // The watchlist check runs on a pool thread. After a 250 ms wait, the
                    // renumbering runs on the main thread, reading the list's current DisplayItems
                    // order.
                    Task.Run(async () =>
                    {
                        var isFavGroupSelected = QuoteViewModel.IsGroupingListExist &&
                        QuoteViewModel.SymbolGroupCollection.Any(x => string.Equals(x.Name, "watchlist", StringComparison.OrdinalIgnoreCase));

                        await Task.Delay(250);

                        await Device.InvokeOnMainThreadAsync(() =>
                        {
                        // i is the display position, so the third shown item gets index 2.
                        int i = 0;
                        foreach (KeyValuePair<long, MWSymbol> item in OneClickTradingQuoteListDataSource.DisplayItems)
                        {
                            var symbol = item.Value;
                            var dbSymbol = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
                            // A symbol with no row yet gets one built from its in-memory values.
                            // That row then receives the new index through the Update below like
                            // any other.
                            if (dbSymbol == null)
                                VertexAppManager.Instance.DBConn.db.Insert(dbSymbol = new SqliteDB.SymbolDB { IsVisible = symbol.IsDisplay, SymbolName = symbol.Name, Index = symbol.AllIndex, GroupingIndex = symbol.GroupingIndex, FavIndex = symbol.FavoritIndex, IsFavorite = symbol.IsFavorite });
                            if (dbSymbol != null)
                            {
                                // Only one index is rewritten. FavIndex is used when grouping
                                // exists and a group named watchlist is present, GroupingIndex
                                // when grouping is enabled, and otherwise AllIndex/Index. The
                                // model and the row get the same value.
                                if (isFavGroupSelected)
                                {
                                    symbol.FavoritIndex = i;
                                    dbSymbol.FavIndex = i;
                                }
                                else if (QuoteViewModel.IsGroupingListEnabled)
                                {
                                    symbol.GroupingIndex = i;
                                    dbSymbol.GroupingIndex = i;
                                }
                                else
                                {
                                    symbol.AllIndex = i;
                                    dbSymbol.Index = i;
                                }
                                VertexAppManager.Instance.DBConn.db.Update(dbSymbol);
                            }
                            i++;
                        }
                        // Runs once, after every row has been updated.
                        VertexAppManager.Instance.DBConn.db.Commit();
                        });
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
            get
            {
                return oneClickTradingQuoteList;
            }
        }

        public Syncfusion.DataSource.DataSource OneClickTradingQuoteListDataSource
        {
            get
            {
                return oneClickTradingQuoteList.DataSource;
            }
        }

        private void oneClickTradingQuoteList_Swiping(object sender, SwipingEventArgs e)
        {
            // A right swipe opens wider (offset 270, threshold 140) than any other direction (90,
            // 45). In both cases the threshold is about half the offset.
            if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Right)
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

        private void oneClickTradingQuoteList_SwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
            // Records the swiped item so the view model can act on it from its swipe actions.
            QuoteViewModel.SwipedSymbol = (KeyValuePair<long, MWSymbol>)OneClickTradingQuoteList.DataSource.GetItemAt(e.ItemIndex);
        }

        private void oneClickTradingQuoteList_SwipeReset(object sender, ResetSwipeEventArgs e)
        {
            // After 200 ms, SwipedSymbol is reset to the pair with key -1 and a null symbol.
            Task.Run(async () =>
            {
                await Task.Delay(200);
                QuoteViewModel.SwipedSymbol = new KeyValuePair<long, MWSymbol>(-1, null);
            });
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
           
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            var data = (MWSymbol)((Button)sender).CommandParameter;
            // Wraps the symbol in the same long-keyed pair shape the list's items use, keyed by
            // its Id.
            QuoteViewModel.AddSymbolToFavoriteCommand1.Execute(new KeyValuePair<long, MWSymbol>(data.Id, data));

        }

        private void oneClickTradingQuoteList_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            // Only Dragging collapses the expander; other scroll states leave it as it is.
            if (e.ScrollState == ScrollState.Dragging)
            {
                QuoteViewModel.QuotePage.informationBox.MainExpander.IsExpanded = false;
            }
        }
    }
}
