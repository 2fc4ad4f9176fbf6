// Stand-in for the maker's SOAP proxy of map services (MapServerProxy): here it is the map service's SOAP end point
// itself, answering from the store: the service's document (layers, fields, features), its configuration and its
// cache. A query filters the stored features, identify and find search them, an export or an on-demand tile is
// drawn at the asked size (see MapRenderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security;
using System.Text;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class MapServerProxy : ServiceProxy
    {
        private const double MetersPerDegree = 111319.49079327357;

        protected MapServerProxy(string serviceName) : base(serviceName, "MapServer") { }

        protected MapServerProxy(IServerContext context) : base(context, "MapServer") { }

        public static MapServerProxy Create(string serverName, string serviceName, Identity identity)
        {
            return new MapServerProxy(serviceName);
        }

        internal StoreMap GetMap(string mapName)
        {
            MapDocument document = Store.GetDocument(Service);
            if (document == null)
                throw Fault("The map service '" + ServiceName + "' has no map document.");
            if (mapName != null && mapName != document.Name)
                throw Fault("The map '" + mapName + "' does not exist in '" + ServiceName + "'.");
            return new StoreMap(document);
        }

        public MapServerInfo GetServerInfo(string mapName)
        {
            return GetMap(mapName).GetServerInfo();
        }

        /// <summary>The service's configuration properties, and the image formats the server draws.</summary>
        public PropertySet GetServiceConfigurationInfo()
        {
            List<PropertySetProperty> properties = new List<PropertySetProperty>();
            foreach (NameValue p in Service.Properties)
                properties.Add(new PropertySetProperty { Key = p.Name, Value = p.Value });
            properties.Add(new PropertySetProperty { Key = "SupportedImageFormatTypes", Value = "PNG32,PNG24,PNG,JPG,GIF,BMP,TIFF" });
            return new PropertySet { PropertyArray = properties.ToArray() };
        }

        public CacheDescriptionInfo GetCacheDescriptionInfo(string mapName)
        {
            GetMap(mapName);
            TilingScheme scheme = Store.GetTilingScheme(Service, mapName);
            if (scheme == null)
                return new CacheDescriptionInfo { ServiceType = esriCachedMapServiceType.esriCachedMapServiceTypeNone };
            List<LODInfo> lods = scheme.Levels.ConvertAll(l => new LODInfo { LevelID = l.Level, Resolution = l.Resolution, Scale = l.Scale });
            SpatialReference sr = SpatialReferences.Create(scheme.Wkid);
            return new CacheDescriptionInfo
            {
                ServiceType = esriCachedMapServiceType.esriCachedMapServiceTypeTile,
                TileCacheInfo = new TileCacheInfo
                {
                    SpatialReference = sr,
                    TileOrigin = new PointN { X = scheme.OriginX, Y = scheme.OriginY, SpatialReference = sr },
                    TileRows = scheme.Rows,
                    TileCols = scheme.Cols,
                    DPI = scheme.Dpi,
                    LODInfos = lods.ToArray()
                },
                TileImageInfo = new TileImageInfo { CacheTileFormat = scheme.Format, CompressionQuality = scheme.CompressionQuality },
                CacheControlInfo = new CacheControlInfo { ClientCachingAllowed = true }
            };
        }

        /// <summary>The name of the service's map (its document's data frame).</summary>
        public string GetDefaultMapName()
        {
            MapDocument document = Store.GetDocument(Service);
            if (document == null)
                throw Fault("The map service '" + ServiceName + "' has no map document.");
            return document.Name;
        }

        /// <summary>The tiling scheme of the map's cache; a fault when the map has no cache.</summary>
        public TileCacheInfo GetTileCacheInfo(string mapName)
        {
            return CacheOf(mapName).TileCacheInfo;
        }

        public TileImageInfo GetTileImageInfo(string mapName)
        {
            return CacheOf(mapName).TileImageInfo;
        }

        private CacheDescriptionInfo CacheOf(string mapName)
        {
            CacheDescriptionInfo info = GetCacheDescriptionInfo(mapName);
            if (info.TileCacheInfo == null)
                throw Fault("The map '" + mapName + "' of '" + ServiceName + "' has no cache.");
            return info;
        }

        /// <summary>The cache's URL, when the server's cache directory is published at an absolute URL; else null.</summary>
        public string GetVirtualCacheDirectory(string mapName, int layerID)
        {
            string folder = Store.GetCacheFolder(Service, mapName);
            if (folder == null)
                return null;
            foreach (GisServer.ServerDirectory directory in Store.Directories)
            {
                string root = Store.Resolve(directory.Path).TrimEnd('/', '\\');
                if (directory.Type == "cache" && (directory.Url ?? "").StartsWith("http") && folder.StartsWith(root))
                    return directory.Url.TrimEnd('/') + folder.Substring(root.Length).Replace('\\', '/') + "/_alllayers";
            }
            return null;
        }

        public MapImage ExportMapImage(MapDescription mapDescription, ImageDescription imageDescription)
        {
            // mapDescription.Name is not read here. The export always draws the document's only
            // map (GetMap with null), whereas the map server draws the data frame that the
            // description names.
            StoreMap map = GetMap(null);
            JobSources.Apply(map, mapDescription, Store);
            ImageDisplay display = imageDescription.ImageDisplay;
            int outWkid = SpatialReferences.WkidOf(mapDescription.SpatialReference, map.Document.Wkid);
            EnvelopeN area = mapDescription.MapArea.Extent;
            int areaWkid = SpatialReferences.WkidOf(area.SpatialReference, map.Document.Wkid);
            double[] min = SpatialReferences.Project(new[] { area.XMin, area.YMin }, areaWkid, outWkid);
            double[] max = SpatialReferences.Project(new[] { area.XMax, area.YMax }, areaWkid, outWkid);
            double[] extent = FitToImage(new[] { min[0], min[1], max[0], max[1] }, display.ImageWidth, display.ImageHeight);
            esriImageFormat format = imageDescription.ImageType.ImageFormat;
            byte[] data = MapRenderer.Render(map, mapDescription, extent, outWkid, display.ImageWidth, display.ImageHeight, format,
                mapDescription.TransparentColor != null);
            double dpi = display.ImageDPI > 0 ? display.ImageDPI : 96;
            double metersPerUnit = SpatialReferences.Create(outWkid) is GeographicCoordinateSystem ? MetersPerDegree : 1;
            MapImage image = new MapImage
            {
                ImageWidth = display.ImageWidth,
                ImageHeight = display.ImageHeight,
                ImageDPI = dpi,
                Extent = new EnvelopeN { XMin = extent[0], YMin = extent[1], XMax = extent[2], YMax = extent[3], SpatialReference = SpatialReferences.Create(outWkid) },
                MapScale = (extent[2] - extent[0]) * metersPerUnit / (display.ImageWidth / dpi * 0.0254)
            };
            if (imageDescription.ImageType.ImageReturnType == esriImageReturnType.esriImageReturnMimeData)
                image.ImageData = data;
            else
                image.ImageURL = WriteOutput(data, MapRenderer.Extension(format));
            return image;
        }

        /// <summary>Widens an extent (xmin, ymin, xmax, ymax) about its centre to the image's aspect ratio.</summary>
        private static double[] FitToImage(double[] e, int width, int height)
        {
            double w = e[2] - e[0], h = e[3] - e[1], cx = (e[0] + e[2]) / 2, cy = (e[1] + e[3]) / 2;
            if (width <= 0 || height <= 0 || w <= 0 || h <= 0)
                return e;
            if (w / h < (double)width / height)
                w = h * width / height;
            else
                h = w * height / width;
            return new[] { cx - w / 2, cy - h / 2, cx + w / 2, cy + h / 2 };
        }

        /// <summary>Writes an image into the service's output directory and gives the directory's URL of it.</summary>
        private string WriteOutput(byte[] data, string extension)
        {
            string outputDir = Service.GetProperty("OutputDir");
            GisServer.ServerDirectory directory = Store.Directories.Find(d =>
                d.Type == "output" && (string.IsNullOrEmpty(outputDir) || Store.Resolve(d.Path) == Store.Resolve(outputDir)));
            if (directory == null)
                throw Fault("The map service '" + ServiceName + "' has no output directory.");
            string name = "_ags_map" + Guid.NewGuid().ToString("N") + "." + extension;
            string folder = Store.Resolve(directory.Path);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(System.IO.Path.Combine(folder, name), data);
            return (directory.Url ?? "").TrimEnd('/') + "/" + name;
        }

        public MapServerIdentifyResult[] Identify(MapDescription mapDescription, ImageDisplay mapImageDisplay, Geometry searchShape,
            int tolerance, esriIdentifyOption identifyOption, int[] layerIDs)
        {
            // As in ExportMapImage, the description's map name is not read, and the document's
            // only map is searched.
            StoreMap map = GetMap(null);
            Shape search = ToMap(map, searchShape);
            // Only a point search shape is widened here, into a square whose half side is
            // tolerance pixels at the map area's width per pixel. For example, 3 pixels over a
            // 1000-unit-wide area in a 500-pixel image gives ±6 units. Lines and polygons are
            // matched as given, whereas the map server applies the tolerance around any search
            // geometry.
            if (search.Kind == "Point" && tolerance > 0 && mapImageDisplay != null && mapImageDisplay.ImageWidth > 0)
            {
                EnvelopeN area = mapDescription.MapArea.Extent;
                double d = tolerance * (area.XMax - area.XMin) / mapImageDisplay.ImageWidth;
                double[] p = search.Parts[0][0];
                search = new Shape { Kind = "Polygon", Parts = { Shape.Box(p[0] - d, p[1] - d, p[0] + d, p[1] + d) } };
            }
            List<MapServerIdentifyResult> results = new List<MapServerIdentifyResult>();
            bool visibleOnly = identifyOption != esriIdentifyOption.esriIdentifyAllLayers;
            foreach (Layer layer in map.SelectLayers(mapDescription, visibleOnly, layerIDs))
            {
                foreach (Feature feature in map.Features(layer, StoreMap.DefinitionOf(mapDescription, layer.Id)))
                    if (map.GetShape(layer, feature).Intersects(search))
                        results.Add(new MapServerIdentifyResult
                        {
                            LayerID = layer.Id,
                            Name = map.GetDisplayValue(layer, feature),
                            Properties = map.GetProperties(layer, feature),
                            Shape = OutShape(map, layer, feature, mapDescription)
                        });
                if (identifyOption == esriIdentifyOption.esriIdentifyTopmost && results.Count > 0)
                    break;
            }
            return results.ToArray();
        }

        public MapServerFindResult[] Find(MapDescription mapDescription, ImageDisplay mapImageDisplay, string searchString, bool contains,
            string searchFields, esriFindOption option, int[] layerIDs)
        {
            StoreMap map = GetMap(null);
            List<string> fieldNames = new List<string>();
            foreach (string name in (searchFields ?? "").Split(','))
                if (name.Trim().Length > 0)
                    fieldNames.Add(name.Trim());
            List<MapServerFindResult> results = new List<MapServerFindResult>();
            foreach (Layer layer in map.SelectLayers(mapDescription, option == esriFindOption.esriFindVisibleLayers, layerIDs))
                foreach (Feature feature in map.Features(layer, StoreMap.DefinitionOf(mapDescription, layer.Id)))
                    for (int i = 0; i < layer.Fields.Count; i++)
                    {
                        GisServer.Field field = layer.Fields[i];
                        if (field.Type == "Geometry" || (fieldNames.Count > 0 && !fieldNames.Exists(n =>
                            string.Equals(n, field.Name, StringComparison.OrdinalIgnoreCase) || string.Equals(n, field.Alias, StringComparison.OrdinalIgnoreCase))))
                            continue;
                        object value = map.GetValue(layer, feature, i, map.Document.Wkid);
                        string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
                        bool found = contains ? text.IndexOf(searchString ?? "", StringComparison.OrdinalIgnoreCase) >= 0
                                              : string.Equals(text, searchString, StringComparison.OrdinalIgnoreCase);
                        if (found)
                            results.Add(new MapServerFindResult
                            {
                                LayerID = layer.Id,
                                FeatureID = map.GetObjectId(layer, feature),
                                FieldName = string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias,
                                Value = value,
                                Properties = map.GetProperties(layer, feature),
                                Shape = OutShape(map, layer, feature, mapDescription)
                            });
                    }
            return results.ToArray();
        }

        public QueryResult QueryFeatureData2(string mapName, LayerDescription layerDescription, QueryFilter queryFilter, QueryResultOptions queryResultOptions)
        {
            StoreMap map = GetMap(mapName);
            Layer layer = map.FindLayer(layerDescription.LayerID);
            if (layer == null)
                throw Fault("The layer " + layerDescription.LayerID + " does not exist.");
            Func<Func<string, object>, bool> where = WhereClause.Compile(queryFilter.WhereClause);
            SpatialFilter spatial = queryFilter as SpatialFilter;
            Shape filterShape = spatial != null && spatial.FilterGeometry != null ? ToMap(map, spatial.FilterGeometry) : null;
            List<Feature> features = new List<Feature>();
            foreach (Feature feature in map.Features(layer, layerDescription.DefinitionExpression))
                if (where(map.Reader(layer, feature)) && (filterShape == null || map.GetShape(layer, feature).Relates(filterShape, spatial.SpatialRel)))
                    features.Add(feature);
            int outWkid = SpatialReferences.WkidOf(queryFilter.OutputSpatialReference, map.Document.Wkid);
            if (queryResultOptions != null && queryResultOptions.Format == esriQueryResultFormat.esriQueryResultKMLAsMime)
                return new QueryResult { MimeData = ToKmz(map, layer, features) };
            return new QueryResult { Object = ToRecordSet(map, layer, features, queryFilter.SubFields, outWkid) };
        }

        public byte[] GetMapTile(string mapName, int level, int row, int column, string format)
        {
            StoreMap map = GetMap(mapName);
            TilingScheme scheme = Store.GetTilingScheme(Service, mapName);
            LevelOfDetail lod = scheme == null ? null : scheme.Levels.Find(l => l.Level == level);
            if (lod == null)
                throw Fault("The map '" + mapName + "' has no cache level " + level + ".");
            double w = scheme.Cols * lod.Resolution, h = scheme.Rows * lod.Resolution;
            double[] extent = { scheme.OriginX + column * w, scheme.OriginY - (row + 1) * h, scheme.OriginX + (column + 1) * w, scheme.OriginY - row * h };
            esriImageFormat imageFormat = string.Equals(format, "jpeg", StringComparison.OrdinalIgnoreCase) || string.Equals(format, "jpg", StringComparison.OrdinalIgnoreCase)
                ? esriImageFormat.esriImageJPG : esriImageFormat.esriImagePNG;
            return MapRenderer.Render(map, null, extent, scheme.Wkid, scheme.Cols, scheme.Rows, imageFormat, false);
        }

        private static Shape ToMap(StoreMap map, Geometry geometry)
        {
            SpatialReference sr = geometry is PointN ? ((PointN)geometry).SpatialReference : geometry is EnvelopeN ? ((EnvelopeN)geometry).SpatialReference :
                geometry is PolygonN ? ((PolygonN)geometry).SpatialReference : geometry is PolylineN ? ((PolylineN)geometry).SpatialReference :
                geometry is MultipointN ? ((MultipointN)geometry).SpatialReference : null;
            return SpatialReferences.Project(Shape.FromGeometry(geometry), SpatialReferences.WkidOf(sr, map.Document.Wkid), map.Document.Wkid);
        }

        private static Geometry OutShape(StoreMap map, Layer layer, Feature feature, MapDescription description)
        {
            int outWkid = SpatialReferences.WkidOf(description == null ? null : description.SpatialReference, map.Document.Wkid);
            return SpatialReferences.Project(map.GetShape(layer, feature), map.Document.Wkid, outWkid).ToGeometry(SpatialReferences.Create(outWkid));
        }

        private static RecordSet ToRecordSet(StoreMap map, Layer layer, List<Feature> features, string subFields, int outWkid)
        {
            List<int> indices = new List<int>();
            if (string.IsNullOrEmpty(subFields) || subFields.Trim() == "*")
                for (int i = 0; i < layer.Fields.Count; i++)
                    indices.Add(i);
            else
                foreach (string name in subFields.Split(','))
                {
                    int index = layer.FieldIndex(name.Trim());
                    if (index < 0)
                        throw Fault("No such field: " + name.Trim());
                    if (!indices.Contains(index))
                        indices.Add(index);
                }
            Field[] all = map.GetFields(layer).FieldArray;
            List<Field> fields = indices.ConvertAll(i => all[i]);
            foreach (Field f in fields)
                if (f.GeometryDef != null)
                    f.GeometryDef.SpatialReference = SpatialReferences.Create(outWkid);
            List<Record> records = features.ConvertAll(feature => new Record
            {
                Values = indices.ConvertAll(i => map.GetValue(layer, feature, i, outWkid)).ToArray()
            });
            return new RecordSet { Fields = new Fields { FieldArray = fields.ToArray() }, Records = records.ToArray() };
        }

        /// <summary>The features as a KMZ document (placemarks in geographic coordinates).</summary>
        private static byte[] ToKmz(StoreMap map, Layer layer, List<Feature> features)
        {
            StringBuilder kml = new StringBuilder();
            kml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>");
            kml.AppendFormat("<name>{0}</name>", SecurityElement.Escape(layer.Name));
            foreach (Feature feature in features)
            {
                kml.AppendFormat("<Placemark><name>{0}</name>", SecurityElement.Escape(map.GetDisplayValue(layer, feature)));
                Shape shape = SpatialReferences.Project(map.GetShape(layer, feature), map.Document.Wkid, 4326);
                kml.Append("<MultiGeometry>");
                foreach (List<double[]> part in shape.Parts)
                {
                    string coordinates = string.Join(" ", part.ConvertAll(p => p[0].ToString(CultureInfo.InvariantCulture) + "," + p[1].ToString(CultureInfo.InvariantCulture)).ToArray());
                    if (shape.IsArea)
                        kml.AppendFormat("<Polygon><outerBoundaryIs><LinearRing><coordinates>{0}</coordinates></LinearRing></outerBoundaryIs></Polygon>", coordinates);
                    else if (shape.IsLine)
                        kml.AppendFormat("<LineString><coordinates>{0}</coordinates></LineString>", coordinates);
                    else
                        foreach (string point in coordinates.Split(' '))
                            kml.AppendFormat("<Point><coordinates>{0}</coordinates></Point>", point);
                }
                kml.Append("</MultiGeometry></Placemark>");
            }
            kml.Append("</Document></kml>");
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                using (Stream entry = zip.CreateEntry("doc.kml").Open())
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(kml.ToString());
                    entry.Write(bytes, 0, bytes.Length);
                }
                return stream.ToArray();
            }
        }
    }
}
