// Stand-in for the FFImageLoading and FFImageLoading.Helpers namespaces: the app names them in
// using lines and uses none of their types; this keeps them in the assembly.
namespace FFImageLoading
{
    internal static class NamespaceAnchor
    {
    }
}

namespace FFImageLoading.Helpers
{
    internal static class NamespaceAnchor
    {
    }
}
