// Part of the stand-in for the GIS server's mobile server (see MobileRequest.cs): the schema of a map service's mobile
// cache, the answer to request 0, which the cache engine stores whole as MapSchema.bin (its format is described at the
// top of stubs/MobileCore/Cache.c): the status byte 0, then UTF-8 lines of tab-separated records. The cache sends
// the checksum of these bytes with each later request, and the server refuses a cache made from another schema.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using ESRI.ArcGIS.ADF.ArcGISServer;
using Field = GisServer.Field;
using Path = System.IO.Path;
using GisServer;

namespace MobileServer
{
    /// <summary>
    /// Write builds the schema records from the map document and its folder: the cache header
    /// records, then a LAYER record for each feature layer followed by its FIELD records (each with
    /// DOMAIN and CODE records when it has a domain), GEOMETRYFIELD, SUBTYPEFIELD with its SUBTYPE
    /// records, and DISPLAYFIELD, then a LAYER and a NATIVESIZE record for each raster, read from
    /// its image file. Line writes doubles in round-trip invariant form. The leading status byte
    /// stays 0 because the new array starts zeroed. Checksum multiplies by 31 and adds each byte,
    /// wrapping in uint.
    /// </summary>
    internal static class Schema
    {
        private static readonly string[] GeometryTypes = { "Point", "Multipoint", "Polyline", "Polygon" };
        private static readonly string[] FieldTypes = { "SmallInteger", "Integer", "Single", "Double", "String", "Date", "OID", "Geometry", "Blob", "Raster", "GUID", "GlobalID" };

        public static byte[] Write(MapDocument document, string folder)
        {
            string coordinateSystem = SpatialReferences.Create(document.Wkid).WKT;
            if (coordinateSystem == null)
                throw new MobileRequest.RequestException(MobileRequest.FatalServerError, "The GIS server has no coordinate system text for " + document.Wkid + ".");
            Extent e = document.FullExtent;
            Precision precision = new Precision(e);
            StringBuilder text = new StringBuilder();
            Line(text, "CACHE", 1);
            Line(text, "NAME", document.Name);
            Line(text, "COORDSYS", coordinateSystem);
            Line(text, "FULLEXTENT", e.XMin, e.YMin, e.XMax, e.YMax);
            Line(text, "INITIALEXTENT", e.XMin, e.YMin, e.XMax, e.YMax);
            Line(text, "ORIGIN", precision.X, precision.Y, precision.Scale);
            Line(text, "WORKSPACE", 0, document.Name, document.DefaultVersion);
            foreach (Layer layer in document.Layers)
            {
                // A layer is editable by mobile caches when its features have GlobalIds.
                bool editable = FeatureFormat.GlobalIdIndex(layer) >= 0;
                Line(text, "LAYER", layer.Id, 0, layer.Name, Array.IndexOf(GeometryTypes, layer.GeometryType) + 1, layer.Name, 0,
                    editable ? 3 : 0, layer.Visible ? 1 : 0, layer.MinScale, layer.MaxScale, 0, e.XMin, e.YMin, e.XMax, e.YMax);
                foreach (int index in FeatureFormat.CacheFields(layer))
                {
                    Field field = layer.Fields[index];
                    bool system = field.Type == "OID" || field.Type == "GlobalID";
                    Line(text, "FIELD", field.Name, string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias, Array.IndexOf(FieldTypes, field.Type),
                        field.Length, field.Type == "OID" ? 0 : 1, system ? 0 : 1, field.Default ?? "\\N");
                    if (field.Domain != null && field.Domain.Codes.Count > 0)
                        Line(text, "DOMAIN", field.Domain.Name);
                    else if (field.Domain != null)
                        Line(text, "DOMAIN", field.Domain.Name, field.Domain.Min, field.Domain.Max);
                    if (field.Domain != null)
                        foreach (CodedValue code in field.Domain.Codes)
                            Line(text, "CODE", code.Value, code.Name);
                }
                Field shape = layer.Fields.Find(f => f.Type == "Geometry");
                if (shape != null)
                    Line(text, "GEOMETRYFIELD", shape.Name);
                if (!string.IsNullOrEmpty(layer.SubtypeField))
                {
                    Line(text, "SUBTYPEFIELD", layer.SubtypeField);
                    foreach (CodedValue subtype in layer.Subtypes)
                        Line(text, "SUBTYPE", subtype.Value, subtype.Name);
                }
                if (!string.IsNullOrEmpty(layer.DisplayField))
                    Line(text, "DISPLAYFIELD", layer.DisplayField);
            }
            foreach (GisServer.RasterLayer raster in document.Rasters)
            {
                Extent r = raster.Extent;
                Line(text, "LAYER", raster.Id, 1, raster.Name, 0, raster.Name, 0, 0, 1, raster.MinScale, raster.MaxScale, 0, r.XMin, r.YMin, r.XMax, r.YMax);
                using (Image image = Image.FromFile(Path.Combine(folder, raster.Image)))
                    Line(text, "NATIVESIZE", image.Width, image.Height);
            }
            byte[] lines = Encoding.UTF8.GetBytes(text.ToString());
            byte[] schema = new byte[lines.Length + 1];
            lines.CopyTo(schema, 1);
            return schema;
        }

        /// <summary>The checksum that the cache engine keeps of its schema.</summary>
        public static uint Checksum(byte[] schema)
        {
            uint checksum = 0;
            foreach (byte b in schema)
                checksum = checksum * 31 + b;
            return checksum;
        }

        private static void Line(StringBuilder text, string kind, params object[] values)
        {
            text.Append(kind);
            foreach (object value in values)
                text.Append('\t').Append(value is double ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
            text.Append('\n');
        }
    }
}
