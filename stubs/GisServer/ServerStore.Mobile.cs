// Stand-in for the GIS server (see ServerStore.cs): what its mobile server keeps beyond the services: edits written
// back into a map service's document, the versions of a document's versioned data, and the server's token setting.
//   versions/<Folder_Name>.<Type>/<version>.xml        a version's data (a copy of the document's, then edited)
//   versions/<Folder_Name>.<Type>/<version>.base.xml   the data the version was made from or last posted with
using System;
using System.IO;

namespace GisServer
{
    public partial class ServerStore
    {
        /// <summary>The token service that this server's services require tokens from (the server property
        /// "TokenServiceUrl": absolute, or a path on the server's own host); null when they require none.</summary>
        public string TokenServiceUrl
        {
            get
            {
                string url = NameValue.Get(State.Properties, "TokenServiceUrl");
                return string.IsNullOrEmpty(url) ? null : url;
            }
        }

        /// <summary>Changes a map service's document and writes it back, under the store's lock.</summary>
        public void UpdateDocument(ServiceConfiguration service, Action<MapDocument> change)
        {
            string path = service.GetProperty("FilePath");
            if (string.IsNullOrEmpty(path) || !File.Exists(Resolve(path)))
                throw new ArgumentException("The service " + service.Name + " has no map document.");
            Update(Resolve(path), change);
        }

        private static string VersionFile(ServiceConfiguration service, string version, bool baseData)
        {
            return Path.Combine("versions", service.Name.Replace('/', '_') + "." + service.Type, version + (baseData ? ".base.xml" : ".xml"));
        }

        /// <summary>A version's data (or the data it was made from), or null when the version does not exist.</summary>
        public MapDocument GetVersion(ServiceConfiguration service, string version, bool baseData)
        {
            string file = VersionFile(service, version, baseData);
            return File.Exists(Resolve(file)) ? Read<MapDocument>(file) : null;
        }

        public void SaveVersion(ServiceConfiguration service, string version, MapDocument data, MapDocument baseData)
        {
            Write(VersionFile(service, version, false), data);
            Write(VersionFile(service, version, true), baseData);
        }

        public void UpdateVersion(ServiceConfiguration service, string version, Action<MapDocument> change)
        {
            Update(VersionFile(service, version, false), change);
        }

        public void DeleteVersion(ServiceConfiguration service, string version)
        {
            File.Delete(Resolve(VersionFile(service, version, false)));
            File.Delete(Resolve(VersionFile(service, version, true)));
        }
    }
}
