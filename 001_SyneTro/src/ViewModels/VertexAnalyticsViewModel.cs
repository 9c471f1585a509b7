/*
 * Drives the account analytics screen. Choosing a period filter sends a history request for the
 * selected account, and OnCallBack sums profit and loss per symbol into pie and bar chart series.
 * Setting SelectedFilter calls LoadData, but the first call, made from the constructor, only sets
 * a flag and sends no request. OnCallBack reads the shared history buffer on the main thread,
 * swaps in new series collections, sets NoPieChartData and raises OnDataupdate. Property
 * notifications go through this class's own SetProperty and PropertyChanged.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SyneTro.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// A labelled number used for filter options, where ID holds a day count, and for chart
    /// entries, where ID and Name hold the symbol; Description shows Value to two decimals, e.g.
    /// Name "A" with Value 3.456 gives "A: 3.46".
    /// </summary>
    public class KeyPair
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get { return Name + ": " + Value.ToString("0.00"); } }
        public double Value { get; set; }
    }

    public class VertexAnalyticsViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private ObservableCollection<KeyPair> m_Filters;
        private KeyPair m_SelectedFilter;
        private ObservableCollection<KeyPair> m_PieChartSeries;
        private ObservableCollection<KeyPair> m_BarChartSeries;
        /// <summary>
        /// Set in the constructor and by the HistoryList setter; the HistoryList getter reads the
        /// buffer directly instead.
        /// </summary>
        public ObservableCollection<AccountHistory> _HistoryList;
        private bool m_NoPieChartData;
        /// <summary>
        /// False until the first LoadData call, which only sets it; later calls show the loading
        /// dialog and send a request.
        /// </summary>
        private bool notfirsttime;
        /// <summary>
        /// Copied from the selected account on each load after the first.
        /// </summary>
        public long AccountID;

        public VertexAnalyticsViewModel()
        {
            // Each ID is parsed as the day count sent with the history request; "-1" is the
            // all-history option.
            m_Filters = new ObservableCollection<KeyPair>()
            {
                new KeyPair() { ID = "1",Name = "Last Day" },
                new KeyPair() {ID = "7", Name = "Last Week" },
                new KeyPair() {ID = "30", Name = "Last Month" },
                new KeyPair() {ID = "-1", Name = "ALL History" },
            };
            
            m_PieChartSeries = new ObservableCollection<KeyPair>();
            m_BarChartSeries = new ObservableCollection<KeyPair>();
            _HistoryList = VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer;
            // Goes through the setter, so LoadData runs here; as the first call it only sets
            // notfirsttime.
            SelectedFilter = Filters[1];
        }

        /// <summary>
        /// Raised after the chart series are rebuilt, with the boxed value true as sender.
        /// </summary>
        public event EventHandler OnDataupdate;

        public ObservableCollection<KeyPair> Filters
        {
            get
            {
                return m_Filters;
            }
            set
            {
                SetProperty(ref m_Filters, value);
            }
        }

        public KeyPair SelectedFilter
        {
            get
            {
                return m_SelectedFilter;
            }
            set
            {
                // KeyPair uses reference equality, so selecting the same instance again does not
                // reload.
                if (m_SelectedFilter != value)
                {
                    SetProperty(ref m_SelectedFilter, value);
                    LoadData(m_SelectedFilter);
                }
            }
        }

        public ObservableCollection<KeyPair> PieChartSeries
        {
            get
            {
                return m_PieChartSeries;
            }
            set
            {
                SetProperty(ref m_PieChartSeries, value);
            }
        }


        public ObservableCollection<KeyPair> BarChartSeries
        {
            get
            {
                return m_BarChartSeries;
            }
            set
            {
                SetProperty(ref m_BarChartSeries, value);
            }
        }

        /// <summary>
        /// The getter returns the shared history buffer itself; the setter only updates
        /// _HistoryList and raises the notification.
        /// </summary>
        public ObservableCollection<AccountHistory> HistoryList
        {
            get
            {
                return VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer;
            }
            set
            {
                SetProperty(ref _HistoryList, value);
            }
        }

        public bool NoPieChartData
        {
            get
            {
                return m_NoPieChartData;
            }
            set
            {
                SetProperty(ref m_NoPieChartData, value);
            }
        }

        /// <summary>
        /// Takes the selected account and the filter's day count, then calls the client service's
        /// history request with this view model as an argument. A non-numeric ID still requests 1
        /// day; a null or blank ID sends no request.
        /// </summary>
        public void LoadData(KeyPair _SelectedFilter)
        {
            try
            {
                if (notfirsttime)
                {
                    // Shown here; hidden at the end of OnCallBack or in the catch below.
                    UserDialogs.Instance.ShowLoading("");
                }
                else
                {
                    notfirsttime = true;
                    return;
                }
                AccountID = VertexAppManager.Instance.SelectedAccount;
                if (_SelectedFilter != null && !String.IsNullOrWhiteSpace(_SelectedFilter.ID))
                {
                    int RequestHistory = 1;
                    try
                    {
                        RequestHistory = int.Parse(_SelectedFilter.ID);
                    }
                    catch (Exception ex)
                    {

                    }
                    VertexAppManager.Instance.ClientService.GetAccountAnaltyicsHistory(RequestHistory, this);
                }
            }
            catch (Exception ex)
            {
                // If starting the request throws, the dialog is closed and the error message is
                // shown.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(ex.Message);
            }
        }


        /// <summary>
        /// Compares with the default equality comparer and returns false without notifying when the
        /// value is unchanged; otherwise it stores the value, runs onChanged, then raises this
        /// class's PropertyChanged.
        /// </summary>
        protected bool SetProperty<T>(
        ref T backingStore, T value,
        [CallerMemberName] string propertyName = "",
        Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Hides the base event; because the class lists INotifyPropertyChanged again, listeners
        /// that subscribe through the interface get this event.
        /// </summary>
        new public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;


        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs changeAction)
        {
            CollectionChanged?.Invoke(this, changeAction);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs on the main thread because it replaces bound collections. Rows with a symbol are
        /// summed by name, e.g. A +5, A +3, B -2, C +1 give A 8, B -2, C 1. The pie gets up to 10
        /// positive totals, largest first; the bar gets up to 5 largest positive totals and then up
        /// to 5 most negative ones, giving A 8, C 1, B -2. A symbol totalling exactly zero appears
        /// in neither series.
        /// </summary>
        public override void OnCallBack()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // The old collections are emptied before new instances replace them, so
                    // anything still holding the old ones sees them cleared.
                    PieChartSeries.Clear();
                    BarChartSeries.Clear();
                    ObservableCollection<KeyPair> TempKeyPairs = new ObservableCollection<KeyPair>();
                    foreach (AccountHistory item in VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer)
                    {
                        try
                        {
                            if (item != null && !String.IsNullOrWhiteSpace(item.SymbolName))
                            {
                                try
                                {
                                    var SimilarPairs = TempKeyPairs.Where(p => p.Name == item.SymbolName.ToString());
                                    if (SimilarPairs != null && SimilarPairs.Count() > 0)
                                    {
                                        // KeyPair is a class, so adding to First() updates the
                                        // entry stored in TempKeyPairs.
                                        SimilarPairs.First().Value += (double)item.ProfitLoss;
                                    }
                                    else
                                    {
                                        TempKeyPairs.Add(new KeyPair() { ID = item.SymbolName, Name = item.SymbolName, Value = (double)item.ProfitLoss });
                                    }
                                }
                                catch (Exception ex1)
                                {

                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    PieChartSeries = new ObservableCollection<KeyPair>(TempKeyPairs.Where(p => p.Value > 0).OrderByDescending(p => p.Value).Take(10));
                    BarChartSeries = new ObservableCollection<KeyPair>(TempKeyPairs.Where(p => p.Value > 0).OrderByDescending(p => p.Value).Take(5));
                    foreach (var item in TempKeyPairs.Where(p => p.Value < 0).OrderBy(p => p.Value).Take(5))
                    {
                        BarChartSeries.Add(item);
                    }
                    // Stays true only when no symbol has a positive total.
                    NoPieChartData = true;
                    if (PieChartSeries.Count > 0)
                    {
                        NoPieChartData = false;
                    }
                    if(OnDataupdate != null)
                    {
                        OnDataupdate(true, new EventArgs());
                    }
                }
                catch (Exception)
                {

                }
                // Outside the try, so the loading dialog closes even if building the series fails.
                UserDialogs.Instance.HideLoading();
            });
        }
    }
}
