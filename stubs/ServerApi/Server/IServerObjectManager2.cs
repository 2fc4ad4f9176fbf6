// Stand-in for the GIS server's IServerObjectManager2: besides contexts, the server's system information.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectManager2 : IServerObjectManager
    {
        /// <summary>The server's own properties (the imagery account's status and credentials ...).</summary>
        IPropertySet SystemInfo { get; }
    }
}
