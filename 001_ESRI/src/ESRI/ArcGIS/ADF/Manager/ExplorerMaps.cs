using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using System.Security.Permissions;

namespace ESRI.ArcGIS.ADF.Manager
{
    public abstract class ExplorerMaps
    {
        private static object m_lockObject = new object();  // lock object

        private const string _xmlFileName = "ExplorerMaps.xml";
        private static E2Maps _maps;

        private static string GetDefaultPhysPath()
        {
            // Produces <explorer path>Maps\; the Explorer path is assumed to end with a separator.
            string appPath = global::AGSInstanceUtil.GetExplorerPhysicalPath();
            string physPath = String.Format("{0}{1}\\", appPath, "Maps");
            return physPath;
        }

        /// <summary>
        /// Get the list of Maps
        /// </summary>
        public static E2Maps GetMaps()
        {
            EnsureMaps();
            return _maps;
        }

        /// <summary>
        /// Check to see if the .nmf file name exists in the PhysicalPath directory.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsNmfFileOnServer(string fileName)
        {
            // Takes the name as given, including its extension, relative to the Maps folder.
            string physPath = String.Format("{0}{1}", GetDefaultPhysPath(), fileName);
            return File.Exists(physPath);
        }

        /// <summary>
        /// Add new map (remove first if already exists).
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        public static void AddMap(string name, string description)
        {
            string versionExVirt = global::AGSInstanceUtil.GetExplorerVirtualPath();

            // The viewer path is the Explorer virtual path, the name, and ".nmf"; for name "City"
            // this is "<virtual>City.nmf".
            string path = String.Format("{0}{1}.nmf", versionExVirt, name);
            E2Map map = new E2Map(name, path, description);

            EnsureMaps();
            // Remove relies on E2Map equality, while ContainsMap compares names
            // case-insensitively; if equality differs, the old entry may remain.
            if (_maps.ContainsMap(name)) _maps.Remove(map); // remove first if exists 
            _maps.Add(map);
            SaveToXml();
        }

        /// <summary>
        /// Remove the specified map. Return false if the map does not exist.
        /// </summary>
        /// <param name="name"></param>
        public static bool RemoveMap(string name)
        {
            bool result = false;
            EnsureMaps();
            foreach (E2Map map in _maps)
            {
                // The match is case-insensitive; after Remove the loop breaks at once, so the
                // enumerator is not advanced past a change.
                if (String.Compare(map.Name, name, true) == 0)
                {
                    result = _maps.Remove(map);
                    break;
                }
            }

            // The file is rewritten even when nothing was removed.
            SaveToXml();
            return result;
        }

        #region XML file I/O functions
        /// <summary>
        /// Save the Maps to the .xml file.
        /// </summary>
        private static void SaveToXml()
        {
            // The lock covers only the file I/O; the shared _maps collection is changed outside
            // it.
            lock (m_lockObject)
            {
                string path = GetDefaultPhysPath();
                FileIOPermission filePerm = new FileIOPermission(FileIOPermissionAccess.Write, path);
                // Demands write access to the Maps folder; a SecurityException is thrown before
                // anything is written.
                filePerm.Demand();

                XmlSerializer ser = new XmlSerializer(typeof(E2Maps));
                using (StreamWriter writer = new StreamWriter(path + _xmlFileName))
                {
                    ser.Serialize(writer, _maps);
                }  
            }
        }

        /// <summary>
        /// Load the Maps from the .xml file.
        /// </summary>
        private static E2Maps LoadFromXml()
        {
            lock (m_lockObject)
            {
                string path = GetDefaultPhysPath();
                FileIOPermission filePerm = new FileIOPermission(FileIOPermissionAccess.Read, path);
                filePerm.Demand();

                XmlSerializer ser = new XmlSerializer(typeof(E2Maps));
                // A missing ExplorerMaps.xml throws, so GetMaps, AddMap and RemoveMap all fail
                // until the file exists.
                using (StreamReader reader = new StreamReader(path + _xmlFileName))
                {
                    E2Maps Maps = (E2Maps)ser.Deserialize(reader);
                    return Maps;
                }
            }
        }
        #endregion

        private static void EnsureMaps()
        {
            // Loaded once and kept for the process lifetime; later edits to the file are not read,
            // and the null check is not locked.
            if (_maps == null) _maps = LoadFromXml();
        }
    }

    [Serializable()]
    public class E2Maps : Collection<E2Map>
    {
        /// <summary>
        /// Test to see if the Map name already exists in this list. 
        /// Case-insensitive name compare.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ContainsMap(string name)
        {
            // Returns false for an empty list; names are compared case-insensitively.
            foreach (E2Map map in Items)
            {
                if (String.Compare(map.Name, name, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
