// Stand-in for a server context of the GIS server: it names its service (a map service's server object is its map
// server); of the server's COM objects it makes property sets, points and the map cache's objects (see
// Carto/MapServerObject.cs); the engine that makes layers, layer files and projections is not rebuilt: other program
// ids fail as an unregistered class does.
using System.Runtime.InteropServices;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial class ServerContext : IServerContext, IServerObject
    {
        private readonly ServerStore store;
        private readonly string name, typeName;

        public ServerContext(ServerStore store, string name, string typeName)
        {
            this.store = store;
            this.name = name;
            this.typeName = typeName;
        }

        /// <summary>A map service's server object is its map server; the others are the context itself.</summary>
        public IServerObject ServerObject
        {
            get
            {
                if (typeName == "MapServer" && !string.IsNullOrEmpty(name))
                    return new Carto.MapServerObject(store, ServerObjectAdmin.Find(store, name, typeName));
                return this;
            }
        }

        public string ConfigurationName
        {
            get { return name; }
        }

        public string TypeName
        {
            get { return typeName; }
        }

        /// <summary>The store the context's server keeps its state in.</summary>
        public ServerStore Store
        {
            get { return store; }
        }

        public object CreateObject(string progID)
        {
            if (progID == "esriSystem.PropertySet" || progID == "esriSystem.PropertySet.1")
                return new esriSystem.PropertySet();
            switch (progID)
            {
                case "esriCartoX.MapCookerX": return new Carto.MapCookerClass();
                case "esriCarto.TileCacheInfo": return new Carto.TileCacheInfoClass();
                case "esriCarto.TileImageInfo": return new Carto.TileImageInfoClass();
                case "esriCarto.LODInfos": return new Carto.LODInfosClass();
                case "esriCarto.LODInfo": return new Carto.LODInfoClass();
                case "esriGeometry.Point": return new Geometry.PointClass();
            }
            throw new COMException("Class not registered: " + progID, unchecked((int)0x80040154));
        }

        public void ReleaseContext()
        {
        }
    }
}
