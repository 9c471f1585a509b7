using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SyneTro.Views;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    /// <summary>
    /// Journal of one day; the arrows move a day back or forward, never past today.
    /// </summary>
    public class JournalViewModel : ViewModels.BaseViewModel
    {
        public JournalPage JournalPage { get; set; }

        public ObservableCollection<SqliteDB.Journal> JournalList { get; } = new ObservableCollection<SqliteDB.Journal>();

        /// <summary>
        /// Each read of these properties builds a new command.
        /// </summary>
        public ICommand LeftButtonCommand => new Command(() => SelectDay(SelectedDate.AddDays(-1)));
        public ICommand RightButtonCommand => new Command(() => SelectDay(SelectedDate.AddDays(1)));
        public ICommand SelectDatePickerCommand => new Command<DateTime>(SelectDay);

        DateTime selectedDate = DateTime.Today;
        public DateTime SelectedDate
        {
            get => selectedDate;
            set => SetProperty(ref selectedDate, value);
        }

        /// <summary>
        /// Stays true until the first refresh finds rows.
        /// </summary>
        bool isListEmpty = true;
        public bool IsListEmpty
        {
            get => isListEmpty;
            set => SetProperty(ref isListEmpty, value);
        }

        bool isRightButtonEnabled;
        public bool IsRightButtonEnabled
        {
            get => isRightButtonEnabled;
            set => SetProperty(ref isRightButtonEnabled, value);
        }

        public void SetDefaultValue()
        {
            SelectDay(DateTime.Today);
        }

        void SelectDay(DateTime day)
        {
            // Drops the time part and clamps future days to today, so the day after today selects
            // today.
            SelectedDate = day.Date > DateTime.Today ? DateTime.Today : day.Date;
            if (JournalPage != null)
            {
                JournalPage.DatePicker.Date = SelectedDate;
            }
            RefreshData();
        }

        public void RefreshData()
        {
            // Loads every journal, keeps only the selected day's rows, and orders them newest
            // first.
            var rows = VertexAppManager.Instance.DBConn.GetJournals().Where(x => x.DateTime.Date == SelectedDate).OrderByDescending(x => x.DateTime).ToList();
            // The list and flags are bound to the page, so they change on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                JournalList.Clear();
                rows.ForEach(JournalList.Add);
                IsListEmpty = JournalList.Count == 0;
                // The right arrow is enabled only for days before today.
                IsRightButtonEnabled = SelectedDate < DateTime.Today;
            });
        }

        public override void OnCallBack()
        {
        }
    }
}
