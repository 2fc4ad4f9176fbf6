/*
 * Gathers, once at construction, what the REST layer needs to know about a globe service: its
 * layer tree, its description, the first server output directory and whether KML output is
 * allowed. The constructor opens a server context for the service and reads the top-level layers
 * through a DCOM proxy. It then walks composite and group layers recursively to build LayerNode
 * trees. The properties only return what was collected.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.IO;

namespace ESRI.ArcGIS.REST.GlobeServer
{
    class GlobeServiceInfo
    {
        private GlobeLayerInfo[] globeLayerInfos;
        private List<LayerNode> layerNodes;
        private String description;
        private String outputDir;
        private bool allowKml = true;

        public GlobeServiceInfo(String host, String serviceName, Identity identity)
        {
            AGSServerConnection agsSvrCon = new AGSServerConnection(host, identity, true);
            ESRI.ArcGIS.Server.IServerContext soContext = agsSvrCon.ServerObjectManager.CreateServerContext(serviceName, "GlobeServer");
            using (GlobeServerDcomProxy proxy = new GlobeServerDcomProxy(soContext, true))
            {
                // -1 stands where AddChildLayers passes a parent layer ID, so this call returns
                // the top level. It must run before GetLayerNodes, which reads globeLayerInfos.
                globeLayerInfos = proxy.GetLayerInfos(-1);
                layerNodes = GetLayerNodes(proxy);

                // Description and output directory are best effort: a failure in either leaves
                // that field null and does not stop construction.
                try
                {
                    ESRI.ArcGIS.Server.IServerObjectConfigurationInfo objConfigInfo = agsSvrCon.ServerObjectManager.GetConfigurationInfo(serviceName, "GlobeServer");
                    description = objConfigInfo.Description;
                }
                catch  { }

                try
                {
                    ESRI.ArcGIS.Server.IEnumServerDirectory svrDirs = agsSvrCon.ServerObjectAdmin.GetServerDirectories();
                    // Only the first directory returned by the enumeration is used.
                    outputDir = svrDirs.Next().Path;
                }
                catch  { }

                allowKml = RestUtils.IsAnonymousTokenAccessAllowed(agsSvrCon);
            }
        }

        public GlobeLayerInfo[] GlobeLayerInfos
        {
            get
            {
                return globeLayerInfos;
            }
        }

        public List<LayerNode> LayerNodes
        {
            get
            {
                return layerNodes;
            }
        }

        public String Description
        {
            get
            {
                return description;
            }
        }

        public String OutputDir
        {
            get
            {
                return outputDir;
            }
        }

        public bool AllowKml
        {
            get
            {
                return allowKml;
            }
        }

        /// <summary>
        /// Builds one root node per top-level layer and returns an empty list when there are no
        /// layer infos.
        /// </summary>
        private List<LayerNode> GetLayerNodes(GlobeServerProxy proxy)
        {
            List<LayerNode> layerNodes = new List<LayerNode>();
            if (GlobeLayerInfos != null)
            {
                foreach (GlobeLayerInfo layerInfo in globeLayerInfos)
                {
                    LayerNode node = new LayerNode(layerInfo, null);
                    // add the child layers
                    if (layerInfo.IsComposite || layerInfo.IsGroup)
                        AddChildLayers(node, proxy);
                    layerNodes.Add(node);
                }
            }
            return layerNodes;
        }

        /// <summary>
        /// Fetches the children of the node's layer from the server and attaches them. It recurses
        /// into any child that is itself composite or a group, so each container layer in the tree
        /// costs one proxy call.
        /// </summary>
        private void AddChildLayers(LayerNode node, GlobeServerProxy proxy)
        {
            Int32 parentID = node.LayerID;

            GlobeLayerInfo[] layerInfos = proxy.GetLayerInfos(parentID);
            foreach (GlobeLayerInfo layerInfo in layerInfos)
            {
                // The child is linked to its parent through the constructor and also added to the
                // parent's Children list.
                LayerNode childNode = new LayerNode(layerInfo, node);
                if (layerInfo.IsComposite || layerInfo.IsGroup)
                    AddChildLayers(childNode, proxy);
                node.Children.Add(childNode);
            }
        }

    }
}
