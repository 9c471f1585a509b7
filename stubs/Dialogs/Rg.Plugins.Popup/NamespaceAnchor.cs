// Stand-in for the Rg.Plugins.Popup.Extensions namespace: the app names it in using lines and uses
// none of its members; this keeps it in the assembly.
namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}
