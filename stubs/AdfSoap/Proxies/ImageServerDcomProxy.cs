// Stand-in for the maker's DCOM proxy of image services (ImageServerDcomProxy): the image service's info and
// version. The stand-in has no rasters yet: its operations fail as a SOAP fault.
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class ImageServerDcomProxy : ServiceProxy
    {
        public ImageServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext, "ImageServer") { }

        public ImageServiceInfo GetServiceInfo() { throw NotRun(); }

        public string GetVersion() { throw NotRun(); }
    }
}
