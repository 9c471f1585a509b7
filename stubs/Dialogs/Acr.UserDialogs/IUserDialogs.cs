// Stand-in for Acr.UserDialogs.IUserDialogs: the members the app calls.
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(AlertConfig config);

        void Alert(string message, string title = null, string okText = null);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);

        void ShowLoading(string title = null);

        void HideLoading();

        void Toast(ToastConfig config);

        void Toast(string title, System.TimeSpan? dismissTimer = null);
    }
}
