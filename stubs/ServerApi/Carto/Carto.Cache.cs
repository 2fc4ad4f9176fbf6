// Stand-in for the GIS server's COM cartography interfaces that the manager's map-cache code calls: a map server's
// maps, layers and layer infos, its tiled map cache (levels of detail, tile size, origin, image format), and the
// map cooker that writes a cache's tiling scheme. Their stand-in objects over the store are in MapServerObject.cs.
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Carto
{
    public interface IMapServer
    {
        string DefaultMapName { get; }
        IMapServerInfo GetServerInfo(string mapName);
    }

    public interface IMapServerInfo
    {
        IMapLayerInfos MapLayerInfos { get; }
        IMapDescription DefaultMapDescription { get; }
    }

    public interface IMapDescription
    {
        ISpatialReference SpatialReference { get; }
    }

    public interface IMapLayerInfos
    {
        int Count { get; }
        IMapLayerInfo get_Element(int index);
    }

    public interface IMapLayerInfo
    {
        int ID { get; }
        string Name { get; }
    }

    public interface IMapServerInit2
    {
        string SOMCacheDirectory { get; set; }
        string PhysicalCacheDirectory { get; }
    }

    public interface IMapServerObjects
    {
        IMap get_Map(string mapName);
    }

    public interface IMapServerObjects2 : IMapServerObjects
    {
        int get_LayerID(string mapName, ILayer layer);
    }

    public interface IMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int index);
        ISpatialReference SpatialReference { get; }
    }

    public interface IActiveView
    {
        IEnvelope FullExtent { get; }
    }

    public interface ITiledMapServer
    {
        bool IsFixedScaleMap(string mapName);
        bool HasSingleFusedMapCache(string mapName);
        bool HasLayerCache(string mapName, int layerID);
        ITileCacheInfo GetTileCacheInfo(string mapName);
    }

    public interface ITiledMapServer2 : ITiledMapServer
    {
        ITileImageInfo GetTileImageInfo(string mapName);
    }

    public interface ITileCacheInfo
    {
        ILODInfos LODInfos { get; set; }
        int TileCols { get; set; }
        int TileRows { get; set; }
        int Dpi { get; set; }
        IPoint Origin { get; set; }
        ISpatialReference SpatialReference { get; set; }
        void ComputeResolutions();
    }

    public interface ITileImageInfo
    {
        string Format { get; set; }
        int CompressionQuality { get; set; }
    }

    public interface ITileImageInfo2 : ITileImageInfo
    {
        bool Antialiasing { get; set; }
    }

    public interface ILODInfos
    {
        int Count { get; }
        ILODInfo get_Element(int index);
        void Add(ILODInfo lodInfo);
    }

    public interface ILODInfo
    {
        int LevelID { get; set; }
        double Scale { get; set; }
    }

    public interface IMapCooker
    {
        ITileCacheInfo TileCacheInfo { get; }
        void Connect(string cachePath, string mapName, IMap map);
        void SetDefaultLODInfos(int numLevels);
    }

    public interface IMapCooker2 : IMapCooker
    {
        void WriteTilingScheme(ITileCacheInfo tileCacheInfo, ITileImageInfo tileImageInfo, string cachePath, string layerName);
    }
}

namespace ESRI.ArcGIS.CartoXPriv
{
    public interface IMapCookerX
    {
        void ConnectX(string cachePath, string mapName, ESRI.ArcGIS.Carto.IMapServer mapServer);
    }
}
