namespace ESRI.ArcGIS.Mobile.Geometries.Graphs
{
    /// <summary>Order of sweep line events at the same x: inserts come before deletes.</summary>
    internal enum SweepLineEventRanks
    {
        Insert = 1,
        Delete = 2
    }
}
