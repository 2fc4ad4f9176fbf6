/*
 * Contract for data with a spatial reference, an initial extent and a current extent.
 */
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile
{
    public interface ISpatialData
    {
        SpatialReference SpatialReference { get; }
        Envelope GetInitialExtent();
        Envelope GetExtent();
    }
}
