/*
 * Projected spatial reference with only a parameterless constructor.
 */
namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    public class ProjectedCoordinateSystem : SpatialReference
    {
        public ProjectedCoordinateSystem() { }
    }
}
