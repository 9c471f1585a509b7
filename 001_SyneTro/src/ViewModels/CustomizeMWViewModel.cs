/*
 * Lets the user tick which symbols to display, using a draft flag. The constructor copies each
 * listed symbol's IsDisplay into TempIsDisplay, and select-all changes only TempIsDisplay. The
 * list comes from Symbols, which filters the shared SymbolsBuffer on each read. Search sets a
 * filter on the page's Syncfusion data source and updates IsListEmpty. The view model reaches into
 * CustomizeMWPage for the data source and list view, so that property must be set before either
 * command runs.
 */
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    public class CustomizeMWViewModel : BaseViewModel
    {
       
        #region Properties
        private bool refreshlist;
        private bool _isListEmpty;
        private string searchText;

        public CustomizeMWPage CustomizeMWPage { get; internal set; }
        public string SelectUnselectText
        {
            get
            {
                return _SelectUnselectText;
            }
            set
            {
                SetProperty(ref _SelectUnselectText, value);

            }
        }

        public List<MWSymbol> Symbols
        {
            get
            {
                // Recomputed on every read: type 1 symbols that are visible and used, excluding Id
                // 1. Each read builds a new list, but its items are the buffer's own objects, so
                // TempIsDisplay writes persist.
                return VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(symbol => symbol.Type == 1 && symbol.IsVisible && symbol.IsUsed && symbol.Id != 1).ToList();
            }
        }

        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set
            {
                SetProperty(ref _isListEmpty, value);
            }
        }

        public ICommand SelectAllCommand { get; }
        public ICommand SearchCommand { get; }

        string _SelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
        #endregion
        public CustomizeMWViewModel()
        {
            foreach (MWSymbol symbol in this.Symbols)
                symbol.TempIsDisplay = symbol.IsDisplay;

            SearchCommand = new Command<string>(query => ExecuteSearch(query));
            SelectAllCommand = new Command(ExceuteSelectAll);
        }
        private void ExceuteSelectAll()
        {
            // The button text doubles as the state. While it shows the localized SelectAll text, a
            // tap ticks every symbol and switches the text to UnselectAll; the next tap does the
            // reverse.
            if (SelectUnselectText == LocalizationResourceManager.Current.GetValue("SelectAll"))
            {
                SelectUnselectText = LocalizationResourceManager.Current.GetValue("UnselectAll");
                foreach (MWSymbol symbol in this.Symbols)
                    symbol.TempIsDisplay = true;
            }
            else
            {
                SelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                foreach (MWSymbol symbol in this.Symbols)
                    symbol.TempIsDisplay = false;
            }

            // Group headers are unbound and then the list is refreshed, so the headers are drawn
            // again with the new selection.
            foreach (var Item in CustomizeMWPage.ListDataSource.Groups)
            {
                RefreshGroupHeader(Item);
            }

            CustomizeMWPage.ListView.RefreshView();

        }
        

        private void RefreshGroupHeader(GroupResult group)
        {

            // Finds realized views in the list's visual container that are bound to this group and
            // clears their binding contexts, including the header content's. Every match is cast
            // to GroupHeaderItem.
            foreach (var item in ((Layout<View>)CustomizeMWPage.ListView.GetVisualContainer()).Children)
                if (item.BindingContext == group)
                {
                    item.BindingContext = null;

                    (item as GroupHeaderItem).Content.BindingContext = null;

                }
            

        }

        /// <summary>
        /// The query is stored before RefreshFilter runs, so FilterSearch reads the new text. With
        /// no data source yet, the text is kept and IsListEmpty stays unchanged.
        /// </summary>
        void ExecuteSearch(string query)
        {
            searchText = query;

            if (this.CustomizeMWPage.ListDataSource != null)
            {
                CustomizeMWPage.ListDataSource.Filter = FilterSearch;
                CustomizeMWPage.ListDataSource.RefreshFilter();
                IsListEmpty = CustomizeMWPage.ListDataSource.DisplayItems.Count == 0;
            }
        }

        /// <summary>
        /// Empty text shows every item. Otherwise the query must appear in Name, ignoring case:
        /// "abc" matches "XABCY".
        /// </summary>
        private bool FilterSearch(object obj)
        {
            if (string.IsNullOrEmpty(searchText))
                return true;

            if ((obj as MWSymbol).Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            return false;
        }




        public override void OnCallBack()
        {
        }
    }
}
