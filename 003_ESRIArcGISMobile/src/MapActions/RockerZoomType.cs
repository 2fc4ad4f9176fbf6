namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>What the rocker (arrow) keys do in a RockerPanZoomMapAction.</summary>
    public enum RockerZoomType
    {
        Pan,
        ZoomIn,
        ZoomOut
    }
}
