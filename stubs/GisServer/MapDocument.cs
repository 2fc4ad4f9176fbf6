// Stand-in for the GIS server's map documents (see ServerStore.cs): a map service's layers, their fields and a few
// features, kept as a plain XML file. Geometries are kept as WKT text: POINT (x y), LINESTRING (...), POLYGON ((...)).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace GisServer
{
    [XmlRoot("map")]
    public partial class MapDocument
    {
        [XmlAttribute("name")] public string Name = "Layers";
        /// <summary>The spatial reference's well-known id of the map and its layers.</summary>
        [XmlAttribute("wkid")] public int Wkid = 4326;
        [XmlElement("extent")] public Extent FullExtent = new Extent();
        [XmlElement("layer")] public List<Layer> Layers = new List<Layer>();

        public Layer FindLayer(int id)
        {
            return Layers.Find(l => l.Id == id);
        }
    }

    public class Extent
    {
        [XmlAttribute("xmin")] public double XMin;
        [XmlAttribute("ymin")] public double YMin;
        [XmlAttribute("xmax")] public double XMax;
        [XmlAttribute("ymax")] public double YMax;

        public bool Intersects(Extent other)
        {
            return XMin <= other.XMax && other.XMin <= XMax && YMin <= other.YMax && other.YMin <= YMax;
        }
    }

    public partial class Layer
    {
        [XmlAttribute("id")] public int Id;
        [XmlAttribute("name")] public string Name;
        /// <summary>Point, Multipoint, Polyline or Polygon.</summary>
        [XmlAttribute("geometryType")] public string GeometryType;
        [XmlAttribute("displayField")] public string DisplayField;
        [XmlAttribute("minScale")] public double MinScale;
        [XmlAttribute("maxScale")] public double MaxScale;
        [XmlAttribute("visible")] public bool Visible = true;
        [XmlElement("description")] public string Description = "";
        [XmlElement("field")] public List<Field> Fields = new List<Field>();
        [XmlElement("feature")] public List<Feature> Features = new List<Feature>();

        public int FieldIndex(string name)
        {
            return Fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The extent of the layer's features.</summary>
        public Extent GetExtent()
        {
            Extent extent = null;
            foreach (Feature feature in Features)
            {
                Extent e = feature.GetExtent();
                if (extent == null)
                    extent = e;
                else
                {
                    extent.XMin = Math.Min(extent.XMin, e.XMin); extent.YMin = Math.Min(extent.YMin, e.YMin);
                    extent.XMax = Math.Max(extent.XMax, e.XMax); extent.YMax = Math.Max(extent.YMax, e.YMax);
                }
            }
            return extent ?? new Extent();
        }
    }

    public partial class Field
    {
        [XmlAttribute("name")] public string Name;
        /// <summary>OID, Integer, SmallInteger, Double, Single, String, Date, Geometry, GlobalID.</summary>
        [XmlAttribute("type")] public string Type;
        [XmlAttribute("alias")] public string Alias;
        [XmlAttribute("length")] public int Length;
    }

    public class Feature
    {
        /// <summary>The attribute values, one per field of the layer (in field order; the geometry field's is empty).</summary>
        [XmlElement("value")] public List<string> Values = new List<string>();
        [XmlElement("geometry")] public string Wkt;

        /// <summary>The geometry's parts, each a list of (x, y): one part with one point for a point.</summary>
        public List<List<double[]>> GetParts()
        {
            List<List<double[]>> parts = new List<List<double[]>>();
            if (string.IsNullOrEmpty(Wkt))
                return parts;
            int open = Wkt.IndexOf('(');
            string body = Wkt.Substring(open).Replace("(", " ( ").Replace(")", " ) ");
            List<double[]> current = null;
            foreach (string piece in body.Split(','))
            {
                string text = piece;
                if (text.Contains("("))
                {
                    current = new List<double[]>();
                    parts.Add(current);
                    text = text.Replace("(", " ");
                }
                string[] xy = text.Replace(")", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (xy.Length >= 2)
                    current.Add(new double[] { double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture) });
            }
            return parts;
        }

        public Extent GetExtent()
        {
            Extent e = new Extent { XMin = double.MaxValue, YMin = double.MaxValue, XMax = double.MinValue, YMax = double.MinValue };
            foreach (List<double[]> part in GetParts())
                foreach (double[] p in part)
                {
                    e.XMin = Math.Min(e.XMin, p[0]); e.YMin = Math.Min(e.YMin, p[1]);
                    e.XMax = Math.Max(e.XMax, p[0]); e.YMax = Math.Max(e.YMax, p[1]);
                }
            return e;
        }
    }
}
