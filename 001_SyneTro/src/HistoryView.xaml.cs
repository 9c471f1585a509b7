/*
 * Shows an account's trade and money history in a list, with a segmented control that picks a time
 * range: last day, week, month, all, or a custom date span. Each preset range clears the app
 * manager's shared history buffer, marks the list empty and asks the client service for history
 * with a day count. The view takes the manager's history view model as its binding context and
 * registers itself on both, so other code can reach its pickers and list data source. Whenever the
 * list's source collection changes, the view model recomputes totals from it, and a filter action
 * sheet runs the view model's search with a category number and code.
 */
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using SyneTro.ViewsModels;
using SyneTro.Responses;
using Acr.UserDialogs;
using Syncfusion.Data.Extensions;
using System.Linq;
using Syncfusion.ListView.XForms.Control;
using Xamarin.CommunityToolkit.Helpers;
using Syncfusion.SfNavigationDrawer.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryView : ContentView, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Segment index of the range last chosen: 0 day, 1 week, 2 month, 3 all, 4 custom. Each
        /// range handler stores it and then reloads only if HistoryTab.SelectedIndex differs from
        /// it.
        /// </summary>
        int preSelectedIndex;
        /// <summary>
        /// Backing field that is set back to false as soon as a true value is handled.
        /// </summary>
        bool selectedAccountChanged;
        public HistoryView()
        {
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            InitializeComponent();
            HistoryList.ItemTemplate = new DataTemplate(LoadHistoryItemTemplate);
            // Must come before the next line, because the HistoryPageViewModel property reads
            // BindingContext and would be null without it.
            BindingContext = VertexAppManager.Instance.HistoryPageViewModel;
            HistoryPageViewModel.HistoryView = this;
            VertexAppManager.Instance.HistoryPage = this;
            // Keeps the view model's totals in step with every change to the list's source
            // collection.
            HistoryList.DataSource.SourceCollectionChanged += DataSource_SourceCollectionChanged;
        }

        /// <summary>
        /// When the drawer closes, the filter button colour shows whether a filter is active. The
        /// cast assumes both resource keys exist and hold Colors.
        /// </summary>
        private void navigationDrawer_Closing(object sender, Syncfusion.SfNavigationDrawer.XForms.CancelEventArgs e)
        {
            if (!HistoryPageViewModel.IsFilter)
                HistoryPageViewModel.FilterColor = (Color)Application.Current.Resources["FilterBgColor"];
            else
                HistoryPageViewModel.FilterColor = (Color)Application.Current.Resources["FilterSelectedColor"];
        }

        void DataSource_SourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            HistoryPageViewModel.CalcTotals(HistoryList.DataSource);
        }

        /// <summary>
        /// Evaluates to null if BindingContext is replaced by something other than a
        /// HistoryPageViewModel.
        /// </summary>
        public HistoryPageViewModel HistoryPageViewModel => BindingContext as HistoryPageViewModel;

        public DatePicker StartDatePicker => startDatePicker;

        public DatePicker EndDatePicker => endDatePicker;

        public TimePicker StartTimePicker => startTimePicker;

        public TimePicker EndTimePicker => endTimePicker;

        /// <summary>
        /// Reading this property has a side effect: it recomputes the totals before returning the
        /// list's data source.
        /// </summary>
        public Syncfusion.DataSource.DataSource HistoryListDataSource
        {
            get
            {
                HistoryPageViewModel.CalcTotals(HistoryList.DataSource);
                return HistoryList.DataSource;
            }
        }

        public bool SelectedAccountChanged
        {
            get
            {
                return selectedAccountChanged;
            }
            set
            {
                // Setting true raises the change, moves the tab back to the first segment, clears
                // the flag without a second notification and reloads the last day. Because the
                // flag is cleared, a later true passes SetProperty's equality check again.
                SetProperty(ref selectedAccountChanged, value);
                if (value)
                {
                    HistoryTab.SelectedIndex = 0;
                    selectedAccountChanged = false;
                    GetLastDayHistory();
                }
            }
        }

        /// <summary>
        /// Reloads unconditionally, with no index check. Unlike GetLastDayHistory, it also disables
        /// the pickers and marks the list empty.
        /// </summary>
        public void LastDayHistory()
        {
            DatePickerImage.IsVisible = false;
            HistoryPageViewModel.IsDateTimePickerEnabled = false;
            preSelectedIndex = 0;
            VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
            HistoryPageViewModel.IsDisplayListEmpty = true;
            // The third argument is the number of days to fetch. The other presets pass 7, 30 and
            // -1 for all.
            VertexAppManager.Instance.ClientService.GetAccountHistory("", "", 1);
        }

        public void GetLastDayHistory()
        {
            DatePickerImage.IsVisible = false;
            preSelectedIndex = 0;
            VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
            VertexAppManager.Instance.ClientService.GetAccountHistory("", "", 1);
        }

        void LastWeekHistory()
        {
            DatePickerImage.IsVisible = false;
            HistoryPageViewModel.IsDateTimePickerEnabled = false;
            preSelectedIndex = 1;
            // Skips the buffer clear and request when the tab already shows index 1.
            if (HistoryTab.SelectedIndex != preSelectedIndex)
            {
                VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
                HistoryPageViewModel.IsDisplayListEmpty = true;
                VertexAppManager.Instance.ClientService.GetAccountHistory("", "", 7);
            }
        }

        void LastMonthHistory()
        {
            DatePickerImage.IsVisible = false;
            HistoryPageViewModel.IsDateTimePickerEnabled = false;
            preSelectedIndex = 2;
            if (HistoryTab.SelectedIndex != preSelectedIndex)
            {
                VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
                HistoryPageViewModel.IsDisplayListEmpty = true;
                VertexAppManager.Instance.ClientService.GetAccountHistory("", "", 30);
            }
        }

        void AllHistory()
        {
            DatePickerImage.IsVisible = false;
            HistoryPageViewModel.IsDateTimePickerEnabled = false;
            preSelectedIndex = 3;
            if (HistoryTab.SelectedIndex != preSelectedIndex)
            {
                VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
                HistoryPageViewModel.IsDisplayListEmpty = true;
                VertexAppManager.Instance.ClientService.GetAccountHistory("", "", -1);
            }
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The chosen label is compared with the localized strings. Cancel, or a dismissed sheet,
        /// matches no branch, so nothing runs. Market passes 1 with "", limit entry 2 with "BL",
        /// SL/TP 2 with "SL/TP", money 0 with "", and all -1 with "".
        /// </summary>
        async void ImageButton_Clicked(object sender, System.EventArgs e)
        {
            string result;
            result = await UserDialogs.Instance.ActionSheetAsync(LocalizationResourceManager.Current.GetValue("FilterBy"),
                                                LocalizationResourceManager.Current.GetValue("Cancel"),
                                                null,
                                                null,
                                                LocalizationResourceManager.Current.GetValue("MarketOrders"),
                                                LocalizationResourceManager.Current.GetValue("LimitEntryOrders"),
                                                LocalizationResourceManager.Current.GetValue("SLTPExitOrders"),
                                                LocalizationResourceManager.Current.GetValue("MoneyTransaction"),
                                                LocalizationResourceManager.Current.GetValue("All"));

            if (result == LocalizationResourceManager.Current.GetValue("MarketOrders"))
            {
                VertexAppManager.Instance.HistoryPageViewModel.ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 1, "");

            }
            else if (result == LocalizationResourceManager.Current.GetValue("LimitEntryOrders"))
            {
                VertexAppManager.Instance.HistoryPageViewModel.ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 2, "BL");

            }
            else if (result == LocalizationResourceManager.Current.GetValue("SLTPExitOrders"))
            {
                VertexAppManager.Instance.HistoryPageViewModel.ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 2, "SL/TP");
            }
            else if (result == LocalizationResourceManager.Current.GetValue("MoneyTransaction"))
            {
                VertexAppManager.Instance.HistoryPageViewModel.ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, 0, "");
            }
            else if (result == LocalizationResourceManager.Current.GetValue("All"))
            {
                VertexAppManager.Instance.HistoryPageViewModel.ExecuteHistorySearch(VertexAppManager.Instance.HistoryPageViewModel.historySearch, -1, "");
            }
        }

        void DatePickerImage_Clicked(object sender, System.EventArgs e)
        {
            HistoryPageViewModel.IsDateTimePickerEnabled = true;
        }

        /// <summary>
        /// Unlike the preset ranges, it makes no history request. It shows the picker button,
        /// enables the pickers and fills in default dates instead.
        /// </summary>
        void CustomTapped()
        {
            DatePickerImage.IsVisible = true;
            preSelectedIndex = 4;
            if (HistoryTab.SelectedIndex != preSelectedIndex)
            {
                VertexAppManager.Instance.DataBuffer.HistoryBuffer.Clear();
                HistoryPageViewModel.IsDisplayListEmpty = true;
                HistoryPageViewModel.IsDateTimePickerEnabled = true;
                SetDateTimeDefaultValue();
            }
        }


        /// <summary>
        /// Each date change re-applies the bounds so the start date stays before the end date.
        /// </summary>
        void OnDateSelected(object sender, DateChangedEventArgs e)
        {
            SetDateTime();
        }

        /// <summary>
        /// Example: if now is the 10th, the end date is set to the 10th with a maximum of now. The
        /// start date becomes the 9th, and its maximum is also the 9th, one day before the end.
        /// </summary>
        void SetDateTimeDefaultValue()
        {
            EndDatePicker.Date = System.DateTime.Now;
            EndDatePicker.MaximumDate = System.DateTime.Now;
            StartDatePicker.Date = System.DateTime.Now.AddDays(-1);
            StartDatePicker.MaximumDate = EndDatePicker.Date.AddDays(-1);
        }

        /// <summary>
        /// Keeps at least one day between the two dates. With start on the 3rd and end on the 5th,
        /// the end minimum becomes the 4th and the start maximum becomes the 4th.
        /// </summary>
        void SetDateTime()
        {
            EndDatePicker.MaximumDate = System.DateTime.Now;
            EndDatePicker.MinimumDate = StartDatePicker.Date.AddDays(1);
            StartDatePicker.MaximumDate = EndDatePicker.Date.AddDays(-1);
        }

        /// <summary>
        /// Returns false and raises nothing when the value is unchanged. Otherwise it stores the
        /// value, runs onChanged, then raises PropertyChanged.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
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
        /// Hides the inherited event. Because the class lists INotifyPropertyChanged again,
        /// interface subscribers are mapped to this event, while code that uses the base type
        /// subscribes to the inherited one.
        /// </summary>
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected new void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local means a handler removed after the null check cannot
            // cause a null invoke.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        void segmentTimeRange_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            // Indices outside 0 to 4 match no case and are ignored.
            switch (e.Index)
            {
                case 0:
                    LastDayHistory();
                    break;
                case 1:
                    LastWeekHistory();
                    break;
                case 2:
                    LastMonthHistory();
                    break;
                case 3:
                    AllHistory();
                    break;
                case 4:
                    CustomTapped();
                    break;
            }
        }
    }
}
