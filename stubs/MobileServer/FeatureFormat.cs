// Part of the stand-in for the GIS server's mobile server (see MobileRequest.cs): the formats that a mobile cache and
// the server share for features. A downloaded feature is a data block, as the cache engine stores edits:
//   int32 block size (itself included), int32 object id, the compressed shape, then one value per field but the shape
//   (the object id last)
// A compressed shape holds integer coordinates of the cache's precision system ((value - origin) * scale, see
// Precision): a point is its x and y; other shapes are a uint16 of flags (1 one part, 2 ushort offsets from the
// envelope's minimum), the envelope (minimum, then maximum or its offsets), an int32 point count, the part count
// (uint16) and each part's point count (int32) when there are several parts (never for a multipoint), then the
// coordinates. A value is written by its field's type: int16, int32 (object ids too), single, double, a date as
// an OLE automation double, and strings, GUIDs and GlobalIds as strings; a null value is the type's maximum, a
// NaN, or an empty string. Posted shapes come as shape-file records, and are stored as WKT.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.ADF.ArcGISServer;
using GisServer;

namespace MobileServer
{
    /// <summary>A cache's precision system: integer coordinates (value - origin) * scale, with the origin one span
    /// below the map's extent and the largest power of ten as scale that keeps three spans in a signed integer.</summary>
    internal class Precision
    {
        public readonly double X, Y, Scale;

        public Precision(Extent e)
        {
            double span = Math.Max(1e-6, Math.Max(e.XMax - e.XMin, e.YMax - e.YMin));
            X = e.XMin - span;
            Y = e.YMin - span;
            Scale = Math.Pow(10, Math.Floor(Math.Log10(1e9 / (3 * span))));
        }

        public int[] ToInt(double[] xy)
        {
            return new[] { (int)Math.Round((xy[0] - X) * Scale, MidpointRounding.AwayFromZero), (int)Math.Round((xy[1] - Y) * Scale, MidpointRounding.AwayFromZero) };
        }
    }

    internal static class FeatureFormat
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        /// <summary>The NaN that stands for a null double or date.</summary>
        private static readonly double CoreNan = BitConverter.Int64BitsToDouble(9221120237041090561L);

        public static void WriteBlock(BinaryWriter writer, Layer layer, Feature feature, Precision precision)
        {
            long start = writer.BaseStream.Position;
            writer.Write(0);
            writer.Write(ObjectId(layer, feature));
            WriteShape(writer, layer.GeometryType, feature.GetParts(), precision);
            foreach (int i in CacheFields(layer))
                WriteValue(writer, layer.Fields[i].Type, i < feature.Values.Count ? feature.Values[i] : null);
            long end = writer.BaseStream.Position;
            writer.BaseStream.Position = start;
            writer.Write((int)(end - start));
            writer.BaseStream.Position = end;
        }

        private static void WriteShape(BinaryWriter writer, string kind, List<List<double[]>> parts, Precision precision)
        {
            List<int[]> points = new List<int[]>();
            foreach (List<double[]> part in parts)
                foreach (double[] xy in part)
                    points.Add(precision.ToInt(xy));
            if (kind == "Point")
            {
                int[] point = points.Count > 0 ? points[0] : new int[2];
                writer.Write(point[0]);
                writer.Write(point[1]);
                return;
            }
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            foreach (int[] p in points)
            {
                minX = Math.Min(minX, p[0]); minY = Math.Min(minY, p[1]);
                maxX = Math.Max(maxX, p[0]); maxY = Math.Max(maxY, p[1]);
            }
            bool compress = (long)maxX - minX <= ushort.MaxValue && (long)maxY - minY <= ushort.MaxValue;
            bool onePart = kind != "Multipoint" && parts.Count == 1;
            writer.Write((ushort)((onePart ? 1 : 0) | (compress ? 2 : 0)));
            writer.Write(minX);
            writer.Write(minY);
            if (compress)
            {
                writer.Write((ushort)(maxX - minX));
                writer.Write((ushort)(maxY - minY));
            }
            else
            {
                writer.Write(maxX);
                writer.Write(maxY);
            }
            writer.Write(points.Count);
            if (kind != "Multipoint" && !onePart)
            {
                writer.Write((ushort)parts.Count);
                foreach (List<double[]> part in parts)
                    writer.Write(part.Count);
            }
            foreach (int[] p in points)
                if (compress)
                {
                    writer.Write((ushort)(p[0] - minX));
                    writer.Write((ushort)(p[1] - minY));
                }
                else
                {
                    writer.Write(p[0]);
                    writer.Write(p[1]);
                }
        }

