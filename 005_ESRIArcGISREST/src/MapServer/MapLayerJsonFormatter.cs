/*
 * Writes one map layer's description as JSON, with properties in the fixed order below. When the
 * handler has already recorded errors, it returns without writing anything. When the layer id
 * matched no layer, it throws a 400 RestException naming the layer id.
 */
using System.Net;

namespace ESRI.ArcGIS.REST.MapServer
{
    internal class MapLayerJsonFormatter : JsonFormatter
    {
        private MapLayerRequestHandler handler;

        public MapLayerJsonFormatter(MapLayerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override void WriteJsonResponse()
        {
            if (handler.Errors.Count > 0) return;

            if (handler.MapLayerInfo == null)
            {
                string msg = string.Format(GetString("Rest_ErrorLayerNotFound"), handler.LayerID);
                throw new RestException(msg, null, HttpStatusCode.BadRequest);
            }

            // NOTE: the order of the properties written below
            // will determine the order properties are returned in rest responses.
            using (JsonWriter writer = GetJsonWriter())
            {
                writer.StartObject();
                // The first property uses WritePropertyIndented and every later one uses an Append
                // method; keep that pattern when reordering.
                writer.WritePropertyIndented("id", handler.LayerID);
                writer.AppendPropertyIndented("name", handler.LayerName);
                writer.AppendPropertyIndented("type", handler.LayerType);
                writer.AppendPropertyIndented("geometryType", handler.GeometryType);
                writer.AppendPropertyIndented("description", handler.Description);
                writer.AppendPropertyIndented("definitionExpression", handler.DefinitionExpression);
                writer.AppendPropertyIndented("copyrightText", handler.CopyrightText);
                writer.AppendPropertyIndented("minScale", handler.MinScale);
                writer.AppendPropertyIndented("maxScale", handler.MaxScale);
                writer.AppendExtentProperty("extent", handler.Extent);
                writer.AppendPropertyIndented("displayField", handler.DisplayField);
                writer.AppendFieldsProperty("fields", handler.Fields);
                writer.AppendMapLayerInfoProperty("parentLayer", handler.ParentLayerInfo);
                writer.AppendMapLayerInfoArrayProperty("subLayers", handler.SubLayerInfos);
                writer.EndObjectIndented();
            }
        }
    }
}
