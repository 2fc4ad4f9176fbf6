/*
 * Gathers per-map metadata for one map service and builds the cache paths that tile handlers use.
 * The constructor pulls server info, service configuration and the cache description through the
 * proxy, ignoring failures so the missing parts stay null. It then reads server-object
 * configuration for the cache directories, the on-demand flag, the image size limits and the
 * output directory. Extents, the layer tree and the image formats are computed on first property
 * access and kept in fields. Path helpers turn level, row and column into cache-relative tile,
 * lock and blank-tile paths, and a per-key lock table lets concurrent requests coordinate
 * on-demand generation.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.IO;
using Path = System.IO.Path;
using System.Text;

using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.MapServer
{
  internal class MapInfo
  {
    private string mapName;
    private MapServerInfo mapServerInfo;
    private TileCacheInfo tileCacheInfo;
    private TileImageInfo tileImageInfo;
    private PropertySet serviceConfigurationInfo;

    private string imageFormats;
    private string tileImageExtension;

    private bool hasSingleFusedMapCache;
    /// <summary>
    /// Starts as true and is set again in the constructor, which also yields true when no cache
    /// control info is available.
    /// </summary>
    private bool clientCachingAllowed = true;

    private string physicalCacheDir;
    private string virtualCacheDir;
    private string encodedVirtualCacheDir;

    private bool cacheOnDemand;
    /// <summary>
    /// Stays -1 only when the admin object is unavailable or the property is absent; int.TryParse
    /// writes 0 into the field when the property is present but not numeric.
    /// </summary>
    private int maxImageWidth = -1;
    private int maxImageHeight = -1;
    private string outputDir;
    /// <summary>
    /// Maps a supertile lock key to a shared monitor object; it is read and written only inside
    /// lock(this) in the two lock-object methods.
    /// </summary>
    private Dictionary<string,object> cacheOnDemandLockObjects = new Dictionary<string, object>();
    private List<LayerNode> layerNodes;
    private EnvelopeN geogInitialExtent;
    private EnvelopeN geogFullExtent;

    /// <summary>
    /// The order of steps matters: hasSingleFusedMapCache must be set before ReadConfigurationInfo
    /// runs, because that method checks HasSingleFusedMapCache to decide whether to look up the
    /// cache directories.
    /// </summary>
    public MapInfo(MapServerProxy proxy, AGSServerConnection connection, string mapServiceName, string mapName)
    {
      this.mapName = mapName;

      try
      {
        mapServerInfo = proxy.GetServerInfo(MapName);
      }
      catch { }

      try
      {
        serviceConfigurationInfo = proxy.GetServiceConfigurationInfo();
      }
      catch { }

      CacheDescriptionInfo cacheDescription = null;

      // get cache description 
      try
      {
        cacheDescription = proxy.GetCacheDescriptionInfo(MapName);
      }
      catch { }

      // True only when the description was fetched, carries tile cache info and has the tile
      // service type.
      hasSingleFusedMapCache = cacheDescription != null &&
                                cacheDescription.TileCacheInfo != null &&
                                cacheDescription.ServiceType == esriCachedMapServiceType.esriCachedMapServiceTypeTile;

      // is client caching allowed?
      clientCachingAllowed = cacheDescription != null && cacheDescription.CacheControlInfo != null 
                                ? cacheDescription.CacheControlInfo.ClientCachingAllowed
                                : true;

      // Runs after the fused-cache flag is known, and fills the cache dirs, the on-demand flag,
      // the size limits and the output dir.
      ReadConfigurationInfo(connection, mapServiceName, proxy);

      if (hasSingleFusedMapCache)
      {
        try
        {
          tileCacheInfo = cacheDescription.TileCacheInfo;
          if (tileCacheInfo != null)
          {
            tileImageInfo = cacheDescription.TileImageInfo;

            string tileFormat = (tileImageInfo == null)
                                  ? null
                                  : tileImageInfo.CacheTileFormat;

            // Only a case-insensitive "JPEG" gives "jpg"; any other value, including null when
            // TileImageInfo is missing, gives "png".
            tileImageExtension = "JPEG".Equals(tileFormat, StringComparison.InvariantCultureIgnoreCase)
                                  ? "jpg"
                                  : "png";
          }
        }
        catch { }
      }
    }

    public string MapName
    {
      get { return mapName; }
    }

    public MapServerInfo MapServerInfo
    {
      get { return mapServerInfo; }
    }

    public bool HasSingleFusedMapCache
    {
      get { return hasSingleFusedMapCache; }
    }

    public bool ClientCachingAllowed
    {
      get { return clientCachingAllowed; }
    }

    public TileCacheInfo TileCacheInfo
    {
      get { return tileCacheInfo; }
    }

    public TileImageInfo TileImageInfo
    {
      get { return tileImageInfo; }
    }

    public string TileImageExtension
    {
      get { return tileImageExtension; }
    }

    /// <summary>
    /// Relies on tileCacheInfo, which the constructor sets only for maps with a single fused tile
    /// cache.
    /// </summary>
    public PointN TileOrigin
    {
      get { return (PointN) tileCacheInfo.TileOrigin; }
    }

    public string PhysicalCacheDir
    {
      get { return physicalCacheDir; }
    }

    public string VirtualCacheDir
    {
      get { return virtualCacheDir; }
    }

    public string EncodedVirtualCacheDir
    {
        get { return encodedVirtualCacheDir; }
    }

    public bool CacheOnDemand
    {
      get { return cacheOnDemand; }
    }

    public int MaxImageWidth
    {
      get { return maxImageWidth; }
    }

    public int MaxImageHeight
    {
      get { return maxImageHeight; }
    }

    public string OutputDir
    {
      get { return outputDir; }
    }

    /// <summary>
    /// Scans the configuration properties once for a case-insensitive key match and keeps the first
    /// value. If no match is found, or the value is not a string, the field stays null and the scan
    /// repeats on the next read. Requires serviceConfigurationInfo, which stays null if the
    /// constructor's fetch failed.
    /// </summary>
    public string ImageFormats
    {
      get 
      {
        if (!String.IsNullOrEmpty(imageFormats))
          return imageFormats;

        foreach (PropertySetProperty prop in serviceConfigurationInfo.PropertyArray)
        {
          if (prop.Key.ToLower() == "supportedimageformattypes")
          {
            imageFormats = prop.Value as string;
            break;
          }
        }
        return imageFormats;
      }
    }

    public EnvelopeN InitialExtent
    {
      // Returns the same server extent as Extent.
      get { return (EnvelopeN) mapServerInfo.Extent; }
    }

    public EnvelopeN GeogInitialExtent
    {
      get
      {
        // Converted once on first access and reused after that.
        if (geogInitialExtent == null)
          geogInitialExtent = RestUtils.ToGeographicExtent ((EnvelopeN) this.InitialExtent);

        return geogInitialExtent;
      }
    }

    public EnvelopeN Extent
    {
      get { return (EnvelopeN) mapServerInfo.Extent; }
    }

    public EnvelopeN FullExtent
    {
      get { return (EnvelopeN) mapServerInfo.FullExtent; }
    }

    public EnvelopeN GeogFullExtent
    {
      get 
      {
        if (geogFullExtent == null)
          geogFullExtent = RestUtils.ToGeographicExtent ((EnvelopeN) this.FullExtent);

        return geogFullExtent; 
      }
    }

    public string Units
    {
      // Gives the name of the esriUnits member for the server's unit value; Enum.GetName returns
      // null for a value that is not defined.
      get { return Enum.GetName(typeof(esriUnits), mapServerInfo.Units); }
    }

    public string Description
    {
      get { return mapServerInfo.Description;}
    }

    public string CopyrightText
    {
      get { return mapServerInfo.CopyrightText; }
    }

    public SpatialReference SpatialReference
    {
      get { return mapServerInfo.SpatialReference; }
    }

    public bool SupportsVE
    {
      get 
      {
          // The assignments inside the condition run in order and stop at the first null. A
          // missing cache info, spatial reference or WKID therefore gives false instead of a
          // dereference.
          SpatialReference sr = null;
          int? wkid = null;
          if (this.TileCacheInfo != null && (sr = this.TileCacheInfo.SpatialReference) != null && (wkid = sr.WKID) != null
              && wkid.Value == 102113)
              return true;

          return false;
      }
    }
    public bool SupportsGMaps
    {
        get
        {
            // Needs the same WKID match as SupportsVE plus a non-empty Google Maps key in the REST
            // app config read from the current HTTP context.
            if (this.TileCacheInfo != null && this.TileCacheInfo.SpatialReference.WKID == 102113)
            {
                RestAppConfig appConfig = RestUtils.GetRestAppConfig(HttpContext.Current);
                if (!String.IsNullOrEmpty(appConfig.RestConfig.JsApi.GMapsKey))
                    return true;
            }

            return false;
        }
    }

    public List<LayerNode> LayerNodes
    {
      get 
      {
        // Built once on first access.
        if (layerNodes == null)
          layerNodes = GetLayerNodes();
        return layerNodes; 
      }
    }

    // build a tree structure of all layer nodes ..
    private List<LayerNode> GetLayerNodes ()
    {
      // Roots are layers with a negative ParentLayerID, and each root gets its subtree from
      // AddChildLayers. A null MapLayerInfos array yields an empty list.
      List<LayerNode> nodes = new List<LayerNode>();

      MapLayerInfo[] mapLayerInfos = mapServerInfo.MapLayerInfos ;
      if (mapLayerInfos != null)
      {
        foreach (MapLayerInfo info in mapLayerInfos)
        {
          if (info.ParentLayerID < 0)
          {
            // The description may be whatever GetLayerDescriptionById returns for an id absent
            // from the default map description; LayerNode stores it as given.
            LayerDescription description = RestUtils.GetLayerDescriptionById(mapServerInfo.DefaultMapDescription.LayerDescriptions, info.LayerID);
            LayerNode node = new LayerNode(info, description);
            AddChildLayers(node, mapLayerInfos);
            nodes.Add(node);
          }
        }
      }
      return nodes;
    }

    /// <summary>
    /// Scans the whole layer array for each node, so building the tree costs about n squared
    /// comparisons for n layers. Parent ids are expected to form a tree, because each matching
    /// child recurses.
    /// </summary>
    private void AddChildLayers(LayerNode node, MapLayerInfo[] mapLayerInfos)
    {
      int id = node.LayerID;
      foreach (MapLayerInfo info in mapLayerInfos)
      {
        if (info.ParentLayerID == id)
        {
          LayerDescription description = RestUtils.GetLayerDescriptionById(mapServerInfo.DefaultMapDescription.LayerDescriptions, info.LayerID);
          LayerNode child = new LayerNode(info, description);
          node.Children.Add(child);
          AddChildLayers(child, mapLayerInfos);
        }
      }
    }

    /// <summary>
    /// Returns the same object for a key until that key is removed, so every caller for one
    /// supertile synchronizes on one monitor.
    /// </summary>
    public object GetCacheOnDemandLockObject(string key)
    {
        lock (this)
        {
            if (cacheOnDemandLockObjects.ContainsKey(key))
                return cacheOnDemandLockObjects[key];

            object obj = new object();
            cacheOnDemandLockObjects.Add(key, obj);
            return obj;
        }

    }

    /// <summary>
    /// A missing key is a no-op. After removal, the next Get for the key creates a new object.
    /// </summary>
    public void RemoveCacheOnDemandLockObject(string key)
    {
        lock (this)
        {
            if (cacheOnDemandLockObjects.ContainsKey(key))
                cacheOnDemandLockObjects.Remove(key);
        }
    }

    private void ReadConfigurationInfo(AGSServerConnection connection, string mapServiceName, MapServerProxy proxy)
    {
      IServerObjectAdmin soAdmin = connection.ServerObjectAdmin;

      // config properties ...
      if (soAdmin != null)
      {
        // The configuration is looked up by service name with the type "MapServer".
        IServerObjectConfiguration configInfo = soAdmin.GetConfiguration(mapServiceName, "MapServer");

        if (HasSingleFusedMapCache)
        {
          // physical cache dir...
          try
          {
            string cacheDir = configInfo.Properties.GetProperty("CacheDir") as string;
            if (string.IsNullOrEmpty(cacheDir))
              Logger.Warn("Cannot get physical cache dir for map '" + mapName + "'. " +
                          "Make physical cache dir accessible to this application to give users access to the tiles.");
            // Joins the cache root, the platform separator and the map name, e.g. "D:\cache" and
            // "World" give "D:\cache\World".
            physicalCacheDir = String.Format("{0}{1}{2}", cacheDir, Path.DirectorySeparatorChar, MapName);

            if (!System.IO.Directory.Exists(physicalCacheDir))
            {
              Logger.Warn("Physical cache dir '" + physicalCacheDir + "' for map '" + mapName + "' not found. " +
                          "This dir must be accessible to this application.");
              // Null tells later code that there is no filesystem access to the cache.
              physicalCacheDir = null;
            }
          }
          catch { }

          // cache on demand...
          try
          {
            string str = configInfo.Properties.GetProperty("CacheOnDemand") as string;
            if (str != null)
              bool.TryParse(str, out cacheOnDemand);
          }
          catch { }
        }

        // max image width..
        string maxImgWidth = configInfo.Properties.GetProperty("MaxImageWidth") as string;
        if (maxImgWidth != null)
          int.TryParse(maxImgWidth, out this.maxImageWidth);

        // max image height..
        string maxImgHeight = configInfo.Properties.GetProperty("MaxImageHeight") as string;
        if (maxImgHeight != null)
            int.TryParse(maxImgHeight, out this.maxImageHeight);

        // output dir ...
        try
        {
            outputDir = configInfo.Properties.GetProperty("OutputDir") as string;
        }
        catch
        {
        }
        if (this.outputDir == null || outputDir.Length < 1)
        {
            // get the output dir from the first directory of type Output.
            try
            {
                // Falls back to the path of the first server directory of type Output; it stays
                // empty when no such directory exists.
                IEnumServerDirectory enumDir = soAdmin.GetServerDirectories();
                IServerDirectory2 dir = enumDir.Next() as IServerDirectory2;
                while (dir != null && dir.Type != esriServerDirectoryType.esriSDTypeOutput)
                    dir = enumDir.Next() as IServerDirectory2;
                if (dir != null)
                    outputDir = dir.Path;
            }
            catch { }

        }

      }

      if (this.hasSingleFusedMapCache)
      {
        // virtual cache dir..
        try
        {
          // get the virtual cache dir
          this.virtualCacheDir = proxy.GetVirtualCacheDirectory(MapName, -1);
          if (!String.IsNullOrEmpty(this.virtualCacheDir))
          {
              this.virtualCacheDir = this.virtualCacheDir.Substring(0, this.virtualCacheDir.LastIndexOf("/"));

              // encode the url
              if (this.virtualCacheDir != null)
              {
                  // Keeps the scheme as is and passes only the part after "://" to
                  // RestUtils.UrlEncode. A value without a scheme is used unencoded.
                  int idx = this.virtualCacheDir.IndexOf("://");
                  if (idx < 0) this.encodedVirtualCacheDir = virtualCacheDir;

                  else
                  {
                      string scheme = this.virtualCacheDir.Substring(0, idx + "://".Length);
                      string pathStr = this.virtualCacheDir.Substring(idx + "://".Length);

                      this.encodedVirtualCacheDir = scheme + RestUtils.UrlEncode(pathStr);
                  }
              }
          }
        }
        catch (Exception ex)
        {
          Logger.Error("Couldn't get virtual cache directory", ex);
        }

        if (physicalCacheDir == null && virtualCacheDir == null)
        {
            Logger.Warn("Neither the physical nor the virtual cache directories are accessible. " +
                    "Cached tiles may be unavailable to the users. However, if configured, " +
                    "an attempt will be made to fetch the tiles from the web services tile handler.");
        }
      }
    }

    /// <summary>
    /// A supertile covers 4096 / TileCols columns and 4096 / TileRows rows, and row and col are
    /// rounded down to its first tile. For 512x512 tiles that gives 8. At level 3, row 21 and col
    /// 13 map to base 16 and 8, and the result is "_alllayers/L03/R00000010/C00000008.jpg.lock".
    /// Tile sizes above 4096 make the supertile size 0, and the division throws.
    /// </summary>
    public string GetSuperTileGenerationRelativePath(string layer, int level, int row, int col)
    {
        // calculate the min and max row, col pair for this super tile.
        int width = TileCacheInfo.TileCols;
        int height = TileCacheInfo.TileRows;
        
        // calc width and height of a supertile
        int superTileWidth = 4096 / width;
        int superTileHeight = 4096 / height;

        // base row and col for the current super tile.
        int baseRow = row / superTileHeight;
        int baseCol = col / superTileWidth;

        baseRow = baseRow * superTileHeight;
        baseCol = baseCol * superTileWidth;

        return GetRelativePath(layer, level, baseRow, baseCol, this.tileImageExtension + ".lock");
    }

    /// <summary>
    /// Zero-pads the level to two decimal digits and writes row and column as eight lowercase hex
    /// digits. For example, layer null, level 5, row 10, column 255 and "png" give
    /// "_alllayers/L05/R0000000a/C000000ff.png". Levels of 100 and up take three digits.
    /// </summary>
    public string GetRelativePath(string layer, int level, int row, int column, string tileImageExtension)
    {
        string levelStr = (level < 10)
                            ? "L0" + level
                            : "L" + level;
        string rowStr = "R" + ToHexString(row);
        string colStr = "C" + ToHexString(column) + "." + tileImageExtension;

        StringBuilder sb = new StringBuilder();
        sb.Append((layer == null) ? "_alllayers" : layer);
        sb.Append("/");
        sb.AppendFormat(levelStr);
        sb.AppendFormat("/{0}", rowStr);
        sb.AppendFormat("/{0}", colStr);

        return sb.ToString();
    }

    /// <summary>
    /// Uses the platform separator with a leading separator so the result can be appended to
    /// physicalCacheDir. A null level leaves out the level folder, e.g. on Windows
    /// "\_alllayers\L02\blank.png" or "\_alllayers\blank.png".
    /// </summary>
    public string GetBlankTilePath(string layer, int? level, string tileName, string tileImageExtension)
    {
        string levelStr = null;
        if (level != null)
            levelStr = (level < 10)
                            ? "L0" + level
                            : "L" + level;
        StringBuilder sb = new StringBuilder();

        sb.Append(Path.DirectorySeparatorChar);
        sb.Append((layer == null) ? "_alllayers" : layer);
        sb.Append(Path.DirectorySeparatorChar);

        if (levelStr != null)
        {
            sb.AppendFormat(levelStr);
            sb.Append(Path.DirectorySeparatorChar);
        }

        sb.AppendFormat("{0}", tileName + "." + tileImageExtension);

        return sb.ToString();
    }

    /// <summary>
    /// Tries, in order, blank then missing at the level folder, then blank then missing at the
    /// layer root. It returns the first file that exists, or "" when none does or there is no
    /// physical cache dir.
    /// </summary>
    public string GetBlankTilePath(string layer, int? level, string tileImageExtension)
    {
        if (physicalCacheDir == null)
            return "";

        string filePath = this.physicalCacheDir + GetBlankTilePath(layer, level, "blank", tileImageExtension);
        if (File.Exists(filePath))
            return filePath;

        filePath = filePath.Replace("blank", "missing");
        if (File.Exists(filePath))
            return filePath;

        filePath = this.physicalCacheDir + GetBlankTilePath(layer, null, "blank", tileImageExtension);
        if (File.Exists(filePath))
            return filePath;

        filePath = filePath.Replace("blank", "missing");
        if (File.Exists(filePath)) 
            return filePath;


        return "";
    }

    /// <summary>
    /// A lock file next to the supertile means generation is in progress. The physical dir is
    /// checked first; otherwise an HTTP request is made to the virtual dir, and only status OK
    /// counts. Error statuses make GetResponse throw a WebException, whose response is closed
    /// before false is returned.
    /// </summary>
    public bool IsSupertileBeingGenerated(string layer, int level, int row, int column)
    {
        if (physicalCacheDir == null && VirtualCacheDir == null)
            return false;
        
        try
        {
            string relPath = GetSuperTileGenerationRelativePath(layer, level, row, column);
            if (physicalCacheDir != null)
            {
                return File.Exists(physicalCacheDir + Path.DirectorySeparatorChar + relPath.Replace('/',Path.DirectorySeparatorChar));
            }
            else
            {                
                WebRequest request = WebRequest.Create(virtualCacheDir + "/" + relPath);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
        }
        catch (WebException e)
        {
            if (e.Response != null)
                e.Response.Close();
        }
        catch
        {
        }
        return false;
    }

    /// <summary>
    /// Always yields eight lowercase hex digits, taking four-bit groups from the highest down.
    /// Negative numbers come out in two's complement, e.g. -1 gives "ffffffff".
    /// </summary>
    public string ToHexString(int number)
    {
        StringBuilder sb = new StringBuilder(8);
        for (int i = 28; i >= 0; i -= 4)
        {
            int digit = (number >> i) & (0xF); // pick the four bits and represent by 0-F
            char c;

            if (digit <= 9)
                c = (char)(digit + 0x30);  // 0 to 9 (ascii for 0 is 48 => 0x30; 1 is 49 => 0x30 + 1;...)
            else
                c = (char)(digit + 0x57); // a to f (ascii for a is 97 => 0x61 = 0xA + 0x57;...)

            sb.Append(c);
        }
        return sb.ToString();
    }

    // Following method is only valid when the tile is not on demand and is in filesystem ..
    internal string GetTileUrl(string layer, int level, int row, int column, string altVirtualDir)
    {
        if (encodedVirtualCacheDir == null && altVirtualDir == null)
            return null;

        if (encodedVirtualCacheDir != null)
            return encodedVirtualCacheDir + "/" + GetRelativePath(layer, level, row, column, this.TileImageExtension);

        return altVirtualDir + "/" + ((layer != null) ? layer + "/" : "") + level + "/" + row + "/" + column + "." + this.tileImageExtension;
    }
  }

  // helper class to represent a layer in mapserver in a tree structure ..
  class LayerNode
  {
    private MapLayerInfo mapLayerInfo;
    private LayerDescription layerDescription; 
    /// <summary>
    /// Filled by MapInfo.AddChildLayers while the tree is built.
    /// </summary>
    public List<LayerNode> Children = new List<LayerNode>();

    public LayerNode(MapLayerInfo mli, LayerDescription description)
    {
      this.mapLayerInfo = mli;
      this.layerDescription = description;
    }

    public MapLayerInfo MapLayerInfo
    {
      get { return mapLayerInfo; }
    }

    public LayerDescription LayerDescription
    {
        get { return layerDescription; }
    }

    public int LayerID
    {
      get { return MapLayerInfo.LayerID; }
    }
  }
}