        private static void WriteValue(BinaryWriter writer, string type, string text)
        {
            bool isNull = string.IsNullOrEmpty(text);
            switch (type)
            {
                case "OID":
                case "Integer": writer.Write(isNull ? int.MaxValue : int.Parse(text, Invariant)); break;
                case "SmallInteger": writer.Write(isNull ? short.MaxValue : short.Parse(text, Invariant)); break;
                case "Single": writer.Write(isNull ? float.MaxValue : float.Parse(text, Invariant)); break;
                case "Double": writer.Write(isNull ? CoreNan : double.Parse(text, Invariant)); break;
                case "Date": writer.Write(isNull ? CoreNan : DateTime.Parse(text, Invariant).ToOADate()); break;
                case "Blob": writer.Write(0u); break;
                default: writer.Write(text ?? ""); break;
            }
        }

        /// <summary>A posted value, as the store keeps it: its text (a shape as WKT), or null.</summary>
        public static string ReadValue(BinaryReader reader, string type)
        {
            switch (type)
            {
                case "OID":
                case "Integer":
                    int i = reader.ReadInt32();
                    return i == int.MaxValue ? null : i.ToString(Invariant);
                case "SmallInteger":
                    short s = reader.ReadInt16();
                    return s == short.MaxValue ? null : s.ToString(Invariant);
                case "Single":
                    float f = reader.ReadSingle();
                    return f == float.MaxValue ? null : f.ToString("R", Invariant);
                case "Double":
                case "Date":
                    double d = reader.ReadDouble();
                    return double.IsNaN(d) ? null : type == "Date" ? DateTime.FromOADate(d).ToString("s", Invariant) : d.ToString("R", Invariant);
                case "Geometry":
                    return ToWkt(ReadShape(reader.ReadBytes(reader.ReadInt32())));
                case "Blob":
                    reader.ReadBytes((int)reader.ReadUInt32());
                    return null;
                default:
                    string text = reader.ReadString();
                    return text.Length == 0 ? null : text;
            }
        }

