using System;
using System.Globalization;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.Responses
{
    /// <summary>
    /// Internal mail. The list shows unread mail (MailStatus false) in bold; the body is fetched
    /// on demand by LoadMailDetails and MailLoaded is raised when it arrives.
    /// </summary>
    public class Mail : MvvmHelpers.ObservableObject
    {
        public long ID { get; set; }
        public string FullName { get; set; }
        public string SenderName { get; set; }
        public string FromSenderName
        {
            get { return LocalizationResourceManager.Current["From"] + ": " + SenderName; }
        }
        /// <summary>
        /// 2 is a dealer, the only sender a reply can go to.
        /// </summary>
        public int SenderType { get; set; }
        public bool CanReply { get; set; }
        public string Subject { get; set; }
        public DateTime Time { get; set; }
        public string LongDisplayedTime
        {
            get { return Time.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture); }
        }
        private string _mailDate;
        public string MailDate
        {
            get { return _mailDate; }
            set { SetProperty(ref _mailDate, value); }
        }

        private bool _mailStatus;
        /// <summary>
        /// True once the mail has been read.
        /// </summary>
        public bool MailStatus
        {
            get { return _mailStatus; }
            set
            {
                if (SetProperty(ref _mailStatus, value))
                    OnPropertyChanged(nameof(FontAttributes));
            }
        }
        public FontAttributes FontAttributes
        {
            get { return MailStatus ? FontAttributes.None : FontAttributes.Bold; }
        }

        public event EventHandler MailLoaded;
        private string _mailContent;
        /// <summary>
        /// Setting the body marks the mail read and raises MailLoaded on the main thread.
        /// </summary>
        public string MailContent
        {
            get { return _mailContent; }
            set
            {
                SetProperty(ref _mailContent, value);
                MailStatus = true;
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => MailLoaded?.Invoke(this, EventArgs.Empty));
            }
        }

        public void LoadMailDetails() => VertexAppManager.Instance.ClientService.GetMailBody(ID.ToString());
    }
}
