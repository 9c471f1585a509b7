using Xamarin.Forms;

namespace SyneTro.Helper
{
    /// <summary>
    /// Page behaviour of the watch-list editor: the page gives up the keyboard when it goes away.
    /// </summary>
    public class Behavior : Behavior<Page>
    {
        protected override void OnAttachedTo(Page page)
        {
            base.OnAttachedTo(page);
            page.Disappearing += Page_Disappearing;
        }

        protected override void OnDetachingFrom(Page page)
        {
            page.Disappearing -= Page_Disappearing;
            base.OnDetachingFrom(page);
        }

        private void Page_Disappearing(object sender, System.EventArgs e)
        {
            (sender as Page)?.Unfocus();
        }
    }
}
