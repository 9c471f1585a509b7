using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// A message the broker sends to everyone online, laid out like the new mail push: 2 id,
    /// 3 text, 4 subject, 5 date, 6 sender name. It is shown in a dialog and kept in the journal.
    /// </summary>
    class HandleBroadcastMessage : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            string Subject = ProcessParameters[4];
            string Text = ProcessParameters[3];
            App.SaveInJournal(string.Format("Message #{0} from {1} at {2}: {3} {4}", ProcessParameters[2], ProcessParameters[6], ProcessParameters[5], Subject, Text));
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(Subject, Text + "\n" + ProcessParameters[6] + " " + ProcessParameters[5], LocalizationResourceManager.Current.GetValue("OK"));
            });
        }
    }
}
