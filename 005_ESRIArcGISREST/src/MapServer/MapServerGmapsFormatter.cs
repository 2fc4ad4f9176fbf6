/*
 * Renders a page that shows this map service as a tiled overlay inside a GMap2 map. WriteHead
 * works out zoom levels from the service tile cache and emits script includes for the maps API
 * (with the configured key) and the extender. It also emits an inline init function, which builds
 * the map and requests a TiledMapServiceLayer whose callback, addTiledMap, stacks the service
 * tiles over satellite tiles, replaces the map types and centres the view. WriteBodyStartTag runs
 * init on page load, and WriteBody provides the "map" div that init looks up, so the three
 * overrides only work together.
 */
using System.Globalization;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF;
using System.Web;

namespace ESRI.ArcGIS.REST.MapServer
{
  //Formats a map service for JavaScript Google Maps Mapscript API
  internal class MapServerGmapsFormatter : JsApiFormatter
  {
    private MapServerRequestHandler handler;

    public MapServerGmapsFormatter(MapServerRequestHandler handler)
        : base(handler)
    {
      this.handler = handler;
    }

    protected override string Title
    {
      get
      {
        return string.Format(
            GetString("Rest_ArcGISGmapsJsAPIMapService"),
            handler.MapServiceName);
      }
    }

    protected override void WriteHead()
    {
      base.WriteHead();
      EnvelopeN initialExtent = handler.MapInfo.GeogInitialExtent;
      EnvelopeN fullExtent = handler.MapInfo.GeogFullExtent;
      var lodInfo = RestUtils.GetClosestLodInfo(handler.MapInfo.Extent, handler.MapInfo.TileCacheInfo);
      // The starting zoom is the level of detail closest to the service extent; no match or a
      // negative level both give 0.
      int initialZoom = lodInfo == null ? 0 : lodInfo.LevelID < 0 ? 0 : lodInfo.LevelID;
      lodInfo = RestUtils.GetClosestLodInfo(handler.MapInfo.InitialExtent, handler.MapInfo.TileCacheInfo);
      // The minimum zoom is two levels coarser than the level closest to the initial extent,
      // floored at 0: level 5 gives 3, while levels 2 and 1 give 0.
      int minZoom = lodInfo == null ? 0 : lodInfo.LevelID > 2 ? lodInfo.LevelID - 2 : 0;
      string tilesUrl = string.Format("{0}/{1}",
          handler.ServicesApplicationPath,
          handler.RawRestUri);
      this.WriteLine(string.Format("<script type=\"text/javascript\" src=\"{0}&amp;key={1}\" language=\"javascript\"></script>",
          handler.RestAppConfig.RestConfig.JsApi.GMaps,
          handler.RestAppConfig.RestConfig.JsApi.GMapsKey));
      this.WriteLine(string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>",
          handler.RestConfig.JsApi.GMapsExtender));
      this.WriteLine("<script type=\"text/javascript\">");
      this.WriteLine("var map;");
      this.WriteLine("var arcgisgmap;");
      this.WriteLine("function init() {");
      this.WriteLine("  map = new GMap2(document.getElementById(\"map\"));");
      this.WriteLine("  arcgisgmap = new esri.arcgis.gmaps.MapExtension(map);");
      // Doubled braces are escaped for string.Format so the JavaScript options object is written
      // with literal braces. minZoom goes in as minResolution.
      this.WriteLine(string.Format(
          "  new esri.arcgis.gmaps.TiledMapServiceLayer(\"{0}/{1}\", {{opacity: 0.7, minResolution:{2}, maxResolution: 19}}, addTiledMap);",
          this.handler.ServicesApplicationPath,
          this.WriteToken(this.handler.RawRestUriEncoded),
          minZoom));
      this.WriteLine("}");
      this.WriteLine("function addTiledMap(gTileLayer) {");
      // The centre is the midpoint of the geographic initial extent, given latitude (Y) first as
      // GLatLng expects. For example, XMin -120 and XMax -100 give a longitude of -110.
      // InvariantCulture keeps '.' as the decimal separator in the emitted script.
      this.WriteLine(string.Format(
          CultureInfo.InvariantCulture,
          "  var centerat = new GLatLng({0}, {1});",
          (initialExtent.YMin + initialExtent.YMax) / 2,
          (initialExtent.XMin + initialExtent.XMax) / 2));
      // Satellite tiles form the bottom layer, with the service tiles drawn over them at 0.7
      // opacity.
      this.WriteLine("  var tilelayers = [G_SATELLITE_MAP.getTileLayers()[0], gTileLayer];");
      this.WriteLine(string.Format(
          "  var gMapType = new GMapType(tilelayers, new GMercatorProjection(20), \"{0}\", {{errorMessage:\"{1}\"}});",
          GetString("Rest_GMapsMapType"),
          GetString("Rest_GMapsError")));

      this.WriteLine("  map.addMapType(gMapType);");
      // With the default types removed and only the normal map added back, the custom type and the
      // normal map are the only choices the type control offers.
      this.WriteLine("  map.removeMapType(G_NORMAL_MAP);");
      this.WriteLine("  map.removeMapType(G_HYBRID_MAP);");
      this.WriteLine("  map.removeMapType(G_SATELLITE_MAP);");
      this.WriteLine("  map.addMapType(G_NORMAL_MAP);");
      this.WriteLine("  map.addControl(new GLargeMapControl());");
      this.WriteLine("  map.addControl(new GMapTypeControl());");
      this.WriteLine(string.Format(
          "  map.setCenter(centerat, {0});",
          initialZoom));
      this.WriteLine("}");
      this.WriteLine("</script>");
    }

    protected override void WriteBodyStartTag()
    {
      // init must wait for load, because it looks up the "map" div, which is written later in the
      // body.
      this.WriteLine("<body onload=\"init();\">");
    }

    protected override void WriteBody()
    {
      this.WriteLine("<div id=\"map\" style=\"position:relative;width:800px;height:600px;border:1px solid #000;\"></div>");
    }

    protected override void WriteHelpSection()
    {
      this.WriteLine(string.Format(
          GetString("Rest_ArcGISGmapsJsAPILayerHelpLink"),
          handler.RestConfig.JsApi.ArcGISGMapsSDK));
    }
  }
}
