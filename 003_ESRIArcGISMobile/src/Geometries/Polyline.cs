/*
 * Holds a multipart line as a list of coordinate collections kept in the base geometry's Parts,
 * and adds validation, length, equality, cloning, editing and binary shape import and export on
 * top of them. The constructors and ImportFromEsriShape switch RaiseGeometryChangedEvent off while
 * they fill Parts and switch it back on afterwards. GetLength caches its sum in m_length, and
 * OnGeometryChanged sets that cache back to -1 so the next call recomputes it. The editing methods
 * append or insert at CurrentPartIndex and CurrentCoordinateIndex, and start a new part when no
 * part is current. ExportToEsriShape writes the type code, extent, part and point counts, part
 * start offsets and x/y pairs in that order; ImportFromEsriShape reads the same layout starting at
 * the extent.
 */
using System;
using System.IO;
using System.Collections.Generic;

using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Geometries
{
	/// <summary>
	/// Represents a collection of multipart  <link ESRI.ArcGIS.Mobile.Geometries.Coordinate>
	/// </summary>
	[Serializable]
	public sealed class Polyline : Geometry
	{
        // Fields and constants
        // private
        private double m_length = -1;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the New <link ESRI.ArcGIS.Mobile.Geometries.Polyline> class.
        /// </summary>
		public Polyline():base() 
		{
		}
		/// <summary>
		/// Initializes a new instance of the <link ESRI.ArcGIS.Mobile.Geometries.Polyline> class based on 
		/// the specified <link ESRI.ArcGIS.Mobile.Geometries.CoordinateCollection>.
		/// </summary>
		/// <param name="part">The specified <link ESRI.ArcGIS.Mobile.Geometries.Part> of a <link ESRI.ArcGIS.Mobile.Geometries.Polyline>.</param>
        public Polyline(CoordinateCollection part)
            : this()
		{
            // Change notifications are switched off while the single part is added and switched
            // back on afterwards; a null part makes AddPart throw.
            RaiseGeometryChangedEvent = false;
            AddPart (part);
            RaiseGeometryChangedEvent = true;
		}

		
        /// <summary>
        /// partCounts holds the number of coordinates in each part, and xyValues holds the x,y
        /// values of all parts back to back. For partCounts {2, 3} the first part takes 4 doubles
        /// from position 0 and the second takes 6 doubles from position 4, which leaves pos at 10.
        /// </summary>
        internal Polyline(int[] partCounts, double[] xyValues) : this()
		{
			int pos = 0;
            RaiseGeometryChangedEvent = false;
			foreach (int partCount in partCounts)
			{
				// Each coordinate takes two doubles, so the slice is twice the coordinate count
				// long.
				int count = partCount * 2;
				AddPart (new CoordinateCollection(xyValues, pos, count));

				pos += count;
			}
            RaiseGeometryChangedEvent = true;
		}

		/// <summary>
		/// Initializes a new instance of the <link ESRI.ArcGIS.Mobile.Geometries.Polyline> class based on 
		/// a collection of the part s of a <link ESRI.ArcGIS.Mobile.Geometries.Polyline>.
		/// </summary>
        /// <param name="parts">The collection of parts of a <link ESRI.ArcGIS.Mobile.Geometries.Polyline>.</param>
        public Polyline(IEnumerable<CoordinateCollection> parts)
            : this()
		{
            // Parts are added in enumeration order with notifications suppressed; a null part
            // makes AddPart throw.
            RaiseGeometryChangedEvent = false;
            foreach (CoordinateCollection part in parts)
            {
                AddPart(part);
            }
            RaiseGeometryChangedEvent = true;
		}

        #endregion

        // public - Methods

        #region Methods

        #region IDisplayable Members

        protected override void OnGeometryChanged(GeometryChangedEventArgs e)
        {
            // The cached length is marked stale first, and base.OnGeometryChanged runs in the
            // finally so listeners are still notified.
            try
            {
                m_length = -1;
            }
            finally
            {
                base.OnGeometryChanged(e);
            }
        }

        public override GeometryType GeometryType 
        { 
			get
			{ 
				return ESRI.ArcGIS.Mobile.Geometries.GeometryType.Polyline;
			}
		}
		

		internal override ShapeType ESRIShapeType 
        { 
			get
			{ 
				return ShapeType.Polyline;
			}
		}
		public override string ToString()
		{
			return Properties.Resources.GeometryType_Polyline; 
		}
		
		/// <summary>
		/// True when there are no parts or when every part has zero coordinates; a single non-empty
		/// part makes it false.
		/// </summary>
		public override bool IsEmpty
		{
			get
			{
				if (Parts.Count < 1)
				{
					return true;
				}

				for (int i = 0; i < Parts.Count; i++)
				{
					if (Parts[i].Count > 0)
						return false;
				}
				
				return true;
			}
		}


		/// <summary>
		/// Valid only if the base check passes, there is at least one part, and every part has at
		/// least two coordinates by both Count and SafeCount.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				if (!base.IsValid)
				{
					return false;
				}

				if (Parts.Count < 1 )
				{
					return false;
				}

				foreach (CoordinateCollection part in Parts)
				{
                    if (part.Count < 2 || part.SafeCount < 2)
					{
						return false;
					}
				}
				return true;
			}
		}


		/// <summary>
		/// Returns false at once for an invalid line. Otherwise it removes duplicated coordinates
		/// from each part, drops parts left with fewer than two coordinates, and reports validity
		/// again, which is false if every part was dropped.
		/// </summary>
		public override bool Validate()
		{
			if (!IsValid)
			{
				return false;
			}

			// Now, remove duplicates
            for (int n = Parts.Count - 1; n >= 0; n--)
			{
				// Walking the parts backwards keeps RemoveAt from shifting parts that have not
				// been visited yet.
				Parts[n].RemoveDuplicatedCoordinates();
				if (Parts[n].Count < 2)
				{
					Parts.RemoveAt(n);
				}
			}

			// Returns whether this is valid or not.
			return IsValid;
		}

        public override GeometryDimension Dimension
        {
            get
            {
                return GeometryDimension.Line;
            }
        }

        public override GeometryDimension BoundaryDimension
        {
            get
            {
                return GeometryDimension.Point;
            }
        }

		/// <summary>
		/// Total coordinates across all parts; ExportToEsriShape writes it as the point count in
		/// the header.
		/// </summary>
		internal int PointCount
		{
			get
			{				
				int count = 0;
				foreach(CoordinateCollection part in Parts)
				{
					count += part.Count;					
				}
				return count;
			}
		}


		/// <summary>
		/// Reads the record that follows the shape type: four extent doubles that are discarded,
		/// the part and point counts, one start index per part, then x/y double pairs. Existing
		/// parts are cleared first, and notifications stay off until the finally, even when
		/// InvalidDataException is thrown partway through.
		/// </summary>
		protected override void ImportFromEsriShape(BinaryReader br)
		{
			// Disable geometry changed event
            RaiseGeometryChangedEvent = false;
			try
			{
                Clear();

                // min x, y and max x, y;  we ignore these values.
                br.ReadDouble(); // min x
                br.ReadDouble(); // min y
                br.ReadDouble(); // max x
                br.ReadDouble(); // max y
				
				//shapeinfo numParts, numPoints;
				int numParts = br.ReadInt32();
				int numPoints = br.ReadInt32();

				if (numParts < 0 || numPoints < 0)
				{
					throw new InvalidDataException();
				}

				Stream stream = br.BaseStream;
				if (stream != null && stream.CanSeek)
				{
					long remaining = stream.Length - stream.Position;
					// On a seekable stream the header counts are checked against the bytes left,
					// at 4 per part index and 16 per point; for 2 parts and 5 points at least 88
					// bytes must remain. The long casts keep the products from overflowing int.
					if ((long)numParts * 4L + (long)numPoints * 16L > remaining)
					{
						throw new InvalidDataException();
					}
				}

				int[] partIndexes = new int[numParts];
				for (int n = 0; n < numParts; n++)
				{
					int partIndex = br.ReadInt32();
					// Start indexes must lie in 0..numPoints and never decrease, so no part's
					// range below can have a negative length.
					if (partIndex < 0 || partIndex > numPoints
						|| (n > 0 && partIndex < partIndexes[n - 1]))
					{
						throw new InvalidDataException();
					}
					partIndexes[n] = partIndex;
				}
				int partIndexPosition;
				int currentPartIndex = 0;

				// Add the final point at n to the part ...
				while (currentPartIndex < numParts)
				{
					// Check for last part
					if (currentPartIndex  + 1 == numParts)
					{
						// The last part runs to numPoints and every other part ends where the next
						// one starts; for start indexes {0, 3} and 7 points the parts get 3 and 4
						// coordinates.
						partIndexPosition = numPoints;
					}
					else
					{
						partIndexPosition = partIndexes[currentPartIndex + 1];
					}
					
					CoordinateCollection shapeinfoPart = new CoordinateCollection();
					for (int n = partIndexes[currentPartIndex]; n < partIndexPosition; n++)
					{
						double x = br.ReadDouble();
						double y = br.ReadDouble();
						Coordinate coord = new Coordinate(x, y);
						shapeinfoPart.Add(coord);
					}
					AddPart (shapeinfoPart);

					// Iterate to the next part
					currentPartIndex++;
				}
			}
			finally
			{
                RaiseGeometryChangedEvent = true;
            }
        }


		/// <summary>
		/// Writes the shape type as an int, the extent from GetExtent, the part count, the point
		/// count, each part's starting offset, and then every coordinate as an x,y double pair.
		/// </summary>
		public override Byte[] ExportToEsriShape()
		{
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter bw = new BinaryWriter(ms))
			{
				bw.Write((int)ESRIShapeType);
				Envelope extent = GetExtent();
				bw.Write(extent.MinX);
				bw.Write(extent.MinY);
				bw.Write(extent.MaxX);
				bw.Write(extent.MaxY);
				int numParts = Parts.Count;
				bw.Write((int)numParts);
				int pointCount = PointCount;
				bw.Write((int)pointCount);
				int ctr;
				int offsetAccumulated;
				// Write parts array
				for (ctr = 0, offsetAccumulated = 0; 
					ctr < numParts; 
					ctr++)
				{
					// Offsets are running totals of the sizes of earlier parts; parts of 3 and 4
					// coordinates give offsets 0 and 3, with a point count of 7.
					bw.Write(offsetAccumulated);
					offsetAccumulated += Parts[ctr].Count;
				}
				// Write points sequence.
				foreach (CoordinateCollection part in Parts)
				{
					foreach (Coordinate pnt in part)
					{
						bw.Write(pnt.X);
						bw.Write(pnt.Y);
					}
				}
				
				return ms.ToArray();
			}
        }

        /// <summary>
        /// Sums the distance between each consecutive pair of coordinates in every part, so a part
        /// of 4 coordinates adds 3 distances and a part with fewer than 2 adds nothing. The result
        /// stays in m_length until OnGeometryChanged resets it to -1.
        /// </summary>
        public double GetLength()
        {
            if (m_length < 0)
            {
                double length = 0;
                int p = 0, pn = Parts.Count;
                while (p < pn)
                {
                    CoordinateCollection part = Parts[p];
                    int point = 0, pointn = part.Count;
                    if (pointn >= 2)
                    {
                        point = 1;
                        while (point < pointn)
                        {
                            length += part[point - 1].Distance(part[point]);
                            point++;
                        }
                    }

                    p++;
                }

                m_length = length;
            }

            return m_length;
        }
