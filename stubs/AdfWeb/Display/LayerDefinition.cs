// Stand-in for the maker's layer definitions: for each layer of a map resource (a tree, as group layers hold
// layers), how the layer's features are shown (its LayerFormat). Made from the layers the map service gives. In markup
// an attribute: the formats given a title or contents, as JSON by the layer's path ("Group/Layer").
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.Script.Serialization;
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
    [TypeConverter(typeof(LayerDefinitionCollectionConverter))]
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

        /// <summary>The formats given a title or contents, by the layer's path.</summary>
        internal Dictionary<string, LayerFormat> Formats()
        {
            Dictionary<string, LayerFormat> formats = new Dictionary<string, LayerFormat>();
            Stack<KeyValuePair<string, TreeNode<LayerDefinition>>> open = new Stack<KeyValuePair<string, TreeNode<LayerDefinition>>>();
            foreach (TreeNode<LayerDefinition> node in nodes)
                open.Push(new KeyValuePair<string, TreeNode<LayerDefinition>>(node.Text, node));
            while (open.Count > 0)
            {
                KeyValuePair<string, TreeNode<LayerDefinition>> layer = open.Pop();
                LayerFormat format = layer.Value.Data == null ? null : layer.Value.Data.LayerFormat;
                if (format != null && (format.Title != null || format.Contents != null))
                    formats[layer.Key] = format;
                foreach (TreeNode<LayerDefinition> child in layer.Value.Nodes)
                    open.Push(new KeyValuePair<string, TreeNode<LayerDefinition>>(layer.Key + "/" + child.Text, child));
            }
            return formats;
        }

        public override string ToString()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            foreach (KeyValuePair<string, LayerFormat> format in Formats())
                json[format.Key] = new Dictionary<string, object> { { "Title", format.Value.Title }, { "Contents", format.Value.Contents } };
            return new JavaScriptSerializer().Serialize(json);
        }

        /// <summary>The definitions of a map's layers (a layer's parent id names its group layer; -1 a top layer); a
        /// layer keeps the format it had in the given collection.</summary>
        public static LayerDefinitionCollection FromLayers(MapLayerInfo[] layers, LayerDefinitionCollection kept)
        {
            LayerDefinitionCollection definitions = new LayerDefinitionCollection();
            Dictionary<int, TreeNode<LayerDefinition>> byId = new Dictionary<int, TreeNode<LayerDefinition>>();
            Dictionary<int, MapLayerInfo> infos = new Dictionary<int, MapLayerInfo>();
            foreach (MapLayerInfo layer in layers)
                infos[layer.LayerID] = layer;
            Dictionary<string, LayerFormat> formats = kept == null ? new Dictionary<string, LayerFormat>() : kept.Formats();
            foreach (MapLayerInfo layer in layers)
            {
                List<string> fields = new List<string>();
                if (layer.Fields != null && layer.Fields.FieldArray != null)
                    foreach (Field field in layer.Fields.FieldArray)
                        fields.Add(field.Name);
                string path = layer.Name;
                for (MapLayerInfo parent = layer; infos.ContainsKey(parent.ParentLayerID) && parent.ParentLayerID != parent.LayerID; )
                    path = (parent = infos[parent.ParentLayerID]).Name + "/" + path;
                LayerDefinition definition = new LayerDefinition();
                if (formats.ContainsKey(path))
                    definition.LayerFormat = formats[path];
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

    /// <summary>Reads and writes layer definitions in their attribute form (the layers' own list comes from the map).</summary>
    public class LayerDefinitionCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            LayerDefinitionCollection definitions = new LayerDefinitionCollection();
            Dictionary<string, object> json = new JavaScriptSerializer().DeserializeObject(text) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> layer in json ?? new Dictionary<string, object>())
            {
                LayerDefinition definition = new LayerDefinition();
                definition.LayerFormat.FromJson(layer.Value as Dictionary<string, object>);
                List<TreeNode<LayerDefinition>> level = definitions.Nodes;
                string[] path = layer.Key.Split('/');
                for (int i = 0; i < path.Length; i++)
                {
                    TreeNode<LayerDefinition> node = level.Find(n => n.Text == path[i]);
                    if (node == null)
                        level.Add(node = new TreeNode<LayerDefinition>(path[i], i == path.Length - 1 ? definition : null));
                    else if (i == path.Length - 1)
                        node.Data = definition;
                    level = node.Nodes;
                }
            }
            return definitions;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // No formatted layer: nothing to write.
            if (destinationType == typeof(string) && value is LayerDefinitionCollection)
                return ((LayerDefinitionCollection)value).Formats().Count == 0 ? null : value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
