// Stand-in for the maker's SOAP proxy of globe services (GlobeServerProxy): the globe service's end point itself.
// A globe service's document is a map document of the store (its "FilePath" property): each of its layers is a
// vector layer of the globe, with the layer's fields and the extent of its features.
using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class GlobeServerProxy : ServiceProxy
    {
        protected GlobeServerProxy(string serviceName) : base(serviceName, "GlobeServer") { }

        protected GlobeServerProxy(IServerContext context) : base(context, "GlobeServer") { }

        public static GlobeServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new GlobeServerProxy(serviceName);
        }

        /// <summary>The layers under a parent layer (-1: the globe's top layers; the document's layers have no children).</summary>
        public GlobeLayerInfo[] GetLayerInfos(int parentLayerID)
        {
            MapDocument document = Store.GetDocument(Service);
            if (document == null)
                throw Fault("The globe service '" + ServiceName + "' has no document.");
            if (parentLayerID != -1)
                return document.FindLayer(parentLayerID) != null ? new GlobeLayerInfo[0] : null;
            StoreMap map = new StoreMap(document);
            return document.Layers.ConvertAll(layer =>
            {
                Extent e = layer.GetExtent();
                return new GlobeLayerInfo
                {
                    LayerID = layer.Id, Name = layer.Name, LayerType = "Feature Layer", Description = layer.Description,
                    CopyrightText = document.CopyrightText,
                    Extent = new EnvelopeN { XMin = e.XMin, YMin = e.YMin, XMax = e.XMax, YMax = e.YMax, SpatialReference = map.SpatialReference },
                    BaseOption = esriGlobeLayerBaseOption.esriGlobeLayerBaseNone, DataType = esriGlobeDataType.esriGlobeDataVector,
                    ExtrusionType = esriExtrusionType.esriExtrusionNone, CullMode = esri3DFaceCulling.esriFaceCullingNone,
                    SamplingMode = esriGlobeImageSamplingMode.esriGlobeImageSamplingBilinear,
                    MinDistance = layer.MaxScale, MaxDistance = layer.MinScale, Transparency = 0,
                    DisplayField = layer.DisplayField, Fields = map.GetFields(layer)
                };
            }).ToArray();
        }
    }
}
