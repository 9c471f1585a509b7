// Stand-in for Syncfusion.ListView.XForms.ListViewCachingStrategy.
namespace Syncfusion.ListView.XForms
{
    public enum ListViewCachingStrategy
    {
        RecycleTemplate,
        CreateNewTemplate
    }
}
