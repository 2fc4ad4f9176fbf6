/*
 * Writes KML content for a map service in one of two ways, chosen by whether the map has a tile
 * cache. For cached maps it writes a Document holding a root Region, one NetworkLink per tile cell
 * in the handler's grid, and a GroundOverlay for each tile cell the handler supplies. Each network
 * link points back to a regions .kmz URL for its own cell, so the client fetches finer levels one
 * region at a time. For uncached maps it writes one NetworkLink whose Url points to the map's
 * export operation, with a viewFormat that the client fills with its current view. Level-of-detail
 * values come from the handler when set, and fall back to defaults based on tile size otherwise.
 */
using System;
using System.Globalization;
using System.Xml;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Collections.Generic;
using ESRI.ArcGIS.REST.MapServer.KML;

namespace ESRI.ArcGIS.REST.MapServer
{
  internal class MapServerKmlFormatter : KmzFormatter
  {
    private MapServerKmlRequestHandler handler;

    public MapServerKmlFormatter(MapServerKmlRequestHandler handler, string filename)
      : base(handler, filename)
    {
      this.handler = handler;
    }

    /// <summary>
    /// Generates either regions or rasters
    /// </summary>
    /// <param name="writer"></param>
    protected override void WriteKmlContent(XmlTextWriter writer)
    {
      // A non-null TileCacheInfo selects region-based tile output, and anything else falls back to
      // a single dynamic export link.
      if (handler.MapInfo.TileCacheInfo != null)
        WriteRegions(writer);
      else
        WriteRasters(writer);
    }

    private void WriteRegions(XmlTextWriter writer)
    {
      // TileRows is used as the tile size in pixels for the LOD defaults below. With 256 the
      // defaults are minLodPixels 256 and maxLodPixels 768.
      int tileSize = handler.MapInfo.TileCacheInfo.TileRows;

      writer.WriteStartElement("Document");
      writer.WriteElementString("name", handler.RegionName);
      // The LookAt is written only when there are no tile cells. The root Region then covers
      // RegionExtent, and fade extents default to -1.
      WriteLookAt(writer);

      // Write root element
      WriteRegion(
        writer,
        handler.RegionExtent,
        handler.MinLodPixels ?? tileSize,
        handler.MaxLodPixels ?? (tileSize * 3),
        handler.MinFadeExtent ?? -1,
        handler.MaxFadeExtent ?? -1);

      // Create network links
      TileGrid grid = handler.TileGrid;
      // With no grid, no network links are written and only the ground overlays follow.
      if (grid != null)
      {
        // Start and end bounds are inclusive, so rows 2 to 3 and columns 5 to 6 give four links.
        for (int i = grid.StartRow; i <= grid.EndRow; i++)
        {
          for (int j = grid.StartCol; j <= grid.EndCol; j++)
          {
            WriteNetworkLink(writer, tileSize, grid.GetCell(i, j), grid.Lod.LevelID, i, j);
          }
        }
      }

      // Create ground overlays
      WriteGroundOverlays(writer);

      // Write footer
      writer.WriteEndElement();
    }

    private void WriteLookAt(XmlTextWriter writer)
    {
      // A request that has tile cells gets no camera position, and only a request without tiles
      // sets the initial view.
      if (handler.TileCells != null && handler.TileCells.Count > 0)
        return;

      // Taking the absolute value keeps the range positive even when XMax is less than XMin.
      double width = handler.RegionExtent.XMax - handler.RegionExtent.XMin;
      width = width < 0 ? -width : width;
      double longitude = (handler.RegionExtent.XMax + handler.RegionExtent.XMin) / 2;
      double latitude = (handler.RegionExtent.YMax + handler.RegionExtent.YMin) / 2;
      writer.WriteStartElement("LookAt");
      writer.WriteElementString("longitude", string.Format("{0}", longitude.ToString(CultureInfo.InvariantCulture)));
      writer.WriteElementString("latitude", string.Format("{0}", latitude.ToString(CultureInfo.InvariantCulture)));
      writer.WriteElementString("altitude", "0");
      // The range is the extent width times 122315, rounded by Convert.ToInt32. A width of 2 gives
      // 244630, and 360 gives 44033400, which still fits in an int.
      writer.WriteElementString("range", string.Format("{0}", Convert.ToInt32(width * 122315).ToString()));
      writer.WriteElementString("tilt", "0");
      writer.WriteElementString("heading", "0");
      writer.WriteEndElement();
    }

