// Stand-in for the GIS server (see ServerStore.cs): its folders and the configurations of its services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class ServerStore
    {
        private string ServicesFolder
        {
            get { return Path.Combine(folder, "services"); }
        }

        private static string FileOf(string name, string type)
        {
            return name + "." + type + ".xml";
        }

        /// <summary>The folder part of a service name "Folder/Name" ("" for the root).</summary>
        public static string FolderOf(string serviceName)
        {
            int slash = serviceName.LastIndexOf('/');
            return slash < 0 ? "" : serviceName.Substring(0, slash);
        }

        // ---- folders ----

        /// <summary>The folders under the root, by name ("" is the root itself and is not listed).</summary>
        public string[] GetFolders()
        {
            if (!Directory.Exists(ServicesFolder))
                return new string[0];
            List<string> names = new List<string>();
            foreach (string dir in Directory.GetDirectories(ServicesFolder))
                names.Add(Path.GetFileName(dir));
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names.ToArray();
        }

        public bool FolderExists(string name)
        {
            return string.IsNullOrEmpty(name) || Directory.Exists(Path.Combine(ServicesFolder, name));
        }

        public void CreateFolder(string name)
        {
            if (FolderExists(name))
                throw new ArgumentException("The folder already exists: " + name);
            Directory.CreateDirectory(Path.Combine(ServicesFolder, name));
        }

        public void DeleteFolder(string name)
        {
            string path = Path.Combine(ServicesFolder, name);
            if (string.IsNullOrEmpty(name) || !Directory.Exists(path))
                throw new ArgumentException("No such folder: " + name);
            if (Directory.GetFiles(path, "*.xml").Length > 0)
                throw new InvalidOperationException("The folder is not empty: " + name);
            Directory.Delete(path, true);
        }

        public void RenameFolder(string oldName, string newName)
        {
            if (!FolderExists(oldName) || string.IsNullOrEmpty(oldName))
                throw new ArgumentException("No such folder: " + oldName);
            if (FolderExists(newName))
                throw new ArgumentException("The folder already exists: " + newName);
            Directory.Move(Path.Combine(ServicesFolder, oldName), Path.Combine(ServicesFolder, newName));
        }

        // ---- services ----

        /// <summary>The services of a folder ("" the root), with their folder-qualified names ("Folder/Name").</summary>
        public List<ServiceConfiguration> GetServices(string folderName)
        {
            List<ServiceConfiguration> services = new List<ServiceConfiguration>();
            string path = string.IsNullOrEmpty(folderName) ? ServicesFolder : Path.Combine(ServicesFolder, folderName);
            if (!Directory.Exists(path))
                return services;
            foreach (string file in Directory.GetFiles(path, "*.xml"))
                services.Add(Read<ServiceConfiguration>(file));
            services.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            return services;
        }

        /// <summary>Every service of every folder.</summary>
        public List<ServiceConfiguration> GetAllServices()
        {
            List<ServiceConfiguration> services = GetServices("");
            foreach (string name in GetFolders())
                services.AddRange(GetServices(name));
            return services;
        }

        /// <summary>A service by its folder-qualified name and type, or null.</summary>
        public ServiceConfiguration GetService(string name, string type)
        {
            string path = Path.Combine(ServicesFolder, FileOf(name, type));
            return File.Exists(path) ? Read<ServiceConfiguration>(path) : null;
        }

        public bool ServiceExists(string name, string type)
        {
            return File.Exists(Path.Combine(ServicesFolder, FileOf(name, type)));
        }

        public void AddService(ServiceConfiguration service)
        {
            if (ServiceExists(service.Name, service.Type))
                throw new ArgumentException("The service already exists: " + service.Name + "." + service.Type);
            if (!FolderExists(FolderOf(service.Name)))
                throw new ArgumentException("No such folder: " + FolderOf(service.Name));
            Write(Path.Combine(ServicesFolder, FileOf(service.Name, service.Type)), service);
            Log(3, 0, service.Name + "." + service.Type, "The service was added.");
        }

        public void UpdateService(ServiceConfiguration service)
        {
            if (!ServiceExists(service.Name, service.Type))
                throw new ArgumentException("No such service: " + service.Name + "." + service.Type);
            Write(Path.Combine(ServicesFolder, FileOf(service.Name, service.Type)), service);
        }

        public void DeleteService(string name, string type)
        {
            if (!ServiceExists(name, type))
                throw new ArgumentException("No such service: " + name + "." + type);
            File.Delete(Path.Combine(ServicesFolder, FileOf(name, type)));
            Log(3, 0, name + "." + type, "The service was deleted.");
        }

        /// <summary>Sets a service's status: Started, Stopped or Paused.</summary>
        public void SetServiceStatus(string name, string type, string status)
        {
            ServiceConfiguration service = GetService(name, type);
            if (service == null)
                throw new ArgumentException("No such service: " + name + "." + type);
            service.Status = status;
            UpdateService(service);
            Log(3, 0, name + "." + type, "The service was " + status.ToLowerInvariant() + ".");
        }

        /// <summary>The map document that a service's "FilePath" property names, or null.</summary>
        public MapDocument GetDocument(ServiceConfiguration service)
        {
            string path = service.GetProperty("FilePath");
            if (string.IsNullOrEmpty(path) || !File.Exists(Resolve(path)))
                return null;
            return Read<MapDocument>(Resolve(path));
        }
    }

    /// <summary>A service's configuration, as the server keeps it.</summary>
    [XmlRoot("service")]
    public class ServiceConfiguration
    {
        /// <summary>Folder-qualified name: "Name" or "Folder/Name".</summary>
        [XmlAttribute("name")] public string Name;
        /// <summary>MapServer, GeocodeServer, GeometryServer, GPServer, GeoDataServer, GlobeServer, ImageServer, ...</summary>
        [XmlAttribute("type")] public string Type;
        [XmlAttribute("status")] public string Status = "Stopped";
        [XmlAttribute("startupType")] public string StartupType = "Automatic";
        [XmlAttribute("isPooled")] public bool IsPooled = true;
        [XmlAttribute("minInstances")] public int MinInstances = 1;
        [XmlAttribute("maxInstances")] public int MaxInstances = 2;
        [XmlAttribute("waitTimeout")] public int WaitTimeout = 60;
        [XmlAttribute("usageTimeout")] public int UsageTimeout = 600;
        [XmlAttribute("idleTimeout")] public int IdleTimeout = 1800;
        [XmlAttribute("isolation")] public string Isolation = "High";
        [XmlAttribute("instancesPerContainer")] public int InstancesPerContainer = 1;
        [XmlAttribute("recycleInterval")] public int RecycleInterval = 24;
        [XmlAttribute("recycleStartTime")] public string RecycleStartTime = "00:00";
        [XmlElement("description")] public string Description = "";
        [XmlArray("properties"), XmlArrayItem("property")] public List<NameValue> Properties = new List<NameValue>();
        [XmlArray("info"), XmlArrayItem("property")] public List<NameValue> Info = new List<NameValue>();
        [XmlArray("extensions"), XmlArrayItem("extension")] public List<ServiceExtension> Extensions = new List<ServiceExtension>();

        public string GetProperty(string name) { return NameValue.Get(Properties, name); }
        public void SetProperty(string name, string value) { NameValue.Set(Properties, name, value); }

        public ServiceExtension FindExtension(string typeName)
        {
            return Extensions.Find(e => string.Equals(e.TypeName, typeName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>A server object extension of a service (MobileServer, KmlServer, WMSServer, ...).</summary>
    public class ServiceExtension
    {
        [XmlAttribute("typeName")] public string TypeName;
        [XmlAttribute("enabled")] public bool Enabled;
        [XmlArray("properties"), XmlArrayItem("property")] public List<NameValue> Properties = new List<NameValue>();
        [XmlArray("info"), XmlArrayItem("property")] public List<NameValue> Info = new List<NameValue>();
    }
}
