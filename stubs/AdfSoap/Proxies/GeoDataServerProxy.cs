// Stand-in for the maker's SOAP proxy of geodata services (GeoDataServerProxy): the geodata service's end point.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GeoDataServerProxy : ServiceProxy
    {
        protected GeoDataServerProxy(string serviceName) : base(serviceName, "GeoDataServer") { }

        protected GeoDataServerProxy(IServerContext context) : base(context, "GeoDataServer") { }

        public static GeoDataServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GeoDataServerProxy(serviceName);
        }
    }
}
