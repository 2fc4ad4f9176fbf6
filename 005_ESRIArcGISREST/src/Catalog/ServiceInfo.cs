/*
 * Holds a service's name, type and description, which are set once in the constructor and
 * read-only afterwards. It also checks whether a type string matches an entry in
 * Constants.ServiceTypes.
 */
using System;

namespace ESRI.ArcGIS.REST.Catalog
{
    class ServiceInfo
    {
        private string name;
        private string type;
        private string description;

        public ServiceInfo(string name, string type, string description)
        {
            this.name = name;
            this.type = type;
            this.description = description;
        }
        public string Name { get { return name; } }
        public string Type { get { return type; } }
        public string Description { get { return description; } }
        public override string ToString()
        {
            // Yields the name and type joined by a comma; the description is left out.
            return String.Format("{0},{1}", name, type);
        }

        /// <summary>
        /// Returns true at the first entry of Constants.ServiceTypes that compares equal, ignoring
        /// case only when ignoreCase is true, and returns false if none matches.
        /// </summary>
        public static bool IsSupportedType(string type, bool ignoreCase)
        {
            foreach (string t in Constants.ServiceTypes)
            {
                if (0 == string.Compare(t, type, ignoreCase)) return true;
            }
            return false;
        }

    }
}
