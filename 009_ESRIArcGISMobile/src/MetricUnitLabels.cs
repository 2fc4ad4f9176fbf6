namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Unit abbreviations for the metric scale bar system: kilometer, meter and centimeter.
    /// </summary>
    public class MetricUnitLabels : ScaleBarUnitLabels
    {
        public MetricUnitLabels() { }

        public string Kilometer { set { } }
        public string Meter { set { } }
        public string Centimeter { set { } }        
    }
}
