// Stand-in for the GIS server: its state is ONE store of plain XML files in a folder named by a setting (environment
// variable GIS_SERVER_STORE, else appSettings "GisServerStore", relative to the application's folder). Every part that
// talks to the server (the manager's admin calls, the REST and mobile services, the post-install step) reads and writes
// this same store, so that a change made through one is seen by the others. Files:
//   server.xml                 the server's own state (online, properties, log settings)
//   machines.xml, directories.xml, permissions.xml, log.xml
//   services/[folder/]Name.Type.xml   one configuration per service; a folder is a sub-folder of services/
//   a map service's document (its "FilePath" property) is a MapDocument file: layers, fields and features.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class ServerStore
    {
        private static readonly object sync = new object();
        private readonly string folder;

        public ServerStore(string folder)
        {
            this.folder = Path.GetFullPath(folder);
        }

        /// <summary>The store named by the settings.</summary>
        public static ServerStore Open()
        {
            string path = Environment.GetEnvironmentVariable("GIS_SERVER_STORE");
            if (string.IsNullOrEmpty(path))
            {
                path = ConfigurationManager.AppSettings["GisServerStore"];
                if (string.IsNullOrEmpty(path))
                    throw new ConfigurationErrorsException("No GIS server store is set (GIS_SERVER_STORE or appSettings GisServerStore).");
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/'));
            }
            return new ServerStore(path);
        }

        public string Folder
        {
            get { return folder; }
        }

        /// <summary>Resolves a path kept in the store: absolute, or relative to the store's folder.</summary>
        public string Resolve(string path)
        {
            return Path.IsPathRooted(path) ? path : Path.Combine(folder, path);
        }

        internal T Read<T>(string file) where T : new()
        {
            string path = Resolve(file);
            lock (sync)
            {
                if (!File.Exists(path))
                    return new T();
                using (FileStream stream = File.OpenRead(path))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        internal void Write<T>(string file, T value)
        {
            string path = Resolve(file);
            lock (sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                string temp = path + ".tmp";
                using (FileStream stream = File.Create(temp))
                    new XmlSerializer(typeof(T)).Serialize(stream, value);
                if (File.Exists(path))
                    File.Delete(path);
                File.Move(temp, path);
            }
        }

        /// <summary>Reads a file of the store, changes it and writes it back, under the store's lock.</summary>
        internal void Update<T>(string file, Action<T> change) where T : new()
        {
            lock (sync)
            {
                T value = Read<T>(file);
                change(value);
                Write(file, value);
            }
        }

        // ---- the server itself ----

        public ServerState State
        {
            get { return Read<ServerState>("server.xml"); }
        }

        public void UpdateState(Action<ServerState> change)
        {
            Update("server.xml", change);
        }

        public bool IsOnline
        {
            get { return State.Online; }
        }

        /// <summary>Throws when the server is offline: every call to it fails as a refused connection would.</summary>
        public void EnsureOnline()
        {
            if (!IsOnline)
                throw new System.Net.Sockets.SocketException(10061);
        }

        // ---- machines, directories, permissions, log ----

        public List<Machine> Machines
        {
            get { return Read<MachineList>("machines.xml").Items; }
        }

        public void UpdateMachines(Action<List<Machine>> change)
        {
            Update<MachineList>("machines.xml", list => change(list.Items));
        }

        public List<ServerDirectory> Directories
        {
            get { return Read<DirectoryList>("directories.xml").Items; }
        }

        public void UpdateDirectories(Action<List<ServerDirectory>> change)
        {
            Update<DirectoryList>("directories.xml", list => change(list.Items));
        }

        public List<Permission> Permissions
        {
            get { return Read<PermissionList>("permissions.xml").Items; }
        }

        public void UpdatePermissions(Action<List<Permission>> change)
        {
            Update<PermissionList>("permissions.xml", list => change(list.Items));
        }

        public List<LogRecord> LogRecords
        {
            get { return Read<LogRecordList>("log.xml").Items; }
        }

        /// <summary>The host machine the server runs its services on: its first (the stand-in has one host).</summary>
        private string HostMachineName
        {
            get { List<Machine> machines = Machines; return machines.Count > 0 ? machines[0].Name : Environment.MachineName; }
        }

        /// <summary>Adds a record to the server's log when its level is within the log settings' level.</summary>
        public void Log(int type, int code, string source, string message)
        {
            if (type > State.LogLevel)
                return;
            Update<LogRecordList>("log.xml", list => list.Items.Add(new LogRecord
            {
                Time = DateTime.Now, Type = type, Code = code, Machine = HostMachineName,
                Source = source, Process = System.Diagnostics.Process.GetCurrentProcess().Id.ToString(),
                Thread = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), Message = message
            }));
        }
    }

    [XmlRoot("server")]
    public class ServerState
    {
        [XmlAttribute("online")] public bool Online = true;
        [XmlAttribute("logPath")] public string LogPath = "logs";
        [XmlAttribute("logSize")] public int LogSize = 10;
        /// <summary>The highest record type kept: 1 severe ... 5 info, 100 debug.</summary>
        [XmlAttribute("logLevel")] public int LogLevel = 3;
        [XmlArray("properties"), XmlArrayItem("property")] public List<NameValue> Properties = new List<NameValue>();
    }

    public class NameValue
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("value")] public string Value;

        public static string Get(List<NameValue> list, string name)
        {
            NameValue item = list.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            return item == null ? null : item.Value;
        }

        public static void Set(List<NameValue> list, string name, string value)
        {
            list.RemoveAll(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (value != null)
                list.Add(new NameValue { Name = name, Value = value });
        }
    }

    public class Machine
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("capacity")] public int Capacity;
        [XmlAttribute("description")] public string Description;
    }

    [XmlRoot("machines")]
    public class MachineList
    {
        [XmlElement("machine")] public List<Machine> Items = new List<Machine>();
    }

    public class ServerDirectory
    {
        /// <summary>The directory's type: output, cache, jobs, input, system.</summary>
        [XmlAttribute("type")] public string Type;
        [XmlAttribute("path")] public string Path;
        [XmlAttribute("url")] public string Url;
        [XmlAttribute("cleaningMode")] public string CleaningMode;
        [XmlAttribute("maxFileAge")] public int MaxFileAge;
        [XmlAttribute("description")] public string Description;
    }

    [XmlRoot("directories")]
    public class DirectoryList
    {
        [XmlElement("directory")] public List<ServerDirectory> Items = new List<ServerDirectory>();
    }

    public class Permission
    {
        /// <summary>The folder or service the permission is on: "", "Folder", "Folder/Name.Type".</summary>
        [XmlAttribute("object")] public string Object;
        [XmlAttribute("principal")] public string Principal;
        [XmlAttribute("allowed")] public bool Allowed;
    }

    [XmlRoot("permissions")]
    public class PermissionList
    {
        [XmlElement("permission")] public List<Permission> Items = new List<Permission>();
    }

    public class LogRecord
    {
        [XmlAttribute("time")] public DateTime Time;
        [XmlAttribute("type")] public int Type;
        [XmlAttribute("code")] public int Code;
        [XmlAttribute("machine")] public string Machine;
        [XmlAttribute("source")] public string Source;
        [XmlAttribute("process")] public string Process;
        [XmlAttribute("thread")] public string Thread;
        [XmlText] public string Message;
    }

    [XmlRoot("log")]
    public class LogRecordList
    {
        [XmlElement("record")] public List<LogRecord> Items = new List<LogRecord>();
    }
}
