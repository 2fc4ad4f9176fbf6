/*
 * Keeps an editable geometry's parts in a PartCollection whose list-change callback is
 * OnPartsChanged. OnPartsChanged resets the current part and coordinate on a clear, then raises
 * GeometryChanged unless RaiseGeometryChangedEvent is off. The current part index and current
 * coordinate index act as a cursor that MoveCurrentCoordinate and DeleteCurrentCoordinate work on.
 * The nearest-point searches ask each part in turn and keep the closest hit. Relation queries pass
 * both geometries to RelateOperation or DistanceOperation, while Crosses and Within read the
 * returned GeometricRelationship matrix themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ESRI.ArcGIS.Mobile.Geometries.Operations;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>
    /// Base of the editable geometries (Point, Multipoint, Polyline, Polygon): a list of parts, each
    /// a CoordinateCollection, with a current part and a current coordinate that the construction
    /// methods work on. Every change of the parts is reported through GeometryChanged.
    /// </summary>
    [Serializable]
    public abstract class Geometry : IGeometry, IGeometryConstruction, IBoundable, ICloneable
    {
        private readonly PartCollection m_parts;
        /// <summary>
        /// -1 means there is no current part, so CurrentPart returns null and the cursor-based
        /// construction methods cannot act.
        /// </summary>
        private int m_currentPartIndex = -1;
        /// <summary>
        /// -1 means there is no current coordinate; it is also the value left after a clear or
        /// after the last part is deleted.
        /// </summary>
        private int m_currentCoordinateIndex = -1;
        private bool m_raiseGeometryChangedEvent = true;

        public event EventHandler<GeometryChangedEventArgs> GeometryChanged;
        public event EventHandler CurrentPartIndexChanged;
        public event EventHandler CurrentCoordinateIndexChanged;

        protected Geometry()
            : this(false)
        {
        }

        /// <summary>Creates the geometry; isRing makes the parts polygon rings (shells and holes).</summary>
        protected Geometry(bool isRing)
        {
            // The collection receives this geometry as owner and the ring flag, so each subclass
            // decides only through the constructor it calls whether parts are rings.
            m_parts = new PartCollection(isRing, this);
            // Wiring the callback here routes every later list change through OnPartsChanged,
            // which is how part edits reach GeometryChanged and how a clear resets the cursor.
            m_parts.ListChanged = OnPartsChanged;
        }

        /// <summary>Creates an empty geometry of the given type.</summary>
        public static Geometry Create(GeometryType geometryType)
        {
            // Only the four editable types are handled; GeometryType.Null and
            // GeometryType.Envelope fall to the default branch and throw ArgumentException.
            switch (geometryType)
            {
                case GeometryType.Point:
                    return new Point();
                case GeometryType.Multipoint:
                    return new Multipoint();
                case GeometryType.Polyline:
                    return new Polyline();
                case GeometryType.Polygon:
                    return new Polygon();
                default:
                    throw new ArgumentException(Properties.Resources.InvalidOperationException_InvalidGeometryType, "geometryType");
            }
        }

        #region Parts and current position

        public IList<CoordinateCollection> Parts
        {
            get { return m_parts; }
        }

        public virtual int CurrentPartIndex
        {
            get { return m_currentPartIndex; }
            set
            {
                // Returning early on an equal value keeps CurrentPartIndexChanged from firing when
                // nothing moved, for example when a clear resets an index that is already -1.
                if (m_currentPartIndex == value)
                    return;
                m_currentPartIndex = value;
                if (CurrentPartIndexChanged != null)
                    CurrentPartIndexChanged(this, EventArgs.Empty);
            }
        }

        public virtual int CurrentCoordinateIndex
        {
            get { return m_currentCoordinateIndex; }
            set
            {
                // The same early return means CurrentCoordinateIndexChanged fires only when the
                // index really changes.
                if (m_currentCoordinateIndex == value)
                    return;
                m_currentCoordinateIndex = value;
                if (CurrentCoordinateIndexChanged != null)
                    CurrentCoordinateIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The part at CurrentPartIndex, or null when there is none.</summary>
        public CoordinateCollection CurrentPart
        {
            get
            {
                int index = CurrentPartIndex;
                // The index is not adjusted when parts are removed from the list directly, so an
                // index left past the end yields null here rather than an exception.
                if (index < 0 || index >= m_parts.Count)
                    return null;
                return m_parts[index];
            }
        }

        /// <summary>When false, changes of the parts are not reported (used while a geometry is built).</summary>
        protected internal bool RaiseGeometryChangedEvent
        {
            get { return m_raiseGeometryChangedEvent; }
            set { m_raiseGeometryChangedEvent = value; }
        }

        private void OnPartsChanged(object sender, GeometryChangedEventArgs e)
        {
            // On a clear the cursor is reset before listeners are told, and this reset happens
            // even while RaiseGeometryChangedEvent is false.
            if (e.GeometryChangedType == GeometryChangedType.Cleared)
            {
                CurrentPartIndex = -1;
                CurrentCoordinateIndex = -1;
            }
            // Switching the flag off suppresses only the outward GeometryChanged event, not the
            // cursor bookkeeping above it.
            if (m_raiseGeometryChangedEvent)
                OnGeometryChanged(e);
        }

        protected virtual void OnGeometryChanged(GeometryChangedEventArgs e)
        {
            if (GeometryChanged != null)
                GeometryChanged(this, e);
        }

        #endregion

        #region Abstract members

        public abstract GeometryType GeometryType { get; }
        public abstract GeometryDimension Dimension { get; }
        public abstract GeometryDimension BoundaryDimension { get; }
        public abstract bool IsEmpty { get; }
        internal abstract ShapeType ESRIShapeType { get; }
        public abstract bool Validate();
        protected abstract void ImportFromEsriShape(BinaryReader br);
        public abstract byte[] ExportToEsriShape();
        public abstract bool Equals(IGeometry other);
        public abstract object Clone();
        public abstract void Clear();
        public abstract void AddCoordinate(Coordinate coordinate);
        public abstract void AddCoordinates(CoordinateCollection coordinates);
        public abstract void InsertCoordinate(Coordinate coordinate);
        public abstract void InsertCoordinates(CoordinateCollection coordinates);

        #endregion

        /// <summary>A geometry is valid only when none of its coordinates is empty.</summary>
        public virtual bool IsValid
        {
            get
            {
                // A geometry with no parts, or with only empty parts, passes this loop and counts
                // as valid.
                foreach (CoordinateCollection part in m_parts)
                {
                    foreach (Coordinate coordinate in part)
                    {
                        // A null entry is treated the same as an empty coordinate.
                        if (coordinate == null || coordinate.IsEmpty)
                            return false;
                    }
                }
                return true;
            }
        }

        public bool IsGeometryCollection
        {
            get { return false; }
        }

        /// <summary>The coordinate count of each part, in part order.</summary>
        internal virtual int[] GetPartCounts()
        {
            // For parts holding 3 and 5 coordinates the result is {3, 5}.
            int[] counts = new int[m_parts.Count];
            for (int i = 0; i < counts.Length; i++)
                counts[i] = m_parts[i].Count;
            return counts;
        }

        public Envelope GetExtent()
        {
            // The extent starts empty and grows by the union of each part's envelope, so a
            // geometry without parts returns an empty envelope.
            Envelope extent = new Envelope();
            foreach (CoordinateCollection part in m_parts)
                extent.Union(part.GetEnvelope());
            return extent;
        }

        #region Construction

        /// <summary>Replaces the current coordinate by the given one.</summary>
        public void MoveCurrentCoordinate(Coordinate newCoordinate)
        {
            if (newCoordinate == null)
                throw new ArgumentNullException("newCoordinate");
            CoordinateCollection part = CurrentPart;
            int index = CurrentCoordinateIndex;
            // Unlike DeleteCurrentCoordinate, which silently does nothing, moving without a valid
            // cursor throws.
            if (part == null || index < 0 || index >= part.Count)
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidGeometryConstructionState);
            // The part stores a new Coordinate built from the argument rather than the argument
            // object itself.
            part[index] = new Coordinate(newCoordinate);
        }

        /// <summary>
        /// Removes the current coordinate; the one before it becomes current. A part left without
        /// coordinates is removed, and the last part becomes current.
        /// </summary>
        public void DeleteCurrentCoordinate()
        {
            CoordinateCollection part = CurrentPart;
            int index = CurrentCoordinateIndex;
            if (part == null || index < 0 || index >= part.Count)
                return;
            part.RemoveAt(index);
            // A Multipoint keeps its emptied part; every other type drops the part and moves the
            // cursor to the end of the last remaining part, or to -1 and -1 when none is left.
            if (part.Count == 0 && !(this is Multipoint))
            {
                m_parts.Remove(part);
                CurrentPartIndex = m_parts.Count - 1;
                CoordinateCollection last = CurrentPart;
                CurrentCoordinateIndex = last == null ? -1 : last.Count - 1;
                return;
            }
            // The cursor steps back one, clamped to the remaining range: removing index 0 from a
            // part that keeps 2 coordinates gives min(max(-1, 0), 1) = 0, removing index 3 from
            // four gives min(max(2, 0), 2) = 2, and an emptied Multipoint part gives -1.
            CurrentCoordinateIndex = Math.Min(Math.Max(index - 1, part.Count > 0 ? 0 : -1), part.Count - 1);
        }

        #endregion

        #region Nearest coordinate

        /// <summary>
        /// Finds the point on the geometry's segments nearest to the coordinate. partIndex and
        /// vertexIndex receive the part and the index of the segment's first coordinate, and
        /// squareDistance the squared distance. Returns false for an empty geometry.
        /// </summary>
        public bool GetNearestCoordinate(Coordinate coordinate, Coordinate nearestCoordinate, ref int partIndex, ref int vertexIndex, ref double squareDistance)
        {
            return GetNearest(coordinate, nearestCoordinate, ref partIndex, ref vertexIndex, ref squareDistance, false);
        }

        /// <summary>Like GetNearestCoordinate, but only the vertices are considered.</summary>
        public bool GetNearestVertex(Coordinate coordinate, Coordinate nearestVertex, ref int partIndex, ref int vertexIndex, ref double squareDistance)
        {
            return GetNearest(coordinate, nearestVertex, ref partIndex, ref vertexIndex, ref squareDistance, true);
        }

        private bool GetNearest(Coordinate coordinate, Coordinate nearest, ref int partIndex, ref int vertexIndex, ref double squareDistance, bool verticesOnly)
        {
            if (coordinate == null)
                throw new ArgumentNullException("coordinate");
            if (nearest == null)
                throw new ArgumentNullException("nearest");

            bool found = false;
            // The outputs are reset first, so when no part yields a hit they read -1, -1 and
            // double.MaxValue and the method returns false.
            partIndex = -1;
            vertexIndex = -1;
            squareDistance = double.MaxValue;
            // One scratch coordinate is reused for every part; nearest is assigned from it only
            // when a part beats the best distance so far.
            Coordinate candidate = new Coordinate();
            for (int i = 0; i < m_parts.Count; i++)
            {
                int index = -1;
                // The per-part distance starts at double.MaxValue on every iteration, so a part's
                // result never depends on earlier parts.
                double distance = double.MaxValue;
                bool hit = verticesOnly
                    ? m_parts[i].GetNearestVertex(coordinate, candidate, ref index, ref distance)
                    : m_parts[i].GetNearestCoordinate(coordinate, candidate, ref index, ref distance);
                // The strict comparison makes the earlier part win when two parts are equally
                // close.
                if (hit && distance < squareDistance)
                {
                    found = true;
                    partIndex = i;
                    vertexIndex = index;
                    squareDistance = distance;
                    nearest.Assign(candidate);
                }
            }
            return found;
        }

        #endregion

        #region Relations

        /// <summary>Shortest distance to the other geometry; negative inside a polygon.</summary>
        public double Distance(IGeometry geometry)
        {
            if (geometry == null)
                throw new ArgumentNullException("geometry");
            return new DistanceOperation(this, geometry).ComputeDistance();
        }

        public GeometricRelationship Relate(IGeometry geometry)
        {
            return RelateOperation.Relate(this, geometry);
        }

        public bool Relate(IGeometry geometry, GeometricRelationshipType relationshipType)
        {
            if (geometry == null)
                throw new ArgumentNullException("geometry");
            return RelateOperation.Relate(this, geometry, relationshipType);
        }

        public bool Intersects(IGeometry geometry)
        {
            return Relate(geometry, GeometricRelationshipType.Intersect);
        }

        public bool Disjoint(IGeometry geometry)
        {
            return Relate(geometry, GeometricRelationshipType.Disjoint);
        }

        public bool Crosses(IGeometry geometry)
        {
            // IsCrosses chooses its test by comparing the two dimensions; for a line against a
            // polygon (1 < 2) it needs the interiors to meet and the line's interior to reach the
            // polygon's exterior.
            return Relate(geometry).IsCrosses(Dimension, geometry.Dimension);
        }

        public bool Touches(IGeometry geometry)
        {
            return Relate(geometry, GeometricRelationshipType.Tangency);
        }

        public bool Within(IGeometry geometry)
        {
            // Within is decided from the full matrix rather than from a relationship type passed
            // to RelateOperation.
            return Relate(geometry).IsWithin();
        }

        #endregion

        public byte[] ExportToWgs84EsriShape(SpatialReference geographicCoordinateSystem)
        {
            if (geographicCoordinateSystem == null)
                throw new ArgumentNullException("geographicCoordinateSystem");
            // The geometry is first exported in its own coordinates, and the given spatial
            // reference then converts that shape.
            return geographicCoordinateSystem.ToWgs84EsriShape(ExportToEsriShape());
        }
    }
}
