namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>Topological dimension of a geometry or of an intersection; False means empty.</summary>
    public enum GeometryDimension
    {
        False = -1,
        Point = 0,
        Zero = 0,
        Line = 1,
        Area = 2
    }
}
