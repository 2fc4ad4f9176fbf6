/*
 * One node in a tree of globe layers. It wraps a GlobeLayerInfo, exposing its id and name, and
 * keeps a link to the parent node given at construction. It also holds a child list that starts
 * empty and is filled by callers.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GlobeServer
{
    class LayerNode
    {
        LayerNode parent;
        List<LayerNode> children = new List<LayerNode>();
        GlobeLayerInfo globeLayerInfo;

        public LayerNode(GlobeLayerInfo gli, LayerNode parent)
        {
            this.globeLayerInfo = gli;
            this.parent = parent;
        }

        public int LayerID { get { return globeLayerInfo.LayerID; } }
        public string Name { get { return globeLayerInfo.Name; } }
        public GlobeLayerInfo GlobeLayerInfo { get { return globeLayerInfo; } }

        public LayerNode Parent { get { return parent; } }
        /// <summary>
        /// The list itself is returned, not a copy, so callers add children to it directly.
        /// </summary>
        public List<LayerNode> Children { get { return children; } }
    }
}
