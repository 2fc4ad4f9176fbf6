using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>
    /// An axis-aligned rectangle in map units. It is passed to the native engine as four doubles in
    /// the order MinX, MinY, MaxX, MaxY, so it holds no other instance field. An empty envelope holds
    /// NaN. As an IGeometry it is a polygon with one clockwise ring.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public class Envelope : IGeometry, IBoundable, ICloneable
    {
        private double m_minX;
        private double m_minY;
        private double m_maxX;
        private double m_maxY;

        #region Constructors

        /// <summary>Creates an empty envelope.</summary>
        public Envelope()
        {
            SetEmpty();
        }

        public Envelope(Coordinate coordinate1, Coordinate coordinate2)
        {
            Initialize(coordinate1, coordinate2);
        }

        public Envelope(Coordinate coordinate)
        {
            Initialize(coordinate, coordinate);
        }

        /// <summary>Creates an envelope of the given width and height centred at the coordinate.</summary>
        public Envelope(Coordinate center, double width, double height)
        {
            Initialize(center, width, height);
        }

        public Envelope(CoordinateCollection coordinates)
        {
            Initialize(coordinates);
        }

        public Envelope(Envelope envelope)
        {
            Initialize(envelope);
        }

        #endregion

        #region Initialize

        public void Initialize(Coordinate coordinate1, Coordinate coordinate2)
        {
            if (coordinate1 == null || coordinate2 == null || coordinate1.IsEmpty || coordinate2.IsEmpty)
            {
                SetEmpty();
                return;
            }
            m_minX = Math.Min(coordinate1.X, coordinate2.X);
            m_maxX = Math.Max(coordinate1.X, coordinate2.X);
            m_minY = Math.Min(coordinate1.Y, coordinate2.Y);
            m_maxY = Math.Max(coordinate1.Y, coordinate2.Y);
        }

        public void Initialize(Coordinate center, double width, double height)
        {
            if (center == null || center.IsEmpty)
            {
                SetEmpty();
                return;
            }
            m_minX = center.X - width / 2;
            m_maxX = center.X + width / 2;
            m_minY = center.Y - height / 2;
            m_maxY = center.Y + height / 2;
        }

        public void Initialize(CoordinateCollection coordinates)
        {
            SetEmpty();
            if (coordinates == null)
                return;
            foreach (Coordinate coordinate in coordinates)
                Union(coordinate);
        }

        public void Initialize(Envelope envelope)
        {
            if (envelope == null)
            {
                SetEmpty();
                return;
            }
            m_minX = envelope.m_minX;
            m_minY = envelope.m_minY;
            m_maxX = envelope.m_maxX;
            m_maxY = envelope.m_maxY;
        }

        #endregion

        #region Properties

        public double MinX
        {
            get { return m_minX; }
            set { m_minX = value; }
        }

        public double MinY
        {
            get { return m_minY; }
            set { m_minY = value; }
        }

        public double MaxX
        {
            get { return m_maxX; }
            set { m_maxX = value; }
        }

        public double MaxY
        {
            get { return m_maxY; }
            set { m_maxY = value; }
        }

        public double Width
        {
            get { return IsEmpty ? 0 : m_maxX - m_minX; }
        }

        public double Height
        {
            get { return IsEmpty ? 0 : m_maxY - m_minY; }
        }

        public double XCenter
        {
            get { return (m_minX + m_maxX) / 2; }
        }

        public double YCenter
        {
            get { return (m_minY + m_maxY) / 2; }
        }

        public bool IsEmpty
        {
            get { return double.IsNaN(m_minX) || double.IsNaN(m_minY) || double.IsNaN(m_maxX) || double.IsNaN(m_maxY); }
        }

        #endregion

        #region Methods

        public void SetEmpty()
        {
            m_minX = m_minY = m_maxX = m_maxY = double.NaN;
        }

        /// <summary>Moves the envelope so that its centre is at x, y, keeping its size.</summary>
        public void CenterAt(double x, double y)
        {
            double halfWidth = Width / 2;
            double halfHeight = Height / 2;
            m_minX = x - halfWidth;
            m_maxX = x + halfWidth;
            m_minY = y - halfHeight;
            m_maxY = y + halfHeight;
        }

        public Coordinate GetCenter()
        {
            return IsEmpty ? new Coordinate() : new Coordinate(XCenter, YCenter);
        }

        public Coordinate GetUpperLeft()
        {
            return new Coordinate(m_minX, m_maxY);
        }

        public Coordinate GetBottomLeft()
        {
            return new Coordinate(m_minX, m_minY);
        }

        public Coordinate GetBottomRight()
        {
            return new Coordinate(m_maxX, m_minY);
        }

        /// <summary>Returns the closed clockwise ring of the corners, starting at the bottom left.</summary>
        public CoordinateCollection GetCoordinateCollection()
        {
            CoordinateCollection ring = new CoordinateCollection();
            if (IsEmpty)
                return ring;
            ring.Add(new Coordinate(m_minX, m_minY));
            ring.Add(new Coordinate(m_minX, m_maxY));
            ring.Add(new Coordinate(m_maxX, m_maxY));
            ring.Add(new Coordinate(m_maxX, m_minY));
            ring.Add(new Coordinate(m_minX, m_minY));
            return ring;
        }

        /// <summary>Grows the envelope so that it also covers the other one.</summary>
        public void Union(Envelope envelope)
        {
            if (envelope == null || envelope.IsEmpty)
                return;
            if (IsEmpty)
            {
                Initialize(envelope);
                return;
            }
            m_minX = Math.Min(m_minX, envelope.m_minX);
            m_minY = Math.Min(m_minY, envelope.m_minY);
            m_maxX = Math.Max(m_maxX, envelope.m_maxX);
            m_maxY = Math.Max(m_maxY, envelope.m_maxY);
        }

        public void Union(Coordinate coordinate)
        {
            if (coordinate == null || coordinate.IsEmpty)
                return;
            if (IsEmpty)
            {
                Initialize(coordinate, coordinate);
                return;
            }
            m_minX = Math.Min(m_minX, coordinate.X);
            m_minY = Math.Min(m_minY, coordinate.Y);
            m_maxX = Math.Max(m_maxX, coordinate.X);
            m_maxY = Math.Max(m_maxY, coordinate.Y);
        }

        public bool Intersects(Envelope envelope)
        {
            if (envelope == null || IsEmpty || envelope.IsEmpty)
                return false;
            return !(envelope.m_minX > m_maxX || envelope.m_maxX < m_minX ||
                     envelope.m_minY > m_maxY || envelope.m_maxY < m_minY);
        }

        public bool Contains(Envelope envelope)
        {
            if (envelope == null || IsEmpty || envelope.IsEmpty)
                return false;
            return envelope.m_minX >= m_minX && envelope.m_maxX <= m_maxX &&
                   envelope.m_minY >= m_minY && envelope.m_maxY <= m_maxY;
        }

        /// <summary>Squared distance between the two envelopes; 0 when they intersect.</summary>
        public double GetSquareDistance(Envelope envelope)
        {
            if (envelope == null || IsEmpty || envelope.IsEmpty)
                return double.MaxValue;
            double dx = 0;
            if (envelope.m_minX > m_maxX)
                dx = envelope.m_minX - m_maxX;
            else if (envelope.m_maxX < m_minX)
                dx = m_minX - envelope.m_maxX;
            double dy = 0;
            if (envelope.m_minY > m_maxY)
                dy = envelope.m_minY - m_maxY;
            else if (envelope.m_maxY < m_minY)
                dy = m_minY - envelope.m_maxY;
            return dx * dx + dy * dy;
        }

        /// <summary>Scales the envelope about its centre; 2 doubles its width and height.</summary>
        public Envelope Resize(double factor)
        {
            if (IsEmpty)
                return this;
            double halfWidth = Width * factor / 2;
            double halfHeight = Height * factor / 2;
            double x = XCenter;
            double y = YCenter;
            m_minX = x - halfWidth;
            m_maxX = x + halfWidth;
            m_minY = y - halfHeight;
            m_maxY = y + halfHeight;
            return this;
        }

        /// <summary>Moves every side outwards by dx and dy (inwards when negative).</summary>
        public Envelope Resize(double dx, double dy)
        {
            if (IsEmpty)
                return this;
            m_minX -= dx;
            m_maxX += dx;
            m_minY -= dy;
            m_maxY += dy;
            return this;
        }

        public void Offset(double dx, double dy)
        {
            OffsetX(dx);
            OffsetY(dy);
        }

        public void OffsetX(double dx)
        {
            m_minX += dx;
            m_maxX += dx;
        }

        public void OffsetY(double dy)
        {
            m_minY += dy;
            m_maxY += dy;
        }

        public int CompareXCenter(Envelope envelope)
        {
            return XCenter.CompareTo(envelope.XCenter);
        }

        public int CompareYCenter(Envelope envelope)
        {
            return YCenter.CompareTo(envelope.YCenter);
        }

        public Envelope GetExtent()
        {
            return new Envelope(this);
        }

        public object Clone()
        {
            return new Envelope(this);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", m_minX, m_minY, m_maxX, m_maxY);
        }

        #endregion

        #region IGeometry Members

        public GeometryType GeometryType
        {
            get { return GeometryType.Envelope; }
        }

        public GeometryDimension Dimension
        {
            get { return GeometryDimension.Area; }
        }

        public GeometryDimension BoundaryDimension
        {
            get { return GeometryDimension.Line; }
        }

        public bool IsGeometryCollection
        {
            get { return false; }
        }

        public IList<CoordinateCollection> Parts
        {
            get
            {
                List<CoordinateCollection> parts = new List<CoordinateCollection>();
                if (!IsEmpty)
                    parts.Add(GetCoordinateCollection());
                return parts;
            }
        }

        public double Distance(IGeometry geometry)
        {
            return new Operations.DistanceOperation(this, geometry).ComputeDistance();
        }

        /// <summary>Exports the envelope as a polygon shape.</summary>
        public byte[] ExportToEsriShape()
        {
            return new Polygon(GetCoordinateCollection()).ExportToEsriShape();
        }

        public byte[] ExportToWgs84EsriShape(SpatialReference geographicCoordinateSystem)
        {
            if (geographicCoordinateSystem == null)
                throw new ArgumentNullException("geographicCoordinateSystem");
            return geographicCoordinateSystem.ToWgs84EsriShape(ExportToEsriShape());
        }

        public GeometricRelationship Relate(IGeometry geometry)
        {
            return Operations.RelateOperation.Relate(this, geometry);
        }

        public bool Relate(IGeometry geometry, GeometricRelationshipType relationshipType)
        {
            return Operations.RelateOperation.Relate(this, geometry, relationshipType);
        }

        public bool Intersects(IGeometry geometry)
        {
            Envelope envelope = geometry as Envelope;
            if (envelope != null)
                return Intersects(envelope);
            return Relate(geometry, GeometricRelationshipType.Intersect);
        }

        public bool Disjoint(IGeometry geometry)
        {
            return !Intersects(geometry);
        }

        public bool Crosses(IGeometry geometry)
        {
            return Relate(geometry).IsCrosses(Dimension, geometry.Dimension);
        }

        public bool Touches(IGeometry geometry)
        {
            return Relate(geometry, GeometricRelationshipType.Tangency);
        }

        public bool Within(IGeometry geometry)
        {
            Envelope envelope = geometry as Envelope;
            if (envelope != null)
                return envelope.Contains(this);
            return Relate(geometry).IsWithin();
        }

        public void Clear()
        {
            SetEmpty();
        }

        #endregion
    }
}
