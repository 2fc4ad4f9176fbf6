// Part of the stand-in for the GIS server's SOAP end points: a map service's document as the server reads it (the
// store's MapDocument), given as SOAP values: the map and layer infos, fields, and each feature's values and shape.
using System;
using System.Collections.Generic;
using System.Globalization;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    internal class StoreMap
    {
        public readonly MapDocument Document;
        public readonly SpatialReference SpatialReference;

        public StoreMap(MapDocument document)
        {
            Document = document;
            SpatialReference = SpatialReferences.Create(document.Wkid);
        }

        public EnvelopeN Extent()
        {
            Extent e = Document.FullExtent;
            return new EnvelopeN { XMin = e.XMin, YMin = e.YMin, XMax = e.XMax, YMax = e.YMax, SpatialReference = SpatialReference };
        }

        public Layer FindLayer(int id)
        {
            return Document.FindLayer(id);
        }

        public MapServerInfo GetServerInfo()
        {
            List<MapLayerInfo> layers = new List<MapLayerInfo>();
            List<LayerDescription> descriptions = new List<LayerDescription>();
            foreach (Layer layer in Document.Layers)
            {
                layers.Add(GetLayerInfo(layer));
                descriptions.Add(new LayerDescription { LayerID = layer.Id, Visible = layer.Visible, DefinitionExpression = "" });
            }
            // Extent and FullExtent both take the document's full extent, where ArcGIS Server
            // gives Extent as the map's current extent. The background is always white, not the
            // map's own background. Any projected reference reports esriMeters, where the server
            // reports the projection's own unit, such as feet.
            return new MapServerInfo
            {
                Name = Document.Name,
                Description = Document.Description,
                CopyrightText = Document.CopyrightText,
                Extent = Extent(),
                FullExtent = Extent(),
                SpatialReference = SpatialReference,
                Units = SpatialReference is GeographicCoordinateSystem ? esriUnits.esriDecimalDegrees : esriUnits.esriMeters,
                BackgroundColor = new Color { Red = 255, Green = 255, Blue = 255 },
                MapLayerInfos = layers.ToArray(),
                DefaultMapDescription = new MapDescription
                {
                    Name = Document.Name,
                    MapArea = new MapArea { Extent = Extent() },
                    SpatialReference = SpatialReference,
                    LayerDescriptions = descriptions.ToArray()
                }
            };
        }

        private MapLayerInfo GetLayerInfo(Layer layer)
        {
            Extent e = layer.GetExtent();
            Fields fields = GetFields(layer);
            List<string> aliases = new List<string>();
            foreach (Field f in fields.FieldArray)
                aliases.Add(f.AliasName);
            return new MapLayerInfo
            {
                LayerID = layer.Id,
                Name = layer.Name,
                Description = layer.Description,
                LayerType = "Feature Layer",
                ParentLayerID = -1,
                MinScale = layer.MinScale,
                MaxScale = layer.MaxScale,
                DisplayField = layer.DisplayField,
                CopyrightText = "",
                Extent = new EnvelopeN { XMin = e.XMin, YMin = e.YMin, XMax = e.XMax, YMax = e.YMax, SpatialReference = SpatialReference },
                IsFeatureLayer = true,
                Fields = fields,
                FieldAliases = aliases.ToArray()
            };
        }

        public Fields GetFields(Layer layer)
        {
            List<Field> fields = new List<Field>();
            foreach (GisServer.Field f in layer.Fields)
            {
                Field field = new Field
                {
                    Name = f.Name,
                    AliasName = string.IsNullOrEmpty(f.Alias) ? f.Name : f.Alias,
                    Type = FieldType(f.Type),
                    Length = f.Length,
                    IsNullable = f.Type != "OID",
                    Required = f.Type == "OID" || f.Type == "Geometry"
                };
                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                    field.GeometryDef = new GeometryDef { GeometryType = GeometryType(layer.GeometryType), SpatialReference = SpatialReference };
                fields.Add(field);
            }
            return new Fields { FieldArray = fields.ToArray() };
        }

        public static esriFieldType FieldType(string type)
        {
            esriFieldType value;
            return Enum.TryParse("esriFieldType" + type, out value) ? value : esriFieldType.esriFieldTypeString;
        }

        public static esriGeometryType GeometryType(string type)
        {
            esriGeometryType value;
            return Enum.TryParse("esriGeometry" + type, out value) ? value : esriGeometryType.esriGeometryNull;
        }

        public Shape GetShape(Layer layer, Feature feature)
        {
            return Shape.FromStore(layer.GeometryType, feature.GetParts());
        }

        /// <summary>A feature's value of a field, typed as the field says (the geometry field gives the shape).</summary>
        public object GetValue(Layer layer, Feature feature, int index, int outWkid)
        {
            GisServer.Field field = layer.Fields[index];
            if (field.Type == "Geometry")
                return SpatialReferences.Project(GetShape(layer, feature), Document.Wkid, outWkid).ToGeometry(SpatialReferences.Create(outWkid));
            string text = index < feature.Values.Count ? feature.Values[index] : null;
            if (string.IsNullOrEmpty(text) && field.Type != "String")
                return null;
            switch (field.Type)
            {
                case "OID":
                case "Integer": return int.Parse(text, CultureInfo.InvariantCulture);
                case "SmallInteger": return short.Parse(text, CultureInfo.InvariantCulture);
                case "Double": return double.Parse(text, CultureInfo.InvariantCulture);
                case "Single": return float.Parse(text, CultureInfo.InvariantCulture);
                case "Date": return DateTime.Parse(text, CultureInfo.InvariantCulture);
                default: return text;
            }
        }

        /// <summary>A reader of a feature's field values by name, for a where clause.</summary>
        public Func<string, object> Reader(Layer layer, Feature feature)
        {
            return name =>
            {
                int index = layer.FieldIndex(name);
                if (index < 0)
                    throw new ArgumentException("No such field: " + name);
                return layer.Fields[index].Type == "Geometry" ? null : GetValue(layer, feature, index, Document.Wkid);
            };
        }

        /// <summary>The attributes of a feature by field alias (the shape left out), as identify and find give them.</summary>
        public PropertySet GetProperties(Layer layer, Feature feature)
        {
            List<PropertySetProperty> properties = new List<PropertySetProperty>();
            for (int i = 0; i < layer.Fields.Count; i++)
            {
                GisServer.Field f = layer.Fields[i];
                object value = f.Type == "Geometry" ? (object)layer.GeometryType : GetValue(layer, feature, i, Document.Wkid);
                properties.Add(new PropertySetProperty { Key = string.IsNullOrEmpty(f.Alias) ? f.Name : f.Alias, Value = value });
            }
            return new PropertySet { PropertyArray = properties.ToArray() };
        }

        public int GetObjectId(Layer layer, Feature feature)
        {
            int index = layer.Fields.FindIndex(f => f.Type == "OID");
            return index < 0 ? layer.Features.IndexOf(feature) : Convert.ToInt32(GetValue(layer, feature, index, Document.Wkid));
        }

        public string GetDisplayValue(Layer layer, Feature feature)
        {
            int index = layer.FieldIndex(layer.DisplayField ?? "");
            object value = index < 0 ? null : GetValue(layer, feature, index, Document.Wkid);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The layers a request draws or searches: the described visible ones (all of them when
        /// visibleOnly is false), narrowed to the given ids when there are any.</summary>
        public List<Layer> SelectLayers(MapDescription description, bool visibleOnly, int[] layerIds)
        {
            List<Layer> layers = new List<Layer>();
            foreach (Layer layer in Document.Layers)
            {
                if (layerIds != null && layerIds.Length > 0 && Array.IndexOf(layerIds, layer.Id) < 0)
                    continue;
                if (visibleOnly && !IsVisible(description, layer))
                    continue;
                layers.Add(layer);
            }
            return layers;
        }

        public static bool IsVisible(MapDescription description, Layer layer)
        {
            if (description == null || description.LayerDescriptions == null)
                return layer.Visible;
            foreach (LayerDescription d in description.LayerDescriptions)
                if (d.LayerID == layer.Id)
                    return d.Visible;
            return false;
        }

        /// <summary>The features of a layer that pass a layer description's definition expression.</summary>
        public IEnumerable<Feature> Features(Layer layer, string definitionExpression)
        {
            Func<Func<string, object>, bool> test = WhereClause.Compile(definitionExpression);
            foreach (Feature feature in layer.Features)
                if (test(Reader(layer, feature)))
                    yield return feature;
        }

        public static string DefinitionOf(MapDescription description, int layerId)
        {
            if (description != null && description.LayerDescriptions != null)
                foreach (LayerDescription d in description.LayerDescriptions)
                    if (d.LayerID == layerId)
                        return d.DefinitionExpression;
            return null;
        }
    }
}
