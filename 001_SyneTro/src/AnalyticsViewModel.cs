/*
 * Drives an analytics screen that charts account profit and loss per symbol over a chosen time
 * window. Changing SelectedFilter calls LoadData, which asks the client service for history and
 * passes this view model so the service can call OnCallBack. OnCallBack runs on the main thread
 * and reads the shared HistoryAnalyticsBuffer. It totals ProfitLoss per symbol and rebuilds the
 * pie and bar series and their no-data flags. The first LoadData call, made when the constructor
 * sets the default filter, only sets a flag and sends no request.
 */
using Acr.UserDialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro
{
    /// <summary>
    /// Callback target for the analytics history request. It holds the filter choice, the chart
    /// series and the flags that tell the view whether each chart is empty.
    /// </summary>
    public class AnalyticsViewModel : BaseViewModel
    {
        private ObservableCollection<KeyPair> _filters;
        private KeyPair _selectedFilter;
        private ObservableCollection<KeyPair> _pieChartSeries;
        private ObservableCollection<KeyPair> _barChartSeries;
        public ObservableCollection<Responses.AccountHistory> _historyList;
        private bool _noPieChartData;
        private bool _noBarChartData;
        /// <summary>
        /// Starts false and becomes true after the first LoadData call, which returns early; every
        /// later call shows the loader and sends a request.
        /// </summary>
        private bool notFirstTime;
        public long AccountID;
        public AnalyticsViewModel()
        {

            // Each ID is a number of days in text form, parsed in LoadData as the request
            // argument; the last entry uses -1.
            _filters = new ObservableCollection<KeyPair>()
            {
                new KeyPair(){ID= "1",Name=LocalizationResourceManager.Current.GetValue("LastDay")},
                new KeyPair(){ID= "7",Name=LocalizationResourceManager.Current.GetValue("LastWeek")},
                new KeyPair(){ID= "30",Name=LocalizationResourceManager.Current.GetValue("LastMonth")},
                new KeyPair(){ID= "-1",Name=LocalizationResourceManager.Current.GetValue("AllHistory") }
            };
            _pieChartSeries = new ObservableCollection<KeyPair>();
            _barChartSeries = new ObservableCollection<KeyPair>();
            _historyList = VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer;
            // Selects the "last week" entry (ID "7"). This runs the setter and so LoadData, which
            // only flips notFirstTime here and sends nothing.
            SelectedFilter = Filters[1];
        }

        public ObservableCollection<KeyPair> Filters
        {
            get => _filters;
            set { SetProperty(ref _filters, value); }
        }
        public KeyPair SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                // Reloads only when a different instance is assigned; assigning the same KeyPair
                // again does nothing.
                if(_selectedFilter != value)
                {
                    SetProperty(ref _selectedFilter, value);
                    LoadData(_selectedFilter);
                }
                
            }
        }
        public ObservableCollection<KeyPair> PieChartSeries
        {
            get => _pieChartSeries;
            set { SetProperty(ref _pieChartSeries, value); }
        }
        public ObservableCollection<KeyPair> BarChartSeries
        {
            get => _barChartSeries;
            set { SetProperty(ref _barChartSeries, value); }
        }
        public ObservableCollection<Responses.AccountHistory> HistoryList
        {
            get => VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer;
            set { SetProperty(ref _historyList, value); }
        }

        public bool NoPieChartData
        {
            get => _noPieChartData;
            set { SetProperty(ref _noPieChartData, value); }
        }
        public bool NoBarChartData
        {
            get => _noBarChartData;
            set { SetProperty(ref _noBarChartData, value); }
        }

        /// <summary>
        /// Sends the request without waiting for it; the results come back through OnCallBack,
        /// which also hides the loader.
        /// </summary>
        public void LoadData(KeyPair _SelectedFilter)
        {
            try
            {
                // FLaging to avoid the loader to appear the first time because the page is using two methods Init in XAML.cs and OnNavigatedTo where the loader should be displayed
                if (notFirstTime)
                    UserDialogs.Instance.ShowLoading();
                else
                {
                    notFirstTime = true;
                    return;
                }




                // Stores the currently selected account on the view model before the request is
                // sent.
                AccountID = VertexAppManager.Instance.SelectedAccount;

                if (_SelectedFilter != null && !String.IsNullOrWhiteSpace(_SelectedFilter.ID))
                {

                    // If the ID is not a valid integer, the parse exception is swallowed and the
                    // request uses one day.
                    int requestTimes = 1;
                    try
                    {
                        requestTimes = int.Parse(_SelectedFilter.ID);
                    }
                    catch (Exception ex) { }
                    VertexAppManager.Instance.ClientService.GetAccountAnaltyicsHistoryInChart(requestTimes, this);

                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(ex.Message);
            }


        }

        /// <summary>
        /// Builds one KeyPair per distinct symbol name, with Value holding the summed ProfitLoss.
        /// For example, entries AAA +10, AAA -4 and BBB -3 give AAA 6 and BBB -3. The pie then
        /// shows AAA, and the bar shows AAA followed by BBB.
        /// </summary>
        public override void OnCallBack()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // Empties the collections currently bound to the view before new ones replace
                    // them below.
                    PieChartSeries.Clear();
                    BarChartSeries.Clear();

                    var safeValuesCopy = new ObservableCollection<KeyPair>() ;
                    foreach (var item in VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer)
                    {
                        try
                        {
                            // Items that are null or have a blank SymbolName are skipped. An
                            // exception on one item is swallowed, so only that item is lost.
                            if (item != null && !String.IsNullOrWhiteSpace(item.SymbolName))
                            {
                                try
                                {


                                    var exist = safeValuesCopy.Where(p => p.Name == item.SymbolName.ToString());

                                    if (exist != null && exist.Count() > 0)
                                    {

                                        var pairvalue = exist.First().Value;
                                        // Updates the existing entry's Value in place, so repeated
                                        // symbols add into one total.
                                        exist.First().Value = pairvalue + (double)item.ProfitLoss;
                                    }
                                    else
                                    {
                                        safeValuesCopy.Add(new KeyPair() { ID = item.SymbolName, Name = item.SymbolName, Value = (double)item.ProfitLoss });
                                    }



                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                        catch (Exception ex) { }
                    }

                    // The pie keeps the ten largest positive totals, highest first. Totals of
                    // exactly zero go into neither chart.
                    PieChartSeries = new ObservableCollection<KeyPair>((safeValuesCopy.Where(p => p.Value > 0).OrderByDescending(p => p.Value)).Take(10));
                    BarChartSeries = new ObservableCollection<KeyPair>((safeValuesCopy.Where(p => p.Value > 0).OrderByDescending(p => p.Value)).Take(5));

                    // Appends the five most negative totals to the bar series, most negative
                    // first, after up to five positive ones.
                    foreach (var item in (safeValuesCopy.Where(p => p.Value < 0).OrderBy(p => p.Value)).Take(5))
                    {
                        BarChartSeries.Add(item);
                    }
                    NoPieChartData = true;
                    NoBarChartData = true;
                    if (PieChartSeries.Count > 0)
                        NoPieChartData = false;
                    if (BarChartSeries.Count > 0)
                        NoBarChartData = false;
                }
                catch(Exception ex)
                {
                    VertexAppManager.Instance.TrackError(ex);
                }
                
                // Runs after both success and caught failure, so the loader shown by LoadData is
                // always closed.
                UserDialogs.Instance.HideLoading();
            });          
        }
    }
}