        /// <summary>A shape-file record: point (1), polyline (3), polygon (5) or multipoint (8).</summary>
        public static Shape ReadShape(byte[] record)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(record));
            int type = reader.ReadInt32();
            Shape shape = new Shape { Kind = type == 1 ? "Point" : type == 3 ? "Polyline" : type == 5 ? "Polygon" : type == 8 ? "Multipoint" : null };
            if (shape.Kind == null)
                throw new ArgumentException("Unsupported shape type " + type + ".");
            if (type == 1)
            {
                shape.Parts.Add(new List<double[]> { new[] { reader.ReadDouble(), reader.ReadDouble() } });
                return shape;
            }
            reader.ReadBytes(32);
            int partCount = type == 8 ? 1 : reader.ReadInt32();
            int pointCount = reader.ReadInt32();
            List<int> starts = new List<int> { 0 };
            if (type != 8)
            {
                starts.Clear();
                for (int i = 0; i < partCount; i++)
                    starts.Add(reader.ReadInt32());
            }
            starts.Add(pointCount);
            for (int p = 0; p < partCount; p++)
            {
                List<double[]> part = new List<double[]>();
                for (int i = starts[p]; i < starts[p + 1]; i++)
                    part.Add(new[] { reader.ReadDouble(), reader.ReadDouble() });
                shape.Parts.Add(part);
            }
            return shape;
        }

        private static string ToWkt(Shape shape)
        {
            List<string> parts = shape.Parts.ConvertAll(part => string.Join(", ", part.ConvertAll(p =>
                p[0].ToString("R", Invariant) + " " + p[1].ToString("R", Invariant)).ToArray()));
            switch (shape.Kind)
            {
                case "Point": return "POINT (" + parts[0] + ")";
                case "Multipoint": return "MULTIPOINT (" + parts[0] + ")";
                case "Polyline": return parts.Count == 1 ? "LINESTRING (" + parts[0] + ")" : "MULTILINESTRING ((" + string.Join("), (", parts.ToArray()) + "))";
                default: return "POLYGON ((" + string.Join("), (", parts.ToArray()) + "))";
            }
        }

        /// <summary>The indexes of a layer's fields in a cache: all but the shape, the object id last (where the
        /// SDK looks for it).</summary>
        public static List<int> CacheFields(Layer layer)
        {
            List<int> fields = new List<int>();
            for (int i = 0; i < layer.Fields.Count; i++)
                if (layer.Fields[i].Type != "Geometry" && layer.Fields[i].Type != "OID")
                    fields.Add(i);
            fields.AddRange(Enumerable.Range(0, layer.Fields.Count).Where(i => layer.Fields[i].Type == "OID"));
            return fields;
        }

        public static int GlobalIdIndex(Layer layer)
        {
            return layer.Fields.FindIndex(f => f.Type == "GlobalID");
        }

        public static int ObjectId(Layer layer, Feature feature)
        {
            int index = layer.Fields.FindIndex(f => f.Type == "OID");
            return index < 0 ? layer.Features.IndexOf(feature) + 1 : int.Parse(feature.Values[index], Invariant);
        }

        /// <summary>A layer's features by GlobalId (upper case).</summary>
        public static Dictionary<string, Feature> ByGlobalId(Layer layer)
        {
            int index = GlobalIdIndex(layer);
            Dictionary<string, Feature> features = new Dictionary<string, Feature>();
            foreach (Feature feature in layer.Features)
                if (index >= 0 && index < feature.Values.Count && feature.Values[index].Length > 0)
                    features[feature.Values[index].ToUpperInvariant()] = feature;
            return features;
        }

        public static bool SameFeature(Feature a, Feature b)
        {
            return a.Wkt == b.Wkt && string.Join("\t", a.Values.ToArray()) == string.Join("\t", b.Values.ToArray());
        }

        /// <summary>Sets a feature's values by field index (the shape's as WKT); the object id is the server's.</summary>
        public static void SetValues(Layer layer, Feature feature, Dictionary<int, string> values)
        {
            while (feature.Values.Count < layer.Fields.Count)
                feature.Values.Add("");
            foreach (KeyValuePair<int, string> value in values)
                if (layer.Fields[value.Key].Type == "Geometry")
                    feature.Wkt = value.Value;
                else if (layer.Fields[value.Key].Type != "OID")
                    feature.Values[value.Key] = value.Value ?? "";
        }

        public static void CopyValues(Layer layer, Feature from, Feature to)
        {
            Dictionary<int, string> values = new Dictionary<int, string>();
            for (int i = 0; i < from.Values.Count; i++)
                values[i] = from.Values[i];
            SetValues(layer, to, values);
            to.Wkt = from.Wkt;
        }

        /// <summary>Deletes a feature; its object id is not given again.</summary>
        public static bool Remove(Layer layer, Feature feature)
        {
            layer.LastObjectId = Math.Max(layer.LastObjectId, ObjectId(layer, feature));
            return layer.Features.Remove(feature);
        }

        /// <summary>Adds a feature with the layer's next object id, and gives that id.</summary>
        public static int Append(Layer layer, Feature feature)
        {
            int index = layer.Fields.FindIndex(f => f.Type == "OID");
            int id = layer.LastObjectId;
            foreach (Feature other in layer.Features)
                id = Math.Max(id, ObjectId(layer, other));
            layer.LastObjectId = id + 1;
            Feature added = new Feature { Wkt = feature.Wkt, Values = new List<string>(feature.Values) };
            while (added.Values.Count < layer.Fields.Count)
                added.Values.Add("");
            if (index >= 0)
                added.Values[index] = (id + 1).ToString(Invariant);
            layer.Features.Add(added);
            return id + 1;
        }
    }

    /// <summary>The filter of a feature or count request: a shape (none, an envelope as four doubles, or a shape-file
    /// record) with its spatial relation (and a relation pattern after Tangency), a where clause and object ids.</summary>
    internal class Filter
    {
        private readonly Shape shape;
        private readonly int relation;
        private readonly string where;
        private readonly List<int> fids = new List<int>();

        public Filter(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            if (tag == 1)
                shape = new Shape { Kind = "Polygon", Parts = { Shape.Box(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble()) } };
            else if (tag == 2)
                shape = FeatureFormat.ReadShape(reader.ReadBytes(reader.ReadInt32()));
            if (tag != 0)
            {
                relation = reader.ReadByte();
                if (relation > 3)
                    reader.ReadString();
            }
            where = reader.ReadString();
            for (int i = reader.ReadInt32(); i > 0; i--)
                fids.Add(reader.ReadInt32());
        }

        /// <summary>The features of a layer that pass: Intersect and Tangency keep the ones that intersect the shape,
        /// Disjoint the others, Any all.</summary>
        public List<Feature> Select(MapDocument data, Layer layer)
        {
            StoreMap map = new StoreMap(data);
            Func<Func<string, object>, bool> test = WhereClause.Compile(where);
            List<Feature> features = new List<Feature>();
            foreach (Feature feature in layer.Features)
            {
                if (fids.Count > 0 && !fids.Contains(map.GetObjectId(layer, feature)))
                    continue;
                if (shape != null && relation >= 2 && Shape.FromStore(layer.GeometryType, feature.GetParts()).Intersects(shape) == (relation == 4))
                    continue;
                if (test(map.Reader(layer, feature)))
                    features.Add(feature);
            }
            return features;
        }
    }
}
