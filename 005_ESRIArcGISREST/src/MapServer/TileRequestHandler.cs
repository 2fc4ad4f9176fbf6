/*
 * Serves one map tile for a level, row and column through the MapServerRequestHandler pipeline;
 * GetFormatter hands this handler to a TileResponse. The first read of Tile runs GetTile and keeps
 * the bytes. GetTile rejects tiles outside the full extent, then tries the physical cache folder,
 * the virtual cache URL, on-demand generation and the SOAP tile handler. On-demand generation is
 * serialized per supertile through the lock objects kept in MapInfo: one request generates while
 * the others wait and then read the tile again.
 */
using System;
using System.Web;
using System.Net;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    // a sub-class to handle tile requests ...
    class TileRequestHandler : MapServerRequestHandler
  {
    int level, row, col;
    byte[] tile;

    public TileRequestHandler(HttpContext context, string folder, string mapServiceName, int level, int row, int col)
        : base(context, folder, mapServiceName)
    {
      this.level = level;
      this.row = row;
      this.col = col;
    }

    public int Col
    {
      get { return col; }
    }

    public int Row
    {
      get { return row; }
    }

    public int Level
    {
      get { return level; }
    }

    public byte[] Tile
    {
      get 
      {
        // A null result is not kept, so a later read runs GetTile again.
        if (tile == null)
          tile = GetTile();
        return tile; 
      }
      set { tile = value; }
    }

    protected override ResponseFormatter GetFormatter()
    {
      return new TileResponse(this);
    }

    byte[] GetTile ()
    {
      if (!IsTileInBounds())
        return null;

      // A null layer selects the "_alllayers" folder.
      string relPath = MapInfo.GetRelativePath (null, level, row, col, MapInfo.TileImageExtension);

      // When a physical dir exists but the tile file does not, only CacheOnDemand leads to
      // generation; otherwise, and when reading fails, null is returned.
      if (!String.IsNullOrEmpty(MapInfo.PhysicalCacheDir))
      {
        string tilePath = String.Format("{0}/{1}", MapInfo.PhysicalCacheDir, relPath);
                
        if (System.IO.File.Exists(tilePath))
        {
          try
          {
            return System.IO.File.ReadAllBytes(tilePath);
          }
          catch (Exception ex)
          {
            Logger.Error("Error reading from physical cache directory", ex);
          }
        }
        else if (MapInfo.CacheOnDemand)
            return GetOnDemandTile();
      }
      else if (!String.IsNullOrEmpty(MapInfo.EncodedVirtualCacheDir))
      {
          // Any download failure, such as a missing tile, is logged and ends in null.
          string tileUri = String.Format("{0}/{1}", MapInfo.VirtualCacheDir, relPath);
          WebClient webClient = new WebClient();
          try
          {
              return webClient.DownloadData(tileUri);
          }
          catch (Exception ex)
          {
              Logger.Error("Error reading from virtual cache directory", ex);
          }
      }
      else if (MapInfo.CacheOnDemand)
          return GetOnDemandTile();
      else
      {
        // try delegating to webservices tile handler 
        try
        {
            // Produces a query such as "?mapname=World&level=3&row=5&column=7" appended to the
            // SOAP URL.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(SoapUrl);
            sb.AppendFormat("?mapname={0}", Context.Server.UrlEncode(MapName));
            sb.AppendFormat("&level={0}", level);
            sb.AppendFormat("&row={0}", row);
            sb.AppendFormat("&column={0}", col);

            WebClient webClient = new WebClient();
            return webClient.DownloadData(sb.ToString());
        }
        catch(Exception ex)
        {
            Logger.Error("Error reading from tile handler", ex);
        }

      }

      return null;
    }

    byte[] GetOnDemandTile ()
    {
        // The key is the service name plus the supertile lock path, so every tile inside one
        // supertile shares a single monitor.
        string extras = String.Format("{0}/{1}", MapServiceName, MapInfo.GetSuperTileGenerationRelativePath(null, level, row, col));
        object lockObj = MapInfo.GetCacheOnDemandLockObject(extras);
        // TryEnter does not block; the request that gets the lock does the work, and the others go
        // to the waiting branch.
        if (System.Threading.Monitor.TryEnter(lockObj)) // did we manage to acquire a lock
        { 
            try {

            string tileServiceUrl = this.SoapUrl;
            // With no cache directory known at all, the tile is fetched from the web-service
            // handler instead of being generated.
            if (MapInfo.PhysicalCacheDir == null && MapInfo.VirtualCacheDir == null && tileServiceUrl != null)
            {
                Logger.Info("DELEGATING TILE ACCESS TO WS HANDLER."+"["+MapServiceName+","+level+","+row+","+col+"]");
                System.Text.StringBuilder sb = new System.Text.StringBuilder(SoapUrl);
                sb.AppendFormat("?mapname={0}", Context.Server.UrlEncode(MapName));
                sb.AppendFormat("&level={0}", level);
                sb.AppendFormat("&row={0}", row);
                sb.AppendFormat("&column={0}", col);

                WebClient webClient = new WebClient();
                return webClient.DownloadData(sb.ToString());
            }

            // Another process is writing this supertile. The loop polls up to 15 times, 1.5
            // seconds apart (about 22.5 seconds), then reads the tile or gives up with null.
            if (MapInfo.IsSupertileBeingGenerated(null, level, row, col))
            {
                // wait for 15 attempts, with a bit of gap..
                for (int i = 0; i < 15; i++)
                {
                    System.Threading.Thread.Sleep(1500);
                    if (!MapInfo.IsSupertileBeingGenerated(null, level, row, col))
                    {
                        Logger.Info("READING GENERATED TILE AFTER " + (i + 1) + " attempts."+"["+MapServiceName+","+level+","+row+","+col+"]");
                        return GetTile();
                    }

                }
                Logger.Error("TILE NOT CREATED AFTER " + 15 + " ATTEMPTS. RESPONDING WITH 404."+"["+MapServiceName+","+level+","+row+","+col+"]");
                return null;
            }
            else
            {
                // The {2:X} and {3:X} formats log row and column in uppercase hex.
                Logger.Info(string.Format("GENERATING ON DEMAND TILE. [{0},{1},{2:X},{3:X}]", MapServiceName, level, row, col));
                return GenerateOnDemandTile();
            }
            }
            catch
            {
            }
            finally
            {
            // Releasing the lock and dropping the key lets the next request for this supertile
            // start with a new lock object. Any exception above is swallowed and reaches the final
            // return null.
            System.Threading.Monitor.Exit(lockObj);
            MapInfo.RemoveCacheOnDemandLockObject(extras);
            }
        }
        else
        {
            Logger.Info("WAITING FOR LOCK. [" + MapServiceName + "," + level + "," + row + "," + col + "]");
            // Blocks until the generating request releases the lock, then reads the tile it is
            // expected to have produced.
            System.Threading.Monitor.Enter(lockObj);
            Logger.Info("WAIT OVER. [" + MapServiceName + "," + level + "," + row + "," + col + "]");

            try
            {
                byte[] tile = GetTile();
                Logger.Info("READING GENERATED TILE AFTER AQUIRING LOCK SUCCESSFUL."+"["+MapServiceName+","+level+","+row+","+col+"]");
                return tile;
            }
            finally
            {
                System.Threading.Monitor.Exit(lockObj);
                MapInfo.RemoveCacheOnDemandLockObject(extras);
            }
        }
        return null;
    }

    /// <summary>
    /// The server renders the tile itself; "jpg" is mapped to "jpeg" for the proxy image type, and
    /// the proxy is disposed afterwards.
    /// </summary>
    byte[] GenerateOnDemandTile ()
    {
      using (ESRI.ArcGIS.ADF.ArcGISServer.MapServerProxy proxy = GetProxy())
      {
        // webstyles format JPG has to be converted to jpeg... 
        string imageType = (MapInfo.TileImageExtension == "jpg")
                              ? "jpeg"
                              : MapInfo.TileImageExtension;

        byte[] tileData = proxy.GetMapTile(MapName, level, row, col, imageType);
        return tileData;
      }
    }

    bool IsTileInBounds()
    {
      try
      {
        // Entry [0] holds the minimum row and column and [1] the maximum, both inclusive. With
        // [2,3] to [9,12], row 5 and col 12 are in bounds and col 13 is out. A null result or any
        // exception gives false.
        int[][] tileCoords = RestUtils.GetBoundaryTileCoords(MapInfo.FullExtent, MapInfo.TileCacheInfo, level);
        return tileCoords != null &&
               (tileCoords[0][0] <= row && row <= tileCoords[1][0]) &&
               (tileCoords[0][1] <= col && col <= tileCoords[1][1]);
      }
      catch
      {
        return false;
      }
    }
  }
}