    private void WriteGroundOverlays(XmlTextWriter writer)
    {
      if (handler.TileCells != null)
      {
        int tileSize = handler.MapInfo.TileCacheInfo.TileRows;

        // Each key holds level, row and column in that order, and those values give the overlay
        // name, e.g. "3-10-7".
        foreach (KeyValuePair<int[], TileCell> kv in handler.TileCells)
        {
          int[] cellTile = kv.Key;
          TileCell cell = kv.Value;
          EnvelopeN extent = cell.GeogEnvelope;
          // At the deepest level maxLodPixels is -1, which KML treats as no upper limit, so the
          // finest tiles never fade out as the view zooms in. At other levels the handler value or
          // 3×tileSize is used.
          int? maxLodPixels = (cellTile[0] == handler.MaxLevel) ? -1 : handler.MaxLodPixels;

          writer.WriteStartElement("GroundOverlay");
          writer.WriteElementString("name", string.Format("{0}-{1}-{2}", cellTile[0], cellTile[1], cellTile[2]));
          WriteRegion(
            writer,
            extent,
            handler.MinLodPixels ?? tileSize,
            maxLodPixels ?? tileSize * 3,
            handler.MinFadeExtent ?? -1,
            handler.MaxFadeExtent ?? -1);

          // drawOrder is the level plus 2, so level 3 draws at 5 and finer tiles draw on top of
          // coarser ones.
          writer.WriteElementString("drawOrder", (cellTile[0] + 2).ToString());
          writer.WriteStartElement("Icon");
          writer.WriteElementString("href", cell.URL);
          writer.WriteEndElement();
          writer.WriteStartElement("LatLonBox");
          writer.WriteElementString("north", extent.YMax.ToString(CultureInfo.InvariantCulture));
          writer.WriteElementString("south", extent.YMin.ToString(CultureInfo.InvariantCulture));
          writer.WriteElementString("east", extent.XMax.ToString(CultureInfo.InvariantCulture));
          writer.WriteElementString("west", extent.XMin.ToString(CultureInfo.InvariantCulture));
          writer.WriteEndElement();
          writer.WriteEndElement();
        }
      }
    }

