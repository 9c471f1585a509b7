/*
 * Code-behind for a Xamarin.Forms view that shows net trade rows in a grid, lets the user toggle a
 * filter panel and opens a detail edit form for the selected row. The constructor must run before
 * any handler, because it sets the static Self that the toggle handler uses and reads the user's
 * permission once.
 */
using Newtonsoft.Json;
using Syncfusion.SfDataGrid.XForms;
using System;
using DALTETIXConnections;
using SyneTro.LazyViews.Child_Views;
using SyneTro.MainChildForms;
using SyneTro.Responses;
using SyneTro.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetTradeView : ContentView
    {
        /// <summary>
        /// Each new view overwrites this, so handlers that go through Self act on the most recently
        /// constructed view.
        /// </summary>
        public static NetTradeView Self;
        bool hasPermission;

        public NetTradeView()
        {
            InitializeComponent();

            Self = this;
            // Read once at construction, so later changes to the user's setting apply only to a
            // newly built view.
            hasPermission = User.CurrentUser.ShowNetTrade == "1";
            base.BindingContext = new NetTradeViewMainViewModel();
        }

        void SfDataGrid_QueryRowHeight(object sender, Syncfusion.SfDataGrid.XForms.QueryRowHeightEventArgs e)
        {
            if (e != null)
            {
                var row = dgSums.GridModel.GetRecordAtRowIndex(e.RowIndex);

                // When there is no record at this index, Handled stays false and the grid keeps
                // its own height.
                if (row == null)
                    return;
                // Index 0 gets HeaderRowHeight and every other index gets RowHeight; setting
                // Handled makes the grid use that value.
                if (e.RowIndex == 0)
                {
                    e.Height = (float)HeaderRowHeight;
                    e.Handled = true;
                }
                else
                {
                    e.Height = (float)RowHeight;
                    e.Handled = true;
                }
            }
        }

        void OnLinkedContentCommandExecuted(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                NetTradeView.Self.absFilters.IsVisible = !NetTradeView.Self.absFilters.IsVisible;

                // The filter state is applied only when the panel has just been hidden, not when
                // it is shown.
                if (!NetTradeView.Self.absFilters.IsVisible)
                    AppState.SetToFilterState();
                // Each click swaps the background between gray and green and the text between
                // white and black.
                btn.BackgroundColor = btn.BackgroundColor == Color.Gray ? Color.FromHex("#03C035") : Color.Gray;
                btn.TextColor = btn.TextColor == Color.White ? Color.Black : Color.White;
                btn.ImageSource = NetTradeView.Self.absFilters.IsVisible ? "down.png" : "up.png";
                ImageColorChanger colorChanger = new ImageColorChanger();
                if (btn.BackgroundColor == Color.Gray)
                {
                    colorChanger.ChangeColor(btn, Color.Black);
                }
                else
                {
                    colorChanger.ChangeColor(btn, Color.White);
                }
            }
            return;
        }


        private void ButtonTapped(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                // This runs without the hasPermission check that OnEditClicked makes.
                ActiveViewManager.Instance.SetNetEdit(true);
            }
        }
        private async void OnEditClicked(object sender, EventArgs e)
        {
            if (hasPermission)
            {
                AppState.EditFormWindow = new NetTradeDetailedView();
                AppState.EditFormWindow.BindingContext = new NetTradeDetailedView();
                // This replaces the value set on the previous line, so the form ends up bound to
                // the grid's selected row.
                AppState.EditFormWindow.BindingContext = dgSums.SelectedItem;
                try
                {
                    // This call is not awaited, so only exceptions raised synchronously reach the
                    // catch, such as a selected item that is not an OpenPosition.
                    SyneTro.EditFormContainerView.Self.PushAsync(AppState.EditFormWindow, AppState.EditFormWindow.ActualSfView, (OpenPosition)dgSums.SelectedItem);
                }
                catch
                {
                    await Navigation.PushAsync(AppState.EditFormWindow);
                }
            }
        }
    }
}
