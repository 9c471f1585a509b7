/*
 * Builds the net-trade screen lazily and refreshes its figures each time the page reappears. On
 * the first appearance, or when the shared ReloadNetTrade flag is set, the page asks its lazy view
 * to load. After a one-second pause, the lazy view stores a fresh NetTradeViewModel on the shared
 * VertexAppManager instance, builds the TView on the main thread and marks itself loaded. On later
 * appearances with the flag clear, the page keeps the existing view and recomputes profit/loss and
 * price text for each buffered net trade on a background task. HistoryView gains a bound
 * ordersResponse list that raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using SyneTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using SyneTro.ViewModels;
using SyneTro.Responses;
using Syncfusion.Data.Extensions;

namespace SyneTro
{
        public partial class HistoryView : ContentView ,INotifyPropertyChanged
        {
            #region Constructor

            private IList<AccountHistory> _ordersResponse;

            /// <summary>
            /// Setting the list replaces it whole and notifies bindings; adding or removing items
            /// in the same list raises nothing here.
            /// </summary>
            public IList<AccountHistory> ordersResponse
            {
                get { return _ordersResponse; }
                set
                {
                    _ordersResponse = value;
                    RaisePropertyChanged(nameof(ordersResponse));
                }
            }

            #endregion
            void RaisePropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        internal class NetTradeLazyView<
                TView> : Xamarin.CommunityToolkit.UI.Views.BaseLazyView
                where TView : Xamarin.Forms.View, new()
        {
            public override async System.Threading.Tasks.ValueTask LoadViewAsync()
            {
                // The delay runs before any view exists, so the lazy view's placeholder stays
                // shown for at least one second.
                await System.Threading.Tasks.Task.Delay(1000);
                // The view is built on the main thread because it creates Xamarin.Forms elements
                // and assigns Content.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(new System.Action(CreateView));
            }

            private void CreateView()
            {
                // The new view model is stored before TView is constructed, so anything the view's
                // constructor reads from the manager already sees this instance.
                VertexAppManager.Instance.NetTradeViewModel = new SyneTro.ViewModels.NetTradeViewModel();
                var view = new TView();
                view.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                view.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                base.Content = view;
                base.SetIsLoaded(true);
                // This runs after the view is in place; an empty NetTrades collection sets
                // IsListEmpty to true.
                VertexAppManager.Instance.NetTradeViewModel.IsListEmpty = VertexAppManager.Instance.NetTradeViewModel.NetTrades.Count == 0;
            }
        }


    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NetTradeLazyViewPage : Xamarin.Forms.ContentPage
    {
        public NetTradeLazyViewPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            // Only a loaded view with no pending reload is refreshed in place; otherwise the lazy
            // view is loaded again.
            if (this.lazyView.IsLoaded && VertexAppManager.Instance.ReloadNetTrade == false)
            {
                var view = (NetTradeView)this.lazyView.Content;
                _ = Task.Run(() => {
                    VertexAppManager.Instance.DataBuffer.NetTradeBuffer.ForEach((pos) =>
                    {
                        // Sells (-1) are valued against the ask and buys (1) against the bid; any
                        // other BuySell value leaves the trade unchanged.
                        if (pos.BuySell == -1)
                        {
                            pos.ProfitLoss = pos.PosSymbol.DealProfit(pos.OpenPrice, pos.PosSymbol.AskWithSpread, pos.Amount, -1, pos.Interest, pos.CloseCommission, true);
                            pos.FormattedCurrrentPrice = pos.PosSymbol.FormattedAskWithSpread;
                            // For example, open "1.1000" and current "1.1005" give
                            // "1.1000-->1.1005".
                            pos.FormattedOpenAndCurrent = pos.FormattedOpenPrice + "-->" + pos.FormattedCurrrentPrice;
                        }
                        else if (pos.BuySell == 1)
                        {
                            pos.ProfitLoss = pos.PosSymbol.DealProfit(pos.OpenPrice, pos.PosSymbol.BidWithSpread, pos.Amount, 1, pos.Interest, pos.CloseCommission, true);
                            pos.FormattedCurrrentPrice = pos.PosSymbol.FormattedBidWithSpread;
                            pos.FormattedOpenAndCurrent = pos.FormattedOpenPrice + "-->" + pos.FormattedCurrrentPrice;
                        }
                    });
                });
            }
            else
            {
                this.lazyView.LoadViewAsync();
                // The flag is cleared as soon as the load starts, so the next appearance refreshes
                // in place instead of reloading.
                VertexAppManager.Instance.ReloadNetTrade = false;
            }
        }
        /// <summary>
        /// Starts loading the lazy view if it has not loaded yet; an already loaded view is left as
        /// it is.
        /// </summary>
        public void LoadPage()
        {
            if (this.lazyView.IsLoaded)
            {
                var view = (NetTradeView)this.lazyView.Content;
            }
            else
            {
                this.lazyView.LoadViewAsync();
            }
        }
    }
}
