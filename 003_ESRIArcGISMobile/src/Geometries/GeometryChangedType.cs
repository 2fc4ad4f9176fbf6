namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>What changed in a geometry, as reported by GeometryChangedEventArgs.</summary>
    public enum GeometryChangedType
    {
        Cleared,
        PartAdded,
        PartDeleted,
        PartMoved,
        PartReset,
        PartReversed,
        CoordinateAdded,
        CoordinateChanged,
        CoordinateDeleted,
        CoordinateMoved,
        RangeCoordinatesAdded
    }
}
