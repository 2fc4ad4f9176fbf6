// Stand-in for the GIS server's COM IMemoryBlobStream: a file's bytes read into the server's memory.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IMemoryBlobStream
    {
        uint Size { get; }
        void LoadFromFile(string path);
        void RemoteRead(out byte buffer, uint count, out uint read);
    }
}
