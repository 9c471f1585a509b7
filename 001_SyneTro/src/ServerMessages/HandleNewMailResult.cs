using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Adds a pushed mail to the inbox, notifies the user and recomputes the unread badge.
    /// </summary>
    class HandleNewMailResult : ServerResult
    {

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string>ProcessParameters)
        {
            DateTime MailTime = new DateTime ();
            Mail NewMail = new Mail();
            NewMail.ID = long.Parse(ProcessParameters[2]);
            NewMail.SenderName = ProcessParameters[6];
            NewMail.Subject = ProcessParameters[4];
            NewMail.SenderType = int.Parse(ProcessParameters[7]);
            // Field 7 is both the sender type and the reply rule: only type "2" can be replied to.
            NewMail.CanReply = ProcessParameters[7] == "2";
            // FormatDate fills MailTime by ref; the string it returns is replaced just below.
            NewMail.MailDate = VFXUtils.FormatDate(ProcessParameters[5], VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt, VertexAppManager.Instance.DataBuffer.GmtOffset, "dd/MM/yyyy HH:mm:ss", ref MailTime,"Account History Date Time");
  
            // New mail starts unread so the badge count below includes it.
            NewMail.MailStatus = false;
            // Mail from today shows only the time of day, older mail only the date.
            if (MailTime.Year == DateTime.Now.Year && MailTime.Month == DateTime.Now.Month && MailTime.Day == DateTime.Now.Day)
                NewMail.MailDate = MailTime.TimeOfDay.ToString();
            else
                NewMail.MailDate = MailTime.ToShortDateString();

            NewMail.Time = MailTime;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    VertexAppManager.Instance.DataBuffer.MailsBuffers.Add(NewMail);
                    if (VertexAppManager.Instance.MailPage != null)
                    {
                        VertexAppManager.Instance.MailPage.DataSource.Refresh();
                    }
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NewMailRecieve")+ " " +NewMail.SenderName, false);
                    App.SaveInJournal("A new mail was received from "+ NewMail.SenderName+" for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);

                    if (VertexAppManager.Instance.MailViewModel != null)
                    {
                        VertexAppManager.Instance.MailViewModel.MailPage.DataSource.Refresh();
                    }

                    var MailsMenuItem = VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MenuItems.Where(Item => Item.Name == "Mails").FirstOrDefault();
                    // An empty badge means no unread count was shown yet, so it is set to "1" without
                    // counting.
                    if (VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge == "")
                    {
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge = "1";
                        MailsMenuItem.Badge = "1";
                        return;
                    }
                    else
                    {
                        // Otherwise the badge is recounted over the whole buffer rather than incremented,
                        // so it stays correct after mails are read.
                        long MailsCounter = 0;
                        foreach (Mail mail in VertexAppManager.Instance.DataBuffer.MailsBuffers)
                        {
                            if (!mail.MailStatus)
                                MailsCounter = MailsCounter + 1;
                        }

                        // A zero count clears the badge with an empty string, which is the state the check
                        // above treats as "none shown".
                        if (MailsCounter == 0)
                        {
                            VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge = "";
                            MailsMenuItem.Badge = "";
                            return;
                        }
                        VertexAppManager.Instance.FlyoutPage1FlyoutViewModel.MailBadge = MailsCounter.ToString();
                        MailsMenuItem.Badge = MailsCounter.ToString();
                    }
                }
                catch (Exception ex)
                {
                    VertexAppManager.Instance.TrackError(ex);
                }
            });
        }

    }
}
