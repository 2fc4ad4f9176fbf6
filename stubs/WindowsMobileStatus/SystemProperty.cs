// Stand-in for the Windows Mobile state broker's property names (Microsoft.WindowsMobile.Status.SystemProperty):
// the one property the application watches.
namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty
    {
        ConnectionsCradled
    }
}
