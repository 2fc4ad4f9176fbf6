using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Base class for all paint operations that want to paint a <see cref="Point"/> feature as a 
    /// circle, square or diamond. 
    /// </summary>
    public class PointPaintOperation : StrokeFillPaintOperation
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PointPaintOperation"/> class.
        /// </summary>
        public PointPaintOperation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointPaintOperation"/> class.
        /// </summary>
        /// <param name="lineColor">The line color.</param>
        /// <param name="lineWidth">The width of the line.</param>
        /// <param name="lineTransparency">The transparency of the line.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="fillTransparency">The fill transparency.</param>
        /// <param name="pointSize">The size of the point.</param>
        /// <param name="pointStyle">The style of the point.</param>
        public PointPaintOperation(System.Drawing.Color lineColor, short lineWidth, short lineTransparency, System.Drawing.Color fillColor, short fillTransparency, short pointSize, PointPaintStyle pointStyle)
        {
            // All seven values go through their setters, so transparency validation and brush
            // updates apply just as with direct assignment.
            LineColor = lineColor;
            LineWidth = lineWidth;
            LineTransparency = lineTransparency;
            FillColor = fillColor;
            FillTransparency = fillTransparency;
            PointSize = pointSize;
            PointStyle = pointStyle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointPaintOperation"/> class by copying another.
        /// </summary>
        /// <param name="other">The source.</param>
        public PointPaintOperation(PointPaintOperation other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Point size and style are copied after the base copy, which already carries over line
            // and fill settings.
            PointSize = other.PointSize;
            PointStyle = other.PointStyle;
        }
        #endregion
        #region implementing serialization

        /// <summary>
        /// Reads the simple point symbol from an xml node.
        /// </summary>
        /// <param name="reader">An <see cref="XmlReader"/> that is positioned at this symbol's XmlNode.</param>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            base.ReadXml(reader);
            // Read in the same order WriteXml writes them: base elements, then PointSize, then
            // PointStyle.
            PointSize = (short)reader.ReadElementContentAsInt();
            PointStyle = (PointPaintStyle)reader.ReadElementContentAsInt();
        }

        /// <summary>
        /// Writes this simple point symbol to an xml node.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> into which this method writes.</param>
        public override void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            base.WriteXml(writer);
            writer.WriteStartElement("PointSize");
            writer.WriteValue((int)PointSize);
            writer.WriteEndElement();
            writer.WriteStartElement("PointStyle");
            writer.WriteValue((int)PointStyle);
            writer.WriteEndElement();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets the amount to adjust the x coordinate of the point.
        /// </summary>
        /// <value>The amount to adjust the x coordinate of the point.</value>
        public int DeltaX
        {
            get
            {
                return m_dx;
            }
            set
            {
                m_dx = value;
            }
        }
        private int m_dx;

        /// <summary>
        /// Gets the amount to adjust the y coordinate of the point.
        /// </summary>
        /// <value>The amount to adjust the y coordinate of the point.</value>
        public int DeltaY
        {
            get
            {
                return m_dy;
            }
            set
            {
                m_dy = value;
            }
        }
        private int m_dy;

        /// <summary>
        /// Gets the width of the pen effect centered on the boundary of a shape being stroked and filled.
        /// </summary>
        public override int FringeSize
        {
            // Point size plus the line width on both sides. Example: size 5 with width 2 gives 5 +
            // 4 = 9.
            get { return PointSize + (LineWidth << 1); } // LineWidth is not a value that needs to be scaled as it is samll and only used for drawing 
        }

        /// <summary>
        /// Gets the size of the point in pixels.
        /// </summary>
        /// <value>The size of the point.</value>
        [DefaultValue(5)]
        public short PointSize
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }
        /// <summary>
        /// Matches the DefaultValue attribute on PointSize; changing one without the other breaks
        /// designer defaults.
        /// </summary>
        private short m_size = 5;

        /// <summary>
        /// Gets the style of the point.
        /// </summary>
        /// <value>The style of the point.</value>
        public PointPaintStyle PointStyle
        {
            get
            {
                return m_pointStyle;
            }
            set
            {
                // Assigning the same style is a no-op, so nothing reacts to unchanged values.
                if (m_pointStyle == value)
                {
                    return;
                }
                m_pointStyle = value;
            }
        }
        private PointPaintStyle m_pointStyle;
        #endregion

        #region public members

        /// <summary>
        /// Draws the specified shape.
        /// </summary>
        /// <param name="display">The <see cref="Display"/> on which to draw.</param>
        /// <param name="geometry">The <see cref="IGeometry"/> that represents the shape to draw.</param>
        public override void Draw(Display display, IGeometry geometry)
        {
            if (geometry == null)
            {
                return;
            }
            switch (geometry.GeometryType)
            {
                case GeometryType.Null:
                    return;
                case GeometryType.Point:
                    Point point = geometry as Point;
                    // A Point geometry type is assumed to be a Point instance; the cast result is
                    // used without a null check.
                    DrawPoint(display, point.Coordinate);
                    return;
                case GeometryType.Multipoint:
                    Multipoint multipoint = geometry as Multipoint;
                    // Only the first part is drawn; coordinates in any further parts are not
                    // painted.
                    DrawMultipoint(display, multipoint.Parts[0]);
                    return;
                default:
                    base.Draw(display, geometry);
                    return;
            }

        }

        /// <summary>
        /// Draws a point at the specified coordinate with the specified size in device independent units (1/96 inch).
        /// </summary>
        /// <param name="display">The <see cref="Display"/> on which to draw.</param>
        /// <param name="coordinate">The <see cref="Coordinate"/> that defines the location of the point in the client coordinate system.</param>
        public override void DrawPoint(Display display, Coordinate coordinate)
        {
            DrawPoint(display, coordinate, PointSize);
        }

        /// <summary>
        /// Draws a point at the specified coordinate on the specified display with the specified size in pixels with appropriate
        /// scaling adjustments made.
        /// </summary>
        /// <param name="display">The <see cref="Display"/> on which to draw.</param>
        /// <param name="coordinate">The <see cref="Coordinate"/> that defines the location of the point.</param>
        /// <param name="pointSize">The size of the point in device independent units (1/96th of an inch).</param>
        public override void DrawPoint(Display display, Coordinate coordinate, short pointSize)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }
            // adjust the location of the point with respect to its displacement from the actual point
            UpdatePointEnvelope(display, coordinate, pointSize);
            // Any style other than Square draws the ellipse inscribed in the envelope, so a
            // diamond appears as a circle here.
            if (PointStyle == PointPaintStyle.Square)
            { // draw a square
                display.DrawEnvelope(Pen, Brush, m_pointEnvelope);
            }
            else // draw a circle or a diamond
            {
                display.DrawEllipse(Pen, Brush, m_pointEnvelope);
            }
        }
        // with this variable captured, the point calculation will not be made each time
        private Envelope m_pointEnvelope;

        /// <summary>
        /// Draws a multipoint using the specified coordinate collection.
        /// </summary>
        /// <param name="display">The <see cref="Display"/> on which to draw.</param>
        /// <param name="coordinates">The <see cref="Coordinate"/> collection that defines the locations of the multipoint in the client coordinate system.</param>
        public override void DrawMultipoint(Display display, ICollection<Coordinate> coordinates)
        {
            // cache the updated delta so that it need not be calculated for each loop
            // this is done one time at the beginning of the displaying of the multipoint
            double delta = display.Map.ToMap((int)PointSize);
            // synchronize access to the coordinate collection
            lock (coordinates)
            {
                foreach (Coordinate coordinate in coordinates)
                {
                    // adjust the location of the point with respect to its displacement from the actual point
                    UpdatePointEnvelope(display, coordinate, delta);
                    if (PointStyle == PointPaintStyle.Square)
                    { // draw a square
                        display.DrawEnvelope(Pen, Brush, m_pointEnvelope);
                    }
                    else // draw a circle or a diamond
                    {
                        display.DrawEllipse(Pen, Brush, m_pointEnvelope);
                    }
                }
            }
        }

        private void UpdatePointEnvelope(Display display, Coordinate coordinate, short pointSize)
        {
            // scale to the viewport units
            double delta = display.Map.ToMap((int)pointSize);

            UpdatePointEnvelope(display, coordinate, delta);
        }
        private void UpdatePointEnvelope(Display display, Coordinate coordinate, double delta)
        {
            InitializePointEnvelope(coordinate, delta);
            OffsetPointEnvelope(display);
        }
        private void InitializePointEnvelope(Coordinate coordinate, double delta)
        {
            if (m_pointEnvelope == null)
            {
                // The envelope is allocated once and re-initialized afterwards, avoiding a new
                // object per drawn point.
                m_pointEnvelope = new Envelope(coordinate, delta, delta);
            }
            else
            {
                m_pointEnvelope.Initialize(coordinate, delta, delta);
            }
        }
        private void OffsetPointEnvelope(Display display)
        {
            // With no offset, the map conversions below are skipped entirely.
            if ((m_dx == 0) && (m_dy == 0))
            {
                return;
            }
            double dx = 0;
            if (m_dx != 0)
            {
                dx = display.Map.ToMap(m_dx);
            }
            double dy = 0;
            if (m_dy != 0)
            {
                dy = display.Map.ToMap(m_dy);
            }
            // The offset is converted from pixels to map units each time, so it follows the
            // current map scale.
            m_pointEnvelope.Offset(dx, dy);
        }
        #endregion
    }
}
