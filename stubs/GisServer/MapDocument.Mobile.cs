// Stand-in for the GIS server's map documents (see MapDocument.cs): what a mobile service reads beyond layers and
// fields: the default version that a document's versioned data keeps, each field's default value and domain (coded
// values or a range), a layer's subtypes (named codes of its subtype field) and the highest object id it gave, and the
// raster layers of the map, each a georeferenced picture (a PNG or JPEG file beside the document) over its extent.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class MapDocument
    {
        /// <summary>The name of the default version of the document's data; empty when the data is not versioned.</summary>
        [XmlAttribute("defaultVersion")] public string DefaultVersion = "";
        [XmlElement("raster")] public List<RasterLayer> Rasters = new List<RasterLayer>();
    }

    public partial class Layer
    {
        /// <summary>The field whose value is a feature's subtype code; empty when the layer has no subtypes.</summary>
        [XmlAttribute("subtypeField")] public string SubtypeField = "";
        [XmlElement("subtype")] public List<CodedValue> Subtypes = new List<CodedValue>();
        /// <summary>The highest object id of the features added or deleted so far (ids are not given twice).</summary>
        [XmlAttribute("lastObjectId")] public int LastObjectId;
    }

    public partial class Field
    {
        [XmlAttribute("default")] public string Default;
        [XmlElement("domain")] public Domain Domain;
    }

    /// <summary>A field's domain: its coded values, or else the range from Min to Max.</summary>
    public class Domain
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("min")] public string Min;
        [XmlAttribute("max")] public string Max;
        [XmlElement("code")] public List<CodedValue> Codes = new List<CodedValue>();
    }

    public class CodedValue
    {
        [XmlAttribute("value")] public string Value;
        [XmlAttribute("name")] public string Name;
    }

    public class RasterLayer
    {
        [XmlAttribute("id")] public int Id;
        [XmlAttribute("name")] public string Name;
        /// <summary>The picture's file, relative to the document's folder.</summary>
        [XmlAttribute("image")] public string Image;
        [XmlAttribute("minScale")] public double MinScale;
        [XmlAttribute("maxScale")] public double MaxScale;
        [XmlElement("extent")] public Extent Extent = new Extent();
    }
}
