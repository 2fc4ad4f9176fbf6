/*
 * Keeps one process-wide cached list of TaskInfo entries, loaded lazily from tasks.xml and guarded
 * by a single lock object. The lookups, GetTasks, AddTask, RemoveTask and TaskInfoToXml take the
 * lock and call ensureTasks, which loads the file when the cache is null. AddTask and RemoveTask
 * then write the whole list back through SaveTasks. A FileSystemWatcher clears the cache when the
 * file's last-write time changes, including after this class's own saves, so the next call rereads
 * it. Files are read through a reader that refuses DTDs and are written with a Tasks root element.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Web;


namespace ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration
{
    public class TaskConfiguration
    {
        /// <summary>
        /// Null means not yet loaded or cleared by a file change. Code must hold _lockobject while
        /// reading or replacing it.
        /// </summary>
        private static List<TaskInfo> _tasks = null;
        private static object _lockobject = new object();
        private static FileSystemWatcher _watcher = null;

        /// <summary>
        /// Runs once before the class is first used. The config file's directory must exist for the
        /// watcher Path to be accepted, and only LastWrite changes to that one file raise
        /// onChanged.
        /// </summary>
        static TaskConfiguration()
        {
            string filename = getConfigFile();
            FileInfo fi = new FileInfo(filename);
            _watcher = new FileSystemWatcher();
            _watcher.Path = fi.Directory.FullName;
            _watcher.Filter = fi.Name;
            _watcher.NotifyFilter = NotifyFilters.LastWrite;
            _watcher.Changed += new FileSystemEventHandler(onChanged);
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Writes only when the cache is loaded, so if a file change has just cleared it, nothing
        /// is written. The lock is reentrant, which lets AddTask and RemoveTask call this while
        /// they already hold it.
        /// </summary>
        public static void SaveTasks()
        {
            lock (_lockobject)
            {
                if (_tasks != null)
                {
                    TaskInfoToFile(getConfigFile());
                }
            }
        }

        /// <summary>
        /// Returns a new array so callers can iterate without the lock. The TaskInfo objects in it
        /// are still the cached instances.
        /// </summary>
        public static TaskInfo[] GetTasks()
        {
            lock (_lockobject)
            {
                ensureTasks();

                TaskInfo[] ret = new TaskInfo[_tasks.Count];
                _tasks.CopyTo(ret);
                return ret;
            }
        }

        public static void AddTask(TaskInfo t)
        {
            lock (_lockobject)
            {
                ensureTasks();
                _tasks.Add(t);
                // The file is written before the lock is released. The write fires the watcher,
                // which clears the cache so the next call rereads the saved file.
                SaveTasks();
            }
        }

        public static void RemoveTask(TaskInfo t)
        {
            lock (_lockobject)
            {
                ensureTasks();
                _tasks.Remove(t);
                SaveTasks();
            }
        }

        /// <summary>
        /// Names compare case-insensitively, and the first match in file order wins. Returning from
        /// inside the lock still releases it.
        /// </summary>
        public static TaskInfo FindTask(string taskName, string taskControl)
        {
            lock (_lockobject)
            {
                ensureTasks();

                foreach (TaskInfo ti in _tasks)
                {
                    // A task is found if the task name equals, and if the task control is empty or equals the task control
                    if (String.Compare(ti.Name, taskName, true) == 0 &&
                        (String.IsNullOrEmpty(taskControl) ||
                        String.Compare(ti.TaskControl, taskControl, true) == 0 ||
                        String.Compare(ti.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath), taskControl, true) == 0))
                    {
                        return ti;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns everything after the first comma, with the leading space kept: "Ns.Type, Asm"
        /// gives " Asm". Text with no comma comes back whole.
        /// </summary>
        private static string GetAssemblyFromType(string type)
        {
            int index = type.IndexOf(',');
            if (index > -1)
            {
                return type.Substring(index + 1);
            }
            else
                return type;
        }

        public static bool Exists(string taskName, string taskControl)
        {
            return FindTask(taskName, taskControl) != null;
        }

        /// <summary>
        /// Runs on a watcher thread. It only drops the cache under the lock, so several events for
        /// one write simply clear it again.
        /// </summary>
        private static void onChanged(object source, FileSystemEventArgs e)
        {
            lock (_lockobject)
            {
                _tasks = null;
            }
        }

        /// <summary>
        /// Runs under the lock and reloads the cache first if it is null, for example
        /// just after a file change.
        /// </summary>
        public static TaskInfo FindTaskInfoByName(string taskName)
        {
            lock (_lockobject)
            {
                ensureTasks();
                foreach (TaskInfo task in _tasks)
                {
                    if (String.Compare(task.Name, taskName, true) == 0) return task; 
                }
            }
            return null;
        }

        public static bool TaskInfoExists(string taskName)
        {
            TaskInfo existingTask = FindTaskInfoByName(taskName);
            return existingTask != null;
        }

        /// <summary>
        /// Iterates _tasks directly without locking or loading, so the cache must be non-null.
        /// SaveTasks meets this by calling it under the lock only when the cache is loaded. The
        /// StreamWriter replaces the file's contents.
        /// </summary>
        public static void TaskInfoToFile(string file)
        {
            XmlSerializer xml = new XmlSerializer(typeof(List<TaskInfo>), getXmlAttributeOverrides());
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding its
            // default xsi and xsd namespace declarations.
            ns.Add("", "");

            List<TaskInfo> t = new List<TaskInfo>();
            foreach (TaskInfo ti in _tasks)
            {
                t.Add(ti);
            }

            using (StreamWriter sw = new StreamWriter(file))
            {
                xml.Serialize(sw, t, ns);
            }            
        }

        public static string TaskInfoToXml()
        {
            XmlSerializer xml = new XmlSerializer(typeof(List<TaskInfo>), getXmlAttributeOverrides());
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            StringBuilder xmlBuilder = new StringBuilder();

            List<TaskInfo> t = new List<TaskInfo>();
            // Only the snapshot is taken under the lock; serialization runs after the lock is
            // released.
            lock (_lockobject)
            {
                ensureTasks();
                foreach (TaskInfo ti in _tasks)
                {
                    t.Add(ti);
                }
            }

            using (StringWriter sw = new StringWriter(xmlBuilder))
            {
                xml.Serialize(sw, t, ns);
            }            
            return xmlBuilder.ToString();
        }

        private static XmlAttributeOverrides getXmlAttributeOverrides()
        {
            XmlAttributeOverrides xao = new XmlAttributeOverrides();
            XmlAttributes xas = new XmlAttributes();
            // The Tasks root matches the XmlRoot on the Tasks class, so FromFile and FromXml can
            // read back what TaskInfoToFile writes.
            XmlRootAttribute root = new XmlRootAttribute("Tasks");
            xas.XmlRoot = root;
            xao.Add(typeof(List<TaskInfo>), xas);

            return xao;
        }

        private static string getConfigFile()
        {
            // AppDataPath is joined by plain concatenation, so it must end with a path separator.
            return AppSettings.MapPath(AppSettings.AppDataPath + "tasks.xml");
        }

        /// <summary>
        /// Loads the tasks from the task configuration file (tasks.xml).
        /// </summary>
        private static void loadTasks()
        {
            _tasks = FromFile(getConfigFile());
        }
        /// <summary>
        /// Loads the tasks from the task configuration file (tasks.xml) if they are not loaded already.
        /// </summary>
        private static void ensureTasks()
        {
            if (_tasks == null)
            {
                loadTasks();
            }
        }

        /// <summary>
        /// A document that contains a DTD causes an XmlException. With no resolver set, no external
        /// resource is fetched while reading.
        /// </summary>
        private static XmlReader createSafeReader(TextReader reader)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ProhibitDtd = true;
            settings.XmlResolver = null;
            return XmlReader.Create(reader, settings);
        }

        public static List<TaskInfo> FromXml(string xml)
        {
            Tasks tiCol = null;
            XmlSerializer serializer = new XmlSerializer(typeof(Tasks));
            using (StringReader sr = new StringReader(xml))
            using (XmlReader xr = createSafeReader(sr))
            {
                tiCol = (Tasks) serializer.Deserialize(xr);
            }

            List<TaskInfo> tiGenCol = new List<TaskInfo>();
            if (tiCol != null)
            {
                foreach (TaskInfo ti in tiCol)
                {
                    tiGenCol.Add(ti);
                }
            }

            return tiGenCol;
        }

        /// <summary>
        /// A missing file or malformed XML throws here, and through ensureTasks that exception
        /// reaches every caller that loads the cache.
        /// </summary>
        public static List<TaskInfo> FromFile(string file)
        {
            Tasks tiCol = null;
            XmlSerializer serializer = new XmlSerializer(typeof(Tasks));
            using (StreamReader sr = new StreamReader(file))
            using (XmlReader xr = createSafeReader(sr))
            {
                tiCol = (Tasks)serializer.Deserialize(xr);
            }

            List<TaskInfo> tiGenCol = new List<TaskInfo>();
            if (tiCol != null)
            {
                foreach (TaskInfo ti in tiCol)
                {
                    tiGenCol.Add(ti);
                }
            }

            return tiGenCol;

        }
    }

    /// <summary>
    /// Deserialization target for tasks.xml. FromXml and FromFile copy its items into a plain
    /// List&lt;TaskInfo&gt;.
    /// </summary>
    [Serializable]
    [XmlRoot("Tasks")]
    public class Tasks : List<TaskInfo> { }
}
