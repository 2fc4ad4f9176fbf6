/*
 * Projected coordinate system backed by a native handle, with conversions done through
 * ProjectionCoreApi. Project runs the base step before the native projection, and Unproject runs
 * the native step before the base, so the two are mirror images.
 */
using System;

namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
	/// <summary>
	/// Defines a projected coordinate system.
	/// </summary>
	public class ProjectedCoordinateSystem : SpatialReference
	{
		internal ProjectedCoordinateSystem(IntPtr coordSysHandle, String coordinateSystemString)
			: base(coordSysHandle, coordinateSystemString)
		{
		}

		/// <summary>
		/// Gets geographic coordinate system associated witn projected coordinate system.
		/// </summary>
		internal override IntPtr GeogCSHandle
		{
			get
			{
				return ProjectionCoreApi.GetGeoGcsFromProjCS(NativeHandle);
			}
		}

		internal override void Project(double[,] coordinates)
		{
			if (coordinates == null)
				throw new ArgumentNullException("coordinates");

			base.Project(coordinates);

			// Passes the array's first-dimension length as the number of coordinates to convert in
			// place.
			ProjectionCoreApi.Project(NativeHandle, coordinates.GetLength(0), coordinates);
		}

		internal override void Unproject(double[,] coordinates)
		{
			if (coordinates == null)
				throw new ArgumentNullException("coordinates");

			ProjectionCoreApi.Unproject(NativeHandle, coordinates.GetLength(0), coordinates);

			base.Unproject(coordinates);
		}
	}
}
