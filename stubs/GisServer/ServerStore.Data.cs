// Stand-in for the GIS server (see ServerStore.cs): the data file that a service's "FilePath" property names, read
// as the plain XML of its kind: a locator (Locator.cs), a geodatabase (Geodatabase.cs), a raster (Raster.cs) or a
// toolbox (Toolbox.cs). A map, globe or network service's document is a MapDocument (GetDocument).
using System.IO;

namespace GisServer
{
    public partial class ServerStore
    {
        /// <summary>The data file that a service's "FilePath" property names, or null.</summary>
        public T GetServiceData<T>(ServiceConfiguration service) where T : class, new()
        {
            string path = service.GetProperty("FilePath");
            if (string.IsNullOrEmpty(path) || !File.Exists(Resolve(path)))
                return null;
            return Read<T>(Resolve(path));
        }
    }
}
