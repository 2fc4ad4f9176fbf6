/*
 * Converts map coordinates to integer coordinates through the mobile service's native handle, and
 * writes geometries to a compact binary form built on those integers. The origin and scale
 * properties and each ToInt overload query the native cache on every call, so nothing is cached
 * here. Writing enters through the Geometry dispatcher, which hands off to a writer for each
 * geometry type. The multipoint, polyline and polygon writers emit a flags word, the integer
 * extent, the point count and an optional part table. They then write each coordinate, as a 16-bit
 * offset from the extent minimum when the extent can be compressed and in full otherwise.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	public sealed class PrecisionSystem
	{
		MobileService m_mobileService;
		internal PrecisionSystem(MobileService mobileService)
		{
			m_mobileService = mobileService;
		}

		public double XOrigin
		{
			get
			{
				double value = 0;
				MobileCoreApi.MobileServiceCache_QueryXOrigin(m_mobileService.NativeHandle, ref value);
				return value;
			}
		}

		public double YOrigin
		{
			get
			{
				double value = 0;
				MobileCoreApi.MobileServiceCache_QueryYOrigin(m_mobileService.NativeHandle, ref value);
				return value;
			}
		}

		public double XYScale
		{
			get
			{
				double value = 0;
				MobileCoreApi.MobileServiceCache_QueryXYScaleFactor(m_mobileService.NativeHandle, ref value);
				return value;
			}
		}

		internal CoreCoordinate ToInt(double x, double y)
		{
			// x and y are local copies, so passing them by ref cannot change the caller's values.
			CoreCoordinate coordinate = new CoreCoordinate();
			MobileCoreApi.MobileServiceCache_ToInt(m_mobileService.NativeHandle, ref coordinate, ref x, ref y);
			return coordinate;
		}

		internal CoreCoordinate ToInt(Geometries.Coordinate coordinate)
		{
			return ToInt(coordinate.X, coordinate.Y);
		}

		internal CoreEnvelope ToInt(Geometries.Envelope envelope)
		{
			// Rejects null before the native call, which then fills a new CoreEnvelope from the
			// map envelope.
			if (envelope == null)
				throw new ArgumentNullException("envelope");
			CoreEnvelope ret = new CoreEnvelope();
			MobileCoreApi.MobileServiceCache_ToInt(m_mobileService.NativeHandle, ret, envelope);
			return ret;
		}

		internal void WriteCompressedBinary(BinaryWriter bw, Geometries.Geometry g)
		{
			// Geometry types other than these four match no case and write nothing.
			switch (g.GeometryType)
			{
				case Geometries.GeometryType.Point:
					WriteCompressedBinary(bw, g as Geometries.Point);
					break;
				case Geometries.GeometryType.Multipoint:
					WriteCompressedBinary(bw, g as Geometries.Multipoint);
					break;
				case Geometries.GeometryType.Polyline:
					WriteCompressedBinary(bw, g as Geometries.Polyline);
					break;
				case Geometries.GeometryType.Polygon:
					WriteCompressedBinary(bw, g as Geometries.Polygon);
					break;
			}
		}

		void WriteCompressedBinary(BinaryWriter bw, CoreEnvelope envelope)
		{
			// Writes the minimum corner in full, then the maximum corner either in full or, when
			// CanCompress holds, as the width and height cast to ushort. For example, MinX 5000
			// and MaxX 5300 write 5000 and then 300. A reader needs the flags word to know which
			// layout follows.
			bw.Write(envelope.MinX);
			bw.Write(envelope.MinY);
			if (!envelope.CanCompress)
			{
				bw.Write(envelope.MaxX);
				bw.Write(envelope.MaxY);
			}
			else
			{
				bw.Write((ushort)(envelope.MaxX - envelope.MinX));
				bw.Write((ushort)(envelope.MaxY - envelope.MinY));
			}
		}

		internal void WriteCompressedBinary(BinaryWriter bw, Geometries.Point point)
		{
			// A point gets no flags word and no extent, and the null envelope makes the coordinate
			// writer emit X and Y in full.
			WriteCompressedBinary(bw, ToInt(point.Coordinate), null);
		}

		internal void WriteCompressedBinary(BinaryWriter bw, Geometries.Multipoint multipoint)
		{
			CoreEnvelope envelope = ToInt(multipoint.GetExtent());
			// Flag value 2 marks a compressible extent. Multipoints never set value 1 because they
			// write no part table.
			ushort geometryType = 0;
			if (envelope.CanCompress)
			{
				geometryType |= 2;
			}
			bw.Write(geometryType);
			WriteCompressedBinary(bw, envelope);
			int pointCount = multipoint.Coordinates.Count;
			bw.Write(pointCount);
			WriteCompressedBinary(bw, multipoint.Coordinates, envelope);
		}

		internal void WriteCompressedBinary(BinaryWriter bw, Geometries.Polyline polyline)
		{
			CoreEnvelope envelope = ToInt(polyline.GetExtent());
			ushort geometryType = 0;
			ushort partCount = (ushort)polyline.Parts.Count;
			// Value 1 marks a single-part geometry, whose part table is then omitted. Zero parts
			// set no bit and also write no table.
			if (partCount == 1)
				geometryType |= 1;
			if (envelope.CanCompress)
				geometryType |= 2;
			bw.Write(geometryType);
			WriteCompressedBinary(bw, envelope);
			int pointCount = polyline.PointCount;
			bw.Write(pointCount);
			// The part table is a ushort part count followed by each part's point count, and it
			// comes before any coordinate.
			if (partCount > 1)
			{
				bw.Write(partCount);
				foreach (Geometries.CoordinateCollection part in polyline.Parts)
				{
					bw.Write(part.Count);
				}
			}
			WriteCompressedBinary(bw, polyline.Parts, envelope);
		}

		internal void WriteCompressedBinary(BinaryWriter bw, Geometries.Polygon polygon)
		{
			// Uses the same stream order as the polyline writer: flags, extent, total point count,
			// optional part table, then coordinates.
			CoreEnvelope envelope = ToInt(polygon.GetExtent());
			ushort geometryType = 0;
			ushort partCount = (ushort)polygon.Parts.Count;
			if (partCount == 1)
				geometryType |= 1;
			if (envelope.CanCompress)
				geometryType |= 2;
			bw.Write(geometryType);
			WriteCompressedBinary(bw, envelope);
			int pointCount = polygon.PointCount;
			bw.Write(pointCount);
			if (partCount > 1)
			{
				bw.Write(partCount);
				foreach (Geometries.CoordinateCollection part in polygon.Parts)
				{
					bw.Write(part.Count);
				}
			}
			WriteCompressedBinary(bw, polygon.Parts, envelope);
		}

		internal void WriteCompressedBinary(BinaryWriter bw, CoreCoordinate coordinate, CoreEnvelope envelope)
		{
			// Offsets from the envelope minimum are written as ushorts, so MinX 1000 and X 1250
			// write 250. A reader can only rebuild the value from the extent written in the same
			// header.
			if (envelope != null && envelope.CanCompress)
			{
				bw.Write((ushort)(coordinate.X - envelope.MinX));
				bw.Write((ushort)(coordinate.Y - envelope.MinY));
			}
			else
			{
				bw.Write(coordinate.X);
				bw.Write(coordinate.Y);
			}
		}

		internal void WriteCompressedBinary(BinaryWriter bw, Geometries.CoordinateCollection coordinates, CoreEnvelope envelope)
		{
			foreach (Geometries.Coordinate wc in coordinates)
			{
				// Each coordinate is converted on its own, which costs one native call per point.
				CoreCoordinate c = ToInt(wc);
				WriteCompressedBinary(bw, c, envelope);
			}
		}

		internal void WriteCompressedBinary(BinaryWriter bw, IEnumerable<Geometries.CoordinateCollection> parts, CoreEnvelope envelope)
		{
			foreach (Geometries.CoordinateCollection coordinates in parts)
			{
				WriteCompressedBinary(bw, coordinates, envelope);
			}
		}
	}
}
