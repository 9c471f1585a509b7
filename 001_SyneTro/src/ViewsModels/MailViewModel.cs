using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    /// <summary>
    /// Mail list: search by sender or subject, open a mail, write a new one.
    /// </summary>
    public class MailViewModel : ViewModels.BaseViewModel
    {
        string searchText;

        bool isListEmpty;
        public bool IsListEmpty
        {
            get => isListEmpty;
            set => SetProperty(ref isListEmpty, value);
        }

        public ObservableCollection<Mail> Mails => VertexAppManager.Instance.DataBuffer.MailsBuffers;

        public MailPage MailPage { get; internal set; }

        public ICommand MailSearchCommand { get; }
        public ICommand OpenNewMailCommand { get; }
        public ICommand TapCommand { get; }

        public MailViewModel()
        {
            MailSearchCommand = new Command<string>(ExecuteMailSearch);
            OpenNewMailCommand = new Command(() => VertexAppManager.Instance.Navigation.PushAsync(new SendMailPage()));
            TapCommand = new Command<Syncfusion.ListView.XForms.ItemTappedEventArgs>(query =>
            {
                if (query?.ItemData is Mail mail)
                {
                    // Marked read before CountUnread runs, so the tapped mail is already out of
                    // the unread badge.
                    mail.MailStatus = true;
                    CountUnread();
                    VertexAppManager.Instance.Navigation.PushAsync(new MailDetailsPage(mail));
                }
            });
            // Computed once here; later changes to Mails leave it stale until a search recomputes
            // it from the filtered list.
            IsListEmpty = Mails.Count == 0;
        }

        // The flyout's mail entry shows the number of unread mails, or nothing.
        void CountUnread()
        {
            var flyout = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel;
            int unread = Mails.Count(m => !m.MailStatus);
            flyout.MailBadge = unread == 0 ? "" : unread.ToString();
            foreach (var item in flyout.MenuItems.Where(i => i.Index == 8))
                item.Badge = flyout.MailBadge;
        }

        void ExecuteMailSearch(string query)
        {
            searchText = query;
            // Before the page hands over its DataSource, the query is only stored; the filter
            // takes effect on the next search after that.
            if (MailPage?.DataSource != null)
            {
                MailPage.DataSource.Filter = FilterMail;
                MailPage.DataSource.RefreshFilter();
                IsListEmpty = MailPage.DataSource.DisplayItems.Count == 0;
            }
        }

        bool FilterMail(object obj)
        {
            var mail = obj as Mail;
            // A null or empty query keeps every mail. A null sender or subject counts as empty, so
            // the other field can still match. The match is a case-insensitive substring: "inv"
            // matches "Invoice".
            return string.IsNullOrEmpty(searchText)
                || (mail?.SenderName ?? "").IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0
                || (mail?.Subject ?? "").IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override void OnCallBack()
        {
        }
    }
}
