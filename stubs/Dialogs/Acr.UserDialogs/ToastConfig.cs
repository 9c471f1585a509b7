// Stand-in for Acr.UserDialogs.ToastConfig.
using System;

namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public static System.Drawing.Color? DefaultBackgroundColor { get; set; }

        public static System.Drawing.Color? DefaultMessageTextColor { get; set; }

        public static System.Drawing.Color? DefaultActionTextColor { get; set; }

        public string Message { get; set; }

        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastPosition Position { get; set; }

        public ToastAction Action { get; set; }

        public ToastConfig SetDuration(TimeSpan duration)
        {
            Duration = duration;
            return this;
        }

        public ToastConfig SetPosition(ToastPosition position)
        {
            Position = position;
            return this;
        }

        public ToastConfig SetAction(Action<ToastAction> action)
        {
            Action = new ToastAction();
            action(Action);
            return this;
        }
    }
}
