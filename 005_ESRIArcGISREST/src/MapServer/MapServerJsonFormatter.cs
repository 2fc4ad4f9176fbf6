/*
 * Serializes a map service's description as one JSON object, reading everything from the handler
 * given to the constructor: service description, map name, map info, layer tree and image formats.
 * Properties are written in a fixed order, and tileInfo is added only for maps with a single fused
 * cache. Nothing is written if the handler already holds errors. Any failure while reading or
 * writing becomes a not-found error that names the service.
 */
using System;
using System.Net;

namespace ESRI.ArcGIS.REST.MapServer
{
  /// <summary>
  /// The <c>ResponseFormatter</c> used for formatting responses as
  /// JSON.
  /// </summary>
  internal class MapServerJsonFormatter : JsonFormatter
  {
    #region Private Member Variables

    /// <summary>
    /// Typed handler kept so the map-specific members can be read; the base constructor receives
    /// the same object.
    /// </summary>
    private MapServerRequestHandler handler;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <c>ResponseFormatter</c> class
    /// for the specified <c>RequestHandler</c>.
    /// </summary>
    public MapServerJsonFormatter(MapServerRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    /// <summary>
    /// Writes the JSON response.
    /// </summary>
    protected override void WriteJsonResponse()
    {
      // Writes nothing here when the handler has recorded errors, so a partial object is never
      // started.
      if (handler.Errors.Count > 0) return;

      using (JsonWriter w = GetJsonWriter())
      {
        try
        {
          MapServiceInfo msInfo = handler.MapServiceInfo;
          MapInfo mInfo = msInfo.MapInfo;

          w.StartObject();
          w.WritePropertyIndented("serviceDescription", msInfo.ServiceDescription);
          w.AppendPropertyIndented("mapName", handler.MapName);
          w.AppendPropertyIndented("description", mInfo.Description);
          w.AppendPropertyIndented("copyrightText", mInfo.CopyrightText);
          w.AppendMapLayerInfosProperty("layers", handler.LayerNodes);
          w.AppendSpatialReferenceProperty("spatialReference", mInfo.SpatialReference);
          w.AppendPropertyIndented("singleFusedMapCache", mInfo.HasSingleFusedMapCache);
          // tileInfo follows the singleFusedMapCache flag and is present only when that flag is
          // true.
          if (mInfo.HasSingleFusedMapCache)
          {
            w.AppendTileCacheInfoProperty("tileInfo", mInfo.TileCacheInfo, mInfo.TileImageInfo);
          }
          w.AppendExtentProperty("initialExtent", mInfo.InitialExtent);
          w.AppendExtentProperty("fullExtent", mInfo.FullExtent);
          w.AppendPropertyIndented("units", mInfo.Units);
          w.AppendPropertyIndented("supportedImageFormatTypes", handler.MapInfo.ImageFormats);
          w.AppendPropertySetProperty("documentInfo", msInfo.DocumentInfo);
          w.EndObjectIndented();
        }
        catch
        {
          // Any exception from the try block is replaced by a RestException with status 404. The
          // catch takes no exception variable, so the original error is not carried forward.
          string msg = String.Format(
            GetString("Rest_ServiceNotAvailable"), handler.MapServiceName, "MapServer");
          throw new RestException(msg, null, HttpStatusCode.NotFound);
        }
      }
    }
  }
}
