// Stand-in for the GIS server's map documents (see MapDocument.cs): the network analysis layers of a document that
// a network service (a map service with the NAServer extension) solves on. Each names its kind, the document's
// layer of streets it runs on (a polyline layer; the streets' name and speed fields), the layer of its stored
// locations (stops, facilities) and the cost it minimizes.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GisServer
{
    public partial class MapDocument
    {
        [XmlElement("networkLayer")] public List<NetworkLayer> NetworkLayers = new List<NetworkLayer>();
    }

    public class NetworkLayer
    {
        [XmlAttribute("name")] public string Name;
        /// <summary>Route, ClosestFacility or ServiceArea.</summary>
        [XmlAttribute("type")] public string Type = "Route";
        /// <summary>The name of the document's street layer.</summary>
        [XmlAttribute("streets")] public string Streets;
        [XmlAttribute("nameField")] public string NameField = "NAME";
        /// <summary>The field of the streets' speed in km/h.</summary>
        [XmlAttribute("speedField")] public string SpeedField = "SPEED";
        /// <summary>The name of the document's layer of stored locations.</summary>
        [XmlAttribute("locations")] public string Locations;
        /// <summary>The cost minimized: Minutes or Length (meters).</summary>
        [XmlAttribute("impedance")] public string Impedance = "Minutes";
        /// <summary>A service area's default breaks, in the impedance's units.</summary>
        [XmlAttribute("breaks")] public string Breaks = "";
    }
}
