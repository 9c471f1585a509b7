using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.Helper
{
    /// <summary>
    /// Page behaviour of the watch-list editor: the symbols are grouped by their parent group, a tap on
    /// a symbol ticks or unticks it, and the page gives up the keyboard when it goes away.
    /// </summary>
    public class Behavior : Behavior<Page>
    {
        protected override void OnAttachedTo(Page page)
        {
            base.OnAttachedTo(page);
            page.Appearing += Page_Appearing;
            page.Disappearing += Page_Disappearing;
        }

        protected override void OnDetachingFrom(Page page)
        {
            page.Appearing -= Page_Appearing;
            page.Disappearing -= Page_Disappearing;
            base.OnDetachingFrom(page);
        }

        private void Page_Appearing(object sender, System.EventArgs e)
        {
            var listView = (sender as Views.CustomizeMWPage)?.ListView;
            if (listView == null || listView.DataSource.GroupDescriptors.Count > 0)
                return;
            listView.DataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "GroupHeader" });
            listView.ItemTapped += ListView_ItemTapped;
        }

        private void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is MWSymbol symbol)
            {
                symbol.TempIsDisplay = !symbol.TempIsDisplay;
                (sender as SfListView)?.RefreshView();
            }
        }

        private void Page_Disappearing(object sender, System.EventArgs e)
        {
            (sender as Page)?.Unfocus();
        }
    }
}
