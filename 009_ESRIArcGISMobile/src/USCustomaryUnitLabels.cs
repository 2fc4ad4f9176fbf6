/*
 * US customary scale bar label set whose miles, yards, feet and inch labels can be set.
 */
namespace ESRI.ArcGIS.Mobile
{
    public class USCustomaryUnitLabels : ScaleBarUnitLabels
    {
        public USCustomaryUnitLabels() { }

        public string Miles { set { } }
        public string Yards { set { } }
        public string Feet { set { } }
        public string Inches { set { } }
    }
}
