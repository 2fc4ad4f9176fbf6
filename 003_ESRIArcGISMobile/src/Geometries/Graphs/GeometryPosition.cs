namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>Side of an edge that a label location belongs to.</summary>
    internal enum GeometryPosition
    {
        On = 0,
        Left = 1,
        Right = 2
    }
}
