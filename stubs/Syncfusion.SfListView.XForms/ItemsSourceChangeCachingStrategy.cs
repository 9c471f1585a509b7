// Stand-in for Syncfusion.ListView.XForms.ItemsSourceChangeCachingStrategy.
namespace Syncfusion.ListView.XForms
{
    public enum ItemsSourceChangeCachingStrategy
    {
        ClearItems,
        RecycleItems
    }
}
