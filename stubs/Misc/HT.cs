// Stand-in for the HT namespace: the game imports it and uses none of its types, so it holds only
// a marker.
namespace HT
{
    internal static class NamespaceMarker
    {
    }
}
