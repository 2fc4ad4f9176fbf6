namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>Location of a point relative to a geometry; Null when not known yet.</summary>
    internal enum TopologyLocation
    {
        Null = -1,
        Interior = 0,
        Boundary = 1,
        Exterior = 2
    }
}
