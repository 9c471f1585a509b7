/*
 * Shows quotes in a Syncfusion list view that can be reordered by drag and swiped, and writes the
 * new order to the symbol database. The constructor builds the item template, binds the control to
 * the given QuoteViewModel and hooks the drag handler. After a drop, a background task reads the
 * displayed order and gives each symbol its position. It writes that position to one of three
 * index fields, chosen from the view model's state, both on the symbol and on its database row.
 * Other handlers set the swipe distance by direction, pass a tapped row to the favorite command
 * and collapse the page's information box on scroll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using SyneTro.Responses;
using SyneTro.ViewModels;

namespace SyneTro.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleListViewAdvanceMode : ContentView
    {
        #region Private Variables

        /// <summary>
        /// Set once in the constructor and used as both the binding context and the source of state
        /// for the drag, button and scroll handlers.
        /// </summary>
        private QuoteViewModel QuoteViewModel;

        #endregion
        #region Public Variables

        public SfListView QuoteList
        {
            get { return quoteList; }

        }
        public Syncfusion.DataSource.DataSource QuoteListDataSource
        {
            get { return quoteList.DataSource; }
        }

        #endregion

        #region Constructors

        public SimpleListViewAdvanceMode(QuoteViewModel quoteViewModel)
        {
            InitializeComponent();
            // Each generated item template gets this control as its parent value.
            quoteList.ItemTemplate = new DataTemplate(new QuoteItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            QuoteViewModel = quoteViewModel;
            this.BindingContext = QuoteViewModel;
            quoteList.ItemDragging += QuoteList_ItemDragging;
        }

        #endregion
        #region DragDrop Functions

        private void QuoteList_ItemDragging(object sender, ItemDraggingEventArgs e)
        {
            try
            {
                // Only the drop step rewrites indexes.
                if (e.Action == DragAction.Drop)
                {
                    Task.Run(async () =>
                    {
                        // The favorites branch is taken only when grouping is on and some group is
                        // named "watchlist" in any letter case.
                        bool isFavGroupSelected = QuoteViewModel.IsGroupingListExist &&
                                                  QuoteViewModel.SymbolGroupCollection.Any(x =>
                                                      string.Equals(x.Name, "watchlist", StringComparison.OrdinalIgnoreCase));
                        // The pause comes before the displayed order is read, so the read follows
                        // the drop.
                        await Task.Delay(250);
                        // The displayed order is copied on the UI thread so later list changes
                        // cannot disturb the walk below.
                        var displayedItems = await Device.InvokeOnMainThreadAsync(() => QuoteListDataSource.DisplayItems.Cast<KeyValuePair<long, MWSymbol>>().ToList());
                        // The index is the position in the displayed order. The third row shown,
                        // for example, gets index 2 whatever its old value was.
                        var index = 0;
                        foreach (KeyValuePair<long, MWSymbol> entry in displayedItems)

                        {
                            MWSymbol symbol = entry.Value;
                            var databaseSymbol = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
                            // A symbol missing from the database gets its row here.
                            if (databaseSymbol == null)
                                VertexAppManager.Instance.DBConn.db.Insert(databaseSymbol = new SqliteDB.SymbolDB { IsVisible = symbol.IsDisplay, SymbolName = symbol.Name, Index = symbol.AllIndex, GroupingIndex = symbol.GroupingIndex, FavIndex = symbol.FavoritIndex, IsFavorite = symbol.IsFavorite });
                            // The row was either found or inserted just above, so every displayed
                            // symbol reaches this branch.
                            if (databaseSymbol != null)
                            {
                                // Only one index field changes per drop: the favorites index
                                // first, then the grouping index when grouping is enabled, and
                                // otherwise the index for all symbols.
                                if (isFavGroupSelected)
                                {
                                    symbol.FavoritIndex = index;
                                    databaseSymbol.FavIndex = index;
                                }
                                else if (QuoteViewModel.IsGroupingListEnabled)
                                {
                                    symbol.GroupingIndex = index;
                                    databaseSymbol.GroupingIndex = index;
                                }
                                else
                                {
                                    symbol.AllIndex = index;
                                    databaseSymbol.Index = index;
                                }
                                // Each row is updated on its own, and the changes are committed
                                // together after the loop.
                                VertexAppManager.Instance.DBConn.db.Update(databaseSymbol);
                            }
                            index++;
                        }
                        // The commit runs once, after every displayed symbol has been updated.
                        VertexAppManager.Instance.DBConn.db.Commit();
                    });
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }

        }
        #endregion
        #region Events

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
        }


        private void oneClickTradingQuoteList_Swiping(object sender, SwipingEventArgs e)
        {
            // A left swipe reveals a wider area (270) than any other direction (90). In both cases
            // the threshold is just over or exactly half the offset.
            if (e.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Left)
            {
                QuoteList.SwipeOffset = 270;
                QuoteList.SwipeThreshold = 140;
            }
            else
            {
                QuoteList.SwipeOffset = 90;
                QuoteList.SwipeThreshold = 45;
            }
        }

        private void oneClickTradingQuoteList_SwipeStarted(object sender, Syncfusion.ListView.XForms.SwipeStartedEventArgs e)
        {
        }

        private void oneClickTradingQuoteList_SwipeReset(object sender, ResetSwipeEventArgs e)
        {
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            // The button's CommandParameter must hold the row's key and symbol pair. Any other
            // value makes this cast throw.
            KeyValuePair<long, MWSymbol> keyvalue = (KeyValuePair<long, MWSymbol>)button.CommandParameter;
            QuoteViewModel.AddSymbolToFavoriteCommand1.Execute(keyvalue);
        }

        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
        }
        void quoteList_ScrollStateChanged(object sender, Syncfusion.ListView.XForms.ScrollStateChangedEventArgs e)
        {
            // Only a drag by the user collapses the information box. Other scroll states leave it
            // as it is.
            if (e.ScrollState == Syncfusion.ListView.XForms.ScrollState.Dragging)
            {
                QuoteViewModel.QuotePage.informationBox.MainExpander.IsExpanded = false;
            }
        }
        #endregion
    }
}
