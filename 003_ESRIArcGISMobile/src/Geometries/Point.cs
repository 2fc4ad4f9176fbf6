/*
 * Represents a single coordinate as a geometry with exactly one part holding one coordinate,
 * Parts[0][0]. Every coordinate change writes that slot in place, and OnGeometryChanged throws for
 * part-level changes, so the one-part shape holds after construction. Emptiness comes from the
 * coordinate, so an empty point still has its part. Shape import and export handle X and Y as
 * doubles.
 */
using System;
using System.IO;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>
    /// A geometry of one coordinate. It keeps a single part holding that coordinate; adding a
    /// coordinate replaces it, and part operations are not allowed.
    /// </summary>
    [Serializable]
    public sealed class Point : Geometry
    {
        /// <summary>Creates an empty point.</summary>
        public Point()
            : this(new Coordinate())
        {
        }

        public Point(double x, double y)
            : this(new Coordinate(x, y))
        {
        }

        public Point(Coordinate coordinate)
        {
            if (coordinate == null)
                throw new ArgumentNullException("coordinate");
            // OnGeometryChanged throws on PartAdded, so event raising is turned off while the one
            // part is added and turned back on afterwards.
            RaiseGeometryChangedEvent = false;
            // The stored coordinate is a new Coordinate built from the argument, not the caller's
            // instance.
            Parts.Add(new CoordinateCollection(new Coordinate(coordinate)));
            RaiseGeometryChangedEvent = true;
        }

        /// <summary>The point's coordinate (the only coordinate of its only part).</summary>
        public Coordinate Coordinate
        {
            get { return Parts[0][0]; }
        }

        public override GeometryType GeometryType
        {
            get { return GeometryType.Point; }
        }

        public override GeometryDimension Dimension
        {
            get { return GeometryDimension.Point; }
        }

        public override GeometryDimension BoundaryDimension
        {
            get { return GeometryDimension.False; }
        }

        internal override ShapeType ESRIShapeType
        {
            get { return ShapeType.Point; }
        }

        public override bool IsEmpty
        {
            // An empty point still has its part, and only the coordinate reports empty. This
            // happens after Clear or with the parameterless constructor.
            get { return Coordinate.IsEmpty; }
        }

        public override bool IsValid
        {
            get { return !IsEmpty; }
        }

        public override bool Validate()
        {
            return IsValid;
        }

        public override int CurrentPartIndex
        {
            // The setters ignore the value, since there is only part 0 and coordinate 0.
            get { return 0; }
            set { }
        }

        public override int CurrentCoordinateIndex
        {
            get { return 0; }
            set { }
        }

        public override string ToString()
        {
            return Properties.Resources.GeometryType_Point;
        }

        protected override void OnGeometryChanged(GeometryChangedEventArgs e)
        {
            // The throw happens inside try, so the base handler still runs for the change before
            // the exception leaves this method.
            try
            {
                switch (e.GeometryChangedType)
                {
                    case GeometryChangedType.PartAdded:
                    case GeometryChangedType.PartMoved:
                    case GeometryChangedType.PartDeleted:
                    case GeometryChangedType.Cleared:
                        throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidPointOperation);
                }
            }
            finally
            {
                base.OnGeometryChanged(e);
            }
        }

        /// <summary>Moves the point to the coordinate.</summary>
        public override void AddCoordinate(Coordinate coordinate)
        {
            if (coordinate == null)
                throw new ArgumentNullException("coordinate");
            // Writing the slot replaces the coordinate instead of adding a part, so adding acts as
            // a move.
            Parts[0][0] = new Coordinate(coordinate);
        }

        public override void InsertCoordinate(Coordinate coordinate)
        {
            AddCoordinate(coordinate);
        }

        public override void AddCoordinates(CoordinateCollection coordinates)
        {
            throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidPointOperation);
        }

        public override void InsertCoordinates(CoordinateCollection coordinates)
        {
            throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidPointOperation);
        }

        public override void Clear()
        {
            // Clear keeps the part and empties its coordinate, so Parts[0][0] stays valid.
            Parts[0][0] = new Coordinate();
        }

        public override bool Equals(IGeometry other)
        {
            Point point = other as Point;
            // Only another Point can be equal. Null or any other geometry type gives false.
            return point != null && Coordinate.Equals(point.Coordinate);
        }

        public override object Clone()
        {
            // The constructor builds a new Coordinate, so the clone does not share the coordinate
            // object.
            return new Point(Coordinate);
        }

        protected override void ImportFromEsriShape(BinaryReader br)
        {
            // Reads X then Y from the reader's current position, the order in which
            // ExportToEsriShape writes them after the type.
            double x = br.ReadDouble();
            double y = br.ReadDouble();
            Parts[0][0] = new Coordinate(x, y);
        }

        /// <summary>Writes the shape type, then X and Y.</summary>
        public override byte[] ExportToEsriShape()
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                // The layout is the int shape type followed by X and Y as doubles, 20 bytes in
                // all.
                bw.Write((int)ESRIShapeType);
                bw.Write(Coordinate.X);
                bw.Write(Coordinate.Y);
                return ms.ToArray();
            }
        }
    }
}
