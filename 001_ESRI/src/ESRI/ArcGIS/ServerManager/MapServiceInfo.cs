/*
 * Describes a map service whose settings are kept as text in the inherited configuration
 * properties: its document, data frame, output directories, record and image limits and cache
 * flags. Typed accessors parse these back through GetInt and GetBool. The tiling scheme is the
 * exception and is held in a field of its own. SetPublishDefault seeds a new service's limits and
 * cache flags, and GetFromJSONStringDictionary copies the keys present in a parsed JSON object
 * onto it, building the tiling scheme through TilingSchemeFromJSON. GetAsJSONString writes the
 * values out ahead of the inherited members.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A map service: its document, data frame, output directory, record and image limits, and the
    /// state of its map cache. The values are the service's configuration properties.
    /// </summary>
    [Serializable]
    public class MapServiceInfo : ServiceInfo, IMapServiceInfo
    {
        /// <summary>
        /// This is held here rather than in the configuration properties, so GetAsJSONString does
        /// not write it, and it is set only through TilingScheme.
        /// </summary>
        private ITilingSchemeInfo _tilingScheme;

        public MapServiceInfo()
            : base("MapServer")
        {
        }

        public string FilePath
        {
            get { return getProperty("FilePath"); }
            set { setProperty("FilePath", value); }
        }

        /// <summary>The document's file name, taken from its path unless set.</summary>
        public string FileName
        {
            get
            {
                // A stored name wins. Otherwise the name is cut from FilePath after backslashes
                // are turned into slashes, so "C:\maps\city.mxd" gives "city.mxd" whichever
                // separator the path uses.
                string name = getProperty("FileName");
                return name.Length > 0 ? name : System.IO.Path.GetFileName(FilePath.Replace('\\', '/'));
            }
            set { setProperty("FileName", value); }
        }

        public string OutputDir
        {
            get { return getProperty("OutputDir"); }
            set { setProperty("OutputDir", value); }
        }

        public string VirtualOutputDir
        {
            get { return getProperty("VirtualOutputDir"); }
            set { setProperty("VirtualOutputDir", value); }
        }

        public string DataFrame
        {
            get { return getProperty("DataFrame"); }
            set { setProperty("DataFrame", value); }
        }

        public string SupportedImageReturnTypes
        {
            get { return getProperty("SupportedImageReturnTypes"); }
            set { setProperty("SupportedImageReturnTypes", value); }
        }

        public int MaxRecordCount
        {
            get { return GetInt("MaxRecordCount"); }
            set { setProperty("MaxRecordCount", value.ToString()); }
        }

        public int MaxBufferCount
        {
            get { return GetInt("MaxBufferCount"); }
            set { setProperty("MaxBufferCount", value.ToString()); }
        }

        public int MaxImageWidth
        {
            get { return GetInt("MaxImageWidth"); }
            set { setProperty("MaxImageWidth", value.ToString()); }
        }

        public int MaxImageHeight
        {
            get { return GetInt("MaxImageHeight"); }
            set { setProperty("MaxImageHeight", value.ToString()); }
        }

        public bool IsCached
        {
            get { return GetBool("IsCached"); }
            // Booleans are stored lowercase, as "true" or "false". GetBool parses them
            // case-insensitively, and a missing or unparseable value reads as false.
            set { setProperty("IsCached", value.ToString().ToLower()); }
        }

        public bool CacheOnDemand
        {
            get { return GetBool("CacheOnDemand"); }
            set { setProperty("CacheOnDemand", value.ToString().ToLower()); }
        }

        public bool ClientCachingAllowed
        {
            get { return GetBool("ClientCachingAllowed"); }
            set { setProperty("ClientCachingAllowed", value.ToString().ToLower()); }
        }

        public bool IgnoreCache
        {
            get { return GetBool("IgnoreCache"); }
            set { setProperty("IgnoreCache", value.ToString().ToLower()); }
        }

        public ITilingSchemeInfo TilingScheme
        {
            get { return _tilingScheme; }
            set { _tilingScheme = value; }
        }

        public override bool HasExtensions
        {
            get { return true; }
        }

        public override void SetPublishDefault()
        {
            // The base defaults run first, so the values set below win wherever both write the
            // same key.
            base.SetPublishDefault();
            MaxRecordCount = 500;
            MaxBufferCount = 100;
            MaxImageWidth = 2048;
            MaxImageHeight = 2048;
            IsCached = false;
            CacheOnDemand = false;
            ClientCachingAllowed = true;
            IgnoreCache = false;
            OutputDir = Constants.UseFirst;
            this.Info["WebCapabilities"] = "Map,Query,Data";
        }

        public override void GetFromJSONStringDictionary(System.Collections.Generic.Dictionary<string, object> dict, IExtensionManager extManager)
        {
            // Only keys present in dict are applied, so absent ones keep their values, and a JSON
            // null string arrives as an empty string.
            base.GetFromJSONStringDictionary(dict, extManager);
            if (dict.ContainsKey("FilePath")) FilePath = Convert.ToString(dict["FilePath"]);
            if (dict.ContainsKey("DataFrame")) DataFrame = Convert.ToString(dict["DataFrame"]);
            if (dict.ContainsKey("OutputDir")) OutputDir = Convert.ToString(dict["OutputDir"]);
            if (dict.ContainsKey("VirtualOutputDir")) VirtualOutputDir = Convert.ToString(dict["VirtualOutputDir"]);
            if (dict.ContainsKey("SupportedImageReturnTypes")) SupportedImageReturnTypes = Convert.ToString(dict["SupportedImageReturnTypes"]);
            if (dict.ContainsKey("MaxRecordCount")) MaxRecordCount = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxRecordCount");
            if (dict.ContainsKey("MaxBufferCount")) MaxBufferCount = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxBufferCount");
            if (dict.ContainsKey("MaxImageWidth")) MaxImageWidth = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxImageWidth");
            if (dict.ContainsKey("MaxImageHeight")) MaxImageHeight = JSONHelper.GetIntegerValueFromDictionary(dict, "MaxImageHeight");
            // A TilingScheme value that is not a JSON object comes through as null.
            // TilingSchemeFromJSON turns that into a null scheme, which clears any earlier one.
            if (dict.ContainsKey("TilingScheme")) TilingScheme = TilingSchemeFromJSON(dict["TilingScheme"] as Dictionary<string, object>);
        }

        /// <summary>The tiling scheme that the wizard's caching step defined (as GetTilingSchemeInfo sent it); null for none.</summary>
        private static ITilingSchemeInfo TilingSchemeFromJSON(Dictionary<string, object> dict)
        {
            if (dict == null)
                return null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            TilingSchemeInfo scheme = new TilingSchemeInfo();
            object[] scales = dict.ContainsKey("ScaleLevels") ? dict["ScaleLevels"] as object[] : null;
            if (scales != null)
                scheme.ScaleLevels = new List<object>(scales).ConvertAll(Convert.ToDouble);
            // ConvertToType fills a new TileImageInfo from the dictionary's keys, matching them to
            // the type's public members.
            if (dict.ContainsKey("TileImageInfo")) scheme.TileImageInfo = serializer.ConvertToType<TileImageInfo>(dict["TileImageInfo"]);
            if (dict.ContainsKey("TileCacheInfo")) scheme.TileCacheInfo = serializer.ConvertToType<TileCacheInfo>(dict["TileCacheInfo"]);
            object[] layers = dict.ContainsKey("CacheLayerInfo") ? dict["CacheLayerInfo"] as object[] : null;
            if (layers != null)
            {
                scheme.CacheLayerInfo = new List<CachedLayerInfo>();
                // Each entry must be a JSON object holding LayerName and IsCachedLayer. An entry
                // of another type fails the cast, and a missing key throws.
                foreach (Dictionary<string, object> layer in layers)
                    scheme.CacheLayerInfo.Add(new CachedLayerInfo(Convert.ToString(layer["LayerName"]), Convert.ToBoolean(layer["IsCachedLayer"])));
            }
            if (dict.ContainsKey("HasSingleFusedMapCache")) scheme.HasSingleFusedMapCache = Convert.ToBoolean(dict["HasSingleFusedMapCache"]);
            return scheme;
        }

        public override string GetAsJSONString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder json = new StringBuilder("{");
            json.AppendFormat("\"FilePath\":{0},", serializer.Serialize(FilePath));
            // FileName is written as its derived value, so a service with no stored name still
            // reports the file name taken from FilePath.
            json.AppendFormat("\"FileName\":{0},", serializer.Serialize(FileName));
            json.AppendFormat("\"DataFrame\":{0},", serializer.Serialize(DataFrame));
            json.AppendFormat("\"OutputDir\":{0},", serializer.Serialize(OutputDir));
            json.AppendFormat("\"VirtualOutputDir\":{0},", serializer.Serialize(VirtualOutputDir));
            json.AppendFormat("\"SupportedImageReturnTypes\":{0},", serializer.Serialize(SupportedImageReturnTypes));
            json.AppendFormat("\"MaxRecordCount\":{0},", MaxRecordCount);
            json.AppendFormat("\"MaxBufferCount\":{0},", MaxBufferCount);
            json.AppendFormat("\"MaxImageWidth\":{0},", MaxImageWidth);
            json.AppendFormat("\"MaxImageHeight\":{0},", MaxImageHeight);
            // Of the cache flags, only IsCached and CacheOnDemand are written here. Together with
            // FileName, they are values that GetFromJSONStringDictionary does not read back.
            json.AppendFormat("\"IsCached\":{0},", JSONHelper.SerializeBoolean(IsCached));
            json.AppendFormat("\"CacheOnDemand\":{0},", JSONHelper.SerializeBoolean(CacheOnDemand));
            // Each member above ends with a comma, and SerializeAsJSON supplies the members that
            // follow before the closing brace.
            json.Append(SerializeAsJSON());
            json.Append("}");
            return json.ToString();
        }

        private int GetInt(string name)
        {
            int value;
            // Missing or non-numeric text gives 0, so "2048" gives 2048 and "abc" gives 0.
            return int.TryParse(getProperty(name), out value) ? value : 0;
        }

        private bool GetBool(string name)
        {
            bool value;
            // The && makes a failed parse read as false, the same as a parsed "false", so "True"
            // gives true and "yes" gives false.
            return bool.TryParse(getProperty(name), out value) && value;
        }
    }
}
