/*
 * Picks the ServiceInfo subclass for a service type name. Any name not listed gets a plain
 * ServiceInfo that carries that name.
 */
namespace ESRI.ArcGIS.ServerManager
{
    public class ServiceInfoFactory
    {
        public static IServiceInfo CreateInstance(string typeName)
        {
            switch(typeName)
            {
                case "MapServer":
                    return new MapServiceInfo();

                case "GeocodeServer":
                    return new GeocodeServiceInfo();

                case "GeoDataServer":
                    return new GeoDataServiceInfo();

                case "GlobeServer":
                    return new GlobeServiceInfo();

                case "GPServer":
                    return new GPServiceInfo();

                case "ImageServer":
                    return new ImageServiceInfo();

                case "GeometryServer":
                    return new GeometryServiceInfo();

                // Matching is exact and case-sensitive, so "mapserver" falls through to this
                // default rather than creating a MapServiceInfo.
                default:
                    return new ServiceInfo(typeName);
            };
        }
    }
}
