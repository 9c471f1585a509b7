/*
 * Shows a reorderable quote list bound to a QuoteViewModel, which the constructor must receive
 * before any handler runs. When a drag ends with a drop, a background task renumbers every
 * displayed symbol by its position. The new number goes into one index field, both on the
 * in-memory symbol and in its SQLite row. The index field is picked from the view model's grouping
 * state. Other handlers adjust swipe distances by direction, forward a button's item to the
 * favorite command, and collapse the page's information expander when the list is dragged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.Responses;
using SyneTro.Models;
using SyneTro.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Essentials;


namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleListView : ContentView
    {

        /// <summary>
        /// Shared by every handler below and also used as the binding context for the XAML.
        /// </summary>
        QuoteViewModel QuoteViewModel;
        public SimpleListView(QuoteViewModel quoteViewModel)
        {
            InitializeComponent();

            this.QuoteViewModel = quoteViewModel;
            this.BindingContext = this.QuoteViewModel;
            quoteList.ItemDragging += QuoteList_ItemDragging;
        }

        private void QuoteList_ItemDragging(object sender, ItemDraggingEventArgs e)
        {

            try
            {
                if (e.Action == DragAction.Drop)
                {
                    Task.Run(async () =>
                    {
                        // Evaluated once per drop: true only when a grouping list exists and a
                        // group is named "watchlist", in any letter case.
                        var isFavGroupSelected = QuoteViewModel.IsGroupingListExist == true && QuoteViewModel.SymbolGroupCollection.Any(x => string.Equals(x.Name, "watchlist", StringComparison.OrdinalIgnoreCase));

                        await Task.Delay(250);
                        // The displayed order is copied on the UI thread so later list changes
                        // cannot disturb the walk below.
                        var displayedItems = await Device.InvokeOnMainThreadAsync(() => QuoteListDataSource.DisplayItems.Cast<KeyValuePair<long, MWSymbol>>().ToList());
                        // Zero-based display position written into the chosen index, so the third
                        // displayed item gets 2.
                        int tempIndex = 0;
                    foreach (KeyValuePair<long, MWSymbol> keyValue in displayedItems)
                    {
                        {
                                var symbol = keyValue.Value;
                                var dbSymbol = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
                                // A symbol with no row yet is inserted with its current values,
                                // then gets its new index through the update below.
                                if (dbSymbol == null)
                                    VertexAppManager.Instance.DBConn.db.Insert(dbSymbol = new SqliteDB.SymbolDB { IsVisible = symbol.IsDisplay, SymbolName = symbol.Name, Index = symbol.AllIndex, GroupingIndex = symbol.GroupingIndex, FavIndex = symbol.FavoritIndex, IsFavorite = symbol.IsFavorite });

                                if (dbSymbol != null)
                                {
                                    // Only one index is rewritten per drop. The watchlist check
                                    // takes precedence, then the grouping index; otherwise
                                    // AllIndex and Index are rewritten.
                                    if (isFavGroupSelected)
                                    {
                                        symbol.FavoritIndex = tempIndex;
                                        dbSymbol.FavIndex = tempIndex;
                                    }
                                    else if (QuoteViewModel.IsGroupingListEnabled)
                                    {
                                        symbol.GroupingIndex = tempIndex;
                                        dbSymbol.GroupingIndex = tempIndex;
                                    }
                                    else
                                    {
                                        symbol.AllIndex = tempIndex;
                                        dbSymbol.Index = tempIndex;
                                    }

                                    VertexAppManager.Instance.DBConn.db.Update(dbSymbol);
                                }

                                // Incremented even when no row exists, so numbers always match
                                // display positions.
                                tempIndex += 1;
                            }

                        }
                        // One commit after all rows are updated.
                        VertexAppManager.Instance.DBConn.db.Commit();

                    });
                }
               
            }//----End of try
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        public SfListView QuoteList
        {
            get
            {
                return quoteList;
            }
        }

        public Syncfusion.DataSource.DataSource QuoteListDataSource
        { get { return quoteList.DataSource; } }

        private void oneClickTradingQuoteList_Swiping(object sender, Syncfusion.ListView.XForms.SwipingEventArgs e)
        {
            // A left swipe gets offset 270 with threshold 140; every other direction gets 90 and
            // 45.
            if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Left)

            {
                this.QuoteList.SwipeOffset = 270;
                this.QuoteList.SwipeThreshold = 140;
            }
            else
            {
                this.QuoteList.SwipeOffset = 90;
                this.QuoteList.SwipeThreshold = 45;
            }
        }

        private void oneClickTradingQuoteList_SwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {

        }

        private void oneClickTradingQuoteList_SwipeReset(object sender, Syncfusion.ListView.XForms.ResetSwipeEventArgs e)
        {

        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Unboxing cast: throws if CommandParameter is not a KeyValuePair<long, MWSymbol>, and
            // the sender must be a Button.
            var temp = (KeyValuePair<long, MWSymbol>)(sender as Button).CommandParameter;
            QuoteViewModel.AddSymbolToFavoriteCommand1.Execute(temp);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

        }

        private void quoteList_ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState == ScrollState.Dragging)
            {
                // Collapses the information box as soon as the user starts dragging the list.
                QuoteViewModel.QuotePage.informationBox.MainExpander.IsExpanded = false;
            }
        }
    }
}
