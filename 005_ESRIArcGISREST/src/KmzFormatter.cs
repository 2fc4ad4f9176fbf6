/*
 * Builds a downloadable KMZ response. Subclasses supply the KML body through WriteKmlContent, and
 * this base class wraps that body in the kml root element, zips the document as a single .kml
 * entry and sends the archive as an attachment. When the handler holds errors or a RestException
 * is set, the HTML formatter's WriteResponse is used instead. The protected helpers turn
 * geoprocessing record sets into KML Placemarks, choosing a geometry writer per geometry type and
 * putting each record's attributes into an HTML table in the description. Other helpers build HTML
 * fragments for extents and labelled properties.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.GPServer;
using ESRI.ArcGIS.REST.GeoDataServer;
using ESRI.ArcGIS.REST;
using ComponentAce.Compression.ZipForge;
using System.Xml.Serialization;

namespace ESRI.ArcGIS.REST
{
    internal abstract class KmzFormatter : HtmlFormatter
    {
        /// <summary>
        /// Called once per KMZ response, between the opening and closing of the kml root element.
        /// Implementations write the document's child elements into the given writer.
        /// </summary>
        protected abstract void WriteKmlContent(System.Xml.XmlTextWriter writer);
        /// <summary>
        /// Base name used both for the download and for the zipped entry. A null or empty value is
        /// replaced by "results" at write time, which gives results.kmz holding results.kml.
        /// </summary>
        protected string filename;
        public KmzFormatter(RequestHandler handler, string filename)
            : base(handler)
        {
            this.filename = filename;
        }

        protected override void WriteResponse()
        {
            // Only a request with no errors and no RestException produces KMZ output; any other
            // request gets the base HTML response.
            if (this.Handler.Errors.Count == 0 && this.RestException == null)
            {
                if (String.IsNullOrEmpty(this.filename))
                    this.filename = "results";

                Context.Response.AddHeader("Content-Disposition", String.Format("attachment; filename=\"{0}.kmz\"", this.filename));
                Context.Response.ContentType = "application/vnd.google-earth.kmz .kmz";

                // The whole KML document is written to memory before zipping. It is UTF-8 without
                // a byte-order mark, indented, and rooted at kml in the KML 2.2 namespace, with an
                // atom prefix declared.
                using (MemoryStream ms = new MemoryStream())
                {
                    UTF8Encoding enc = new UTF8Encoding(false);
                    XmlTextWriter writer = new XmlTextWriter(ms, enc);
                    writer.Formatting = System.Xml.Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("kml", "http://www.opengis.net/kml/2.2");
                    writer.WriteAttributeString("xmlns", "atom", null, "http://www.w3.org/2005/Atom");

                    WriteKmlContent(writer);

                    writer.WriteEndElement();
                    // Flush pushes the writer's buffered XML into ms, so the content is in the
                    // stream before the archive reads from it.
                    writer.Flush();

                    // The archive is built in a second memory stream. That stream is copied to the
                    // response output only after CloseArchive has run.
                    ZipForge zip = new ZipForge();
                    using (MemoryStream stream = new MemoryStream())
                    {
                        zip.OpenArchive(stream, true);
                        zip.AddFromStream(this.filename + ".kml", ms);
                        zip.CloseArchive();
                        stream.WriteTo(Context.Response.OutputStream);
                    }
                }
            }
            else
            {
                base.WriteResponse();
            }
        }

        protected override void WriteBody()
        {
            // The KMZ path writes no HTML body, so any call to this override throws
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Common signature of WritePoint, WritePolygon, WritePolyline and WriteMultipoint, so
        /// WriteGPRecords can pick one writer for a whole record set.
        /// </summary>
        private delegate void WriteXmlGeometry(XmlTextWriter writer, object geom);

        /// <summary>
        /// Turns a GP value into display text. Scalars become their string form, with booleans
        /// lower-cased. A linear unit becomes the value and its units joined by one space. File and
        /// raster values that have a URL become an HTML-encoded link. Any other type, or a file or
        /// raster value with no Data or an empty URL, falls through to null.
        /// </summary>
        protected string GPValueToString(GPValue gpValue)
        {
            if (gpValue is GPString)
                return ((GPString)gpValue).Value;
            else if (gpValue is GPBoolean)
                return ((GPBoolean)gpValue).Value.ToString().ToLower();
            else if (gpValue is GPDouble)
                return ((GPDouble)gpValue).Value.ToString();
            else if (gpValue is GPLong)
                return ((GPLong)gpValue).Value.ToString();
            else if (gpValue is GPDate)
                return ((GPDate)gpValue).Value.ToString();
            else if (gpValue is GPLinearUnit)
            {
                GPLinearUnit gpLinearUnit = (GPLinearUnit)gpValue;
                return String.Format("{0} {1}", gpLinearUnit.Value, gpLinearUnit.Units);
            }
            else if (gpValue is GPDataFile)
            {
                GPDataFile gpDatafile = (GPDataFile)gpValue;
                if (gpDatafile.Data != null && !String.IsNullOrEmpty(gpDatafile.Data.URL))
                    return String.Format("<a href=\"{0}\">{0}</a>", System.Web.HttpUtility.HtmlEncode(gpDatafile.Data.URL));
            }
            else if (gpValue is GPRasterData)
            {
                GPRasterData gpRasterData = (GPRasterData)gpValue;
                if (gpRasterData.Data != null && !String.IsNullOrEmpty(gpRasterData.Data.URL))
                    return String.Format("<a href=\"{0}\">{0}</a>", System.Web.HttpUtility.HtmlEncode(gpRasterData.Data.URL));
            }
            else if (gpValue is GPRasterDataLayer)
            {
                GPRasterDataLayer gpRasterDataLayer = (GPRasterDataLayer)gpValue;
                if (gpRasterDataLayer.Data != null && !String.IsNullOrEmpty(gpRasterDataLayer.Data.URL))
                {
                    // The raster format is HTML-encoded, placed into the localized generic
                    // label/value pattern, and then appended in parentheses after the link.
                    string format = String.Format(GetString("Rest_GenericValue"), GetString("Rest_Format"), System.Web.HttpUtility.HtmlEncode(Convert.ToString(gpRasterDataLayer.Format)));
                    return String.Format("<a href=\"{0}\">{0}</a> ({1})", System.Web.HttpUtility.HtmlEncode(gpRasterDataLayer.Data.URL), format);
                }
            }
            return null;
        }

        /// <summary>
        /// Writes one Placemark per record, named from its 1-based position ("Feature 1", "Feature
        /// 2", and so on). Each Placemark gets an empty Snippet, the style reference when one is
        /// given, an attribute table in CDATA, and a geometry when a writer was chosen.
        /// </summary>
        protected void WriteGPRecords(XmlTextWriter writer, GPRecords gpRecords, string styleUrl)
        {
            WriteXmlGeometry writeXmlGeometry = null;
            // A negative GeometryFieldIndex means there is no geometry column. In that case, or
            // for a geometry type outside the four handled here, the writer stays null and the
            // placemarks carry no geometry.
            if (gpRecords.GeometryFieldIndex >= 0)
            {
                if (gpRecords.GeometryType == esriGeometryType.esriGeometryPoint)
                    writeXmlGeometry = new WriteXmlGeometry(WritePoint);
                else if (gpRecords.GeometryType == esriGeometryType.esriGeometryPolygon)
                    writeXmlGeometry = new WriteXmlGeometry(WritePolygon);
                else if (gpRecords.GeometryType == esriGeometryType.esriGeometryPolyline)
                    writeXmlGeometry = new WriteXmlGeometry(WritePolyline);
                else if (gpRecords.GeometryType == esriGeometryType.esriGeometryMultipoint)
                    writeXmlGeometry = new WriteXmlGeometry(WriteMultipoint);
            }

            Record[] records = gpRecords.Records;
            Int32 geometryFieldIndex = gpRecords.GeometryFieldIndex;
            Record record = null;
            for (int i = 0; i < records.Length; i++)
            {
                record = records[i];
                writer.WriteStartElement("Placemark");
                writer.WriteElementString("name", String.Format("Feature {0}", i + 1));
                writer.WriteElementString("Snippet", "");
                if (styleUrl != null)
                    writer.WriteElementString("styleUrl", styleUrl);

                writer.WriteStartElement("description");
                // CDATA keeps the HTML table markup from being escaped by the XML writer.
                writer.WriteCData(GetRecordDescription(gpRecords, record));
                writer.WriteEndElement();

                if (writeXmlGeometry != null)
                    writeXmlGeometry(writer, record.Values[geometryFieldIndex]);
                writer.WriteEndElement(); //Placemark
            }

        }

        /// <summary>
        /// Builds an HTML table with one row per non-geometry value, pairing each value with the
        /// field at the same index. A null record or null Values gives an empty string. Field names
        /// and values are HTML-encoded, and DateTime values go through DateTimeToString first.
        /// </summary>
        private string GetRecordDescription(GPRecords gpRecords, Record record)
        {
            if (record == null || record.Values == null)
                return "";

            StringBuilder sb = new StringBuilder();
            Field[] fields = gpRecords.Fields;
            object[] values = record.Values;
            object value = null;
            sb.AppendLine();
            sb.AppendLine("<table>");
            for (int i = 0; i < values.Length; i++)
            {
                if (i != gpRecords.GeometryFieldIndex)
                {
                    value = values[i];
                    sb.AppendLine("<tr>");
                    sb.AppendLine(String.Format("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(fields[i].Name)));
                    if (value is DateTime)
                        value = DateTimeToString((DateTime)value);

                    sb.AppendLine(String.Format("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(Convert.ToString(value))));
                    sb.AppendLine("</tr>");
                }
            }
            sb.AppendLine("</table>");
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Writes X then Y, comma-separated, with a fixed third value of 0. The invariant culture
        /// makes the decimal separator a point rather than a comma, which would otherwise clash
        /// with the tuple separator.
        /// </summary>
        protected void WritePoint(XmlTextWriter writer, object point)
        {
            PointN pointN = point as PointN;
            if (pointN != null)
            {
                writer.WriteStartElement("Point");
                writer.WriteElementString("coordinates", String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},0", pointN.X, pointN.Y));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Groups rings into Polygons inside one MultiGeometry. The first ring, and any later
        /// clockwise ring, starts a new Polygon as its outer boundary; other rings become inner
        /// boundaries of the Polygon that is currently open. Example with rings A (first), B (not
        /// clockwise) and C (clockwise): A opens Polygon 1, B adds an inner boundary to it, C
        /// closes Polygon 1 and opens Polygon 2, and the last-ring step closes Polygon 2.
        /// </summary>
        protected void WritePolygon(XmlTextWriter writer, object polygon)
        {
            PolygonN polygonN = polygon as PolygonN;
            bool isCW;
            if (polygonN != null && polygonN.RingArray != null)
            {
                writer.WriteStartElement("MultiGeometry");
                int ringCount = polygonN.RingArray.Length;
                Ring ring = null;
                for (int i = 0; i < ringCount; i++)
                {
                    ring = polygonN.RingArray[i];
                    isCW = (i == 0) || RestUtils.IsRingCW(ring);
                    if (isCW)
                    {
                        // After its outer ring a Polygon is left open so that inner rings can be
                        // added to it. A new outer ring must therefore close the previous Polygon
                        // first.
                        if (i > 0)
                            writer.WriteEndElement();

                        writer.WriteStartElement("Polygon");
                        writer.WriteStartElement("outerBoundaryIs");
                        writer.WriteStartElement("LinearRing");
                        writer.WriteStartElement("coordinates");
                        foreach (ESRI.ArcGIS.ADF.ArcGISServer.Point p in ring.PointArray)
                        {
                            PointN pn = (PointN)p;
                            // WriteRaw puts out text without escaping, and numbers are formatted
                            // in the invariant culture; each "x,y,0 " triple ends in a space as the
                            // separator.
                            writer.WriteRaw(String.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0},{1},0 ", pn.X, pn.Y));
                        }
                        // These three calls close coordinates, LinearRing and outerBoundaryIs, and
                        // leave Polygon open.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteStartElement("innerBoundaryIs");
                        writer.WriteStartElement("LinearRing");
                        writer.WriteStartElement("coordinates");
                        foreach (ESRI.ArcGIS.ADF.ArcGISServer.Point p in ring.PointArray)
                        {
                            PointN pn = (PointN)p;
                            writer.WriteRaw(String.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0},{1},0 ", pn.X, pn.Y));
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    // After the last ring, the still-open Polygon is closed here; the final end
                    // call below closes MultiGeometry.
                    if (i == (ringCount - 1))
                        writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        protected void WritePolyline(XmlTextWriter writer, object polyline)
        {
            PolylineN polylineN = polyline as PolylineN;
            if (polylineN != null)
            {
                writer.WriteStartElement("MultiGeometry");
                // Each path with a point array becomes its own LineString. Null paths and paths
                // without points are skipped.
                foreach (ESRI.ArcGIS.ADF.ArcGISServer.Path p in polylineN.PathArray)
                {
                    if (p != null && p.PointArray != null)
                    {
                        writer.WriteStartElement("LineString");
                        writer.WriteStartElement("coordinates");
                        foreach (ESRI.ArcGIS.ADF.ArcGISServer.Point point in p.PointArray)
                        {
                            PointN pointN = (PointN)point;
                            writer.WriteRaw(String.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0},{1},0 ", pointN.X, pointN.Y));
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
        }

        protected void WriteMultipoint(XmlTextWriter writer, object multipoint)
        {
            MultipointN multipointN = multipoint as MultipointN;
            if (multipointN != null)
            {
                writer.WriteStartElement("MultiGeometry");
                // Every point becomes a separate Point element under the MultiGeometry.
                foreach (ESRI.ArcGIS.ADF.ArcGISServer.Point point in multipointN.PointArray)
                {
                    PointN pointN = (PointN)point;
                    writer.WriteStartElement("Point");
                    writer.WriteStartElement("coordinates");
                    writer.WriteRaw(String.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0},{1},0 ", pointN.X, pointN.Y));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Appends an HTML fragment with the localized label in bold, then XMin, YMin, XMax and
        /// YMax, each on its own line through its localized format string. A spatial reference line
        /// is added only when the extent has one.
        /// </summary>
        protected void AppendExtentLoc(EnvelopeN ext, StringBuilder sb, string label)
        {
            sb.AppendLine(String.Format("<b>{0} </b>", GetString(label)));
            sb.AppendLine("<br/><br/>");
            sb.AppendLine(String.Format(GetString("Rest_XMinValue"), ext.XMin));
            sb.AppendLine("<br/>");
            sb.AppendLine(String.Format(GetString("Rest_YMinValue"), ext.YMin));
            sb.AppendLine("<br/>");
            sb.AppendLine(String.Format(GetString("Rest_XMaxValue"), ext.XMax));
            sb.AppendLine("<br/>");
            sb.AppendLine(String.Format(GetString("Rest_YMaxValue"), ext.YMax));
            sb.AppendLine("<br/>");
            if (ext.SpatialReference != null)
            {
                sb.AppendLine(String.Format(GetString("Rest_SpatialReferenceValue"), SpatialReferenceToString(ext.SpatialReference)));
                sb.AppendLine("<br/>");
            }
        }

        protected void AppendPropertyLoc(string name, StringBuilder sb, string value)
        {
            AppendProperty(GetString(name), sb, value);
        }

        /// <summary>
        /// Uses the localized bold name/value pattern followed by a double line break. The NoBr
        /// variants differ only by using a single break, and the Loc variants first look up the
        /// name with GetString.
        /// </summary>
        protected void AppendProperty(string name, StringBuilder sb, string value)
        {
            sb.AppendLine(String.Format(GetString("Rest_GenericBoldDescription"), name, value));
            sb.AppendLine("<br/><br/>");
        }

        protected void AppendPropertyLocNoBr(string name, StringBuilder sb, string value)
        {
            AppendPropertyNoBr(GetString(name), sb, value);
        }

        protected void AppendPropertyNoBr(string name, StringBuilder sb, string value)
        {
            sb.AppendLine(String.Format(GetString("Rest_GenericBoldDescription"), name, value));
            sb.AppendLine("<br/>");
        }
    }
}
