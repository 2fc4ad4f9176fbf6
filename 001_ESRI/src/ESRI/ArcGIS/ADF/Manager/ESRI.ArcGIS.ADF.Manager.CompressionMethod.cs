/*
 * Names entry compression methods by their zip method numbers, 0 for stored and 8 for deflated.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    internal enum CompressionMethod
    {
        Stored = 0,
        Deflated = 8
    }
}
