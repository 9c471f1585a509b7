// Stand-in for Xamarin.CommunityToolkit.Converters: the app names the namespace in a using line
// and uses none of its converters; this keeps the namespace in the assembly.
namespace Xamarin.CommunityToolkit.Converters
{
    internal static class NamespaceAnchor
    {
    }
}