#endregion


        #endregion

        #region IGeometry Members

        /// <summary>
        /// Equal when other is a Polyline with the same number of parts and, for every part of this
        /// line, some part of other has the same size and compares equal once both are sorted.
        /// Sorting makes coordinate order inside a part irrelevant, and part order is ignored as
        /// well.
        /// </summary>
        public override bool Equals(IGeometry other)
        {
        	if(other == null)
        	{
        		return false;
        	}
        	
        	Polyline second = other as Polyline;
        	if(second == null)
        	{
        		return false;
        	}
        	
        	if (PartCount != second.PartCount)
        		return false;

        	// Loop through the parts and coordinates
        	for (int p = 0; p < PartCount; p++)
        	{
	        	CoordinateCollection firstPart = new CoordinateCollection(this.GetPart(p));  
	        	
	        	// Sort the coordinate collection so they're in the same order (0, 0), (0, 2) etc.
	        	firstPart.Sort();
	        	// Compare them.
        		bool matches = false;
        		int count2 = second.PartCount;
        		for (int n = 0 ; n < count2; n++)
        		{
		        	CoordinateCollection secondPart = new CoordinateCollection(second.GetPart(n));
		        	if (firstPart.Count == secondPart.Count)
		        	{
			        	secondPart.Sort();
		        		if (firstPart.Equals(secondPart))
		        		{
		        			matches = true;
		        			break;
		        		}
		        	}
        		}
        		if (!matches)
        		{
					return false;
        		}
        	}
        	// Since the virtue of a line string is primarly the coordinate collection, test that only
        	return true;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Each part is cloned into the new line with notifications off, and the finally restores
        /// the flag even if a part's Clone throws.
        /// </summary>
        public override object Clone()
        {
            Polyline clone = new Polyline();
			clone.RaiseGeometryChangedEvent = false;
			try 
			{
				foreach (CoordinateCollection part in Parts)
				{
					// Deep clone
					clone.AddPart((CoordinateCollection)part.Clone());
				}
			}
			finally 
			{
				clone.RaiseGeometryChangedEvent = true;
			}
			return clone;
        }
        #endregion

        #region IGeometry Members

        /// <summary>
        /// Removes every part; ImportFromEsriShape calls this before it reads new parts.
        /// </summary>
        public override void Clear()
        {
            Parts.Clear();
        }

        #endregion

        #region Parts

        public int PartCount
        {
            get { return Parts.Count; }
        }

        public CoordinateCollection GetPart(int partIndex)
        {
            return Parts[partIndex];
        }

        public void InsertPart(int partIndex, CoordinateCollection part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            Parts.Insert(partIndex, part);
        }

        public void AddPart(CoordinateCollection part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            Parts.Add(part);
        }

        public void RemovePartAt(int partIndex)
        {
            Parts.RemoveAt(partIndex);
        }
        #endregion

        #region IEditableGeometry Members

        /// <summary>
        /// With no current part, a new part holding the coordinate is created and made current;
        /// otherwise the coordinate is appended to the current part. Either way
        /// CurrentCoordinateIndex ends on the last coordinate of that part.
        /// </summary>
        public override void AddCoordinate(Coordinate coordinate)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException("coordinate");
            }

            if (CurrentPartIndex < 0)
            {
                Parts.Add(new CoordinateCollection(coordinate));
                CurrentPartIndex = (Parts.Count - 1);
            }
            else
            {
                CurrentPart.Add(coordinate);
            }
            CurrentCoordinateIndex = CurrentPart.Count - 1;
        }

        public override void AddCoordinates(CoordinateCollection coordinates)
        {
            // Just add them as a new part
            if (coordinates == null)
            {
                throw new ArgumentNullException("coordinates");
            }
            // An empty collection changes nothing, not even the current indexes.
            if (coordinates.Count == 0)
            {
                return;
            }
            if (CurrentPartIndex < 0)
            {
                Parts.Add(new CoordinateCollection(coordinates));
                CurrentPartIndex =  Parts.Count-1;
            }
            else
            {
                CurrentPart.AddRange(coordinates);
            }
            CurrentCoordinateIndex = CurrentPart.Count - 1;
        }


        /// <summary>
        /// Falls back to AddCoordinate when there is no current part, the current part is empty, no
        /// coordinate is current, or the current coordinate index is one past the end. Otherwise
        /// the coordinate goes in at the current coordinate index, and CurrentCoordinateIndex is
        /// not changed here.
        /// </summary>
        public override void InsertCoordinate(Coordinate coordinate)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException("coordinate");
            }

            if (CurrentPartIndex < 0
                || CurrentPart.Count == 0
                || CurrentCoordinateIndex < 0
                || CurrentCoordinateIndex == CurrentPart.Count)
            {
                AddCoordinate(coordinate);
                return;
            }

            CurrentPart.Insert(CurrentCoordinateIndex, coordinate);
        }

        /// <summary>
        /// Follows the same fallback rules as InsertCoordinate and ignores an empty collection;
        /// otherwise the whole range is inserted at the current coordinate index.
        /// </summary>
        public override void InsertCoordinates(CoordinateCollection coordinates)
        {
            if (coordinates == null)
            {
                throw new ArgumentNullException("coordinates");
            }
            if (coordinates.Count == 0)
            {
                return;
            }
            if (CurrentPartIndex < 0
                || CurrentPart.Count == 0
                || CurrentCoordinateIndex < 0
                || CurrentCoordinateIndex == CurrentPart.Count)
            {
                AddCoordinates(coordinates);
                return;
            }

            CurrentPart.InsertRange(CurrentCoordinateIndex, coordinates);
        }

        #endregion

    }
}
