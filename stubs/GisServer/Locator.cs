// Stand-in for the GIS server's address locators (see ServerStore.Data.cs): a geocode service's table of addresses,
// each with its values of the address fields (in field order) and its location, and the locator's properties.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GisServer
{
    [XmlRoot("locator")]
    public class Locator
    {
        /// <summary>The spatial reference's well-known id of the locations.</summary>
        [XmlAttribute("wkid")] public int Wkid = 4326;
        /// <summary>The lowest score (0-100) of a candidate that is given back.</summary>
        [XmlAttribute("minScore")] public int MinScore = 60;
        [XmlElement("field")] public List<LocatorField> Fields = new List<LocatorField>();
        [XmlArray("properties"), XmlArrayItem("property")] public List<NameValue> Properties = new List<NameValue>();
        [XmlElement("address")] public List<LocatorAddress> Addresses = new List<LocatorAddress>();
    }

    public class LocatorField
    {
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("alias")] public string Alias;
        [XmlAttribute("required")] public bool Required;
    }

    public class LocatorAddress
    {
        [XmlAttribute("x")] public double X;
        [XmlAttribute("y")] public double Y;
        [XmlElement("value")] public List<string> Values = new List<string>();
    }
}
