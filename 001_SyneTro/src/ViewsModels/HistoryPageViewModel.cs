/*
 * Drives the account history screen: it requests history for a chosen date range, filters the
 * loaded list by type and by search text, and totals profit and money movements for display.
 * ReportClicked reads the start and end pickers on HistoryView, shifts them from local to server
 * time and asks the client service for history. FilterAsync, the Filter*Command handlers and
 * HistorySearchCommand all end in ExecuteHistorySearch. That method stores the query and filter
 * state, installs FilterHistory as the list data source's predicate and re-sums the visible items
 * into the formatted total strings. The CalcTotals variants compute the same sums from other
 * sources, either the History collection or a given or view-owned data source.
 */
using Acr.UserDialogs;
using Syncfusion.DataSource.Extensions;
using SyneTro.Responses;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using SyneTro.Views;

namespace SyneTro.ViewsModels
{
    public class HistoryPageViewModel : BaseViewModel
    {
        #region Vars

        private bool isDateTimePickerEnabled;
        private int selectedIndex = 0;
        private string _SortProperty;
        private string _TotalProfit;
        private string _Deposit;
        private string _CreditOut;
        private string _Adjustment;
        private string _Withdrawal;
        private string _CreditIN;


        /// <summary>
        /// Unformatted decimal totals, kept alongside the formatted strings. They are written by
        /// the CalcTotals methods; CalcTotals(dataSource) updates only the first four of them.
        /// </summary>
        decimal PL = 0;
        decimal TDeposit = 0;
        decimal TWD = 0;
        decimal TCreditIn = 0;
        decimal TCreditout = 0;
        decimal TAdjustment = 0;



        private bool _IsPopupVisible;
        private bool _IsCustomPopupVisible;

        private bool _AllChecked = true;
        private bool _TradesChecked;
        private bool _SLTPChecked;
        private bool _OrdersChecked;
        private bool _MoneyChecked;
        private List<string> _tempList;



        private bool _isDisplayListEmpty = true;

        /// <summary>
        /// Field initializers run during construction, so the application resources must already
        /// hold this key as a Color when the view model is created, or the lookup or the cast
        /// fails.
        /// </summary>
        private Color _filterColor = (Color)Application.Current.Resources["OriantationBGColor"];
        private Color _calenderColor = (Color)Application.Current.Resources["OriantationBGColor"];

        /// <summary>
        /// Owning view, assigned from outside. ReportClicked reads its pickers and
        /// CalcTotalsAfterDelete reads its data source, so it must be set before either runs.
        /// </summary>
        public HistoryView HistoryView;


        #endregion

        #region Properties

        /// <summary>
        /// Segment labels come from the localization manager when the view model is built. Changing
        /// the language afterwards does not relabel these items.
        /// </summary>
        public ObservableCollection<SfSegmentItem> segmantItems { get; set; }

        public bool IsDateTimePickerEnabled
        {
            get => isDateTimePickerEnabled;
            set => SetProperty(ref isDateTimePickerEnabled, value);
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set => SetProperty(ref selectedIndex, value);
        }

        public string SortProperty
        {
            get => _SortProperty;
            set => SetProperty(ref _SortProperty, value);
        }
        public string TotalProfit
        {
            get => _TotalProfit;
            set => SetProperty(ref _TotalProfit, value);
        }
        public string Deposit
        {
            get => _Deposit;
            set => SetProperty(ref _Deposit, value);
        }
        public string CreditOut
        {
            get => _CreditOut;
            set => SetProperty(ref _CreditOut, value);
        }
        public string Adjustment
        {
            get => _Adjustment;
            set => SetProperty(ref _Adjustment, value);
        }
        public string Withdrawal
        {
            get => _Withdrawal;
            set => SetProperty(ref _Withdrawal, value);
        }
        public string CreditIN
        {
            get => _CreditIN;
            set => SetProperty(ref _CreditIN, value);
        }
        public bool IsPopupVisible
        {
            get => _IsPopupVisible;
            set => SetProperty(ref _IsPopupVisible, value);
        }

