// Stand-in for the maker's SOAP value objects of map services: the service and layer infos, map and layer
// descriptions, image descriptions and results, tile cache infos, identify and find results, query filters.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class MapServerInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string CopyrightText { get; set; }
        public Geometry Extent { get; set; }
        public Geometry FullExtent { get; set; }
        public SpatialReference SpatialReference { get; set; }
        public esriUnits Units { get; set; }
        public Color BackgroundColor { get; set; }
        public MapLayerInfo[] MapLayerInfos { get; set; }
        public MapDescription DefaultMapDescription { get; set; }
    }

    [Serializable]
    public class Color
    {
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
    }

    [Serializable]
    public class MapLayerInfo
    {
        public int LayerID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LayerType { get; set; }
        public int ParentLayerID { get; set; }
        public int[] SubLayerIDs { get; set; }
        public double MinScale { get; set; }
        public double MaxScale { get; set; }
        public string DisplayField { get; set; }
        public string CopyrightText { get; set; }
        public Geometry Extent { get; set; }
        public bool IsFeatureLayer { get; set; }
        public Fields Fields { get; set; }
        public string[] FieldAliases { get; set; }
    }

    [Serializable]
    public class MapArea
    {
        public EnvelopeN Extent { get; set; }
    }

    [Serializable]
    public class MapDescription
    {
        public string Name { get; set; }
        public MapArea MapArea { get; set; }
        public SpatialReference SpatialReference { get; set; }
        public Color TransparentColor { get; set; }
        public LayerDescription[] LayerDescriptions { get; set; }
    }

    [Serializable]
    public class LayerDescription
    {
        public int LayerID { get; set; }
        public bool Visible { get; set; }
        public string DefinitionExpression { get; set; }
        public string SourceID { get; set; }
        public LayerResultOptions LayerResultOptions { get; set; }
    }

    [Serializable]
    public class LayerResultOptions
    {
        public GeometryResultOptions GeometryResultOptions { get; set; }
    }

    [Serializable]
    public class GeometryResultOptions
    {
        public bool DensifyGeometries { get; set; }
    }

    [Serializable]
    public class ImageDescription
    {
        public ImageType ImageType { get; set; }
        public ImageDisplay ImageDisplay { get; set; }
    }

    [Serializable]
    public class ImageType
    {
        public esriImageFormat ImageFormat { get; set; }
        public esriImageReturnType ImageReturnType { get; set; }
    }

    [Serializable]
    public class ImageDisplay
    {
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public double ImageDPI { get; set; }
    }

    [Serializable]
    public class ImageResult
    {
        public byte[] ImageData { get; set; }
        public string ImageURL { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public double ImageDPI { get; set; }
    }

    [Serializable]
    public class MapImage : ImageResult
    {
        public EnvelopeN Extent { get; set; }
        public double MapScale { get; set; }
    }

    [Serializable]
    public class CacheDescriptionInfo
    {
        public esriCachedMapServiceType ServiceType { get; set; }
        public TileCacheInfo TileCacheInfo { get; set; }
        public TileImageInfo TileImageInfo { get; set; }
        public CacheControlInfo CacheControlInfo { get; set; }
    }

    [Serializable]
    public class CacheControlInfo
    {
        public bool ClientCachingAllowed { get; set; }
    }

    [Serializable]
    public class TileCacheInfo
    {
        public SpatialReference SpatialReference { get; set; }
        public Point TileOrigin { get; set; }
        public int TileCols { get; set; }
        public int TileRows { get; set; }
        public int DPI { get; set; }
        public LODInfo[] LODInfos { get; set; }
    }

    [Serializable]
    public class TileImageInfo
    {
        public string CacheTileFormat { get; set; }
        public int CompressionQuality { get; set; }
        /// <summary>"true" when the tiles are drawn antialiased (the store's schemes do not say: null).</summary>
        public string Antialiasing { get; set; }
    }

    [Serializable]
    public class LODInfo
    {
        public int LevelID { get; set; }
        public double Scale { get; set; }
        public double Resolution { get; set; }
    }

    [Serializable]
    public class MapServerIdentifyResult
    {
        public int LayerID { get; set; }
        public string Name { get; set; }
        public PropertySet Properties { get; set; }
        public Geometry Shape { get; set; }
    }

    [Serializable]
    public class MapServerFindResult
    {
        public int LayerID { get; set; }
        public int FeatureID { get; set; }
        public string FieldName { get; set; }
        public object Value { get; set; }
        public PropertySet Properties { get; set; }
        public Geometry Shape { get; set; }
    }

    [Serializable]
    public class QueryFilter
    {
        public string WhereClause { get; set; }
        public string SubFields { get; set; }
        public string SpatialReferenceFieldName { get; set; }
        public SpatialReference OutputSpatialReference { get; set; }
    }

    [Serializable]
    public class SpatialFilter : QueryFilter
    {
        public Geometry FilterGeometry { get; set; }
        public string GeometryFieldName { get; set; }
        public esriSpatialRelEnum SpatialRel { get; set; }
        public string SpatialRelDescription { get; set; }
        public esriSearchOrder SearchOrder { get; set; }
    }

    [Serializable]
    public class QueryResultOptions
    {
        public esriQueryResultFormat Format { get; set; }
    }

    [Serializable]
    public class QueryResult
    {
        /// <summary>The result as an object (a RecordSet), when asked for as one.</summary>
        public object Object { get; set; }
        /// <summary>The result's bytes (e.g. KML), when asked for as MIME data.</summary>
        public byte[] MimeData { get; set; }
    }
}
