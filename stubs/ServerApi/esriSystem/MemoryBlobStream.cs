// Stand-in for the GIS server's COM MemoryBlobStream class (only made inside a server context, which the stand-in
// does not do).
namespace ESRI.ArcGIS.esriSystem
{
    public interface MemoryBlobStream : IMemoryBlobStream
    {
    }
}