        public bool IsCustomPopupVisible
        {
            get => _IsCustomPopupVisible;
            set => SetProperty(ref _IsCustomPopupVisible, value);
        }

        public bool AllChecked
        {
            get => _AllChecked;
            set => SetProperty(ref _AllChecked, value);
        }
        public bool TradesChecked
        {
            get => _TradesChecked;
            set => SetProperty(ref _TradesChecked, value);
        }
        public bool SLTPChecked
        {
            get => _SLTPChecked;
            set => SetProperty(ref _SLTPChecked, value);
        }
        public bool OrdersChecked
        {
            get => _OrdersChecked;
            set => SetProperty(ref _OrdersChecked, value);
        }
        public bool MoneyChecked
        {
            get => _MoneyChecked;
            set => SetProperty(ref _MoneyChecked, value);
        }

        public bool IsDisplayListEmpty
        {
            get => _isDisplayListEmpty;
            set => SetProperty(ref _isDisplayListEmpty, value);
        }

        public List<string> TempList
        {
            get => _tempList;
            set => SetProperty(ref _tempList, value);
        }




        private ObservableCollection<AccountHistory> _history = new ObservableCollection<AccountHistory>();
        public string historySearch;
        public ICommand ReportCommand { get; }
        public ICommand HistorySearchCommand { get; }




        public Color FilterColor
        {
            get => _filterColor;
            set => SetProperty(ref _filterColor, value);
        }

        public Color CalenderColor
        {
            get => _calenderColor;
            set => SetProperty(ref _calenderColor, value);
        }



        private int _historySegmentIndex;



        private bool _isFilter;
        public bool IsFilter
        {
            get => _isFilter;
            set => SetProperty(ref _isFilter, value);
        }


        private bool _isCalender;
        public bool IsCalender
        {
            get => _isCalender;
            set => SetProperty(ref _isCalender, value);
        }


        private bool _isCustomRange = false;
        public bool IsCustomRange
        {
            get => _isCustomRange;
            set => SetProperty(ref _isCustomRange, value);
        }


        private bool _isContentVisible = true;
        public bool IsContentVisible
        {
            get => _isContentVisible;
            set => SetProperty(ref _isContentVisible, value);
        }
        #endregion
        /// <summary>
        /// Current general-type filter passed to FilterHistory. A value of -1 lets every type
        /// through, and any other value is cast to AccountHistory.Types and compared.
        /// </summary>
        public int HistoryFilterGeneralType = -1;
        /// <summary>
        /// Sub-filter applied together with the general type. An empty string means any Type, "BL"
        /// means any Type except "SL/TP", and any other text must match Type exactly.
        /// </summary>
        public string HistoryFilterSubType = "";


        public HistoryPageViewModel()
        {
            TempList = new List<string>()
            {
                "temp1","temp2","temp3","temp4","temp5","temp1","temp2","temp3","temp4","temp5",
            };

            // The segment order fixes the indexes: Day=0, Week=1, Month=2, All=3, Custom=4.
            // SelectedIndex starts at 0, so Day is selected at first.
            segmantItems = new ObservableCollection<SfSegmentItem>() {
                        new SfSegmentItem(){ Text=LocalizationResourceManager.Current.GetValue("Day") },
                        new SfSegmentItem(){Text=LocalizationResourceManager.Current.GetValue("Week")},
                        new SfSegmentItem(){ Text=LocalizationResourceManager.Current.GetValue("Month")},
                        new SfSegmentItem(){ Text=LocalizationResourceManager.Current.GetValue("All")},
                        new SfSegmentItem(){ Text=LocalizationResourceManager.Current.GetValue("Custom")}
                     };

            // A search keeps whatever type filter is active. It passes the stored
            // HistoryFilterGeneralType and HistoryFilterSubType, so typing a query inside a
            // "SL/TP" filter still limits matches to that filter.
            HistorySearchCommand = new Command<string>((query) =>
            {
                ExecuteHistorySearch(query, HistoryFilterGeneralType, HistoryFilterSubType);
            });


            SortProperty = "Date"; //by default sorting will be by date
            ReportCommand = new Command(ReportClicked);

        }

