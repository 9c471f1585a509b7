// Stand-in for Acr.UserDialogs.ActionSheetOption.
namespace Acr.UserDialogs
{
    public class ActionSheetOption
    {
        /// <summary>
        /// Takes no action to run when the option is chosen, unlike Acr.UserDialogs.
        /// </summary>
        public ActionSheetOption(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
