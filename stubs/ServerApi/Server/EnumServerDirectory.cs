// Stand-in for the GIS server's enumeration of its directories (IEnumServerDirectory), from the store.
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public class EnumServerDirectory : IEnumServerDirectory
    {
        private readonly ServerStore store;
        private readonly List<GisServer.ServerDirectory> directories;
        private int next;

        public EnumServerDirectory(ServerStore store)
        {
            this.store = store;
            directories = store.Directories;
        }

        public IServerDirectory Next()
        {
            return next < directories.Count ? new ServerDirectory(store, directories[next++]) : null;
        }
    }
}
