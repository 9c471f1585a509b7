/*
 * Turns a list of mail rows from the server into Mail objects and adds them to the mail buffer,
 * refreshing the mail page when it exists. Each row is split on the "R,@" separator and read by
 * field position. Its date is converted with the server and local GMT offsets and formatted for
 * display, and the finished object is then handed to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class HandleMailsRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                // One DateTime is reused for every row; FormatDate fills it through ref.
                DateTime dt = new DateTime();
                foreach (var ms in ProcessParameters)
                {
                    // Field positions: 0 ID, 1 full name, 2 subject, 3 date, 4 status, 5 sender
                    // name, 6 sender type.
                    var responseParameters = ms.Split(new[] { "R,@" }, StringSplitOptions.None);
                    var mail = new Mail();
                    mail.ID = long.Parse(responseParameters[0]);
                    mail.FullName = responseParameters[1];
                    mail.SenderName = responseParameters[5];
                    mail.SenderType = int.Parse(responseParameters[6]);
                    // Only sender type "2" allows a reply.
                    if (responseParameters[6] == "2")
                    {
                        mail.CanReply = true;
                    }
                    else
                    {
                        mail.CanReply = false;
                    }

                    // An empty sender name falls back to the full name.
                    if (mail.SenderName == "")
                    {
                        mail.SenderName = mail.FullName;
                    }
                    mail.Subject = responseParameters[2];
                    VFXUtils.FormatDate(responseParameters[3], VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt, VertexAppManager.Instance.DataBuffer.GmtOffset, "yyyy/MM/dd HH:mm:ss", ref dt, "Account History Date Time");
                    // A mail dated today shows only its time of day, such as "14:05:30"; any other
                    // date shows in dd/MM/yyyy form with invariant culture.
                    if (dt.Year == DateTime.Now.Year)
                    {
                        if (dt.Month == DateTime.Now.Month)
                        {
                            if (dt.Day == DateTime.Now.Day)
                            {
                                mail.MailDate = mail.MailDate = dt.TimeOfDay.ToString();
                            }
                            else
                            {
                                mail.MailDate = dt.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            mail.MailDate = dt.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        mail.MailDate = dt.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    mail.Time = dt;
                    mail.MailStatus = responseParameters[4] == "1";
                    // The add and the page refresh run on the main thread. Each queued action
                    // catches its own errors, because the outer try does not cover code that runs
                    // later on another thread.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            VertexAppManager.Instance.DataBuffer.MailsBuffers.Add(mail);
                            if (VertexAppManager.Instance.MailPage != null)
                            {
                                VertexAppManager.Instance.MailPage.DataSource.Refresh();
                            }
                        }
                        catch (Exception ex)
                        {
                            VertexAppManager.Instance.TrackError(ex);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                // A parse failure stops the remaining rows; rows already queued are still added.
                VertexAppManager.Instance.TrackError(e);
            }
        }
    }
}
