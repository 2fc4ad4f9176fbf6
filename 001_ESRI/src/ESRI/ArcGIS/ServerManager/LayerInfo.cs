using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A layer of a map: its id and name, its parent's id (-1 at the top), and for a group layer its
    /// child layers.
    /// </summary>
    [Serializable]
    public class LayerInfo : ILayerInfo
    {
        private readonly List<ILayerInfo> _childLayers = new List<ILayerInfo>();

        public LayerInfo(int id, string name, int parentId)
        {
            ID = id;
            Name = name;
            ParentID = parentId;
        }

        public string Name { get; private set; }
        public int ID { get; private set; }
        public int ParentID { get; private set; }

        public bool Composite
        {
            get { return _childLayers.Count > 0; }
        }

        public ILayerInfo[] ChildLayers
        {
            get { return _childLayers.ToArray(); }
        }

        public void AddChildLayer(ILayerInfo layer)
        {
            _childLayers.Add(layer);
        }
    }
}
