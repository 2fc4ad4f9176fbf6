namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>What changed in a CoordinateCollection.</summary>
    public enum CoordinatesChangedType
    {
        Reset,
        Reversed,
        CoordinateAdded,
        CoordinateChanged,
        CoordinateDeleted,
        CoordinateMoved,
        RangeCoordinatesAdded
    }
}
