using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Mobile.Geometries.Algorithms;

namespace ESRI.ArcGIS.Mobile.Geometries
{
	/// <summary>
	/// A Multipoint is a collection of coordinates.
	/// </summary>
	public sealed class Multipoint : Geometry
	{
		#region Construction

		/// <summary>
		/// Constructs a new instance of the Multipoint class.
		/// </summary>
		public Multipoint()
		{
			// Events are off while the only part is added, because OnGeometryChanged rejects
			// PartAdded.
			RaiseGeometryChangedEvent = false;

			Parts.Add(new CoordinateCollection());

			RaiseGeometryChangedEvent = true;
		}

		/// <summary>
		/// Constructs a new instance of the Multipoint class.
		/// </summary>
		/// <param name="coordinates">Collection used to define a multipoint.</param>
		public Multipoint(CoordinateCollection coordinates)
		{
			RaiseGeometryChangedEvent = false;

			Parts.Add(coordinates);

			RaiseGeometryChangedEvent = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the geometry type.
		/// </summary>
		public override GeometryType GeometryType
		{
			get
			{
				return GeometryType.Multipoint;
			}
		}

		/// <summary>
		/// Gets the Multipoint boundary dimension.
		/// </summary>
		public override GeometryDimension BoundaryDimension
		{
			get
			{
				return GeometryDimension.False;
			}
		}

		/// <summary>
		/// Gets the Multipoint ESRI ShapeType representation.
		/// </summary>
		internal override ShapeType ESRIShapeType
		{
			get { return ShapeType.Multipoint; }
		}

		/// <summary>
		/// Gets the resource string that represents the localized text of geometry type.
		/// </summary>
		/// <returns>The geometry type representation.</returns>
		public override string ToString()
		{
			return Properties.Resources.GeometryType_Multipoint;
		}

		internal override int[] GetPartCounts()
		{
			return new int[] { Coordinates.Count };
		}		

		/// <summary>
		/// Gets the Multipoint dimension representation.
		/// </summary>
		public override GeometryDimension Dimension
		{
			get { return GeometryDimension.Point; }

		}

		/// <summary>
		/// Gets a value indicating whether the Multipoint is an empty set.
		/// </summary>
		public override bool IsEmpty
		{
			get { return Coordinates.Count == 0; }

		}

		/// <summary>
		/// Coordaintes which make up the Multipoint.
		/// </summary>
		public CoordinateCollection Coordinates
		{
			// A multipoint keeps exactly one part, and every coordinate lives in part 0.
			get { return Parts[0]; }
		}

		#endregion

		#region Geometry Validation

		/// <summary>
		/// Checks the topological validity of a Multipoint geometry.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				// Valid only with exactly one part and at least one coordinate, so an empty
				// multipoint is not valid.
				if (!base.IsValid)
				{
					return false;
				}

				// must have 1 part
				if (Parts.Count != 1)
				{
					return false;
				}

				// must have 1 or more coordinate
				return (Parts[0].Count > 0);
			}
		}

		/// <summary>
		/// The method to validate a geometry.
		/// </summary>
		/// <returns>Returns true if the geometry is valid, returns false if the geometry is not valid.</returns>
		public override bool Validate()
		{
			return IsValid;
		}

		#endregion

		#region IGeometry Members

		/// <summary>
		/// Imports from an ESRI Shape byte array, which is read from a BinaryReader.
		/// </summary>
		/// <param name="br">BinaryReader which cantains ESRI Shape read from.</param>
		protected override void ImportFromEsriShape(System.IO.BinaryReader br)
		{
			// Expects br to be positioned after the shape type int, which ExportToEsriShape writes
			// first. What follows is four extent doubles, an Int32 count, then x,y double pairs.
			RaiseGeometryChangedEvent = false;
			try
			{
				Clear();

				// read and ignore bounding box
				br.ReadDouble();
				br.ReadDouble();
				br.ReadDouble();
				br.ReadDouble();

				// A zero or negative count reads no points.
				int intPoints = br.ReadInt32();

				CoordinateCollection coordinates = new CoordinateCollection();
				for (int i = 0; i < intPoints; i++)
				{
					double x = br.ReadDouble();
					double y = br.ReadDouble();

					coordinates.Add(new Coordinate(x, y));
				}

				Coordinates.AddRange(coordinates);
			}
			finally
			{
				RaiseGeometryChangedEvent = true;
			}
		}

