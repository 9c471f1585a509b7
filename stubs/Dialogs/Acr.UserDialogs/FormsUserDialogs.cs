// Stand-in for Acr.UserDialogs' dialogs: alerts, confirms and action sheets go out, on the UI
// thread, as the messages that Xamarin.Forms' DisplayAlert and DisplayActionSheet of
// Application.Current.MainPage send (the Android stand-in shows them), and return the answer; sent
// directly, so that a cancelled confirm can be closed. Toasts and the loading indicator are lines
// on the phone stand-in's screen ("Phone.Show").
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    internal sealed class FormsUserDialogs : IUserDialogs
    {
        private bool loading;

        public void Alert(AlertConfig config)
        {
            Send(Page.AlertSignalName, new AlertArguments(config.Title, config.Message, null, config.OkText));
        }

        public void Alert(string message, string title = null, string okText = null)
        {
            var config = new AlertConfig { Message = message, Title = title };
            config.OkText = okText ?? config.OkText;
            Alert(config);
        }

        // Without a cancel text the confirm is a one-button alert that confirms.
        public async Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var oneButton = config.CancelText == null;
            var args = new AlertArguments(config.Title, config.Message, oneButton ? null : config.OkText, oneButton ? config.OkText : config.CancelText);
            Send(Page.AlertSignalName, args);
            using ((cancelToken ?? CancellationToken.None).Register(() => args.Result.TrySetCanceled()))
            {
                return await args.Result.Task || oneButton;
            }
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var config = new ConfirmConfig { Message = message, Title = title };
            config.OkText = okText ?? config.OkText;
            config.CancelText = cancelText ?? config.CancelText;
            return ConfirmAsync(config, cancelToken);
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var args = new ActionSheetArguments(title, cancel, destructive, buttons);
            Send(Page.ActionSheetSignalName, args);
            return args.Result.Task;
        }

        public void ShowLoading(string title = null)
        {
            loading = true;
            PhoneScreen.Show("Loading: " + title);
        }

        public void HideLoading()
        {
            if (!loading)
                return;
            loading = false;
            PhoneScreen.Show("Loading: done");
        }

        public void Toast(ToastConfig config)
        {
            var action = config.Action?.Text;
            PhoneScreen.Show("Toast: " + config.Message + (action == null ? string.Empty : " [" + action + "]"));
        }

        public void Toast(string title, TimeSpan? dismissTimer = null)
        {
            var config = new ToastConfig(title);
            Toast(dismissTimer == null ? config : config.SetDuration(dismissTimer.Value));
        }

        private static void Send<TArgs>(string signal, TArgs args)
        {
            Device.BeginInvokeOnMainThread(() => MessagingCenter.Send(Application.Current.MainPage, signal, args));
        }
    }
}
