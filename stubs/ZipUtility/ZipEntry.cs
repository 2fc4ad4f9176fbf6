// Stand-in for the maker's ZipEntry: the name (and time) of one file in a zip archive.
using System;

namespace ESRI.ArcGIS.Utility.Zip
{
    public class ZipEntry
    {
        public ZipEntry(string name)
        {
            Name = name;
            DateTime = DateTime.Now;
        }

        public string Name { get; private set; }
        public DateTime DateTime { get; set; }
    }
}
