// Stand-in for the maker's layer definitions: for each layer of a map resource (a tree, as group layers hold
// layers), how the layer's features are shown (its LayerFormat). Made from the layers the map service gives.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.ADF.Web.Display
{
    [Serializable]
    public class LayerDefinition
    {
        public LayerDefinition()
        {
            LayerFormat = new LayerFormat();
        }

        public LayerFormat LayerFormat { get; set; }
    }

    [Serializable]
    public class LayerDefinitionCollection
    {
        private readonly List<TreeNode<LayerDefinition>> nodes = new List<TreeNode<LayerDefinition>>();

        /// <summary>The top layers, their sub-layers under them.</summary>
        public List<TreeNode<LayerDefinition>> Nodes
        {
            get { return nodes; }
        }

        /// <summary>Whether a definition was changed since the flag was cleared.</summary>
        public bool Updated { get; set; }

        /// <summary>The top layer of that name, or null.</summary>
        public TreeNode<LayerDefinition> FindNode(string text)
        {
            return nodes.Find(n => n.Text == text);
        }

        /// <summary>The definitions of a map's layers (a layer's parent id names its group layer; -1 a top layer); a
        /// layer keeps the format it had in the given collection.</summary>
        public static LayerDefinitionCollection FromLayers(MapLayerInfo[] layers, LayerDefinitionCollection kept)
        {
            LayerDefinitionCollection definitions = new LayerDefinitionCollection();
            Dictionary<int, TreeNode<LayerDefinition>> byId = new Dictionary<int, TreeNode<LayerDefinition>>();
            foreach (MapLayerInfo layer in layers)
            {
                List<string> fields = new List<string>();
                if (layer.Fields != null && layer.Fields.FieldArray != null)
                    foreach (Field field in layer.Fields.FieldArray)
                        fields.Add(field.Name);
                TreeNode<LayerDefinition> old = kept == null ? null : kept.FindNode(layer.Name);
                LayerDefinition definition = old != null && old.Data != null ? old.Data : new LayerDefinition();
                definition.LayerFormat.Fields = new LayerFieldCollection(fields);
                byId[layer.LayerID] = new TreeNode<LayerDefinition>(layer.Name, definition);
            }
            foreach (MapLayerInfo layer in layers)
            {
                TreeNode<LayerDefinition> parent;
                if (byId.TryGetValue(layer.ParentLayerID, out parent) && layer.ParentLayerID != layer.LayerID)
                    parent.Nodes.Add(byId[layer.LayerID]);
                else
                    definitions.Nodes.Add(byId[layer.LayerID]);
            }
            return definitions;
        }
    }
}
