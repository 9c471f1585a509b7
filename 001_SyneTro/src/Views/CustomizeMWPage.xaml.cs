/*
 * Shows the market watch symbols in groups and lets the user pick which of them are displayed. The
 * constructor gives each symbol a group header and sets the select-all button text. Tapping a
 * group header image switches TempIsDisplay for every symbol in that group and then redraws the
 * header. Save copies the temporary flags into IsDisplay and writes each symbol to SQLite,
 * inserting or updating by name. It then commits, rebuilds the market watch, reloads the quotes
 * list if it was empty, and leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.DataSource;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    /// <summary>
    /// Lets the user choose which symbols are shown in the market watch
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomizeMWPage : ContentPage
    {
        /// <summary>
        /// A list view which is used to show the symbols
        /// </summary>
        public SfListView ListView => listView;

        /// <summary>
        /// A data source which is used to handle the symbols of the list view
        /// </summary>
        public DataSource ListDataSource => listView.DataSource;

        #region Constructor

        /// <summary>
        /// Constructor of customize MW page
        /// </summary>
        /// <param name="quotesViewModel">ViewModel of the quotes page</param>
        public CustomizeMWPage( QuoteViewModel quotesViewModel )
        {
            // This must run first because the searchBar and btn controls used in SetDefaultValues
            // come from the XAML, and ViewModel is only a cast of BindingContext.
            InitializeComponent();
            // This must be assigned before SetDefaultValues, which reads SymbolGroups from it.
            QuotesViewModel = quotesViewModel;
            ViewModel.CustomizeMWPage = this;
            SetDefaultValues();

            // When the quotes list shows no items yet, Save later forces it to reload.
            if ( QuotesViewModel.CurrentListView.DataSource.DisplayItems.Count == 0 )
                RefreshList = true;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// ViewModel of the quotes page
        /// </summary>
        public QuoteViewModel QuotesViewModel;

        /// <summary>
        /// This is set only in the constructor and read only by Save_Clicked.
        /// </summary>
        private bool RefreshList;
        #endregion

        /// <summary>
        /// Get VewModel
        /// </summary>
        public CustomizeMWViewModel ViewModel => BindingContext as CustomizeMWViewModel;

        private void SetDefaultValues()
        {
            // This stays true unless some selectable symbol is hidden, and it decides which label
            // the select button shows.
            bool allows = true;

            //Grouping Symbol
            foreach (MWSymbol symbol in ViewModel.Symbols)
            {
                // The first group whose Id equals the symbol's ParentId gives the header, and the
                // break stops the search there.
                foreach ( var group in QuotesViewModel.SymbolGroups )
                {
                    if ( group.Value.Id == symbol.ParentId )
                    {
                        symbol.GroupHeader = group.Value.Name;
                        break;
                    }
                }
            }

            foreach ( var symbol in ViewModel.Symbols )
            {
                // Symbols with no matching group are shown under "Others".
                if ( string.IsNullOrEmpty(symbol.GroupHeader) )
                    symbol.GroupHeader = "Others";
            }

            foreach (var symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values)
            {
                // If any visible, used symbol of Type 1 is not displayed, the button offers
                // "SelectAll". If none is, it offers "UnselectAll".
                if ( symbol.IsVisible && symbol.IsUsed && ! symbol.IsDisplay && symbol.Type == 1 )
                    allows = false;
            }

            if ( allows )
                ViewModel.SelectUnselectText = Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("UnselectAll");
            else
                ViewModel.SelectUnselectText = Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("SelectAll");

            //Used to change width according devices
            searchBar.WidthRequest = Application.Current.MainPage.Width*(5.0/8);
            // The page width is split five to three, so a 400-wide page gives a 250-wide search
            // bar and a 150-wide button.
            btn.WidthRequest = Application.Current.MainPage.Width * (3.0 / 8);
        }

        private async void Save_Clicked( object sender, EventArgs e )
        {
            foreach (var symbol in ViewModel.Symbols)
            {
                // Choices made through header taps stay in TempIsDisplay until this copy.
                symbol.IsDisplay = symbol.TempIsDisplay;
                // A symbol that is hidden loses its favourite flag: a favourite set to hidden is
                // saved with IsFavorite false.
                symbol.IsFavorite = symbol.IsDisplay && symbol.IsFavorite;
                // Each symbol is looked up by name, so its row is inserted once and updated after
                // that.
                var record = VertexAppManager.Instance.DBConn.SelectSymbol(symbol.Name);
                if (record == null)
                {
                    // A new row takes the symbol's current indices, so the ordering is kept from
                    // the first save.
                    record = new SqliteDB.SymbolDB { IsVisible = symbol.IsDisplay, SymbolName = symbol.Name, Index = symbol.AllIndex, GroupingIndex = symbol.GroupingIndex, FavIndex = symbol.FavoritIndex , IsFavorite = symbol.IsFavorite};
                    VertexAppManager.Instance.DBConn.db.Insert(record);
                }
                else
                {
                    record.IsVisible = symbol.IsDisplay;
                    record.Index = symbol.AllIndex;
                    record.GroupingIndex = symbol.GroupingIndex;
                    record.FavIndex = symbol.FavoritIndex;
                    record.IsFavorite = symbol.IsFavorite;
                    VertexAppManager.Instance.DBConn.db.Update(record);
                }
            }

            // One commit after the loop writes all the inserts and updates together.
            VertexAppManager.Instance.DBConn.db.Commit();
            // The market watch is rebuilt only after the database holds the new choices.
            VertexAppManager.Instance.QuotePage.BuildMW();

            #region refresh list view for load data
            
            if ( RefreshList )
            {
                // Switching the segment away and back makes the quotes page reload its current
                // mode, and it ends on the index it started from.
                if( QuotesViewModel.QuotePage.ModeSegmentControl.SelectedIndex == 0 )
                {
                    QuotesViewModel.QuotePage.ModeSegmentControl.SelectedIndex = 1;
                    QuotesViewModel.QuotePage.ModeSegmentControl.SelectedIndex = 0;
                }
                else
                {
                    QuotesViewModel.QuotePage.ModeSegmentControl.SelectedIndex = 0;
                    QuotesViewModel.QuotePage.ModeSegmentControl.SelectedIndex = 1;
                }
            }
            #endregion

            // The page is left only after the save and the refresh are done.
            await Navigation.PopAsync();

        }

        /// <summary>
        /// Triggered when tapped on group headers
        /// </summary>
        /// <param name="sender">Image of the group header</param>
        /// <param name="e">Event arguments</param>
        private void HeaderGroupTapped( object sender, EventArgs e )
        {
            try
            {
                // The sender is a group header image, and its BindingContext is the group.
                var image = ( Image )sender;
                var Group = ( GroupResult )image.BindingContext;
                // The symbols are copied into a list before their flags are changed.
                var list = new List<MWSymbol>( Group.Items.ToList<MWSymbol>() );

                // An "Intermediate" or "Selected" header image clears every symbol in the group.
                // Any other image selects them all.
                if ((string)(FileImageSource)image.Source == "Intermediate" || (string)(FileImageSource)image.Source == "Selected")
                {
                    foreach (var res in list.ToArray())
                    {
                        res.TempIsDisplay = false;
                    }
                }
                else
                {
                    foreach ( var res in list )
                    {
                        res.TempIsDisplay = true;
                    }
                }
                // The header is redrawn so its image matches the new flags.
                RefreshGroupHeader( Group );
            }
            catch ( Exception )
            {

            }
        }

        /// <summary>
        /// Triggered for refresh header of group when parent selected or deselected
        /// </summary>
        /// <param name="group">Group information</param>
        private void RefreshGroupHeader( GroupResult group )
        {
            try
            {
                // Header cells bound to this group are unbound, so the RefreshView call below
                // binds them again and their image is worked out afresh.
                foreach ( var cell in ListView.GetVisualContainer().Children )
                {
                    if ( cell.BindingContext == group )
                    {
                        cell.BindingContext = null;
                        ( ( GroupHeaderItem )cell ).Content.BindingContext = null;
                    }
                }
                ListView.RefreshView();
            }
            catch ( Exception )
            {

            }
        }
    }
}
