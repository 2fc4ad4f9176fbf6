// Stand-in for the GIS server's COM AGSServerConnectionName class: a connection's name with its properties (only
// made inside a server context, which the stand-in does not do).
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.GISClient
{
    public interface AGSServerConnectionName : IAGSServerConnectionName
    {
        IPropertySet ConnectionProperties { get; set; }
    }
}
