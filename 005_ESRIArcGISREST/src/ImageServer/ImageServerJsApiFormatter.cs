/*
 * Produces an HTML page that shows the image service on a map through the ArcGIS JavaScript API.
 * The head loads the API script and a stylesheet, then adds an inline script. On page load, that
 * script sizes the map div, creates a map and adds an image service layer for this service's REST
 * URL. The body is a single map div under the tundra theme class.
 */
namespace ESRI.ArcGIS.REST.ImageServer
{
    class ImageServerJsApiFormatter : JsApiFormatter
    {
        private ImageServerRequestHandler handler;

        public ImageServerJsApiFormatter(ImageServerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        protected override string Title
        {
            get { return string.Format(GetString("Rest_ArcGISJsAPIMapService"), handler.Name); }
        }

        protected override void WriteHead()
        {
            base.WriteHead();

            WriteLine("<link href=\" http://serverapi.arcgisonline.com/jsapi/arcgis/1.2/js/dojo/dijit/themes/tundra/tundra.css\" rel=\"stylesheet\" type=\"text/css\">");

            // The REST URI gets any token added by WriteToken, is joined to the services path, and
            // is then encoded for use inside a JavaScript string literal.
            string url = JsStringEncode(string.Format("{0}/{1}", handler.ServicesApplicationPath, WriteToken(handler.RawRestUri)));

            // Is this a multiband image?
            bool isMultiband = handler.ImageServiceInfo.BandCount >= 4;

            WriteLine(string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", handler.AddSSL(handler.RestConfig.JsApi.ArcGIS)));
            WriteLine("<script type=\"text/javascript\">");
            WriteLine("  dojo.require(\"esri.map\");");
            WriteLine("  function Init() {");
            // Fixes the map width at its current pixel width. The height is the document height
            // minus the navTable height minus 40 pixels.
            WriteLine("    dojo.style(dojo.byId(\"map\"), { width: dojo.contentBox(\"map\").w + \"px\", height: (esri.documentBox.h - dojo.contentBox(\"navTable\").h - 40) + \"px\" });");
            WriteLine("    var map = new esri.Map(\"map\");");
            if (isMultiband)
            {
                WriteLine("    var imageSvcParameters = new esri.layers.ImageServiceParameters();");
                WriteLine("    imageSvcParameters.bandIds = [0,1,2];");
                WriteLine("    var imageServiceLayer = new esri.layers.ArcGISImageServiceLayer(\"" + url + "\", {\"imageServiceParameters\":imageSvcParameters});");
            }
            else
            {
                WriteLine("    var imageServiceLayer = new esri.layers.ArcGISImageServiceLayer(\"" + url + "\");");
            }
            WriteLine("    map.addLayer(imageServiceLayer);");
            WriteLine("  }");
            WriteLine("  dojo.addOnLoad(Init);");
            WriteLine("</script>");
        }

        protected override void WriteBodyStartTag()
        {
            // The body class matches the tundra stylesheet linked in the head.
            WriteLine("<body class=\"tundra\">");
        }

        protected override void WriteBody()
        {
            WriteLine("<div id=\"map\" style=\"margin:auto;width:97%;border:1px solid #000;\"></div>");
        }

        protected override void WriteHelpSection()
        {
            // The help text links to the JavaScript API SDK address from RestConfig.
            WriteLine(string.Format(GetString("Rest_ArcGISJsAPILayerHelpLink"), handler.RestConfig.JsApi.ArcGISSDK));
        }
    }
}
