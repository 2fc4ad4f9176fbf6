// Stand-in for the GIS server's IServerObjectAdmin2: besides configurations, the server's properties.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectAdmin2 : IServerObjectAdmin
    {
        /// <summary>The server's properties; setting them writes them back to the server.</summary>
        IPropertySet Properties { get; set; }
    }
}
