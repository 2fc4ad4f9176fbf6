/*
 * Names compression levels from None (0) to Smallest (9); Default is -1, so an unset field reads
 * as None, not Default.
 */
namespace ESRI.ArcGIS.ADF.Manager
{
    internal enum CompressionLevel
    {
        Default = -1,
        None = 0,
        Fastest = 1,
        Average = 5,
        Smallest = 9
    }
}
