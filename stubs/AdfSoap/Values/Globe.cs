// Stand-in for the maker's SOAP value objects of globe services: the layer infos.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class GlobeLayerInfo
    {
        public int LayerID { get; set; }
        public string Name { get; set; }
        public string LayerType { get; set; }
        public string Description { get; set; }
        public string CopyrightText { get; set; }
        public Geometry Extent { get; set; }
        public bool IsComposite { get; set; }
        public bool IsGroup { get; set; }
        public int BaseID { get; set; }
        public esriGlobeLayerBaseOption BaseOption { get; set; }
        public esriGlobeDataType DataType { get; set; }
        public esriExtrusionType ExtrusionType { get; set; }
        public string ExtrusionExpression { get; set; }
        public esri3DFaceCulling CullMode { get; set; }
        public esriGlobeImageSamplingMode SamplingMode { get; set; }
        public double MinDistance { get; set; }
        public double MaxDistance { get; set; }
        public short Transparency { get; set; }
        public string DisplayField { get; set; }
        public Fields Fields { get; set; }
    }
}
