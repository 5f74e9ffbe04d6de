// Stand-in for the GameSparks client's GameSparks.Api.Messages and GameSparks.Unity namespaces:
// the game imports them and uses none of their types, so they hold only a marker.
namespace GameSparks.Api.Messages
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameSparks.Unity
{
    internal static class NamespaceMarker
    {
    }
}
