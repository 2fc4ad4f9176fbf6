// Stand-in for the maker's DataSourceInfoCollection: the data sources kept in a connections file, a plain XML file:
// <DataSources><DataSource type="..." definition="..." identity="(encoded Identity)" /></DataSources>
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ESRI.ArcGIS.ADF.Web.DataSources
{
    public partial class DataSourceInfoCollection : List<DataSourceInfo>
    {
        public DataSourceInfoCollection() { }

        /// <summary>Reads the data sources of a connections file; a missing file gives an empty list.</summary>
        public DataSourceInfoCollection(string file)
        {
            if (!File.Exists(file))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement source in doc.DocumentElement.GetElementsByTagName("DataSource"))
            {
                string identity = source.GetAttribute("identity");
                Add(new DataSourceInfo(source.GetAttribute("definition"),
                    identity.Length == 0 ? null : ESRI.ArcGIS.ADF.Identity.FromString(identity),
                    source.GetAttribute("type")));
            }
        }
    }

    public static class DataSourceInfoHelper
    {
        /// <summary>Writes the data sources to a connections file (see DataSourceInfoCollection).</summary>
        public static void SerializeDataSourceInfoCollection(string file, DataSourceInfoCollection dataSources)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("DataSources");
            doc.AppendChild(root);
            foreach (DataSourceInfo info in dataSources)
            {
                XmlElement source = doc.CreateElement("DataSource");
                source.SetAttribute("type", info.DataSourceType ?? "");
                source.SetAttribute("definition", info.DataSourceDefinition ?? "");
                if (info.Identity != null)
                    source.SetAttribute("identity", info.Identity.ToString());
                root.AppendChild(source);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            doc.Save(file);
        }
    }
}
