/*
 * Geographic spatial reference exposing a static WGS 1984 definition string.
 */
namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    public class GeographicCoordinateSystem : SpatialReference
    {
        public static string Wgs1984String { get; }
        public GeographicCoordinateSystem() { }
    }
}