    private void WriteNetworkLink(XmlTextWriter writer, int tileSize, TileCell cell, int levelID, int row, int col)
    {
      // Null cells in the grid are skipped, and no link is written for them.
      if (cell == null)
        return;

      int? maxLodPixels = (levelID == handler.MaxLevel) ? -1 : handler.MaxLodPixels;
      string name = string.Format("{0}-{1}-{2}", levelID, row, col);
      // The request's query string is copied onto each child link, so options such as the LOD
      // overrides carry down to the next level's request.
      string queryString = Context.Request.QueryString.Count > 0 ?
        Context.Request.QueryString.ToString() : null;
      // Example: the cell at level 4, row 12, column 9 links to
      // ".../<service>/MapServer/kml/regions/4-12-9.kmz?<query>".
      string link = string.Format("{0}/{1}/{2}/kml/regions/{3}.kmz?{4}",
        handler.ServicesApplicationPath, handler.MapServiceName, "MapServer", name, queryString ?? "");
      writer.WriteStartElement("NetworkLink");
      writer.WriteElementString("open", "1");
      writer.WriteElementString("name", name);
      WriteRegion(
        writer,
        cell.GeogEnvelope,
        handler.MinLodPixels ?? tileSize, maxLodPixels ?? tileSize * 3,
        handler.MinFadeExtent ?? -1, handler.MaxFadeExtent ?? -1);
      writer.WriteStartElement("Link");
      writer.WriteElementString("href", link);
      // onRegion makes the client fetch the link only when its Region is active. The empty
      // viewFormat means no view parameters are added to the href.
      writer.WriteElementString("viewRefreshMode", "onRegion");
      writer.WriteElementString("viewFormat", "");
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    private void WriteRegion(
      XmlTextWriter writer, EnvelopeN env, int minLodPixels, int maxLodPixels, int minFadeExtent, int maxFadeExtent)
    {
      // Writes a KML Region: the Lod thresholds first, then the LatLonAltBox taken from the
      // envelope's bounds, formatted in invariant culture so decimals always use a dot.
      writer.WriteStartElement("Region");
      writer.WriteStartElement("Lod");
      writer.WriteElementString("minLodPixels", minLodPixels.ToString());
      writer.WriteElementString("maxLodPixels", maxLodPixels.ToString());
      writer.WriteElementString("minFadeExtent", minFadeExtent.ToString());
      writer.WriteElementString("maxFadeExtent", maxFadeExtent.ToString());
      writer.WriteEndElement();
      writer.WriteStartElement("LatLonAltBox");
      writer.WriteElementString("north", env.YMax.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("south", env.YMin.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("east", env.XMax.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("west", env.XMin.ToString(CultureInfo.InvariantCulture));
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    private void WriteRasters(XmlTextWriter writer)
    {
      string href = string.Format("{0}/{1}/{2}/export",
        handler.ServicesApplicationPath, handler.MapServiceName, "MapServer");
      // The bracketed tokens are KML viewFormat placeholders that the client fills in with the
      // current view. The writer escapes the query string when it is written as element text.
      string queryString =
        "f=kmz&bboxSR=4326&imageSR=4326&transparent=true&bbox=[bboxWest],[bboxSouth],[bboxEast],[bboxNorth]&size=[horizPixels],[vertPixels]&" +
        Context.Request.QueryString.ToString();

      // The initial extent sets the camera, and the full extent bounds the region in which the
      // link is active.
      EnvelopeN reqEnv = handler.MapInfo.GeogInitialExtent;
      EnvelopeN virEnv = handler.MapInfo.GeogFullExtent;

      writer.WriteStartElement("NetworkLink");
      writer.WriteElementString("open", "1");
      writer.WriteElementString("name", handler.MapServiceName);
      writer.WriteStartElement("LookAt");
      writer.WriteElementString("longitude", ((reqEnv.XMin + reqEnv.XMax) / 2).ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("latitude", ((reqEnv.YMin + reqEnv.YMax) / 2).ToString(CultureInfo.InvariantCulture));
      // The range is the width times 65000, so an initial extent 2 units wide gives 130000.
      writer.WriteElementString("range", ((reqEnv.XMax - reqEnv.XMin) * 65000).ToString(CultureInfo.InvariantCulture));
      writer.WriteEndElement();

      writer.WriteStartElement("Region");
      writer.WriteStartElement("LatLonAltBox");
      writer.WriteElementString("north", virEnv.YMax.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("south", virEnv.YMin.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("east", virEnv.XMax.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("west", virEnv.XMin.ToString(CultureInfo.InvariantCulture));
      writer.WriteEndElement();
      writer.WriteStartElement("Lod");
      // Without overrides the overlay becomes active at 128 pixels and has no upper pixel limit
      // (-1).
      writer.WriteElementString("minLodPixels", (handler.MinLodPixels ?? 128).ToString());
      writer.WriteElementString("maxLodPixels", (handler.MaxLodPixels ?? -1).ToString());
      writer.WriteEndElement();
      writer.WriteEndElement();

      writer.WriteStartElement("Url");
      // The export is requested again 2 seconds after the view stops moving.
      writer.WriteElementString("viewRefreshMode", "onStop");
      writer.WriteElementString("viewRefreshTime", "2");
      writer.WriteElementString("href", href);
      writer.WriteElementString("viewFormat", queryString);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
    }
  }
}