		/// <summary>
		/// Exports to an ESRI Shape byte array for an external use.
		/// </summary>
		/// <returns>Returns ESRI Shape byte array.</returns>
		public override byte[] ExportToEsriShape()
		{
			// Layout: Int32 type, four extent doubles, Int32 count, then x,y doubles,
			// little-endian as BinaryWriter writes them. Three points take 4 + 32 + 4 + 48 = 88
			// bytes.
			System.IO.MemoryStream ms = new System.IO.MemoryStream();

			using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms))
			{
				// write ShapeType
				bw.Write((Int32)ESRIShapeType);

				// Write the minX, minY, maxX, and maxY to the file.
				Envelope extent = GetExtent();
				bw.Write(extent.MinX);
				bw.Write(extent.MinY);
				bw.Write(extent.MaxX);
				bw.Write(extent.MaxY);

				// Write the number of points to the file.
				bw.Write(Coordinates.Count);

				// Write the points to the file.
				foreach (Coordinate coordinate in Coordinates)
				{
					bw.Write(coordinate.X);
					bw.Write(coordinate.Y);
				}
			}

			return ms.ToArray();
		}

		#endregion

		/// <summary>
		/// Clone the multipoint geometry.
		/// </summary>
		/// <returns>Replica of the multipoint object.</returns>
		public override object Clone()
		{
			// Each coordinate is cloned. Events are suppressed while the replica is filled.
			Multipoint replica = new Multipoint();
			replica.RaiseGeometryChangedEvent = false;
			try
			{
				foreach (Coordinate coordinate in this.Coordinates)
				{
					replica.Coordinates.Add((Coordinate)coordinate.Clone());
				}
			}
			finally
			{
				replica.RaiseGeometryChangedEvent = true;
			}
			return replica;
		}

		/// <summary>
		/// Compares this geometry with another one to check for equality.
		/// </summary>
		/// <param name="other">The geometry to compare with.</param>
		/// <returns>True of both geometries are the same, otherwise false.</returns>
		public override bool Equals(IGeometry other)
		{
			if (other == null)
				return false;

			Multipoint multipoint = other as Multipoint;
			if (multipoint == null)
			{
				return false;
			}

			if (this.Coordinates.Count != multipoint.Coordinates.Count)
			{
				return false;
			}

			// Order is ignored because both collections are sorted before comparing. {(1,2),(3,4)}
			// equals {(3,4),(1,2)}, and duplicates must match in number.
			CoordinateCollection list0 = new CoordinateCollection(Coordinates);
			CoordinateCollection list1 = new CoordinateCollection(multipoint.Coordinates);
			list0.Sort();
			list1.Sort();
			return list0.Equals(list1);
		}

		/// <summary>
		/// Clears the content of the multipoint geometry.
		/// </summary>
		public override void Clear()
		{
			Coordinates.Clear();
		}

		/// <summary>
		/// Part-level changes break the single-part rule and throw. The finally block still lets
		/// the base handler see the event.
		/// </summary>
		protected override void OnGeometryChanged(GeometryChangedEventArgs e)
		{
			try
			{
				switch (e.GeometryChangedType)
				{
					case GeometryChangedType.PartAdded:
					case GeometryChangedType.PartMoved:
					case GeometryChangedType.PartDeleted:				
					case GeometryChangedType.Cleared:
						throw new InvalidOperationException(Properties.Resources.InvalidOperationException_InvalidMultipointOperation);

				}
			}
			finally
			{
				base.OnGeometryChanged(e);
			}		
		}

		/// <summary>
		/// Always part 0; assignments are ignored.
		/// </summary>
		public override int CurrentPartIndex
		{
			get
			{
				return 0;
			}
			set
			{
				// do nothing
			}
		}

		public override void AddCoordinate(Coordinate coordinate)
		{
			if (coordinate == null)
			{
				throw new ArgumentNullException("coordinate");
			}

			CurrentPart.Add(coordinate);
			// The current coordinate index moves to the added coordinate.
			CurrentCoordinateIndex = CurrentPart.Count - 1;
		}

		public override void AddCoordinates(CoordinateCollection coordinates)
		{
			if (coordinates == null)
			{
				throw new ArgumentNullException("coordinates");
			}

			if (coordinates.Count == 0)
				return;

			CurrentPart.AddRange(coordinates);
			CurrentCoordinateIndex = CurrentPart.Count - 1;
		}

		public override void InsertCoordinate(Coordinate coordinate)
		{
			if (coordinate == null)
			{
				throw new ArgumentNullException("coordinate");
			}

			// Inserts before the current coordinate. With an empty part, a negative index, or an
			// index at the end, the coordinate is appended instead.
			if (CurrentPart.Count == 0 || CurrentCoordinateIndex < 0 || 
				CurrentCoordinateIndex == CurrentPart.Count)
			{
				this.AddCoordinate(coordinate);
				return;
			}

			CurrentPart.Insert(CurrentCoordinateIndex, coordinate);
		}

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

			if (CurrentPartIndex < 0 || CurrentPart.Count == 0 ||
				CurrentCoordinateIndex < 0 || CurrentCoordinateIndex == CurrentPart.Count)
			{
				this.AddCoordinates(coordinates);
				return;
			}


			// The range goes before the current coordinate, and the current index is not changed.
			CurrentPart.InsertRange(CurrentCoordinateIndex, coordinates);
		}
	}
}
