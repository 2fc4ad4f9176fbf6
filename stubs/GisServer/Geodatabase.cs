// Stand-in for the GIS server's geodatabases (see ServerStore.Data.cs): a geodata service's workspace, its versions
// (each naming its parent) and its replicas.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GisServer
{
    [XmlRoot("geodatabase")]
    public class Geodatabase
    {
        /// <summary>FileSystem, LocalDatabase or RemoteDatabase (only the last has versions and replicas).</summary>
        [XmlAttribute("workspaceType")] public string WorkspaceType = "RemoteDatabase";
        [XmlAttribute("defaultVersion")] public string DefaultVersion;
        [XmlElement("version")] public List<GeodatabaseVersion> Versions = new List<GeodatabaseVersion>();
        [XmlElement("replica")] public List<Replica> Replicas = new List<Replica>();
    }

    public class GeodatabaseVersion
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("parent")] public string Parent;
        /// <summary>Private, Public or Protected.</summary>
        [XmlAttribute("access")] public string Access = "Public";
        [XmlAttribute("created")] public string Created;
        [XmlAttribute("modified")] public string Modified;
        [XmlText] public string Description;
    }

    public class Replica
    {
        [XmlAttribute("id")] public int Id;
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("guid")] public string Guid;
        [XmlAttribute("version")] public string Version;
        [XmlAttribute("created")] public string Created;
        /// <summary>Parent or Child.</summary>
        [XmlAttribute("role")] public string Role = "Parent";
        /// <summary>ReadOnly or ReadWrite.</summary>
        [XmlAttribute("access")] public string Access = "ReadWrite";
        [XmlAttribute("myGeneration")] public int MyGeneration;
        [XmlAttribute("sibGeneration")] public int SibGeneration;
        [XmlAttribute("sibMyGeneration")] public int SibMyGeneration;
        [XmlAttribute("sibConnection")] public string SibConnection;
        /// <summary>The replica's area, as WKT (empty: the whole data).</summary>
        [XmlElement("geometry")] public string Wkt;
    }
}