        #region Filter/Order
        /// <summary>
        /// Each handler reapplies the search text stored on the app-wide HistoryPageViewModel
        /// instance with a fixed filter pair. For example, FilterSLTPOrder uses (2, "SL/TP") and
        /// FilterALL uses (-1, "").
        /// </summary>
        private void FilterMarketOrder()
        {
            ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 1, "");
        }
        private void FilterEntryOrders()
        {
            ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 2, "BL");
        }
        private void FilterSLTPOrder()
        {
            ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 2, "SL/TP");
        }
        private void FilterMoneyTrans()
        {
            ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 0, "");
        }
        private void FilterALL()
        {
            ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, -1, "");
        }

        /// <summary>
        /// Shows a localized action sheet and maps the chosen label to the same (type, subtype)
        /// pairs used by the Filter* handlers. Both awaits and errors run in an async void, so an
        /// exception here cannot be caught by the caller.
        /// </summary>
        public async void FilterAsync()
        {
            // IsFilter is toggled before the sheet opens. Any matched choice resets it to false
            // inside ExecuteHistorySearch, but Cancel matches no branch and leaves it toggled.
            IsFilter = !IsFilter;
            var result = await App.Current.MainPage.DisplayActionSheet(LocalizationResourceManager.Current.GetValue("HistoryFilter"), LocalizationResourceManager.Current.GetValue("Cancel"),
                null, LocalizationResourceManager.Current.GetValue("MarketOrders"), LocalizationResourceManager.Current.GetValue("LimitEntryOrders"),
                LocalizationResourceManager.Current.GetValue("SLTPExitOrders"), LocalizationResourceManager.Current.GetValue("MoneyTransaction"), LocalizationResourceManager.Current.GetValue("All"));
            // The result is compared with freshly localized strings, so matching depends on the
            // same culture being active when the sheet is shown and when it is compared. If two
            // labels localize to the same text, the earlier branch wins.
            if (result == LocalizationResourceManager.Current.GetValue("MarketOrders"))
            {
                ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 1, "");
            }
            else if (result == LocalizationResourceManager.Current.GetValue("LimitEntryOrders"))
            {
                ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 2, "BL");
            }
            else if (result == LocalizationResourceManager.Current.GetValue("SLTPExitOrders"))
            {
                ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 2, "SL/TP");
            }
            else if (result == LocalizationResourceManager.Current.GetValue("MoneyTransaction"))
            {
                ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 0, "");
            }
            else if (result == LocalizationResourceManager.Current.GetValue("All"))
            {
                ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, -1, "");
            }
        }



        /// <summary>
        /// Toggles the calendar panel. Closing it also closes the custom range section and shows
        /// the main content again, so reopening starts from the non-custom state.
        /// </summary>
        public void CalenderAsync()
        {
            IsCalender = !IsCalender;
            if (!IsCalender)
            {
                IsCustomRange = false;
                IsContentVisible = true;
            }
        }



        /// <summary>
        /// Expression-bodied properties build a new Command on every read. Each binding that reads
        /// a property gets its own instance.
        /// </summary>
        public ICommand FilterCommand => new Command(FilterAsync);
        public ICommand FilterMarketOrderCommand => new Command(FilterMarketOrder);
        public ICommand FilterEntryOrdersCommand => new Command(FilterEntryOrders);
        public ICommand FilterSLTPOrderCommand => new Command(FilterSLTPOrder);
        public ICommand FilterMoneyTransCommand => new Command(FilterMoneyTrans);
        public ICommand FilterALLCommand => new Command(FilterALL);


        #endregion

        #region Commands
        public ICommand CustomIconCommand => new Command(CustomIconClicked);

        private void CustomIconClicked()
        {
            IsDateTimePickerEnabled = true;
        }
        #endregion

        /// <summary>
        /// Rebuilds the history request from the pickers on the UI thread, because it touches the
        /// buffer, bound properties and view controls. The call only sends the request; the list is
        /// filled elsewhere once the data arrives.
        /// </summary>
        private void ReportClicked(object obj)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The previous results are dropped and the list is flagged empty before the new
                // request, so stale rows are not shown while the response is pending.
                VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();

                IsDisplayListEmpty = true;

                // Each picker's Date is taken and the picker's hours, minutes and seconds are
                // added to it. For example, a start date picker plus 09:30:15 gives that day at
                // 09:30:15; sub-second parts of the TimeSpan are ignored.
                var start = HistoryView.StartDatePicker.Date;
                var end = HistoryView.EndDatePicker.Date;

                start = start.AddHours(HistoryView.StartTimePicker.Time.Hours);
                start = start.AddMinutes(HistoryView.StartTimePicker.Time.Minutes);
                start = start.AddSeconds(HistoryView.StartTimePicker.Time.Seconds);

                end = end.AddHours(HistoryView.EndTimePicker.Time.Hours);
                end = end.AddMinutes(HistoryView.EndTimePicker.Time.Minutes);
                end = end.AddSeconds(HistoryView.EndTimePicker.Time.Seconds);

                String str;
                String end1;

                // Offsets are converted from hours to whole minutes, and the cast truncates. For
                // example, ServerGmt 3 gives 180 and GmtOffset 2 gives 120, so both times shift by
                // -120+180 = +60 minutes. A 5.5-hour offset becomes 330.
                int serverGMT = (int)(VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt * 60);
                int localGMT = (int)(VertexAppManager.Instance.DataBuffer.GmtOffset * 60);
                // For the "ar" language the strings are formatted with the thread's current
                // culture. Otherwise the localization manager's CurrentCulture is used, which can
                // change how digits and separators are written.
                if (VertexAppManager.Instance.SelectedLanguage.ToLower() == "ar")
                {
                    str = start.AddMinutes(-localGMT + serverGMT).ToString("dd/MM/yyy HH:mm:ss");
                    end1 = end.AddMinutes(-localGMT + serverGMT).ToString("dd/MM/yyy HH:mm:ss");
                }
                else
                {
                    str = start.AddMinutes(-localGMT + serverGMT).ToString("dd/MM/yyy HH:mm:ss", LocalizationResourceManager.Current.CurrentCulture);
                    end1 = end.AddMinutes(-localGMT + serverGMT).ToString("dd/MM/yyy HH:mm:ss", LocalizationResourceManager.Current.CurrentCulture);
                }

                // The formatted server-time bounds are sent with -1 as the third argument.
                VertexAppManager.Instance.ClientService.GetAccountHistory(str, end1, -1);
            });
        }

        /// <summary>
        /// Totals are recomputed only when a new collection is assigned. Adding or removing items
        /// in the existing collection does not pass through this setter, so those changes need one
        /// of the other total methods.
        /// </summary>
        public ObservableCollection<AccountHistory> History
        {
            get => _history; set
            {
                SetProperty(ref _history, value);
                CalcTotals();
            }
        }

        public bool SelectedAccountChanged { get; internal set; }

        /// <summary>
        /// Sums the items the given data source currently exposes, not the History collection. It
        /// sets only the profit, deposit, withdrawal and credit-in strings and their decimal
        /// fields; Adjustment and CreditOut strings are left unchanged.
        /// </summary>
        public void CalcTotals(Syncfusion.DataSource.DataSource dataSource)
        {

            decimal TempProfit = 0;
            decimal TempDeposit = 0;
            decimal TempCredit = 0;
            decimal TempWD = 0;
            decimal TempCreditOut = 0;
            decimal TempAdjustment = 0;


            // The check is on History, but iteration uses dataSource.Items. A null History yields
            // all-zero totals, even if the data source holds items.
            if (History != null)
            {
                // Every item must be an AccountHistory. Any other type becomes null through the
                // as-cast, and reading GeneralType then throws.
                dataSource.Items.ForEach(return1 =>
                {
                    AccountHistory history = return1 as AccountHistory;
                    // Deal entries are bucketed by Type, compared in lower case, so "WD" and "wd"
                    // land in the same sum; a Deal with a null Type throws. Position entries add
                    // ProfitLoss, and other general types are ignored.
                    switch (history.GeneralType)
                    {
                        case AccountHistory.Types.Deal:

                            switch (history.Type.ToLower())
                            {
                                case "wd":
                                    TempWD += history.DpWdAj;
                                    break;
                                case "dp":
                                    TempDeposit += history.DpWdAj;
                                    break;
                                case "ci":
                                    TempCredit += history.DpWdAj;
                                    break;
                                case "co":
                                    TempCreditOut += history.DpWdAj;
                                    break;
                                case "aj":
                                    TempAdjustment += history.DpWdAj;
                                    break;
                            }
                            break;
                        case AccountHistory.Types.Position:
                            TempProfit += history.ProfitLoss;
                            break;
                    }
                });

            }

            // Totals are formatted with the current culture and the "#,##0.00" pattern. For
            // example, 1234.5 becomes "1,234.50" under an English culture.
            TotalProfit = TempProfit.ToString("#,##0.00");
            Deposit = TempDeposit.ToString("#,##0.00");
            // In this variant the withdrawal sum is negated before formatting. For example, a
            // TempWD of -250 is shown as "250.00". The other variants format TempWD unchanged, and
            // TWD below keeps the un-negated value.
            Withdrawal = (-1 * TempWD).ToString("#,##0.00");
            CreditIN = TempCredit.ToString("#,##0.00");

            PL = TempProfit;
            TDeposit = TempDeposit;
            TWD = TempWD;
            TCreditIn = TempCredit;
        }

        /// <summary>
        /// Sums every item in History, whatever the list filter shows. This is the variant that
        /// runs from the History setter, and it updates all six strings and all six decimal fields.
        /// </summary>
        public void CalcTotals()
        {
            decimal TempProfit = 0;
            decimal TempDeposit = 0;
            decimal TempCredit = 0;
            decimal TempWD = 0;
            decimal TempCreditOut = 0;
            decimal TempAdjustment = 0;

            // When History is null, all totals are formatted as "0.00".
            if (History != null)
            {
                History.ForEach(return1 =>
                {
                    AccountHistory history = return1;
                    switch (history.GeneralType)
                    {
                        case AccountHistory.Types.Deal:

                            switch (history.Type.ToLower())
                            {
                                case "wd":
                                    TempWD += history.DpWdAj;
                                    break;
                                case "dp":
                                    TempDeposit += history.DpWdAj;
                                    break;
                                case "ci":
                                    TempCredit += history.DpWdAj;
                                    break;
                                case "co":
                                    TempCreditOut += history.DpWdAj;
                                    break;
                                case "aj":
                                    TempAdjustment += history.DpWdAj;
                                    break;
                            }
                            break;
                        case AccountHistory.Types.Position:
                            TempProfit += history.ProfitLoss;
                            break;
                    }
                });

            }

            TotalProfit = TempProfit.ToString("#,##0.00");
            Deposit = TempDeposit.ToString("#,##0.00");
            Withdrawal = TempWD.ToString("#,##0.00");
            CreditIN = TempCredit.ToString("#,##0.00");
            Adjustment = TempAdjustment.ToString("#,##0.00");
            CreditOut = TempCreditOut.ToString("#,##0.00");

            PL = TempProfit;
            TDeposit = TempDeposit;
            TWD = TempWD;
            TCreditIn = TempCredit;
            TCreditout = TempCreditOut;
            TAdjustment = TempAdjustment;
        }

        /// <summary>
        /// Same sums as CalcTotals(), but over HistoryView's data source items. It therefore
        /// follows the list's current filter rather than the full History collection.
        /// </summary>
        public void CalcTotalsAfterDelete()
        {

            decimal TempProfit = 0;
            decimal TempDeposit = 0;
            decimal TempCredit = 0;
            decimal TempWD = 0;
            decimal TempCreditOut = 0;
            decimal TempAdjustment = 0;

            if (History != null)
            {

                // History is only the guard here. HistoryView must be non-null, or this line
                // throws.
                this.HistoryView.HistoryListDataSource.Items.ForEach(return1 =>
                {
                    AccountHistory history = return1 as AccountHistory;
                    switch (history.GeneralType)
                    {
                        case AccountHistory.Types.Deal:

                            switch (history.Type.ToLower())
                            {
                                case "wd":
                                    TempWD += history.DpWdAj;
                                    break;
                                case "dp":
                                    TempDeposit += history.DpWdAj;
                                    break;
                                case "ci":
                                    TempCredit += history.DpWdAj;
                                    break;
                                case "co":
                                    TempCreditOut += history.DpWdAj;
                                    break;
                                case "aj":
                                    TempAdjustment += history.DpWdAj;
                                    break;
                            }
                            break;
                        case AccountHistory.Types.Position:
                            TempProfit += history.ProfitLoss;
                            break;
                    }
                });

            }

            TotalProfit = TempProfit.ToString("#,##0.00");
            Deposit = TempDeposit.ToString("#,##0.00");
            Withdrawal = TempWD.ToString("#,##0.00");
            CreditIN = TempCredit.ToString("#,##0.00");
            Adjustment = TempAdjustment.ToString("#,##0.00");
            CreditOut = TempCreditOut.ToString("#,##0.00");

            PL = TempProfit;
            TDeposit = TempDeposit;
            TWD = TempWD;
            TCreditIn = TempCredit;
            TCreditout = TempCreditOut;
            TAdjustment = TempAdjustment;
        }

        /// <summary>
        /// Stores the query and filter pair first, because FilterHistory reads these fields rather
        /// than taking parameters. It then reapplies the predicate and recomputes the six total
        /// strings from the refreshed items.
        /// </summary>
        public void ExecuteHistorySearch(string query, int Type, string SubType)
        {

            // Resets the filter flag on every call, which is what closes the filter state opened
            // by FilterAsync.
            IsFilter = false;
            historySearch = query;
            HistoryFilterGeneralType = Type;
            HistoryFilterSubType = SubType;

            decimal TempProfit = 0;
            decimal TempDeposit = 0;
            decimal TempCredit = 0;
            decimal TempWD = 0;
            decimal TempCreditOut = 0;
            decimal TempAdjustment = 0;

            // Assigning the predicate and calling RefreshFilter re-evaluates every item against
            // the new state. Without the refresh, the old filtering would stay in effect.
            VertexAppManager.Instance.HistoryPage.HistoryListDataSource.Filter = (obj) => FilterHistory(obj);
            VertexAppManager.Instance.HistoryPage.HistoryListDataSource.RefreshFilter();


            // Totals are taken from this data source's Items after the refresh, so they reflect
            // what the filter leaves. Only the strings are updated; the decimal fields keep their
            // previous values.
            VertexAppManager.Instance.HistoryPage.HistoryListDataSource.Items.ForEach(return1 =>
            {
                AccountHistory history = return1 as AccountHistory;
                switch (history.GeneralType)
                {
                    case AccountHistory.Types.Deal:

                        switch (history.Type.ToLower())
                        {
                            case "wd":
                                TempWD += history.DpWdAj;
                                break;
                            case "dp":
                                TempDeposit += history.DpWdAj;
                                break;
                            case "ci":
                                TempCredit += history.DpWdAj;
                                break;
                            case "co":
                                TempCreditOut += history.DpWdAj;
                                break;
                            case "aj":
                                TempAdjustment += history.DpWdAj;
                                break;
                        }
                        break;
                    case AccountHistory.Types.Position:
                        TempProfit += history.ProfitLoss;
                        break;
                }
            });

            TotalProfit = TempProfit.ToString("#,##0.00");
            Deposit = TempDeposit.ToString("#,##0.00");
            Withdrawal = TempWD.ToString("#,##0.00");
            CreditIN = TempCredit.ToString("#,##0.00");
            Adjustment = TempAdjustment.ToString("#,##0.00");
            CreditOut = TempCreditOut.ToString("#,##0.00");


        }




        /// <summary>
        /// Predicate for the list data source. An item passes when it matches the search text, if
        /// any, and the current type filter. The search text is matched as an ordinal
        /// case-insensitive substring of SymbolName or of the Ticket's text.
        /// </summary>
        private bool FilterHistory(object obj)
        {

            // The data source is expected to hold only AccountHistory items. A null result here
            // makes the member reads below throw.
            AccountHistory history = obj as AccountHistory;

            if (string.IsNullOrEmpty(historySearch))
            {
                // With no search and no type filter, every item passes, and the subtype is not
                // consulted.
                if (HistoryFilterGeneralType == -1)
                    return true;

                if (HistoryFilterSubType == "")
                {
                    if (history.GeneralType == (AccountHistory.Types)HistoryFilterGeneralType)
                        return true;
                }
                else if (HistoryFilterSubType == "BL")
                {
                    // "BL" admits every item of the chosen general type except those whose Type is
                    // exactly "SL/TP". This comparison is case-sensitive, unlike the lower-cased
                    // Type checks in the totals.
                    if (history.GeneralType == (AccountHistory.Types)HistoryFilterGeneralType && history.Type != "SL/TP")
                        return true;
                }
                else
                {
                    // Any other subtype needs an exact, case-sensitive Type match. For example,
                    // (2, "SL/TP") keeps only items of type 2 whose Type is "SL/TP".
                    if (history.GeneralType == (AccountHistory.Types)HistoryFilterGeneralType && history.Type == HistoryFilterSubType)
                        return true;
                }
            }
            else
            {
                // With search text present, the text match is required first and the same type
                // rules are then applied. For example, a query "12" passes a ticket 5120 and also
                // any symbol containing "12".
                if (HistoryFilterGeneralType == -1)
                {
                    // SymbolName must be non-null for this test, and Ticket is converted with its
                    // default ToString.
                    if (history.SymbolName.IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0 ||
                        history.Ticket.ToString().IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (HistoryFilterSubType == "")
                    {
                        if (history.SymbolName.IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0 ||
                            history.Ticket.ToString().IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            if (history.GeneralType == (AccountHistory.Types)HistoryFilterGeneralType)
                                return true;
                        }

                    }
                    else if (HistoryFilterSubType == "BL")
                    {
                        if (history.SymbolName.IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0 ||
                            history.Ticket.ToString().IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0)

                        {
                            if (history.GeneralType == (AccountHistory.Types)HistoryFilterGeneralType && history.Type != "SL/TP")
                                return true;
                        }
                    }
                    else
                    {
                        if (history.SymbolName.IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0 ||
                            history.Ticket.ToString().IndexOf(historySearch, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            if (history.GeneralType == (AccountHistory.Types)HistoryFilterGeneralType && history.Type == HistoryFilterSubType)
                                return true;
                        }
                    }
                }

            }

            // Reached when no branch accepted the item, so it is hidden from the list.
            return false;
        }

        /// <summary>
        /// The base-class callback is overridden with no action for this view model.
        /// </summary>
        public override void OnCallBack()
        {

        }
    }
}
