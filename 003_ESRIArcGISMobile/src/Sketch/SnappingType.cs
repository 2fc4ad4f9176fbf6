namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>What a SnappingAgent snaps to (flags).</summary>
    [System.Flags]
    public enum SnappingType
    {
        None = 0,
        NoSnap = None,
        Vertex = 1,
        Edge = 2
    }
}
