// Stand-in for the GIS server's map caches (see ServerStore.Tiles.cs): writing a map's tiling scheme, as the
// server's map cooker does when a cache is defined.
using System.IO;

namespace GisServer
{
    public partial class ServerStore
    {
        /// <summary>Writes the tiling scheme (conf.xml) of a map's cache in a cache folder.</summary>
        public void WriteTilingScheme(string cacheFolder, string mapName, TilingScheme scheme)
        {
            Write(Path.Combine(Resolve(cacheFolder), mapName, "conf.xml"), scheme);
        }
    }
}
