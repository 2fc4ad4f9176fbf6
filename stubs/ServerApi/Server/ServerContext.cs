// Stand-in for a server context of the GIS server: it names its service; of the server's COM objects it makes
// only property sets (the engine that makes layers, layer files and projections is not rebuilt: other program
// ids fail as an unregistered class does).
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

        public IServerObject ServerObject
        {
            get { return this; }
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
            throw new COMException("Class not registered: " + progID, unchecked((int)0x80040154));
        }

        public void ReleaseContext()
        {
        }
    }
}
