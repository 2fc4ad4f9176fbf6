// Stand-in for the GIS server's map server object (the server object of a MapServer context) and the cache objects
// the manager's map-cache code makes: over the store, a map service's map is its document (name, layers, spatial
// reference, full extent) and its cache the tiling scheme (conf.xml) in the folder its CacheDir property names. The
// map cooker suggests levels of detail from the map's full extent and writes a tiling scheme into the store.
// The map's own objects (maps, layers) are not rebuilt: the server object offers the server info instead.
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.Carto
{
    public class MapServerObject : IServerObject, IMapServer, IMapServerInit2, ITiledMapServer2, IMapServerInfo, IMapDescription,
        IMapLayerInfos
    {
        internal const double MetersPerDegree = 111319.49079327357;
        private readonly ServerStore store;
        private readonly ServiceConfiguration service;
        private readonly MapDocument document;

        public MapServerObject(ServerStore store, ServiceConfiguration service)
        {
            this.store = store;
            this.service = service;
            document = store.GetDocument(service);
            if (document == null)
                throw new System.Runtime.InteropServices.COMException("The map service has no map document: " + service.Name);
        }

        public string ConfigurationName { get { return service.Name; } }
        public string TypeName { get { return "MapServer"; } }
        public string DefaultMapName { get { return document.Name; } }
        internal MapDocument Document { get { return document; } }
        internal ServerStore Store { get { return store; } }
        internal ServiceConfiguration Service { get { return service; } }

        public IMapServerInfo GetServerInfo(string mapName)
        {
            Check(mapName);
            return this;
        }

        public IMapLayerInfos MapLayerInfos { get { return this; } }
        public IMapDescription DefaultMapDescription { get { return this; } }
        public ISpatialReference SpatialReference { get { return SpatialReferenceClass.Create(document.Wkid); } }
        public int Count { get { return document.Layers.Count; } }

        public IMapLayerInfo get_Element(int index)
        {
            return new MapLayerInfo(document.Layers[index]);
        }

        /// <summary>The folder of the service's cache: its CacheDir; a service with none gets one under the server's first
        /// cache directory, named after the service ("Folder_Name").</summary>
        public string SOMCacheDirectory
        {
            get
            {
                string dir = service.GetProperty("CacheDir");
                if (!string.IsNullOrEmpty(dir))
                    return dir;
                GisServer.ServerDirectory cache = store.Directories.Find(d => d.Type == "cache");
                return cache == null ? null : Path.Combine(cache.Path, service.Name.Replace('/', '_'));
            }
            set { }
        }

        public string PhysicalCacheDirectory
        {
            get { string dir = SOMCacheDirectory; return dir == null ? null : store.Resolve(dir); }
        }

        public bool IsFixedScaleMap(string mapName)
        {
            return Scheme(mapName) != null;
        }

        /// <summary>The store's caches are fused: one cache for all the map's layers.</summary>
        public bool HasSingleFusedMapCache(string mapName)
        {
            return Scheme(mapName) != null;
        }

        public bool HasLayerCache(string mapName, int layerID)
        {
            return false;
        }

        public ITileCacheInfo GetTileCacheInfo(string mapName)
        {
            TilingScheme scheme = Scheme(mapName);
            if (scheme == null)
                return null;
            TileCacheInfoClass info = new TileCacheInfoClass();
            info.TileCols = scheme.Cols;
            info.TileRows = scheme.Rows;
            info.Dpi = scheme.Dpi;
            info.Origin = new PointClass { X = scheme.OriginX, Y = scheme.OriginY };
            info.SpatialReference = SpatialReferenceClass.Create(scheme.Wkid);
            foreach (LevelOfDetail level in scheme.Levels)
                info.LODInfos.Add(new LODInfoClass { LevelID = level.Level, Scale = level.Scale });
            return info;
        }

        public ITileImageInfo GetTileImageInfo(string mapName)
        {
            TilingScheme scheme = Scheme(mapName);
            return scheme == null ? null : new TileImageInfoClass { Format = scheme.Format, CompressionQuality = scheme.CompressionQuality };
        }

        private TilingScheme Scheme(string mapName)
        {
            return store.GetTilingScheme(service, Check(mapName));
        }

        /// <summary>The map's name; no name means the default map.</summary>
        private string Check(string mapName)
        {
            if (string.IsNullOrEmpty(mapName))
                return document.Name;
            if (mapName != document.Name)
                throw new ArgumentException("The map '" + mapName + "' does not exist in '" + service.Name + "'.");
            return mapName;
        }

        private class MapLayerInfo : IMapLayerInfo
        {
            private readonly Layer layer;

            public MapLayerInfo(Layer layer) { this.layer = layer; }

            public int ID { get { return layer.Id; } }
            public string Name { get { return layer.Name; } }
        }
    }

    /// <summary>The map cooker of a map server: the tiling scheme of a cache to be, and writing it.</summary>
    public class MapCookerClass : CartoXPriv.IMapCookerX, IMapCooker2
    {
        private MapServerObject mapServer;
        private readonly TileCacheInfoClass tileCacheInfo = new TileCacheInfoClass();

        public ITileCacheInfo TileCacheInfo { get { return tileCacheInfo; } }

        public void ConnectX(string cachePath, string mapName, IMapServer server)
        {
            mapServer = (MapServerObject)server;
            mapServer.GetServerInfo(mapName);
            tileCacheInfo.SpatialReference = mapServer.SpatialReference;
        }

        public void Connect(string cachePath, string mapName, IMap map)
        {
            throw new NotSupportedException("The stand-in server has no map objects; connect to the map server.");
        }

        /// <summary>Levels that halve the scale from the one at which the map's full extent fills one tile.</summary>
        public void SetDefaultLODInfos(int numLevels)
        {
            Extent extent = mapServer.Document.FullExtent;
            double unitsPerPixel = Math.Max(extent.XMax - extent.XMin, extent.YMax - extent.YMin) / tileCacheInfo.TileCols;
            double metersPerUnit = tileCacheInfo.SpatialReference is IGeographicCoordinateSystem ? MapServerObject.MetersPerDegree : 1.0;
            double scale = unitsPerPixel * metersPerUnit * tileCacheInfo.Dpi / 0.0254;
            LODInfosClass levels = new LODInfosClass();
            for (int i = 0; i < numLevels; i++, scale /= 2)
                levels.Add(new LODInfoClass { LevelID = i, Scale = scale });
            tileCacheInfo.LODInfos = levels;
        }

        /// <summary>Writes the tiling scheme of the map's (fused) cache into the store; the stand-in has no layer caches.</summary>
        public void WriteTilingScheme(ITileCacheInfo info, ITileImageInfo imageInfo, string cachePath, string layerName)
        {
            if (!string.IsNullOrEmpty(layerName))
                throw new NotSupportedException("The stand-in server keeps fused caches only.");
            ServiceConfiguration service = mapServer.Service;
            TilingScheme scheme = new TilingScheme();
            SpatialReferenceClass sr = info.SpatialReference as SpatialReferenceClass;
            scheme.Wkid = sr == null ? mapServer.Document.Wkid : sr.Wkid;
            scheme.OriginX = info.Origin.X;
            scheme.OriginY = info.Origin.Y;
            scheme.Cols = info.TileCols;
            scheme.Rows = info.TileRows;
            scheme.Dpi = info.Dpi;
            scheme.Format = imageInfo.Format;
            scheme.CompressionQuality = imageInfo.CompressionQuality;
            double metersPerUnit = info.SpatialReference is IGeographicCoordinateSystem ? MapServerObject.MetersPerDegree : 1.0;
            for (int i = 0; i < info.LODInfos.Count; i++)
            {
                ILODInfo level = info.LODInfos.get_Element(i);
                scheme.Levels.Add(new LevelOfDetail { Level = level.LevelID, Scale = level.Scale,
                    Resolution = level.Scale * 0.0254 / info.Dpi / metersPerUnit });
            }
            if (string.IsNullOrEmpty(cachePath))
                throw new InvalidOperationException("The map service has no cache directory: " + service.Name);
            mapServer.Store.WriteTilingScheme(cachePath, mapServer.DefaultMapName, scheme);
        }
    }

    public class TileCacheInfoClass : ITileCacheInfo
    {
        public TileCacheInfoClass()
        {
            LODInfos = new LODInfosClass();
            TileCols = 512;
            TileRows = 512;
            Dpi = 96;
        }

        public ILODInfos LODInfos { get; set; }
        public int TileCols { get; set; }
        public int TileRows { get; set; }
        public int Dpi { get; set; }
        public IPoint Origin { get; set; }
        public ISpatialReference SpatialReference { get; set; }

        /// <summary>The resolutions follow from the scales when the scheme is written.</summary>
        public void ComputeResolutions() { }
    }

    public class TileImageInfoClass : ITileImageInfo2
    {
        public string Format { get; set; }
        public int CompressionQuality { get; set; }
        public bool Antialiasing { get; set; }
    }

    public class LODInfosClass : ILODInfos
    {
        private readonly List<ILODInfo> levels = new List<ILODInfo>();

        public int Count { get { return levels.Count; } }
        public ILODInfo get_Element(int index) { return levels[index]; }
        public void Add(ILODInfo lodInfo) { levels.Add(lodInfo); }
    }

    public class LODInfoClass : ILODInfo
    {
        public int LevelID { get; set; }
        public double Scale { get; set; }
    }
}
