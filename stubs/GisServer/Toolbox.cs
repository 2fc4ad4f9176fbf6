// Stand-in for the GIS server's toolboxes (see ServerStore.Data.cs): a geoprocessing service's tasks, each naming
// the stand-in's operation that runs it (see the GP proxies) and its parameters: data type, direction, whether it is
// required, its default value, and for feature sets the schema (a layer with fields) of their features.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GisServer
{
    [XmlRoot("toolbox")]
    public class Toolbox
    {
        [XmlElement("tool")] public List<Tool> Tools = new List<Tool>();
    }

    public class Tool
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("displayName")] public string DisplayName;
        [XmlAttribute("category")] public string Category = "";
        /// <summary>The stand-in's operation that runs the task (Buffer).</summary>
        [XmlAttribute("operation")] public string Operation;
        [XmlElement("help")] public string Help = "";
        [XmlElement("parameter")] public List<ToolParameter> Parameters = new List<ToolParameter>();
    }

    public class ToolParameter
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("displayName")] public string DisplayName;
        /// <summary>GPString, GPLong, GPDouble, GPBoolean, GPDate, GPLinearUnit, GPFeatureRecordSetLayer ...</summary>
        [XmlAttribute("dataType")] public string DataType;
        /// <summary>Input or Output.</summary>
        [XmlAttribute("direction")] public string Direction = "Input";
        /// <summary>Required, Optional or Derived.</summary>
        [XmlAttribute("type")] public string Type = "Required";
        /// <summary>The default value (a linear unit's distance), as text.</summary>
        [XmlAttribute("value")] public string Value;
        /// <summary>A linear unit's default units (esriKilometers ...).</summary>
        [XmlAttribute("units")] public string Units;
        [XmlElement("choice")] public List<string> Choices = new List<string>();
        /// <summary>A feature set's schema (its fields and geometry type; no features).</summary>
        [XmlElement("layer")] public Layer Schema;
    }
}
