namespace ESRI.ArcGIS.Mobile
{
    /// <summary>Unit system of a ScaleBar; US is the same as USCustomary.</summary>
    public enum ScaleBarUnitSystem
    {
        Metric = 0,
        USCustomary = 1,
        US = USCustomary
    }
}
