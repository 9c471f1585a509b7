// Stand-in for Syncfusion.XForms.Shimmer.ShimmerTypes: the placeholder shapes.
namespace Syncfusion.XForms.Shimmer
{
    public enum ShimmerTypes
    {
        Article
    }
}
