/*
 * Outlines geometries with one lazily created Pen, which the colour, width and transparency
 * setters update in place so every draw call reuses it. Draw picks the Display call by geometry
 * type and passes no fill brush. DrawArea strokes the coordinates like a line. ReadXml and
 * WriteXml carry the three settings as integer elements in a fixed order, and Dispose frees the
 * pen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Draws the outline of a geometry with a pen of LineColor and LineWidth; LineTransparency is a
    /// percentage (0 opaque, 100 invisible).
    /// </summary>
    public class StrokePaintOperation : PaintOperation
    {
        private Pen m_pen;
        private Color m_lineColor = Color.Black;
        private short m_lineWidth = 1;
        private short m_lineTransparency;
        /// <summary>
        /// Pen alpha derived from LineTransparency; 255 matches the default transparency of 0.
        /// </summary>
        private short m_penAlpha = 255;

        public StrokePaintOperation()
        {
        }

        /// <summary>
        /// Width and transparency are cast to short, then go through the setters; a transparency
        /// outside 0 to 100 throws there.
        /// </summary>
        public StrokePaintOperation(Color lineColor, int lineWidth, int lineTransparency)
        {
            LineColor = lineColor;
            LineWidth = (short)lineWidth;
            LineTransparency = (short)lineTransparency;
        }

        /// <summary>
        /// Copies through the setters, so the copy gets its own Pen rather than sharing the
        /// other's; Clone locates this constructor by its parameter type.
        /// </summary>
        public StrokePaintOperation(StrokePaintOperation other)
            : base(other)
        {
            LineColor = other.LineColor;
            LineWidth = other.LineWidth;
            LineTransparency = other.LineTransparency;
        }

        public Color LineColor
        {
            get { return m_lineColor; }
            set
            {
                m_lineColor = value;
                // Reading Pen creates the pen on first use, so this setter always has a pen to
                // update; the colour keeps the current transparency alpha.
                Pen.Color = FromArgb(m_penAlpha, m_lineColor);
            }
        }

        public short LineWidth
        {
            get { return m_lineWidth; }
            set
            {
                m_lineWidth = value;
                Pen.Width = value;
            }
        }

        public short LineTransparency
        {
            get { return m_lineTransparency; }
            set
            {
                // Checked before any field changes, so a rejected value leaves colour, alpha and
                // pen as they were.
                if ((value < 0) || (value > 100))
                    throw new ArgumentOutOfRangeException(Resources.ArgumentException_InvalidPercentage, "value");
                m_lineTransparency = value;
                // Integer arithmetic truncates: 30 percent gives 255 * 70 / 100 = 178; 100 gives
                // 0, an invisible pen.
                m_penAlpha = Convert.ToInt16(255 * (100 - value) / 100);
                Pen.Color = FromArgb(m_penAlpha, m_lineColor);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Pen Pen
        {
            get
            {
                // Built from the current alpha, colour and width. Later setter calls change this
                // same object, so a caller holding the Pen sees those changes.
                if (m_pen == null)
                    m_pen = CreatePen(m_penAlpha, m_lineColor, m_lineWidth);
                return m_pen;
            }
        }

        public override int FringeSize
        {
            // Reported as the whole line width in pixels.
            get { return m_lineWidth; }
        }

        public override void Draw(Display display, IGeometry geometry)
        {
            if (display == null || geometry == null || geometry.IsEmpty)
                return;
            // Geometry types other than these three draw nothing.
            switch (geometry.GeometryType)
            {
                case GeometryType.Polyline:
                    display.DrawPolyline(Pen, (Polyline)geometry);
                    return;
                case GeometryType.Polygon:
                    // A null brush means the polygon is outlined, not filled.
                    display.DrawPolygon(Pen, null, (Polygon)geometry);
                    return;
                case GeometryType.Envelope:
                    display.DrawEnvelope(Pen, null, (Envelope)geometry);
                    return;
            }
        }

        public override void DrawLine(Display display, Coordinate coordinate1, Coordinate coordinate2)
        {
            if (display != null)
                display.DrawLine(Pen, coordinate1, coordinate2);
        }

        public override void DrawLine(Display display, ICollection<Coordinate> coordinates)
        {
            // Fewer than two coordinates make no segment, so nothing is drawn.
            if (display != null && coordinates != null && coordinates.Count > 1)
                display.DrawPolyline(Pen, coordinates);
        }

        public override void DrawArea(Display display, ICollection<Coordinate> coordinates)
        {
            DrawLine(display, coordinates);
        }

        /// <summary>Reads LineColor, LineWidth and LineTransparency, in the order WriteXml writes them.</summary>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            // Element names are not checked, so the elements must come in WriteXml's order. The
            // colour's own alpha is overridden by the transparency alpha in the pen.
            LineColor = Color.FromArgb(reader.ReadElementContentAsInt());
            LineWidth = (short)reader.ReadElementContentAsInt();
            LineTransparency = (short)reader.ReadElementContentAsInt();
        }

        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            writer.WriteStartElement("LineColor");
            // The colour is stored as its single ARGB integer, which FromArgb in ReadXml turns
            // back into the colour.
            writer.WriteValue(LineColor.ToArgb());
            writer.WriteEndElement();
            writer.WriteStartElement("LineWidth");
            writer.WriteValue((int)LineWidth);
            writer.WriteEndElement();
            writer.WriteStartElement("LineTransparency");
            writer.WriteValue((int)LineTransparency);
            writer.WriteEndElement();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The pen is only disposed on explicit Dispose; clearing the field means a later
                // Pen read creates a fresh pen.
                if (disposing && m_pen != null)
                {
                    m_pen.Dispose();
                    m_pen = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
