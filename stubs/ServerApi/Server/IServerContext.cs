// Stand-in for the GIS server's IServerContext: a context on one server object, in which the caller creates
// the server's COM objects.
namespace ESRI.ArcGIS.Server
{
    public interface IServerContext
    {
        /// <summary>The server object the context was made for.</summary>
        IServerObject ServerObject { get; }
        object CreateObject(string progID);
        void ReleaseContext();
    }
}
