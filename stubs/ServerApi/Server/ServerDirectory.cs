// Stand-in for a directory of the GIS server (IServerDirectory2), from the store: its full path and its type.
using System;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    /// <summary>
    /// Path resolves the stored path through the store; Type reads the type text
    /// case-insensitively, null or unknown giving system.
    /// </summary>
    public class ServerDirectory : IServerDirectory2
    {
        private readonly ServerStore store;
        private readonly GisServer.ServerDirectory directory;

        public ServerDirectory(ServerStore store, GisServer.ServerDirectory directory)
        {
            this.store = store;
            this.directory = directory;
        }

        public string Path
        {
            get { return store.Resolve(directory.Path); }
        }

        public esriServerDirectoryType Type
        {
            get
            {
                switch ((directory.Type ?? "").ToLowerInvariant())
                {
                    case "output": return esriServerDirectoryType.esriSDTypeOutput;
                    case "cache": return esriServerDirectoryType.esriSDTypeCache;
                    case "jobs": return esriServerDirectoryType.esriSDTypeJobs;
                    case "input": return esriServerDirectoryType.esriSDTypeInput;
                    default: return esriServerDirectoryType.esriSDTypeSystem;
                }
            }
        }
    }
}
