// Stand-in for the maker's ImageFormat: the formats a map resource's images are drawn in. The manager's pages name
// 32-bit PNG both as PNG32 and as Png32.
namespace ESRI.ArcGIS.ADF.Web
{
    public enum ImageFormat
    {
        PNG8,
        PNG24,
        PNG32,
        JPG,
        GIF,
        BMP,
        Png32 = PNG32
    }
}
