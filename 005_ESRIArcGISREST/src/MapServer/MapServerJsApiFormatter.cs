/*
 * Writes a standalone HTML page that displays the map service with the ArcGIS JavaScript API.
 * WriteHead adds the API stylesheet and script, both passed through the handler's AddSSL, plus an
 * inline Init function. Init sizes the map div, creates the map and adds one layer for this
 * service once dojo has loaded. WriteBody supplies only the map div that Init looks up by id.
 */
using System;

namespace ESRI.ArcGIS.REST.MapServer
{
    class MapServerJsApiFormatter : JsApiFormatter
    {
        private MapServerRequestHandler handler;

        public MapServerJsApiFormatter(MapServerRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }

        protected override string Title
        {
            get
            {
                return String.Format(GetString("Rest_ArcGISJsAPIMapService"), handler.MapServiceName);
            }
        }

        protected override void WriteHead()
        {
            base.WriteHead();

            // Write the specific CSS for this .jsapi.
            WriteLine("<style type=\"text/css\">");
            WriteLine(String.Format("  @import \"{0}\";", handler.AddSSL( handler.RestConfig.JsApi.ArcGISCSS )));
            WriteLine("</style>");

            // The service URL is the application services path plus the raw REST URI passed
            // through WriteToken. It is then JavaScript-string-encoded because it is placed inside
            // a double-quoted script literal.
            String mapServiceUrl = JsStringEncode(String.Format(
                    "{0}/{1}",
                    handler.ServicesApplicationPath,
                    WriteToken(handler.RawRestUri)));

            // Write the specific Javascript for this .jsapi.
            WriteLine(String.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", handler.AddSSL(handler.RestConfig.JsApi.ArcGIS)));
            WriteLine("<script type=\"text/javascript\">");
            WriteLine("  dojo.require(\"esri.map\");");

            WriteLine("  var map;");
            WriteLine("  function Init() {");
            // The map height is the document height minus the navigation table height minus 40
            // pixels, and the width keeps the div's content width.
            WriteLine("    dojo.style(dojo.byId(\"map\"), { width: dojo.contentBox(\"map\").w + \"px\", height: (esri.documentBox.h - dojo.contentBox(\"navTable\").h - 40) + \"px\" });");
            WriteLine("    map = new esri.Map(\"map\");");
            // Services with a single fused cache are shown as a tiled layer, all others as a
            // dynamic layer.
            if (handler.MapInfo.HasSingleFusedMapCache)
            {
                WriteLine(String.Format("    var layer = new esri.layers.ArcGISTiledMapServiceLayer(\"{0}\");", mapServiceUrl));
            }
            else
            {
                WriteLine(String.Format("    var layer = new esri.layers.ArcGISDynamicMapServiceLayer(\"{0}\");", mapServiceUrl));
            }
            WriteLine("    map.addLayer(layer);");
            WriteLine("  }");
            WriteLine("  dojo.addOnLoad(Init);");
            WriteLine("</script>");
        }

        protected override void WriteBodyStartTag()
        {
            // The tundra class applies the Dojo theme of that name to the page.
            WriteLine("<body class=\"tundra\">");
        }

        protected override void WriteBody()
        {
            WriteLine("<div id=\"map\" style=\"margin:auto;width:97%;border:1px solid #000;\"></div>");
        }

        protected override void WriteHelpSection()
        {
            WriteLine(String.Format(GetString("Rest_ArcGISJsAPILayerHelpLink"), handler.RestConfig.JsApi.ArcGISSDK));
        }
    }
}
