// Stand-in for the GIS server's map documents (see MapDocument.cs): what a document says of itself (its
// description, copyright text and document properties such as Title or Author), as a map service reports it.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class MapDocument
    {
        [XmlElement("description")] public string Description = "";
        [XmlElement("copyright")] public string CopyrightText = "";
        [XmlArray("documentInfo"), XmlArrayItem("property")] public List<NameValue> DocumentInfo = new List<NameValue>();
    }
}
