// Stand-in for Acr.UserDialogs.ToastAction: the button of a toast.
namespace Acr.UserDialogs
{
    public class ToastAction
    {
        public string Text { get; set; }

        public ToastAction SetText(string text)
        {
            Text = text;
            return this;
        }
    }
}
