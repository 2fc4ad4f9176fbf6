using System;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration
{
    /// <summary>
    /// A web application template of the templates file: its name, its code language and the folder
    /// (relative to the templates root) that holds its files.
    /// </summary>
    [Serializable]
    public class Template
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Language { get; set; }

        [XmlAttribute]
        public string Location { get; set; }
    }
}
