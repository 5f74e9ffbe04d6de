// Stand-in for the Stan's Assets SA.Android.Vending.Billing and SA.Common.Pattern namespaces: the
// game imports them and uses none of their types (nothing here reports a purchase), so they hold
// only a marker.
namespace SA.Android.Vending.Billing
{
    internal static class NamespaceMarker
    {
    }
}

namespace SA.Common.Pattern
{
    internal static class NamespaceMarker
    {
    }
}
