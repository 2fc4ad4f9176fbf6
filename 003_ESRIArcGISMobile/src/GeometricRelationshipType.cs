namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Spatial relation of a query. The number is written to the server as a byte; relations after
    /// Tangency are sent with a relation pattern.
    /// </summary>
    public enum GeometricRelationshipType
    {
        Undefined = 0,
        Any = 1,
        Intersect = 2,
        Intersects = Intersect,
        Tangency = 3,
        Disjoint = 4
    }
}
