using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Drawing;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Provides stroke and fill properties to shapes.
    /// </summary>
    public class StrokeFillPaintOperation : StrokePaintOperation
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StrokeFillPaintOperation"/> class.
        /// </summary>
        public StrokeFillPaintOperation()
        {
            // Setting the property, not just the field, recomputes the brush alpha, so a default
            // instance paints with zero alpha (fully transparent fill) until this is changed.
            FillTransparency = 100;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StrokeFillPaintOperation"/> class with the specified line and fill properties.
        /// </summary>
        /// <param name="lineColor">The line color.</param>
        /// <param name="lineWidth">The width of the line.</param>
        /// <param name="lineTransparency">The transparency of the line.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="fillTransparency">The fill transparency.</param>
        public StrokeFillPaintOperation(Color lineColor, short lineWidth, short lineTransparency, Color fillColor, short fillTransparency)
        {
            LineColor = lineColor;
            LineWidth = lineWidth;
            LineTransparency = lineTransparency;
            FillColor = fillColor;
            // Transparency is assigned after the color so the brush ends up with both the chosen
            // color and the alpha derived from this percentage.
            FillTransparency = fillTransparency;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StrokeFillPaintOperation"/> class by copying another.
        /// </summary>
        /// <param name="other">The source.</param>
        public StrokeFillPaintOperation(StrokeFillPaintOperation other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Color is copied first, then transparency; the transparency setter rebuilds the brush
            // color from the alpha it computes, so the final brush reflects both values.
            FillColor = other.FillColor;
            // the internal m_brushAlpha member needs to be set for 
            // the brush to be properly initialized
            FillTransparency = other.FillTransparency;
        }

        #endregion

        #region disposal

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only managed disposal releases the brush; the finalizer path must not touch
                // other managed objects.
                if (!disposing)
                {
                    return;
                }
                if (m_brush != null)
                {
                    m_brush.Dispose();
                }
                // Cleared so a later Brush access creates a new brush instead of returning a
                // disposed one.
                m_brush = null;
            }
            finally
            {
                // The base class releases its own resources even if releasing the brush throws.
                base.Dispose(disposing);
            }
        }
        #endregion
        #region implementing serialization

        /// <summary>
        /// Adds to a schema, an element to define a simple polygon symbol used to display features in a layer.
        /// </summary>
        /// <param name="xs">The schema set to add to.</param>
        /// <returns>The qualified name.</returns>
        public static XmlQualifiedName StrokeFillPaintOperationXmlSchema(XmlSchemaSet xs)
        {
            if (xs == null)
            {
                throw new ArgumentNullException("xs");
            }
            XmlSchema x = new XmlSchema();
            XmlSchemaComplexType ct = new XmlSchemaComplexType();
            ct.Name = "StrokeFillPaintOperation";
            x.Items.Add(ct);
            xs.Add(x);
            // Callers receive null rather than a qualified name, even though a complex type named
            // StrokeFillPaintOperation is added to the set.
            return null;
        }

        /// <summary>
        /// Reads the simple polygon symbol from an xml node.
        /// </summary>
        /// <param name="reader">An <see cref="XmlReader"/> that is positioned at this symbol's XmlNode.</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // Base elements are read first; the fill color element must follow them in the same
            // order WriteXml writes them.
            base.ReadXml(reader);
            // The color round-trips as a single ARGB integer, including its own alpha; the brush
            // alpha still comes from FillTransparency.
            FillColor = Color.FromArgb(reader.ReadElementContentAsInt());
        }

        /// <summary>
        /// Writes this simple polygon symbol to an xml node.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> into which this method writes.</param>
        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            base.WriteXml(writer);
            writer.WriteStartElement("FillColor");
            writer.WriteValue(FillColor.ToArgb());
            writer.WriteEndElement();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        /// <value>The fill color.</value>
        public Color FillColor
        {
            get
            {
                return m_brushColor;
            }
            set
            {
                m_brushColor = value;
                // The brush always uses the transparency-derived alpha, not the alpha carried by
                // the assigned color.
                Brush.Color = FromArgb(m_brushAlpha, m_brushColor);
            }
        }

        private Color m_brushColor = Color.White;

        private void ResetFillColor()
        {
            FillColor = Color.White;
        }

        private bool ShouldSerializeFillColor()
        {
            return (m_brushColor != Color.White);
        }

        /// <summary>
        /// Gets the fill transparency. This value ranges from zero to 100 percent.
        /// </summary>
        /// <value>The fill transparency.</value>
        public short FillTransparency
        {
            get
            {
                return m_brushTransparency;
            }
            set
            {
                // Values outside 0 to 100 are rejected before any state changes, so the old
                // transparency and brush stay intact.
                if ((value < 0) || (value > 100))
                {
                    throw new ArgumentOutOfRangeException(Resources.ArgumentException_InvalidPercentage, "value");
                }
                m_brushTransparency = value;
                // Example: 25 percent gives 255 * 75 / 100 = 191 in integer math; 0 gives 255
                // (opaque), 100 gives 0.
                m_brushAlpha = Convert.ToInt16(255 * (100 - value) / 100);
                Brush.Color = FromArgb(m_brushAlpha, m_brushColor);
            }
        }

        #endregion

        #region public members
        [XmlIgnore]
        public SolidBrush Brush
        {
            get
            {
                if (m_brush == null)
                {
                    // Created lazily from the current alpha and color, so it also comes back after
                    // Dispose cleared it.
                    m_brush = CreateBrush(m_brushAlpha, m_brushColor);
                }
                return m_brush;
            }
        }

        private SolidBrush m_brush;
        private short m_brushAlpha;
        /// <summary>
        /// Starts at 100 to match the zero alpha field, keeping a fill-less default consistent
        /// before any setter runs.
        /// </summary>
        private short m_brushTransparency = 100;

        public override void Draw(Display display, IGeometry geometry)
        {
            if (geometry == null)
            {
                return;
            }
            if (display == null)
            {
                return;
            }
            switch (geometry.GeometryType)
            {
                // Points and multipoints have no outline or area at this level; subclasses that
                // draw points override Draw.
                case GeometryType.Null:
                case GeometryType.Point:
                case GeometryType.Multipoint:
                    return;
                case GeometryType.Polyline:
                    // fill is not applicable to polylines
                    base.Draw(display, geometry);
                    return;
                case GeometryType.Polygon:
                    Polygon polygon = geometry as Polygon;
                    // A Polygon geometry type is assumed to be a Polygon instance; any other
                    // instance makes the cast null.
                    display.DrawPolygon(Pen, Brush, polygon);
                    return;
                case GeometryType.Envelope:
                    Envelope env = geometry as Envelope;
                    display.DrawEnvelope(Pen, Brush, env);
                    return;
                default:
                    base.Draw(display, geometry);
                    return;
            }
        }

        /// <summary>
        /// Draws the specified area bounded by the specified coordinate collection.
        /// </summary>
        /// <param name="display">The <see cref="Display"/> on which to draw.</param>
        /// <param name="coordinates">The <see cref="Coordinate"/> collection.</param>
        public override void DrawArea(Display display, ICollection<Coordinate> coordinates)
        {
            // draw nothing if collection is empty
            if (coordinates.Count == 0)
            {
                return;
            }
            // the closing coordinate may or may not be in the collection
            bool aRing = CoordinateCollection.CollectionIsARing(coordinates);
            // determine actual length of the collection with closing coordinate
            int coordinateCount = coordinates.Count + (aRing ? 0 : 1);
            // either paint a non-polygon line or a polygon
            if (coordinateCount > 1 && coordinateCount < 4)
            {
                display.DrawPolyline(Pen, coordinates);
            }
            else if (coordinateCount > 3)
            {
                display.DrawPolygon(Pen, Brush, coordinates);
            }

        }

        #endregion
    }
}
