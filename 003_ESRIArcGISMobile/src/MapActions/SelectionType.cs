namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>How a SelectionMapAction selects: one point (with a tolerance) or a dragged box.</summary>
    public enum SelectionType
    {
        Point,
        Envelope
    }
}
