// Stand-in for the GIS server's map caches (see ServerStore.cs): a cached map service's "CacheDir" property names
// the folder of its cache; under it, each map (data frame) has a folder with its tiling scheme (conf.xml) and its
// tiles (_alllayers/Lnn/Rrrrrrrrr/Ccccccccc.png, hexadecimal rows and columns).
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class ServerStore
    {
        /// <summary>The folder of a map's cache, or null when the service has no cache.</summary>
        public string GetCacheFolder(ServiceConfiguration service, string mapName)
        {
            string cacheDir = service.GetProperty("CacheDir");
            return string.IsNullOrEmpty(cacheDir) ? null : Path.Combine(Resolve(cacheDir), mapName);
        }

        /// <summary>The tiling scheme of a map's cache, or null when the map has none.</summary>
        public TilingScheme GetTilingScheme(ServiceConfiguration service, string mapName)
        {
            string folder = GetCacheFolder(service, mapName);
            if (folder == null || !File.Exists(Path.Combine(folder, "conf.xml")))
                return null;
            return Read<TilingScheme>(Path.Combine(folder, "conf.xml"));
        }
    }

    [XmlRoot("tilingScheme")]
    public class TilingScheme
    {
        [XmlAttribute("wkid")] public int Wkid = 4326;
        [XmlAttribute("originX")] public double OriginX;
        [XmlAttribute("originY")] public double OriginY;
        [XmlAttribute("rows")] public int Rows = 256;
        [XmlAttribute("cols")] public int Cols = 256;
        [XmlAttribute("dpi")] public int Dpi = 96;
        /// <summary>PNG, PNG8, PNG24, PNG32 or JPEG.</summary>
        [XmlAttribute("format")] public string Format = "PNG";
        [XmlAttribute("compressionQuality")] public int CompressionQuality;
        [XmlElement("lod")] public List<LevelOfDetail> Levels = new List<LevelOfDetail>();
    }

    public class LevelOfDetail
    {
        [XmlAttribute("level")] public int Level;
        [XmlAttribute("resolution")] public double Resolution;
        [XmlAttribute("scale")] public double Scale;
    }
}
