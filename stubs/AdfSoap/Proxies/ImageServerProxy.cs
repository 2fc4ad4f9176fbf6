// Stand-in for the maker's SOAP proxy of image services (ImageServerProxy): the image service's end point. The
// stand-in has no rasters yet: its operations fail as a SOAP fault.
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class ImageServerProxy : ServiceProxy
    {
        protected ImageServerProxy(string serviceName) : base(serviceName, "ImageServer") { }

        public static ImageServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new ImageServerProxy(serviceName);
        }

        public ImageResult ExportImage(GeoImageDescription geoImageDescription, ImageType imageType) { throw NotRun(); }

        public MapImage ExportScaledImage(GeoImageDescription geoImageDescription, ImageType imageType) { throw NotRun(); }
    }
}
