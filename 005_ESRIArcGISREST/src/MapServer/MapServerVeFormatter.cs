/*
 * Generates an HTML page that shows the map service as a tile layer over a Virtual Earth aerial
 * map. WriteHead adds script tags for the Virtual Earth API and its extender, then an init
 * function and a getMap callback. The init function centres the map, picks a zoom level and asks
 * the layer factory to build the service layer. The body tag runs init on load, and the body
 * provides the 800×600 div that VEMap binds to by the id 'map'.
 */
using System.Globalization;
using ESRI.ArcGIS.ADF.ArcGISServer;


namespace ESRI.ArcGIS.REST.MapServer
{
	internal class MapServerVeFormatter : JsApiFormatter
	{
		private MapServerRequestHandler handler;

		public MapServerVeFormatter(MapServerRequestHandler handler) : base(handler)
		{
			this.handler = handler;
		}

		protected override string Title
		{
			get
			{
				return string.Format(GetString("Rest_ArcGISVeJsAPIMapService"), handler.MapServiceName);
			}
		}

        protected override void WriteHead()
		{
			base.WriteHead();

			EnvelopeN geogInitialExtent = handler.MapInfo.GeogInitialExtent;
			EnvelopeN geogFullExtent = handler.MapInfo.GeogFullExtent;
            LODInfo lod = RestUtils.GetClosestLodInfo(handler.MapInfo.Extent, handler.MapInfo.TileCacheInfo);

            // If the tile cache gives no closest level of detail, the map opens at zoom level 1.
            int zoomLevel = lod != null ? lod.LevelID : 1;

            WriteLine(string.Format("<script type=\"text/javascript\" src=\"{0}\" language=\"javascript\"></script>", handler.RestConfig.JsApi.VE));
            WriteLine(string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", handler.RestConfig.JsApi.VEExtender));
			WriteLine("<script type=\"text/javascript\">");
			WriteLine("var map;");

			WriteLine("function init() {");
			// VELatLong takes latitude first, so Y comes before X. The centre is the midpoint of
			// the initial extent: YMin 30 and YMax 50 give a latitude of 40. The invariant culture
			// keeps '.' as the decimal separator in the script.
			WriteLine(string.Format(CultureInfo.InvariantCulture, "  var centerat = new VELatLong({0}, {1});", (geogInitialExtent.YMin + geogInitialExtent.YMax) / 2, (geogInitialExtent.XMin + geogInitialExtent.XMax) / 2));
			// The rectangle is given as the top-left corner (YMax, XMin) and the bottom-right
			// corner (YMin, XMax) of the full geographic extent.
			WriteLine(string.Format(CultureInfo.InvariantCulture, "  var bounds = [new VELatLongRectangle(new VELatLong({0},{1}),new VELatLong({2},{3}))];",  geogFullExtent.YMax, geogFullExtent.XMin, geogFullExtent.YMin, geogFullExtent.XMax));
			WriteLine("  map = new VEMap('map');");
			WriteLine(string.Format("  map.LoadMap(centerat, {0}, VEMapStyle.Aerial, false);", zoomLevel));
			WriteLine("  var arcgisve = new ESRI.ArcGIS.VE.ArcGISLayerFactory();");
			// The layer URL is the services application path plus the encoded raw REST URI. getMap
			// is passed by name as the callback, so it has to be defined in this same script.
			WriteLine(string.Format("  arcgisve.CreateLayer(\"{0}/{1}\", \"{2}\", getMap);", handler.ServicesApplicationPath, WriteToken(handler.RawRestUriEncoded), handler.MapServiceName));
			WriteLine("}");

			WriteLine("function getMap(tileSourceSpec, resourceInfo) {");
			WriteLine("  tileSourceSpec.Opacity = 0.7;");
			WriteLine("  map.AddTileLayer(tileSourceSpec, true);");
			WriteLine("}");

			WriteLine("</script>");
		}

		protected override void WriteBodyStartTag()
		{
			WriteLine("<body onload=\"init();\">");
		}

		protected override void WriteBody()
		{
			WriteLine("<div id=\"map\" style=\"position:relative;width:800px; height:600px;border:1px solid #000;\"></div>");
		}

        protected override void WriteHelpSection()
        {
            WriteLine(string.Format(GetString("Rest_ArcGISVeJsAPILayerHelpLink"), handler.RestConfig.JsApi.ArcGISVESDK));
        }

	}
}
