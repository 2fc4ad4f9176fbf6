namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using ESRI.ArcGIS.Mobile.Geometries;
    using ESRI.ArcGIS.Mobile.MobileServices;

    /// <summary>
    /// Defines a spatial reference using a coordinate system.
    /// </summary>
    /// <seealso cref="GeographicCoordinateSystem"/>
    /// <seealso cref="ProjectedCoordinateSystem"/>
    public abstract class SpatialReference : IDisposable, IEquatable<SpatialReference>
    {
        #region Public static

        /// <summary>Creates new <see cref="SpatialReference"/> from the specified coordinate system string.</summary>
        /// <param name="coordinateString">A coordinate system string following ESRI format.</param>
        /// <returns>New spatial reference.</returns>
        /// <exception cref="ArgumentException">The specified string cannot be interpreted by the 
        /// coordinate-system API.</exception>
        /// <remarks>If the specified string is null or empty WGS84 string will be used.</remarks>
        /// <example> of spatial references strings:
        /// <code language="C#">
        /// // Geographic
        /// string coordinateString = 
        ///     "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
        /// 
        /// string coordinateString = 
        ///     "GEOGCS[\"GCS_Bogota\",DATUM[\"D_Bogota\",SPHEROID[\"International_1924\",6378388.0,297.0]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]"
        /// 
        /// // Projected
        /// string coordinateString = 
        ///     "PROJCS[\"UTM_Zone_1N\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"False_Easting\",500000.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",-159.0],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],UNIT[\"Meter\",1.0]]";
        /// 
        /// string coordinateString =
        ///     "PROJCS[\"Colombia_bogota_zone\",GEOGCS[\"GCS_Bogota\",DATUM[\"D_Bogota\",SPHEROID[\"International_1924\",6378388.0,297.0]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Lambert_Conformal_Conic\"],PARAMETER[\"False_Easting\",1000000.0],PARAMETER[\"False_Northing\",1000000.0],PARAMETER[\"Central_Meridian\",-74.08091666666666],PARAMETER[\"Standard_Parallel_1\",4.624333333333333],PARAMETER[\"Scale_Factor\",1.0],PARAMETER[\"Latitude_Of_Origin\",4.624333333333333],UNIT[\"Meter\",1.0]]";
        /// </code>
        /// </example>
        public static SpatialReference Create(String coordinateString)
        {
            // Null and empty fall back to WGS84, so this method never returns null.
            if (String.IsNullOrEmpty(coordinateString))
            {
                coordinateString = GeographicCoordinateSystem.Wgs1984String;
            }

            //Remove any tabs, new lines and carriage returns from coordinate string xml
            coordinateString = coordinateString.Replace("\t", "");
            coordinateString = coordinateString.Replace("\n", "");
            coordinateString = coordinateString.Replace("\r", "");

            // Create native handle
            IntPtr nativeHandle = ProjectionCoreApi.CreateCoordSys(coordinateString);

            // Check validity
            if (0 == ProjectionCoreApi.IsValid(nativeHandle))
            {
                throw new ArgumentException(Properties.Resources.InvalidOperationException_InvalidCoordinateSystem, coordinateString);
            }

            // Create
            SpatialReference sr;

            // Geographic is tested before projected. A valid handle that is neither ends in the
            // exception below. The instance keeps the stripped string, so equality and hashing
            // treat definitions that differ only in tabs or line breaks as the same.
            if (1 == ProjectionCoreApi.IsGeoCoordSys(nativeHandle))
            {
                // GeogCS
                sr = new GeographicCoordinateSystem(nativeHandle, coordinateString);
            }
            else if (1 == ProjectionCoreApi.IsPrjCoordSys(nativeHandle))
            {
                // ProjCS
                sr = new ProjectedCoordinateSystem(nativeHandle, coordinateString);
            }
            else
            {
                throw new ArgumentException(Properties.Resources.InvalidOperationException_InvalidCoordinateSystem, coordinateString);
            }

            return sr;
        }

        /// <summary>Creates new <see cref="SpatialReference"/> from the specified mobile service.</summary>
        /// <param name="mobileService">Mobile service.</param>
        /// <returns>New spatial reference.</returns>
        internal static SpatialReference Create(MobileService mobileService)
        {
            String csString = MobileCoreApi.MobileServiceCache_GetCoordinateSystem(mobileService.NativeHandle);
            // A null or empty string from the cache falls back to WGS84 inside Create. An
            // unreadable one throws ArgumentException before any transformation is read.
            SpatialReference sr = Create(csString);

            int transCount = MobileCoreApi.MobileServiceCache_GetGeoTransformationCount(mobileService.NativeHandle);

            // A negative count from the cache would make this constructor throw
            // ArgumentOutOfRangeException. Zero gives an empty list and the loop does not run.
            List<Wgs84GeoTransformation> transformations = new List<Wgs84GeoTransformation>(transCount);

            for (int i = 0; i < transCount; i++)
            {
                IntPtr handle = MobileCoreApi.MobileServiceCache_GetGeoTransformation(mobileService.NativeHandle, i);
                // Each cached transformation is bound to the geographic part of the new reference.
                // For a projected system that is the handle of its geographic coordinate system,
                // not the projected handle itself.
                Wgs84GeoTransformation tmp = new Wgs84GeoTransformation(handle, sr.GeogCSHandle);
                transformations.Add(tmp);
            }

            if (transformations.Count > 0)
            {
                // The default GeoSystem will be the one that has CurrentGeoTransformationIndex equal to 0
                transformations.Sort();

                // The constructor already put a default transformation at index 0. Clearing it
                // keeps that default from staying ahead of the cached ones. The current index
                // stays at 0, so once the loop below runs, the first transformation in sorted
                // order becomes current. When the cache reports no transformations this block is
                // skipped and the default stays current.
                sr.GeoTransformations.Clear();

                foreach (Wgs84GeoTransformation transformation in transformations)
                {
                    sr.GeoTransformations.Add(transformation);
                }
            }

            return sr;
        }
        #endregion

        #region Private, Protected members
        /// <summary>Native handle.</summary>
        private IntPtr m_nativeHandle = IntPtr.Zero;

        /// <summary>Coordinate system string.</summary>
        private String m_coordinateSystemString;

        /// <summary>Unit.</summary>
        private Unit m_unit;

        /// <summary>Index for the current GeoTransformation and the associated <see cref="GeoTransformations"/> collection.</summary>
        private int m_currentGeoTransformationIndex = -1;

        /// <summary>Collection of transformations from current spatial reference to other spatial reference.</summary>
        private Collection<Wgs84GeoTransformation> m_geoTransformations;

        #endregion

        #region Construction/Destruction
        /// <summary>Creates new <see cref="SpatialReference"/> from the specified coordinate system handle and 
        /// coordinate system string.</summary>
        /// <param name="csHandle">Valid native handle for coordinate system.</param>
        /// <param name="csString">Valid coordinate system string.</param>
        internal SpatialReference(IntPtr csHandle, String csString)
        {
            m_nativeHandle = csHandle;
            m_coordinateSystemString = csString;
            
            // A default transformation is added and made current so that a new reference can
            // convert coordinates right away. CurrentGeoTransformation is null only when the index
            // is -1.
            m_geoTransformations = new Collection<Wgs84GeoTransformation>();
            // Add a default GeoTransformation
            m_geoTransformations.Add(new Wgs84GeoTransformation(this));
            // Set the default GeoTransformation to the first element
            m_currentGeoTransformationIndex = 0;
        }

        /// <summary>In case the user did not dispose this object, this will clean the memory.</summary>
        ~SpatialReference()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization. It
            // releases the native handle the same way.
            Dispose(false);
        }

        #endregion

        #region Public methods ( + utility )
        #region Operators overloading, GetHashCode, Equals
        /// <summary>Returns whether two spatial references are equal.</summary>
        /// <param name="a">First spatial reference.</param>
        /// <param name="b">Second spatial reference.</param>
        /// <returns>Returns true if both references are equal.</returns>
        public static Boolean operator ==(SpatialReference a, SpatialReference b)
        {
            // ReferenceEquals is used instead of == so these checks do not call this operator
            // again and recurse. Two nulls compare equal here.
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }

            if (Object.ReferenceEquals(a, null) || Object.ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }

        /// <summary>Returns whether two spatial references are different.</summary>
        /// <param name="a">First spatial reference.</param>
        /// <param name="b">Second spatial reference.</param>
        /// <returns>Returns true if both references are different.</returns>
        public static Boolean operator !=(SpatialReference a, SpatialReference b)
        {
            return !(a == b);
        }

        /// <summary>Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.</summary>
        /// <returns>A hash code for the current <see cref="SpatialReference"/> based on its <see cref="CoordinateSystemString"/>.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the stored definition string, which Create has already stripped
            // of tabs and line breaks.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(m_coordinateSystemString);
        }

        /// <summary>Determines whether this instance is equal to the specified object.</summary>
        /// <remarks>See <see cref="Equals(SpatialReference)"/>.</remarks>
        /// <param name="obj">The object to compare with this spatial reference.</param>
        /// <returns>true if the obj is equal to this spatial reference, otherwise false.</returns>
        public override Boolean Equals(Object obj)
        {
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }

            // For an object that is not a SpatialReference, the cast yields null and
            // Equals(SpatialReference) returns false.
            SpatialReference other = obj as SpatialReference;
            return Equals(other);
        }

        /// <summary>Determines whether this instance is equal to the specified spatial reference.</summary>
        /// <remarks>
        /// <para>
        /// Equality is based on the <see cref="CoordinateSystemString"/> matching, regardless of the case.
        /// </para>
        /// </remarks>
        /// <param name="other">The spatial reference to compare with this instance.</param>
        /// <returns>true if value of obj is equal to this spatial reference, otherwise false.</returns>
        public Boolean Equals(SpatialReference other)
        {
            if (Object.ReferenceEquals(other, null))
            {
                return false;
            }

            // The comparison ignores case, so two definitions that differ only in letter case are
            // equal.
            return (String.Compare(CoordinateSystemString, other.CoordinateSystemString, true) == 0);
        }
        #endregion

        #region Project(), Unproject()
        /// <summary>Projects an array of geometry coordinates from the source spatial coordinate system to the target spatial coordinate system.</summary>
        /// <param name="coordinates">An array of geometry coordinates to project. A MxN matrix where M equals number of points and N is 2 (x,y) or 3 (x,y,z).</param>
        /// <exception cref="ArgumentNullException"><paramref name="coordinates"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        internal virtual void Project(Double[,] coordinates)
        {
            // Project it using the current transformation
            if (null == coordinates)
            {
                throw new ArgumentNullException("coordinates");
            }

            if (null == CurrentGeoTransformation)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_NoCurrentGeoTransformationDefined);
            }

            // The array is converted in place, and the caller reads the results back out of it.
            // Project runs the transformation with Gcs1ToGcs2, Unproject with Gcs2ToGcs1, and
            // FromWgs84 and ToWgs84 rely on that pairing.
            CurrentGeoTransformation.Gcs1ToGcs2(coordinates);
        }

        /// <summary>Projects an array of geometry coordinates from the target spatial coordinate system to the source spatial coordinate system. In other words converts coordinates back from the Target to the Source.</summary>
        /// <param name="coordinates">An array of geometry coordinates to project. A MxN matrix where M equals number of points and N is 2 (x,y) or 3 (x,y,z).</param>
        /// <exception cref="ArgumentNullException"><paramref name="coordinates"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        internal virtual void Unproject(Double[,] coordinates)
        {
            // Unproject it using the inverted transformation
            if (null == coordinates)
            {
                throw new ArgumentNullException ("coordinates");
            }

            if (null == CurrentGeoTransformation)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_NoCurrentGeoTransformationDefined);
            }

            CurrentGeoTransformation.Gcs2ToGcs1(coordinates);
        }
        #endregion

        #region ToWgs84(), FromWgs84()
        /// <summary>Converts a source coordinate to a WGS84 coordinate.</summary>
        /// <param name="coordinate">The source coordinate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="coordinate"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public Coordinate ToWgs84(Coordinate coordinate)
        {
            if (null == coordinate)
            {
                throw new ArgumentNullException("coordinate");
            }

            // Unproject (convert to WGS84)
            Double[,] tmp = new Double[1, 2] { { coordinate.X, coordinate.Y } };

            // The array has two columns, so only X and Y are converted and returned.
            this.Unproject(tmp);
            return new Coordinate(tmp[0, 0], tmp[0, 1]);
        }

        /// <summary>Converts an array of source coordinates to WGS84 coordinates.</summary>
        /// <param name="coordinates">An array of source coordinates.</param>
        /// <exception cref="ArgumentNullException"><paramref name="coordinates"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public CoordinateCollection ToWgs84(IList<Coordinate> coordinates)
        {
            if (null == coordinates)
            {
                throw new ArgumentNullException("coordinates");
            }

            // Unproject (convert to WGS84)
            Double[,] tmp = new Double[coordinates.Count, 2];

            // An empty list gives a 0 × 2 array and an empty collection. A null element throws
            // NullReferenceException when its X is read.
            for (int i = 0; i < coordinates.Count; i++)
            {
                tmp[i, 0] = coordinates[i].X;
                tmp[i, 1] = coordinates[i].Y;
            }

            Unproject(tmp);
            CoordinateCollection convertedCoordinates = new CoordinateCollection();

            for (int i = 0; i < coordinates.Count; i++)
            {
                convertedCoordinates.Add(new Coordinate(tmp[i, 0], tmp[i, 1]));
            }

            return convertedCoordinates; 
        }

        /// <summary>Converts a WGS84 coordinate to a target coordinate.</summary>
        /// <param name="coordinate">The WGS84 coordinate.</param>
        /// <returns>A new coordinate in the target spatial reference.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="coordinate"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public Coordinate FromWgs84(Coordinate coordinate)
        {
            if (null == coordinate)
            {
                throw new ArgumentNullException("coordinate");
            }

            // An empty coordinate comes back as a new empty coordinate without calling Project.
            // This path returns even when no current transformation is defined.
            if (coordinate.IsEmpty)
            {
                return new Coordinate();
            }

            // Project (convert to target)
            Double[,] tmp = new Double[1, 2] { { coordinate.X, coordinate.Y } };

            Project(tmp);

            return new Coordinate(tmp[0, 0], tmp[0, 1]);
        }

        /// <summary>Converts a WGS84 longitude/latitude values to target coordinate.</summary>
        /// <param name="longitude">The WGS84 longitude.</param>
        /// <param name="latitude">The WGS84 latitude.</param>
        /// <returns>A new coordinate in the target spatial reference.</returns>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public Coordinate FromWgs84(Double longitude, Double latitude)
        {
            Coordinate tmp = new Coordinate();

            FromWgs84(longitude, latitude, tmp);
            return tmp;
        }

        /// <summary>Converts a WGS84 longitude/latitude values to target coordinate.</summary>
        /// <remarks>This overload does NOT create a new object and is optimized for performances.</remarks>
        /// <param name="longitude">The WGS84 longitude.</param>
        /// <param name="latitude">The WGS84 latitude.</param>
        /// <param name="x">The target X.</param>
        /// <param name="y">The target Y.</param>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public void FromWgs84(Double longitude, Double latitude, ref Double x, ref Double y)
        {
            // Project (convert to target)
            Double[,] tmp = new Double[1, 2] { { longitude, latitude } };

            // Longitude goes in column 0 (X) and latitude in column 1 (Y). Swapping them would
            // feed latitude in as X.
            Project(tmp);

            x = tmp[0, 0];
            y = tmp[0, 1];
        }

        /// <summary>Converts a WGS84 Coordinate to target coordinate (Coordinate.X/Coordinate,Y will be replaced).</summary>
        /// <remarks>This overload does NOT create a new Coordinate object and is optimized for performances. Should be used
        /// mostly when projecting and rendering points.</remarks>
        /// <param name="longitude">Longitude value in WGS84.</param>
        /// <param name="latitude">Latitude value in WGS84.</param>
        /// <param name="queryCoordinate">Coordinate of external DataLayer in target spatial reference.</param>
        /// <exception cref="ArgumentNullException"><paramref name="queryCoordinate"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public void FromWgs84(Double longitude, Double latitude, Coordinate queryCoordinate)
        {
            if (null == queryCoordinate)
            {
                throw new ArgumentNullException("queryCoordinate");
            }

            Double x = 0;
            Double y = 0;

            FromWgs84(longitude, latitude, ref x, ref y);
            // Assign overwrites the caller's coordinate in place, so no new Coordinate is made for
            // each point.
            queryCoordinate.Assign(x, y);
        }

        /// <summary>Converts an array of WGS84 coordinates to target coordinates.</summary>
        /// <param name="coordinates">An array of WGS84 coordinates.</param>
        /// <returns>An array of converted coordinates in the target spatial reference.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="coordinates"/> is null.</exception>
        /// <exception cref="InvalidOperationException">No <see cref="CurrentGeoTransformation"/> defined.</exception>
        public CoordinateCollection FromWgs84(IList<Coordinate> coordinates)
        {
            // The transformation is checked before the argument, so with no current transformation
            // a null list raises InvalidOperationException rather than ArgumentNullException. An
            // empty list gives an empty collection.
            if (null == CurrentGeoTransformation)
            {
                throw new InvalidOperationException(Properties.Resources.InvalidOperationException_NoCurrentGeoTransformationDefined);
            }

            if (null == coordinates)
            {
                throw new ArgumentNullException("coordinates");
            }

            // Project (convert to target)
            Double[,] tmp = new Double[coordinates.Count, 2];

            for (int i = 0; i < coordinates.Count; i++)
            {
                tmp[i, 0] = coordinates[i].X;
                tmp[i, 1] = coordinates[i].Y;
            }

            Project(tmp);
            CoordinateCollection convertedCoordinates = new CoordinateCollection();

            for (int i = 0; i < coordinates.Count; i++)
            {
                convertedCoordinates.Add(new Coordinate(tmp[i, 0], tmp[i, 1]));
            }

            return convertedCoordinates;
        }
        #endregion

        #region FromWgs84, ToWgs84 (EsriShape)
        /// <summary>Converts a WGS84 buffer (Shape field) to target ESRI Shape format buffer.</summary>
        /// <param name="buffer">The ESRI Shape format buffer.</param>
        /// <returns>A converted ESRI Shape format buffer in the target spatial reference.</returns>
        /// <exception cref="InvalidOperationException">The ESRI shape type is not supported.</exception>
        internal Byte[] FromWgs84EsriShape(Byte[] buffer)
        {
            if (null == buffer || 0 == buffer.Length)
            {
                return null;
            }

            // Output
            MemoryStream buffer2 = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(buffer2);

            // Input
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer));

            // One input coordinate is reused for every pair read. Each FromWgs84 call returns a
            // new output coordinate.
            Coordinate inCoordinate = new Coordinate();
            Coordinate outCoordinate;

            try
            {
                // Buffer layout: an Int32 shape type comes first. Point types follow it with a
                // single X,Y pair of doubles. All other types follow it with the two X,Y corners
                // of the extent and then a type-specific body. A truncated buffer makes
                // BinaryReader throw EndOfStreamException, which still passes through the finally
                // block after both streams are closed.
                ShapeType shapeType = (ShapeType)reader.ReadInt32();

                if (ShapeType.Unknown == shapeType)
                {
                    // An unknown type returns null before anything is written, so callers get null
                    // both for empty input and for this case.
                    return null;
                }

                writer.Write((Int32)shapeType);

                switch (shapeType)
                {
                    case ShapeType.Point:
                    case ShapeType.PointZ:
                    case ShapeType.PointZM:
                    case ShapeType.PointM:
                        // Only X and Y are read and written for every point type, so the result is
                        // always 4 + 2 × 8 = 20 bytes whatever the input length. The array is
                        // taken before the finally block closes the writer.
                        inCoordinate.X = reader.ReadDouble();
                        inCoordinate.Y = reader.ReadDouble();
                        outCoordinate = FromWgs84(inCoordinate);
                        writer.Write(outCoordinate.X);
                        writer.Write(outCoordinate.Y);
                        return buffer2.ToArray();
                }

                // Extent
                inCoordinate.X = reader.ReadDouble();
                inCoordinate.Y = reader.ReadDouble();
                outCoordinate = FromWgs84(inCoordinate);
                writer.Write(outCoordinate.X);
                writer.Write(outCoordinate.Y);

                inCoordinate.X = reader.ReadDouble();
                inCoordinate.Y = reader.ReadDouble();
                outCoordinate = FromWgs84(inCoordinate);
                writer.Write(outCoordinate.X);
                writer.Write(outCoordinate.Y);

                switch (shapeType)
                {
                    case ShapeType.MultipointZ:
                    case ShapeType.MultipointZM:
                    case ShapeType.MultipointM:
                    case ShapeType.Multipoint:
                        // Input/Output
                        Int32 pointCount = reader.ReadInt32();
                        writer.Write(pointCount);
                        for (int i = 0; i < pointCount; i++)
                        {
                            inCoordinate.X = reader.ReadDouble();
                            inCoordinate.Y = reader.ReadDouble();
                            outCoordinate = FromWgs84(inCoordinate);
                            writer.Write(outCoordinate.X);
                            writer.Write(outCoordinate.Y);
                        }
                        break;

                    case ShapeType.Polyline:
                    case ShapeType.PolylineZ:
                    case ShapeType.PolylineZM:
                    case ShapeType.PolylineM:
                    case ShapeType.Polygon:
                    case ShapeType.PolygonZ:
                    case ShapeType.PolygonZM:
                    case ShapeType.PolygonM:

                        // For multipart shapes the part count and point count are copied
                        // unchanged. A polyline with 1 part and 3 points gives 4 + 32 + 4 + 4 + 4
                        // + 3 × 16 = 96 bytes.
                        Int32 partCount = reader.ReadInt32();
                        Int32 uniquePointCount = reader.ReadInt32();

                        writer.Write(partCount);
                        writer.Write(uniquePointCount);

                        // Part indexes
                        for (int i = 0; i < partCount; i++)
                        {
                            // Part indexes point into the point list, not at coordinates, so they
                            // pass through without conversion.
                            writer.Write(reader.ReadInt32());
                        }

                        // Points
                        for (int i = 0; i < uniquePointCount; i++)
                        {
                            inCoordinate.X = reader.ReadDouble();
                            inCoordinate.Y = reader.ReadDouble();
                            outCoordinate = FromWgs84(inCoordinate);
                            writer.Write(outCoordinate.X);
                            writer.Write(outCoordinate.Y);
                        }
                        break;

                    // Reached only for a type that is neither point, multipoint, polyline nor
                    // polygon. The output written so far is dropped along with the exception.
                    default:

                        // Unknown ESRI Geometry type
                        throw new InvalidOperationException(Properties.Resources.InvalidOperationException_UnsupportedShapeType);
                }
            }
            finally
            {
                reader.Close();
                writer.Close();
            }

            // MemoryStream.ToArray still works after the writer has closed the stream, so the
            // written bytes are still available here.
            return buffer2.ToArray();
        }

        /// <summary>Converts a buffer (Shape field) to WGS84 ESRI Shape format buffer.</summary>
        /// <param name="buffer">A target ESRI Shape format buffer.</param>
        /// <returns>The ESRI Shape format buffer in WGS84.</returns>
        /// <exception cref="InvalidOperationException">The ESRI shape type is not supported.</exception>
        internal Byte[] ToWgs84EsriShape(Byte[] buffer)
        {
            if (null == buffer || 0 == buffer.Length)
            {
                return null;
            }

            // Output
            MemoryStream buffer2 = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(buffer2);

            // Input
            BinaryReader reader = new BinaryReader(new MemoryStream(buffer));

            Coordinate inCoordinate = new Coordinate();
            Coordinate outCoordinate;

            try
            {
                // Same layout and rules as FromWgs84EsriShape, converting in the other direction
                // through ToWgs84. ToWgs84 has no empty-coordinate check, so every pair goes
                // through Unproject.
                ShapeType shapeType = (ShapeType)reader.ReadInt32();

                if (ShapeType.Unknown == shapeType)
                {
                    return null;
                }

                writer.Write((Int32)shapeType);
                switch (shapeType)
                {
                    case ShapeType.Point:
                    case ShapeType.PointZ:
                    case ShapeType.PointZM:
                    case ShapeType.PointM:
                        inCoordinate.X = reader.ReadDouble();
                        inCoordinate.Y = reader.ReadDouble();
                        outCoordinate = ToWgs84(inCoordinate);
                        writer.Write(outCoordinate.X);
                        writer.Write(outCoordinate.Y);
                        return buffer2.ToArray();
                }

                // Extent
                inCoordinate.X = reader.ReadDouble();
                inCoordinate.Y = reader.ReadDouble();
                outCoordinate = ToWgs84(inCoordinate);
                writer.Write(outCoordinate.X);
                writer.Write(outCoordinate.Y);

                inCoordinate.X = reader.ReadDouble();
                inCoordinate.Y = reader.ReadDouble();
                outCoordinate = ToWgs84(inCoordinate);
                writer.Write(outCoordinate.X);
                writer.Write(outCoordinate.Y);

                switch (shapeType)
                {
                    case ShapeType.MultipointZ:
                    case ShapeType.MultipointZM:
                    case ShapeType.MultipointM:
                    case ShapeType.Multipoint:
                        // Input/Output
                        Int32 pointCount = reader.ReadInt32();
                        writer.Write(pointCount);
                        for (int i = 0; i < pointCount; i++)
                        {
                            inCoordinate.X = reader.ReadDouble();
                            inCoordinate.Y = reader.ReadDouble();
                            outCoordinate = ToWgs84(inCoordinate);
                            writer.Write(outCoordinate.X);
                            writer.Write(outCoordinate.Y);
                        }
                        break;

                    case ShapeType.Polyline:
                    case ShapeType.PolylineZ:
                    case ShapeType.PolylineZM:
                    case ShapeType.PolylineM:
                    case ShapeType.Polygon:
                    case ShapeType.PolygonZ:
                    case ShapeType.PolygonZM:
                    case ShapeType.PolygonM:

                        Int32 partCount = reader.ReadInt32();
                        Int32 uniquePointCount = reader.ReadInt32();

                        writer.Write(partCount);
                        writer.Write(uniquePointCount);

                        // Part indexes
                        for (int i = 0; i < partCount; i++)
                        {
                            writer.Write(reader.ReadInt32());
                        }

                        // Points
                        for (int i = 0; i < uniquePointCount; i++)
                        {
                            inCoordinate.X = reader.ReadDouble();
                            inCoordinate.Y = reader.ReadDouble();
                            outCoordinate = ToWgs84(inCoordinate);
                            writer.Write(outCoordinate.X);
                            writer.Write(outCoordinate.Y);
                        }
                        break;

                    default:

                        // Unknown ESRI Geometry type
                        throw new InvalidOperationException(Properties.Resources.InvalidOperationException_UnsupportedShapeType);
                }
            }
            finally
            {
                reader.Close();
                writer.Close();
            }

            return buffer2.ToArray();
        }
        #endregion
        #endregion

        #region IDisposable Members

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            // Because the class is 'unsealed', many classes can inherit from this one (such as a GeographicCoordinateSystem and
            // ProjectedCoordinateSystem class). By explicitly supplying a Dispose method (which can be called multiple times), the
            // user of this type can control when resources are to be freed. This Dispose method calls the virtual Dispose method, 
            // allowing any type that is derived from this to have Dispose behavior, too
            
            Dispose(true);
            
            // Tell the CLR that Finalize doesn't have to be called since the resources have been cleaned
            // Using this in combination with the destructor ensures that Dispose is called only once
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Dispose
        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        /// <param name="disposing">Boolean indicating if the disposal is "User"/"Programmer" (true) specific or 
        /// "Garbage" (false) specific.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Zeroing the handle after deletion makes any later call a no-op. An explicit Dispose
            // followed by the finalizer, or repeated Dispose calls, therefore never delete the
            // same native coordinate system twice.
            if (m_nativeHandle != IntPtr.Zero)
            {
                ProjectionCoreApi.DeleteCoordSys(m_nativeHandle);
                m_nativeHandle = IntPtr.Zero;
            }
        }
        #endregion

        #region Properties
        /// <summary>Native handle.</summary>
        internal IntPtr NativeHandle
        {
            get
            {
                return m_nativeHandle;
            }
        }

        /// <summary>Possible transformations from current spatial reference to other spatial reference.</summary>
        public Collection<Wgs84GeoTransformation> GeoTransformations
        {
            get
            {
                return m_geoTransformations;
            }
        }

        /// <summary>Current transformation from current spatial reference to other spatial reference.</summary>
        public Wgs84GeoTransformation CurrentGeoTransformation
        {
            get
            {
                // -1 marks the state with no current transformation, in which Project and
                // Unproject throw InvalidOperationException.
                if (m_currentGeoTransformationIndex < 0)
                {
                    return null;
                }
                return GeoTransformations[m_currentGeoTransformationIndex];
            }
        }

        /// <summary>Index of the current GeoTransformation defined within the <see cref="GeoTransformations"/> collection.</summary>
        public int CurrentGeoTransformationIndex
        {
            get
            {
                return m_currentGeoTransformationIndex;
            }
            set
            {
                if (null == m_geoTransformations)
                {
                    throw new InvalidOperationException(Properties.Resources.InvalidOperationException_NoDefinedGeoTransformation);
                }

                if (value < -1 || value >= GeoTransformations.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                m_currentGeoTransformationIndex = value;
            }
        }

        /// <summary>Gets the <see cref="SpatialReferences.Unit"/> used by the current spatial reference.</summary>
        public Unit Unit
        {
            get
            {
                // Created on first access and then reused for the life of the instance.
                if (m_unit == null)
                {
                    m_unit = new Unit(this);
                }
                return m_unit;
            }
        }
        #endregion

         #region Utility properties
        /// <summary>Native handle for internal Geographic Coordinate System used by the spatial reference.</summary>
        /// <remarks>A <see cref="ProjectedCoordinateSystem"/> resolves the <see cref="NativeHandle"/> to the GCS of its
        /// <see cref="ProjectedCoordinateSystem.GeographicCoordinateSystem"/> property.</remarks>
        internal virtual IntPtr GeogCSHandle
        {
            get
            {
                return m_nativeHandle;
            }
        }

        /// <summary>Native handle for the Datum of the coordinate system.</summary>
        internal IntPtr DatumHandle
        {
            get
            {
                // Each access asks the native API again, starting from GeogCSHandle. For a
                // projected system that gives the datum of its geographic system. SpheroidHandle
                // and SemiAxis build on this chain.
                return ProjectionCoreApi.GetDatum(GeogCSHandle);
            }
        }

        /// <summary>Native handle for the Spheroid of the coordinate system.</summary>
        internal IntPtr SpheroidHandle
        {
            get
            {
                return ProjectionCoreApi.GetSpheroid(DatumHandle);
            }
        }

        /// <summary>Semi-Major Axis (value stored in meter) of the coordinate system spheroid.</summary>
        internal Double SemiAxis
        {
            get
            {
                Double semiAxis = 0;

                ProjectionCoreApi.GetSemiAxis(SpheroidHandle, ref semiAxis);
                return semiAxis;
            }
        }

        /// <summary>Gets coordinate string that follow the ESRI's format.</summary>
        public String CoordinateSystemString
        {
            get
            {
                return m_coordinateSystemString;
            }
        }
        #endregion
    }
}
