namespace ESRI.ArcGIS.Mobile.Geometries.Algorithms
{
    /// <summary>Result of intersecting two segments; the number is the count of intersection coordinates.</summary>
    internal enum IntersectionType
    {
        NoIntersection = 0,
        Intersection = 1,
        Collinearity = 2
    }
}
