// Stand-in for the image server's manager interface, which the GIS server creates in a server context to register an
// image server host. The stand-in server registers no such class (ServerContext.CreateObject refuses it), so no
// image server host can be reached.
namespace ESRI.ImageServer.ServerManager
{
    public interface IImageServerManager
    {
        /// <summary>Whether the image server on the host and port answers.</summary>
        bool Connect(string host, string port);
    }
}

namespace ESRI.ImageServer.ISServerManager
{
    /// <summary>The image server's administration namespace, which the manager imports but takes no type from.</summary>
    internal static class NamespaceMarker
    {
    }
}
