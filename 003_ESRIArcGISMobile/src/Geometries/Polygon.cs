using System;
using System.Collections.Generic;
using System.IO;

namespace ESRI.ArcGIS.Mobile.Geometries
{
    /// <summary>
    /// This class can store information from zero to many rings.
    /// Each ring has been represented by an object of <see cref="CoordinateCollection"/> class.
    /// </summary>
    public sealed class Polygon : Geometry
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Polygon()
            : base(true)
        {
        }

        /// <summary>
        /// Cached results, where -1 means "not yet computed". Neither value can be negative once
        /// computed, because area is an absolute value and perimeter is a sum of distances.
        /// OnGeometryChanged sets both back to -1.
        /// </summary>
        double m_area = -1;
        double m_perimeter = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="Polygon"/> class, with
        /// the specified <c>shell</c> value.
        /// </summary>
        /// <param name="shell"><see cref="CoordinateCollection"/></param>
        public Polygon(CoordinateCollection shell)
            : this()
        {
            RaiseGeometryChangedEvent = false;
            AddShell(shell);
            RaiseGeometryChangedEvent = true;
        }

        /// <summary>
        /// xyValues holds interleaved x,y doubles, and partCounts gives the coordinate count of
        /// each part, so each part uses partCount * 2 doubles. For example, partCounts {4, 5} gives
        /// part 0 doubles 0..7 and part 1 doubles 8..17, so at least 18 doubles are needed.
        /// </summary>
        internal Polygon(int[] partCounts, double[] xyValues)
            : this()
        {
            RaiseGeometryChangedEvent = false;
            int startIndex = 0;
            foreach (int partCount in partCounts)
            {
                int count = partCount * 2;
                AddCoordinateCollection(new CoordinateCollection(xyValues, startIndex, count));
                startIndex += count;
            }
            RaiseGeometryChangedEvent = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Polygon"/> class, with the
        /// specified parts.
        /// </summary>
        /// <param name="parts">A list of Coordinate Collections</param>
        public Polygon(IEnumerable<CoordinateCollection> parts)
            : this()
        {
            RaiseGeometryChangedEvent = false;
            foreach (CoordinateCollection part in parts)
            {
                AddCoordinateCollection(part);
            }
            RaiseGeometryChangedEvent = true;
        }

        /// <summary>
        /// This method is called when a geometry has been changed.
        /// </summary>
        /// <param name="e"><see cref="GeometryChangedEventArgs"/></param>
        protected override void OnGeometryChanged(GeometryChangedEventArgs e)
        {
            // The edits listed below can leave the touched part open, so that part is passed
            // through MakeRing again.
            try
            {
                switch (e.GeometryChangedType)
                {
                    case GeometryChangedType.PartAdded:
                    case GeometryChangedType.PartReset:
                    case GeometryChangedType.PartReversed:
                    case GeometryChangedType.RangeCoordinatesAdded:
                    case GeometryChangedType.CoordinateAdded:
                    case GeometryChangedType.CoordinateChanged:
                    case GeometryChangedType.CoordinateDeleted:
                        Parts[e.NewPartIndex].MakeRing();
                        break;
                }
            }
            finally
            {
                // This runs even if MakeRing throws, so stale area and perimeter values are never
                // returned after an edit, and the base notification still goes out.
                m_area = -1;
                m_perimeter = -1;
                base.OnGeometryChanged(e);
            }
        }

        /// <summary>
        /// Gets the value indicating the geometry's shape type.
        /// </summary>
        public override GeometryType GeometryType
        {
            get
            {
                return GeometryType.Polygon;
            }
        }

        internal override ShapeType ESRIShapeType
        {
            get
            {
                return ShapeType.Polygon;
            }
        }

        /// <summary>
        /// See <see cref="object.ToString"/>
        /// </summary>
        /// <returns>String representing the shape type of the object</returns>
        public override string ToString()
        {
            return Properties.Resources.GeometryType_Polygon;
        }

        /// <summary>
        /// Gets a value indicating whether the geometry is empty.
        /// </summary>
        /// <value>True if the geometry is empty (has no coordinates); otherwise
        /// false.</value>
        public override bool IsEmpty
        {
            get
            {
                return (this.Parts.Count < 1);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the geometry is valid.
        /// </summary>
        /// <value>True if the geometry is valid; otherwise false.</value>
        public override bool IsValid
        {
            get
            {
                if (!base.IsValid)
                    return false;
                if (Parts.Count < 1)
                    return false;
                foreach (CoordinateCollection part in Parts)
                {
                    // A ring needs at least four coordinates: three vertices plus the closing
                    // repeat of the first. Both Count and SafeCount must meet this.
                    if (part.Count < 4 || part.SafeCount < 4)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Override this method to return true if the validation is successfully
        /// conducted.
        /// </summary>
        /// <returns>True if validation is successfully conducted; otherwise
        /// false.</returns>
        public override bool Validate()
        {
            // Only a polygon that already passes IsValid gets cleaned up here.
            if (!this.IsValid)
            {
                return false;
            }
            // A lone part that is not yet a shell is promoted to one, so a single ring can still
            // validate.
            if (Shells.Count < 1 && Parts.Count == 1)
            {
                Parts[0].MakeShell();
            }
            // remove those "bad" parts.
            for (int i = Parts.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt does not shift parts that have not been
                // visited yet. Parts with exactly 3 coordinates are kept here, but the IsValid
                // check at the end rejects them.
                Parts[i].RemoveDuplicatedCoordinates();
                if (Parts[i].Count < 3)
                    Parts.RemoveAt(i);
            }
            if (Shells.Count < 1)
                return false;
            return this.IsValid;
        }

        /// <summary>
        /// Gets the total number of coordinates of the geometry.
        /// </summary>
        /// <value>The number of coordinates that comprise the geometry.</value>
        internal int PointCount
        {
            get
            {
                int total = 0;
                foreach (CoordinateCollection part in Parts)
                {
                    total += part.Count;
                }
                return total;
            }
        }
        /// <summary>
        /// Coordinate counts per part, in Parts order. Each count includes the ring's closing
        /// coordinate.
        /// </summary>
        internal override int[] GetPartCounts()
        {
            int[] partCounts = new int[PartCount];
            int i = 0;
            foreach (CoordinateCollection part in Parts)
            {
                partCounts[i] = part.Count;
                i++;
            }
            return partCounts;
        }

        /// <summary>
        /// Gets all of the coordinates from the geometry in one array.
        /// It contains all parts of the geometry.
        /// </summary>
        /// <returns>Array of coordinates</returns>
        internal Coordinate[] GetCoordinates()
        {
            // PointCount includes the closing coordinate of every ring, so the array has one entry
            // per stored coordinate.
            Coordinate[] coords = new Coordinate[PointCount];
            int i = 0;
            foreach (CoordinateCollection part in Parts)
            {
                Array.Copy(part.Items, 0, coords, i, part.Count);
                i += part.Count;
            }
            return coords;
        }

        #region ESRI Shape

        /// <summary>
        /// Imports information from the stream of bytes which comes from an ESRI shape.
        /// </summary>
        /// <param name="br">The input stream of bytes.</param>
        protected override void ImportFromEsriShape(BinaryReader br)
        {
            // The shape type integer is not read here, so the reader must already be positioned at
            // the bounding box. Events are off during the import and restored in finally. If the
            // data turns out to be invalid, the polygon keeps only the parts read before the
            // exception.
            RaiseGeometryChangedEvent = false;
            try
            {
                Clear();
                //Bounding Box
                br.ReadDouble();
                br.ReadDouble();
                br.ReadDouble();
                br.ReadDouble();

                int numParts = br.ReadInt32();
                int numPoints = br.ReadInt32();

                // Counts are checked before any array is allocated. On a seekable stream, each
                // offset needs 4 bytes and each x/y pair needs 16. For example, 2 parts and 10
                // points need 8 + 160 = 168 bytes. The long casts keep the product from
                // overflowing int. A stream that cannot seek skips the length check, so a short
                // record ends in EndOfStreamException from BinaryReader.
                if (numParts < 0 || numPoints < 0)
                    throw new InvalidDataException("The shape contains a negative part or point count.");
                if (br.BaseStream.CanSeek)
                {
                    long remaining = br.BaseStream.Length - br.BaseStream.Position;
                    if ((long)numParts * 4 + (long)numPoints * 16 > remaining)
                        throw new InvalidDataException("The shape is shorter than its part and point counts require.");
                }

                int[] arrParts = new int[numParts];

                for (int i = 0; i < numParts; i++)
                {
                    arrParts[i] = br.ReadInt32();
                    // Offsets must lie in [0, numPoints] and must not decrease, so that every part
                    // reads the range [offset, next offset). For example, offsets {0, 5} with 9
                    // points give part 0 points 0–4 and part 1 points 5–8.
                    if (arrParts[i] < 0 || arrParts[i] > numPoints || (i > 0 && arrParts[i] < arrParts[i - 1]))
                        throw new InvalidDataException("The shape contains an invalid part offset.");
                }
                int count;
                for (int iPart = 0; iPart < numParts; iPart++)
                {
                    // The last part runs up to numPoints.
                    if (iPart + 1 == numParts)
                        count = numPoints;
                    else
                        count = arrParts[iPart + 1];
                    
                    CoordinateCollection part = new CoordinateCollection();
                    for (int i = arrParts[iPart]; i < count; i++)
                    {
                        double x = br.ReadDouble();
                        double y = br.ReadDouble();

                        part.Add(new Coordinate(x, y));
                    }
                    // AddPart passes each part through MakeRing. A part with zero points is still
                    // added.
                    AddPart(part);
                }
            }
            finally
            {
                RaiseGeometryChangedEvent = true;
            }
        }

        /// <summary>
        /// Exports the geometry into the array of bytes according to the ESRI shape file format.
        /// </summary>
        /// <returns>The static array of bytes that represents the geometry.</returns>
        public override byte[] ExportToEsriShape()
        {
            // The layout written is: int shape type; MinX, MinY, MaxX, MaxY as doubles; int part
            // count; int point count; one int offset per part; then one x/y double pair per point.
            // BinaryWriter writes little-endian.
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write((int)ESRIShapeType);
                Envelope env = GetExtent();
                bw.Write(env.MinX);
                bw.Write(env.MinY);
                bw.Write(env.MaxX);
                bw.Write(env.MaxY);

                int numParts = Parts.Count;
                bw.Write(numParts);
                bw.Write(PointCount);
                int iPart = 0;
                // Offsets are the running start index of each part. For example, part counts {5,
                // 4} give offsets {0, 5}.
                int partOffset = 0;
                for (; iPart < numParts; iPart++)
                {
                    bw.Write(partOffset);
                    partOffset += Parts[iPart].Count;
                }
                foreach (CoordinateCollection part in Parts)
                {
                    foreach (Coordinate coord in part)
                    {
                        bw.Write(coord.X);
                        bw.Write(coord.Y);
                    }
                }
            }
            // Disposing the writer closes ms, but MemoryStream.ToArray still works on a closed
            // stream.
            return ms.ToArray();
        }

        #endregion

        #region IGeometry Members

        /// <summary>
        /// Returns the dimension of this <c>Geometry</c>.
        /// </summary>
        /// <value>The instance of <see cref="GeometryDimension"/> that represents the dimension of this <c>Geometry</c>.</value>
        public override GeometryDimension Dimension
        {
            get { return GeometryDimension.Area; }
        }

        /// <summary>
        /// Computes the boundary of this <c>Geometry</c>.
        /// </summary>
        /// <value>The instance of <see cref="GeometryDimension"/> that represents the dimension of this <c>Geometry</c>'s boundary.</value>
        public override GeometryDimension BoundaryDimension
        {
            get { return GeometryDimension.Line; }
        }

        #endregion

        #region IPolygon Members

        /// <summary>
        /// Shells and Holes are views kept by PartCollection, so Parts must always be a
        /// PartCollection.
        /// </summary>
        private List<CoordinateCollection> Shells
        {
            get
            {
                return ((PartCollection)Parts).Shells;
            }
        }

        private List<List<CoordinateCollection>> Holes
        {
            get
            {
                return ((PartCollection)Parts).Holes;
            }
        }

        /// <summary>
        /// Gets the number of shells.
        /// </summary>
        /// <value>
        /// The number of shells.
        /// </value>
        public int ShellCount
        {
            get
            {
                return Shells.Count;
            }
        }

        /// <summary>
        /// Gets the shell at the specified index.
        /// </summary>
        /// <param name="shellIndex">Index of the shell.</param>
        /// <returns>
        /// The instance of the <see cref="CoordinateCollection"/> class which represents the specified shell.
        /// </returns>
        public CoordinateCollection GetShell(int shellIndex)
        {
            return Shells[shellIndex];
        }

        /// <summary>
        /// Gets all shells.
        /// </summary>
        /// <returns>
        /// The instances of the <see cref="CoordinateCollection"/> class which represents all shells.
        /// </returns>
        public CoordinateCollection[] GetShells()
        {
            CoordinateCollection[] shells = new CoordinateCollection[Shells.Count];
            for (int iShell = 0, cnt = Shells.Count; iShell < cnt; ++iShell)
            {
                shells[iShell] = this.Shells[iShell];
            }
            return shells;
        }
        /// <summary>
        /// Gets the holes of the specified shell.
        /// </summary>
        /// <param name="shellIndex">Index of the shell.</param>
        /// <returns>
        /// The instances of the <see cref="CoordinateCollection"/> class which represents all holes in the specified shell.
        /// </returns>
        public CoordinateCollection[] GetHoles(int shellIndex)
        {
            CoordinateCollection[] holes = new CoordinateCollection[Holes[shellIndex].Count];
            for (int iHole = 0, cnt = Holes[shellIndex].Count; iHole < cnt; ++iHole)
            {
                holes[iHole] = Holes[shellIndex][iHole];
            }
            return holes;
        }

        /// <summary>
        /// Gets the holes of the shell which is specified.
        /// </summary>
        /// <param name="part">The <see cref="CoordinateCollection"/> object representing a shell.</param>
        /// <returns>
        /// The instances of the <see cref="CoordinateCollection"/> class which represents all holes in the specified shell.
        /// If the specified object does not represent a shell of this geometry, or does not exist at all, returns null.
        /// </returns>
        public CoordinateCollection[] GetHoles(CoordinateCollection part)
        {
            int shellIndex = Shells.IndexOf(part);
            if (shellIndex < 0)
            {
                return null;
            }
            return GetHoles(shellIndex);
        }

        /// <summary>
        /// Removes the specified hole from the specified shell.
        /// </summary>
        /// <param name="shellIndex">Index of the shell.</param>
        /// <param name="holeIndex">Index of the hole.</param>
        public void RemoveHolesAt(int shellIndex, int holeIndex)
        {
            CoordinateCollection hole = Holes[shellIndex][holeIndex];
            Parts.Remove(hole);
        }

        /// <summary>
        /// Removes the specified shell from the geometry.
        /// </summary>
        /// <param name="shellIndex">Index of the shell.</param>
        public void RemoveShellAt(int shellIndex)
        {
            //Remove all holes first.
            CoordinateCollection shell = Shells[shellIndex];
            CoordinateCollection[] holes = GetHoles(shellIndex);
            for (int i = 0; i < holes.Length; i++)
            {
                Parts.Remove(holes[i]);
            }
            Parts.Remove(shell);
        }

        /// <summary>
        /// Adds the specified shell into the geomtry.
        /// </summary>
        /// <param name="shell">The shell to be added.</param>
        public void AddShell(CoordinateCollection shell)
        {
            if (shell == null)
                throw new ArgumentNullException("shell");
            // The caller's collection is marked as a shell in place before it is added.
            shell.MakeShell();
            AddCoordinateCollection(shell);
        }

        /// <summary>
        /// Adds the specified hole into the geometry.
        /// </summary>
        /// <param name="hole">The hole to be added.</param>
        /// <remarks>The hole must be in one of shells, otherwise it will be recognzied as a standalone shell when later operation is performed.</remarks> 
        public void AddHole(CoordinateCollection hole)
        {
            if (hole == null)
                throw new ArgumentNullException("hole");
            // The caller's collection is marked as a hole in place. Nothing here checks that it
            // lies inside a shell.
            hole.MakeHole();
            AddCoordinateCollection(hole);
        }

        /// <summary>
        /// Get the area of this geometry, which is the total area of the outer ring minus the holes (rings) inside
        /// </summary>
        /// <returns>area of this geometry</returns>
        public double GetArea()
        {
            // Signed part areas are summed before the absolute value is taken. Holes therefore
            // reduce the total only when they are wound opposite to their shell.
            if (m_area < 0)
            {
                double area = 0;
                for (int i = 0, j = PartCount; i < j; ++i)
                {
                    area += GetPartArea(Parts[i]);
                }
                m_area = Math.Abs(area);
            }
            return m_area;
        }

        /// <summary>
        /// Get the area of this the ring
        /// </summary>
        /// <returns>area of this the ring</returns>
        private static double GetPartArea(CoordinateCollection ring)
        {
            double area = 0;
            int coordCout = ring.Count;
            if (coordCout < 3)
            {
                return area;
            }
            // Trapezoid form of the shoelace formula. The loop stops at Count - 1 and relies on
            // the last coordinate repeating the first. For the square
            // (0,0),(1,0),(1,1),(0,1),(0,0), the terms sum to 2, so the result is -1:
            // counter-clockwise rings come out negative and clockwise rings positive. Parts with
            // fewer than 3 coordinates give 0.
            for (int i = 0; i < coordCout - 1; ++i)
            {
                double dX1 = ring[i].X;
                double dY1 = ring[i].Y;
                double dX2 = ring[i + 1].X;
                double dY2 = ring[i + 1].Y;

                area += (dX1 + dX2) * (dY2 - dY1);
            }
            return -area / 2.0;
        }

        /// <summary>
        /// Get the perimeter of this geometry
        /// </summary>
        /// <returns>perimeter of this geometry</returns>
        public double GetPerimeter()
        {
            // Holes count toward the perimeter. The closing segment is included only because the
            // ring repeats its first coordinate, and parts with fewer than 2 coordinates add
            // nothing.
            if (m_perimeter < 0)
            {
                double perimeter = 0;
                for (int i = 0, j = PartCount; i < j; ++i)
                {
                    CoordinateCollection collection = Parts[i];
                    int coordCout = collection.Count;
                    if (coordCout >= 2)
                    {
                        for (int iCoord = 1; iCoord < coordCout; ++iCoord)
                        {
                            perimeter += collection[iCoord-1].Distance(collection[iCoord]);
                        }
                    }
                }
                m_perimeter = perimeter;
            }
            return m_perimeter;
        }

        #endregion

        #region IGeometry Members

        /// <summary>
        /// Returns true if this geomtry is spatially equals to the specified geometry.
        /// </summary>
        /// <param name="other">An instance of <see cref="IGeometry"/></param>
        /// <returns>True if spatially equal; otherwise false.</returns>
        /// <remarks>This method does not respect the order of vertices, on the contray this method sorts the vertices of both geometries to compare whether they are spatially equals.</remarks>
        public override bool Equals(IGeometry other)
        {
            if (other == null)
                return false;

            Polygon otherPolygon = other as Polygon;

            if (otherPolygon == null)
            {
                return false;
            }

            int thisPartCount = Parts.Count;
            int otherPartCount = otherPolygon.Parts.Count;

            if (thisPartCount != otherPartCount)
            {
                return false;
            }
            // Sorted copies are compared so the real parts keep their vertex order. Vertex order
            // and part order are both ignored. A part of the other polygon may match more than one
            // part of this one.
            for (int i = 0; i < thisPartCount; ++i)
            {
                CoordinateCollection thisCollection = new CoordinateCollection(GetPart(i));
                thisCollection.Sort();
                bool found = false;
                for (int j = 0; j < otherPartCount; ++j)
                {
                    CoordinateCollection otherCollection = new CoordinateCollection(otherPolygon.GetPart(j));
                    if (thisCollection.Count == otherCollection.Count)
                    {
                        otherCollection.Sort();
                        if (thisCollection.Equals(otherCollection))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Each part is cloned individually. Events stay off while parts are added and are
            // restored even if a clone fails.
            Polygon polygon = new Polygon();
            polygon.RaiseGeometryChangedEvent = false;
            try
            {
                foreach (CoordinateCollection collection in Parts)
                {
                    polygon.AddCoordinateCollection(collection.Clone() as CoordinateCollection);
                }
            }
            finally
            {
                polygon.RaiseGeometryChangedEvent = true;
            }
            return polygon;
        }

        #endregion

        #region IGeometry Members

        /// <summary>
        /// Clear the polygon.
        /// </summary>
        public override void Clear()
        {
            Parts.Clear();
        }

        /// <summary>
        /// Returns the number of parts of this polygon.
        /// </summary>
        public int PartCount
        {
            get { return Parts.Count; }
        }

        /// <summary>
        /// Gets the part at the specified index.
        /// </summary>
        /// <param name="partIndex">The index of the part.</param>
        /// <returns>The instance of the <see cref="CoordinateCollection"/> class.</returns>
        public CoordinateCollection GetPart(int partIndex)
        {
            return Parts[partIndex];
        }
        /// <summary>
        /// Inserts the specified part into the polygon.
        /// </summary>
        /// <param name="partIndex">The part index.</param>
        /// <param name="part">The <see cref="CoordinateCollection"/> object.</param>
        public void InsertPart(int partIndex, CoordinateCollection part)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            InsertCoordinateCollection(partIndex, part);
        }

        private void InsertCoordinateCollection(int partIndex, CoordinateCollection part)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            part.MakeRing();

            int coordCount = part.Count;

            // The four-coordinate minimum is enforced on insert only. AddCoordinateCollection does
            // not check the count.
            if (coordCount < 4)
            {
                throw new ArgumentException(Properties.Resources.ArgumentException_InvalidPolygonNumberCoordinates, "part");
            }
            Parts.Insert(partIndex, part);
        }

        /// <summary>
        /// Adds the specified part into the polygon.
        /// </summary>
        /// <param name="part">The <see cref="CoordinateCollection"/> object.</param>
        public void AddPart(CoordinateCollection part)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            AddCoordinateCollection(part);
            
        }

        private void AddCoordinateCollection(CoordinateCollection part)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            part.MakeRing();
            Parts.Add(part);
        }

        /// <summary>
        /// Removes the specified part.
        /// </summary>
        /// <param name="partIndex">Index of the part.</param>
        public void RemovePartAt(int partIndex)
        {
            Parts.RemoveAt(partIndex);
        }
        /// <summary>
        /// Adds the specified coordinate.
        /// </summary>
        /// <param name="coordinate">Instance of <see cref="Coordinate"/>.</param>
        public override void AddCoordinate(Coordinate coordinate)
        {
            if (coordinate == null)
                throw new ArgumentNullException("coordinate");

            // With no current part, the coordinate starts a new part, and that part does not go
            // through MakeRing here.
            if (CurrentPartIndex < 0)
            {
                Parts.Add(new CoordinateCollection(coordinate));
                CurrentPartIndex = Parts.Count - 1;
            }
            else
            {
                CurrentPart.Add(coordinate);
            }
            // For a ring, this points at the last real vertex rather than the closing repeat. For
            // example, 5 stored coordinates give index 3.
            CurrentCoordinateIndex = CurrentPart.IsARing ? CurrentPart.Count - 2 : CurrentPart.Count - 1;
        }

        /// <summary>
        /// Adds the specified coordinate collection.
        /// </summary>
        /// <param name="coordinates">Instance of <see cref="CoordinateCollection"/>.</param>
        public override void AddCoordinates(CoordinateCollection coordinates)
        {
            if (coordinates == null)
                throw new ArgumentNullException("coordinates");
            // An empty collection changes nothing, including the current indexes.
            if (coordinates.Count == 0)
                return;
            if (CurrentPartIndex < 0)
            {
                Parts.Add(coordinates);
                CurrentPartIndex = Parts.Count - 1;
            }
            else
            {
                CurrentPart.AddRange(coordinates);
            }
            CurrentCoordinateIndex = CurrentPart.Count - 1;
        }

        /// <summary>
        /// Inserts the specified coordinate.
        /// </summary>
        /// <param name="coordinate">Instance of <see cref="Coordinate"/>.</param>
        public override void InsertCoordinate(Coordinate coordinate)
        {
            if (coordinate == null)
                throw new ArgumentNullException("coordinate");
            // The method falls back to appending when there is no current part, the part has fewer
            // than 2 coordinates, there is no current coordinate, or the index is past the end.
            if (CurrentPartIndex < 0 || CurrentPart.Count < 2 || CurrentCoordinateIndex < 0 || CurrentCoordinateIndex == CurrentPart.Count)
            {
                AddCoordinate(coordinate);
            }
            else
            {
                CurrentPart.Insert(CurrentCoordinateIndex, coordinate);
            }
        }

        /// <summary>
        /// Inserts the specified coordinate collection.
        /// </summary>
        /// <param name="coordinates">Instance of <see cref="CoordinateCollection"/>.</param>
        public override void InsertCoordinates(CoordinateCollection coordinates)
        {
            if (coordinates == null)
                throw new ArgumentNullException("coordinates");
            if (coordinates.Count == 0)
                return;

            if (CurrentPartIndex < 0 || CurrentPart.Count < 2 || CurrentCoordinateIndex < 0 || CurrentCoordinateIndex == CurrentPart.Count)
            {
                AddCoordinates(coordinates);
            }
            else
            {
                CurrentPart.InsertRange(CurrentCoordinateIndex, coordinates);
            }
        }

        /// <summary>
        /// Gets or sets the index of the current coordinate.
        /// </summary>
        public override int CurrentCoordinateIndex
        {
            get
            {
                return base.CurrentCoordinateIndex;
            }
            set
            {
                // The equality check runs before clamping, so a value of Count can still be stored
                // if the current index already equals it.
                if (CurrentCoordinateIndex == value)
                    return;
                // With no current part, the index is forced to -1 whatever value is given.
                if (CurrentPartIndex < 0)
                {
                    base.CurrentCoordinateIndex = -1;
                    return;
                }
                // For a part with more than 2 coordinates, an index equal to Count is pulled back
                // to the last coordinate. For example, Count 5 and value 5 give 4.
                if (CurrentPart.Count > 2 && value == CurrentPart.Count)
                {
                    value--;
                }
                base.CurrentCoordinateIndex = value;
            }
        }

        #endregion
    }
}
