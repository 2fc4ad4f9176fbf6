// Stand-in for the GIS server (see ServerStore.cs): what its administration reads besides services and folders -
// when it started, its licence level and edition, the web settings of its folders (folders.xml) and the types of
// server objects and extensions it can run (types.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class ServerStore
    {
        /// <summary>When the server started: the last time its state was written (as when it was brought online).</summary>
        public DateTime StartTime
        {
            get { return File.GetLastWriteTime(Resolve("server.xml")); }
        }

        /// <summary>The stand-in has no licence: it reports the lowest level.</summary>
        public string ServerLevel
        {
            get { return "workgroup"; }
        }

        /// <summary>The stand-in has no licence: it reports the lowest edition.</summary>
        public string ServerEdition
        {
            get { return "basic"; }
        }

        /// <summary>The web settings of a folder ("" the root); a folder without any gets empty settings.</summary>
        public List<NameValue> GetFolderProperties(string folderName)
        {
            FolderSettings settings = Read<FolderSettingsList>("folders.xml").Items.Find(f => string.Equals(f.Name, folderName ?? "", StringComparison.OrdinalIgnoreCase));
            return settings == null ? new List<NameValue>() : settings.Properties;
        }

        public void SetFolderProperties(string folderName, List<NameValue> properties)
        {
            Update<FolderSettingsList>("folders.xml", list =>
            {
                list.Items.RemoveAll(f => string.Equals(f.Name, folderName ?? "", StringComparison.OrdinalIgnoreCase));
                list.Items.Add(new FolderSettings { Name = folderName ?? "", Properties = properties });
            });
        }

        /// <summary>The map document at a path (absolute, or relative to the store), or null when there is none.</summary>
        public MapDocument GetDocument(string path)
        {
            return string.IsNullOrEmpty(path) || !File.Exists(Resolve(path)) ? null : Read<MapDocument>(Resolve(path));
        }

        /// <summary>The types of server objects the server runs, with their extensions.</summary>
        public List<ServerObjectTypeInfo> Types
        {
            get { return Read<TypeList>("types.xml").Items; }
        }
    }

    public class FolderSettings
    {
        [XmlAttribute("name")] public string Name;
        [XmlElement("property")] public List<NameValue> Properties = new List<NameValue>();
    }

    [XmlRoot("folders")]
    public class FolderSettingsList
    {
        [XmlElement("folder")] public List<FolderSettings> Items = new List<FolderSettings>();
    }

    /// <summary>A type of server object (MapServer, ...) or of server object extension (KmlServer, ...).</summary>
    public class ServerObjectTypeInfo
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("displayName")] public string DisplayName;
        [XmlAttribute("description")] public string Description;
        /// <summary>The file extensions of the resources the type publishes, comma separated (".mxd,.msd").</summary>
        [XmlAttribute("fileExtensions")] public string FileExtensions = "";
        /// <summary>The operations it can offer over the web, comma separated.</summary>
        [XmlAttribute("capabilities")] public string Capabilities = "";
        /// <summary>Whether an extension can be reached over the web on its own.</summary>
        [XmlAttribute("webAccess")] public bool WebAccess = true;
        [XmlElement("extension")] public List<ServerObjectTypeInfo> Extensions = new List<ServerObjectTypeInfo>();
    }

    [XmlRoot("types")]
    public class TypeList
    {
        [XmlElement("type")] public List<ServerObjectTypeInfo> Items = new List<ServerObjectTypeInfo>();
    }
}
