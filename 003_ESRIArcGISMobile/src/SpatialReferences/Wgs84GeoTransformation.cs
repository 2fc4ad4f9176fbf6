using System;
using System.Text;

using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    /// <summary>
    /// Represents a common geographic transformation used to convert between
    /// one geographic coordinate system and another - <see cref="GeographicCoordinateSystem"/>. 
    /// </summary>
    public sealed class Wgs84GeoTransformation : IList<double>, System.Collections.IList, IComparable<Wgs84GeoTransformation>, IDisposable
    {
        #region Consts
        //The following constants describe parameter indexes in the double parameter.
         
        /// <summary>X Translation parameter</summary>
        public const int XTranslation = 0;
        /// <summary>Y Translation parameter</summary>
        public const int YTranslation = 1;
        /// <summary>Z Translation parameter</summary>
        public const int ZTranslation = 2;
        /// <summary>Rotation about X-axis</summary>
        public const int XRotation = 3;
        /// <summary>Rotation about y-axis</summary>
        public const int YRotation = 4;
        /// <summary>Rotation about z-axis</summary>
        public const int ZRotation = 5;
        /// <summary>Scale</summary>
        public const int ScaleTranslation = 6;
        /// <summary>Longitude of geographic origin </summary>
        public const int XCenterRotation = 7;
        /// <summary>Latitude of geographic origin</summary>
        public const int YCenterRotation = 8;
        /// <summary>Ellipsoidal height of geographic origin</summary>
        public const int ZCenterRotation = 9; 
        #endregion

        #region private members
        private object m_syncRoot;
        private IntPtr m_nativeHandle = IntPtr.Zero;
        private IntPtr m_mapGcsHandle = IntPtr.Zero;
        private string m_name;
        private GeoTransformationType m_type;
        private bool m_forward;
        private int m_paramCount;
        private IList<double> m_parameters;
        #endregion

        /// <summary>Creates an instance from the spatial reference(internal method).</summary>
        /// <param name="spatialReference">Spatial reference.</param>
        internal Wgs84GeoTransformation(SpatialReference spatialReference)
        {
            if (spatialReference == null)
            {
                throw new ArgumentNullException("spatialReference");
            } 

            // This instance is Direct and has an empty parameter list, so conversions return before
            // NativeHandle would read parameters.
            m_mapGcsHandle = ProjectionCoreApi.CloneCoordSys(spatialReference.GeogCSHandle);
            m_name = "Undefined";
            m_type = GeoTransformationType.Direct;
            m_parameters = new List<double>();
            
        }

        /// <summary>Creates an instance of the Wgs84GeoTransformation from the native GeoTransformation handles(internal method).</summary>
        /// <param name="coreGeotransformationHandle">Native GeoTransformation handle.</param>
        /// <param name="targetGcsHandle">A target native Spatial Reference handle.</param>
        internal Wgs84GeoTransformation(IntPtr coreGeotransformationHandle, IntPtr targetGcsHandle)
        {
            m_mapGcsHandle = ProjectionCoreApi.CloneCoordSys(targetGcsHandle);
            m_name = MobileCoreApi.GeoTransformation_GetName(coreGeotransformationHandle);
            // The native parameter count sizes the array, and the parameters are then copied into
            // a new list owned by this instance.
            MobileCoreApi.GeoTransformation_QueryInfo(coreGeotransformationHandle, ref m_type, ref m_forward, ref m_paramCount);
            double[] paramArray = new double[m_paramCount];
            MobileCoreApi.GeoTransformation_QueryParameters(coreGeotransformationHandle, paramArray);
            m_parameters = new List<double>(paramArray);
        }

        /// <summary>Creates an instance of the Wgs84GeoTransformation from the desired parameters.</summary>
        /// <param name="spatialReference">A target spatial reference.</param>
        /// <param name="type">Geographic transformation type.</param>
        /// <param name="name">Name of the Geographic transformation.</param>
        /// <param name="parameters">Geographic transformation parameters.</param>
        /// <param name="forward">If True the transformation is performed from Source(WGS1984) geographic coordinate system to Target(spatialReference) geographic coordinate system.
        /// <para/> If False it assumed Source is the target spatialReference and Target is the Source(WGS1984) geographic coordinate system.</param>
        public Wgs84GeoTransformation(SpatialReference spatialReference, string name, GeoTransformationType type, bool forward, double[] parameters)
        {
            if(spatialReference == null)
            {
                throw new ArgumentNullException("spatialReference");
            }
            // Both null and empty names are rejected, each with ArgumentNullException.
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            m_mapGcsHandle = ProjectionCoreApi.CloneCoordSys(spatialReference.GeogCSHandle);
            m_name = name;
            m_type = type;
            m_forward = forward;
            // The caller's array is stored as it is, not copied. Later changes the caller makes to
            // that array show through the indexer and enumerator.
            m_parameters = parameters;
        }

        /// <summary>Destructor method.</summary>
        ~Wgs84GeoTransformation()
        {
            // The finalizer releases the native handles if Dispose was never called. Dispose
            // suppresses finalization, so the handles are not released twice.
            Dispose();
        }

        #region public propertues
        /// <summary>Get the name of the current Geo Transformation.</summary>
        public string Name
        {
            get { return m_name; }
        }

        #endregion

        #region private properties

        /// <summary>Determines if the current type of Geographic transformation is Direct.</summary>
        private bool Direct
        {
            get
            {
                return m_type == GeoTransformationType.Direct;
            }
        }

        /// <summary>Verifys value type.</summary>
        /// <param name="value">An object to verify.</param>
        private static void VerifyValueType(object value)
        {
            if (!(value is double))
            {
                // Because double is a value type, the second test is always true. Any value that
                // is not a double, null included, throws ArgumentException.
                if (value != null || typeof(double).IsValueType)
                    throw new System.ArgumentException("", "value");
            }
        }

        /// <summary>Native Geotransformation handle.</summary>
        private IntPtr NativeHandle
        {
            get
            {
                if (m_nativeHandle != IntPtr.Zero)
                {
                    return m_nativeHandle;
                }

                // The enum member's name is passed to the native engine as the method name.
                // Renaming a GeoTransformationType member changes which method is created.
                string geographicTranformationName = m_type.ToString();

                //create a coordinate transformation 
                IntPtr coordinateTransformationHandle = ProjectionCoreApi.CreateMethod(geographicTranformationName);
                //Get default parameteres for the Coordinate Transformation
                IntPtr[] defaultParamHandles = new IntPtr[16];
                ProjectionCoreApi.QueryDefaultParameters(coordinateTransformationHandle, defaultParamHandles);

                //create parameter according to the type of the Geographic Transformation
                //It is NOT guaranteed that all the parameters precreated by core API are the same
                //as the minimum number of parameters required for GP algorithm to perform the transformation.
                //As a result - we need to take care of that ourselves.  
                switch (m_type)
                {
                    case GeoTransformationType.MolodenskyAbridged:
                    case GeoTransformationType.Molodensky:
                    case GeoTransformationType.GeocentricTranslation:
                        SetParameterValue(XTranslation, defaultParamHandles);
                        SetParameterValue(YTranslation, defaultParamHandles);
                        SetParameterValue(ZTranslation, defaultParamHandles);
                        break;

                    case GeoTransformationType.CoordinateFrame:
                    case GeoTransformationType.PositionVector:
                    case GeoTransformationType.BursaWolf:
                        SetParameterValue(XTranslation, defaultParamHandles);
                        SetParameterValue(YTranslation, defaultParamHandles);
                        SetParameterValue(ZTranslation, defaultParamHandles);
                        SetParameterValue(XRotation, defaultParamHandles);
                        SetParameterValue(YRotation, defaultParamHandles);
                        SetParameterValue(ZRotation, defaultParamHandles);
                        SetParameterValue(ScaleTranslation, defaultParamHandles);
                        break;

                    case GeoTransformationType.MolodenskyBadekas:
                        SetParameterValue(XTranslation, defaultParamHandles);
                        SetParameterValue(YTranslation, defaultParamHandles);
                        SetParameterValue(ZTranslation, defaultParamHandles);
                        SetParameterValue(XRotation, defaultParamHandles);
                        SetParameterValue(YRotation, defaultParamHandles);
                        SetParameterValue(ZRotation, defaultParamHandles);
                        SetParameterValue(ScaleTranslation, defaultParamHandles);
                        SetParameterValue(XCenterRotation, defaultParamHandles);
                        SetParameterValue(YCenterRotation, defaultParamHandles);
                        SetParameterValue(ZCenterRotation, defaultParamHandles);
                        break;

                    case GeoTransformationType.LongitudeRotation:
                        SetParameterValue(ZRotation, defaultParamHandles);
                        break;
                }

                //Create target spatial reference
                IntPtr targetGcsHandle = ProjectionCoreApi.CreateCoordSys(GeographicCoordinateSystem.Wgs1984String);
                
                // The argument order decides which system is the source. When m_forward is true,
                // WGS 1984 goes first and the map system second; otherwise the order is swapped.
                if (m_forward)
                {
                    m_nativeHandle = ProjectionCoreApi.CreateGeoTransformation(m_name, targetGcsHandle, m_mapGcsHandle, coordinateTransformationHandle, defaultParamHandles);
                }
                else
                {
                    m_nativeHandle = ProjectionCoreApi.CreateGeoTransformation(m_name, m_mapGcsHandle, targetGcsHandle, coordinateTransformationHandle, defaultParamHandles);
                }
                
                // Clearing the field means Dispose deletes only the geo transformation handle from
                // now on, not the cloned coordinate system. It also means the handle can never be
                // built a second time, since a rebuild would pass a zero coordinate system. The
                // cache check at the top of this getter prevents that.
                m_mapGcsHandle = IntPtr.Zero;
                return m_nativeHandle;
            }
        }


        #endregion

        #region private methods

        /// <summary>Assigns the value of the parameter.</summary>
        /// <param name="parameterIndex">An index of the parameter to set.</param>
        /// <param name="parameters">An array of parameters to where new value will be set.</param>
        private void SetParameterValue(int parameterIndex, IntPtr[] parameters)
        {
            // The index must be valid both in the handle array and in m_parameters. The value at
            // that index is written into the matching native parameter.
            ProjectionCoreApi.SetParameterValue(parameters[parameterIndex], m_parameters[parameterIndex]);
        }

        #endregion

        #region public methods

        /// <summary>Converts coordinates from the first geographic coordinate system to the second geographic coordinate system (internal method).</summary>
        /// <param name="coordinates">An array of x,y coordinates.</param>
        internal void Gcs1ToGcs2(double[,] coordinates)
        {
            // A Direct transformation leaves the coordinates unchanged and never builds the native
            // handle.
            if (Direct)
            {
                return;
            }

            try
            {
                // The direction flag flips with m_forward because the handle's source and target
                // order flips with it in NativeHandle. Together the two keep this method
                // converting the same way whichever order was used to build the handle. Rows are
                // points, so GetLength(0) is the point count; an array of 5 x,y pairs passes 5.
                ProjectionCoreApi.GeogToGeog(NativeHandle, coordinates.GetLength(0), coordinates, null, m_forward ? 0 : 1);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>Converts coordinates from the second  geographic coordinate system to the first geographic coordinate system(internal method).</summary>
        /// <param name="coordinates">An array of x,y coordinates.</param>
        internal void Gcs2ToGcs1(double[,] coordinates)
        {
            if (Direct)
            {
                return;

            }

            try
            {
                // Takes the opposite flag to Gcs1ToGcs2 for the same m_forward, so the two methods
                // always convert in opposite directions.
                ProjectionCoreApi.GeogToGeog(NativeHandle, coordinates.GetLength(0), coordinates, null, m_forward ? 1 : 0);
            }
            catch (Exception )
            {
                throw;
            }
        }

        /// <summary>Get the string representation of the geo transformation.</summary>
        /// <returns>The string representation of the geo transformation.</returns>
        public override string ToString()
        {
            // The native call writes the text into this builder, whose capacity is 1024
            // characters.
            StringBuilder output = new StringBuilder(1024);
            ProjectionCoreApi.GeoTransformationString(NativeHandle, output);
            return output.ToString();
        }

        #endregion

        #region IDisposable Members


        /// <summary>Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            // Each handle is zeroed after deletion, so calling Dispose again does nothing.
            if (m_mapGcsHandle != IntPtr.Zero)
            {
                ProjectionCoreApi.DeleteCoordSys(m_mapGcsHandle);
                m_mapGcsHandle = IntPtr.Zero;
            }

            if (m_nativeHandle != IntPtr.Zero)
            {
                ProjectionCoreApi.DeleteGeoTransformation(m_nativeHandle);
                m_nativeHandle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IList<double> Members

        /// <summary>Searches for the specified object and returns the zero-based index 
        /// of the first occurrence within the entire List.</summary>
        public int IndexOf(double item)
        {
            return m_parameters.IndexOf(item);
        }

        /// <summary>Inserts an element into the List at the specified index.</summary>
        void IList<double>.Insert(int index, double item)
        {
            throw new NotSupportedException();
        }

        /// <summary>Removes the List element at the specified index.</summary>
        void IList<double>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>Gets the parameter at the specified index.</summary>
        public double this[int index]
        {
            // The public indexer only reads. The explicit IList<double> indexer throws on set.
            get { return m_parameters[index]; }
        }
        double IList<double>.this[int index]
        {
            get { return m_parameters[index]; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region ICollection<double> Members

        /// <summary>Adds an object to the end of the List <double>.</summary>
        void ICollection<double>.Add(double item)
        {
            throw new NotSupportedException();
        }

        /// <summary>Removes all elements from the List.</summary>
        void ICollection<double>.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>Determines whether an element is in the List<double>.</summary>
        public bool Contains(double item)
        {
            return m_parameters.Contains(item);
        }

        /// <summary>Copies the entire List<double> to a compatible one-dimensional Array</summary>
        public void CopyTo(double[] array, int arrayIndex)
        {
            m_parameters.CopyTo(array, arrayIndex);
        }

        /// <summary>Get the number of elements contained in the Collection<double>.</summary>
        public int Count
        {
            get { return m_parameters.Count; }
        }

        /// <summary>Gets a value indicating whether the System.Collections.Generic.ICollection<double> 
        /// is read-only.</summary>
        public bool IsReadOnly
        {
            // All members that would change the list throw NotSupportedException, so the parameter
            // list can only be read through this class.
            get  { return true; }
        }

        /// <summary>Removes the first occurrence of an element from the List<double> </summary>
        bool ICollection<double>.Remove(double item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<double> Members

        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        public IEnumerator<double> GetEnumerator()
        {
            return m_parameters.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_parameters.GetEnumerator();
        }

        #endregion

        #region IList Members

        /// <summary>Adds an item to the System.Collections.IList.</summary> 
        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>Removes all items from the System.Collections.IList.</summary>
        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>Determines whether the System.Collections.IList contains a specific
        /// value.</summary>
        bool System.Collections.IList.Contains(object value)
        {
            VerifyValueType(value);
            return this.Contains((double)value);
        }

        /// <summary>Determines the index of a specific item in the System.Collections.IList.</summary>
        int System.Collections.IList.IndexOf(object value)
        {
            VerifyValueType(value);
            return this.IndexOf((double)value);
        }

        /// <summary>Inserts an item to the System.Collections.IList at the specified index.</summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>This always returns true.</summary>
        bool System.Collections.IList.IsFixedSize
        {
            get { return true; }
        }

        /// <summary>This always returns true.</summary>
        bool System.Collections.IList.IsReadOnly
        {
            get { return true; }
        }

        /// <summary>Removes the first occurrence of a specific object from the System.Collections.IList.</summary>
        void System.Collections.IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>Removes the System.Collections.IList item at the specified index.</summary>
        void System.Collections.IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>Gets or sets the element at the specified index.
        /// <para/><c>set</c> is not supported.</summary>
        object System.Collections.IList.this[int index]
        {
            get { return m_parameters[index]; }
            set { throw new NotSupportedException();}
        }

        #endregion

        #region ICollection Members

        /// <summary>Copies the elements of the System.Collections.ICollection to an System.Array,
        /// starting at a particular System.Array index.</summary>
        /// <param name="array">The one-dimensional System.Array that is the destination of the elements 
        /// copied from System.Collections.ICollection. The System.Array must have 
        /// zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            if (array.Rank != 1)
                throw new ArgumentException("array rank");
            if (array.GetLowerBound(0) != 0)
                throw new ArgumentException("array lower bound");
            // The destination needs room for every parameter after index. For example, a length of
            // 10 with index 4 leaves 6 slots, which fails for 7 parameters.
            if (index < 0 || array.Length - index < this.Count)
                throw new ArgumentOutOfRangeException("index");

            // A double[] destination takes the typed copy with no boxing.
            double[] typedArray = array as double[];
            if (typedArray != null)
            {
                m_parameters.CopyTo(typedArray, index);
                return;
            }

            Type destElementType = array.GetType().GetElementType();
            Type srcElementType = typeof(double);
            // Only element types related to double by assignment pass this check, such as object
            // or an interface double implements.
            if (!destElementType.IsAssignableFrom(srcElementType) && !srcElementType.IsAssignableFrom(destElementType))
            {
                throw new ArgumentException("Invalid type");
            }

            // The remaining path boxes each value into a reference-typed array. Arrays of value
            // types other than double are rejected here.
            object[] objectArray = array as object[];
            if (objectArray == null)
            {
                throw new ArgumentException("Invalid type");
            }

            var items = m_parameters;
            int count = items.Count;
            try
            {
                for (int i = 0; i < count; ++i)
                {
                    objectArray[index++] = items[i];
                }
            }
            catch (ArrayTypeMismatchException)
            {
                throw new ArgumentException("Invalid type");
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException("Invalid type");
            }
        }

        /// <summary>Gets a value indicating whether access to the System.Collections.ICollection
        /// is synchronized (thread safe), which is always false.</summary>
        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        /// <summary>Gets an object that can be used to synchronize access to the System.Collections.ICollection.</summary>
        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                // The lock object comes from the underlying collection when it has one: a List's
                // own root, or the array itself for the public constructor. Otherwise
                // CompareExchange makes sure racing threads all end up with the same new object.
                if (m_syncRoot == null)
                {
                    System.Collections.ICollection c = m_parameters as System.Collections.ICollection;
                    if (c != null)
                        m_syncRoot = c.SyncRoot;
                    else
                        System.Threading.Interlocked.CompareExchange(
                           ref m_syncRoot, new object(), null);
                }
                return m_syncRoot;
            }
        }

        #endregion

        #region IComparable<Wgs84GeoTransformation> Members

        /// <summary>Compares the current geo transformation with another geo transformation.</summary>
        /// <param name="other">A geo transformation to compare with this instance.</param>
        /// <returns>value is less then zero - this instance precedes value in the sort order 
        /// <para/>value is zero - this instance is one value.
        /// <para>value is greater then zero - this instance follows value in the sort order.</para></returns>
        public int CompareTo(Wgs84GeoTransformation other)
        {
            // Ordering uses only the name, with culture-sensitive string comparison. Two
            // transformations with equal names compare as zero whatever their parameters or
            // direction.
            return m_name.CompareTo(other.m_name);
        }

        #endregion
    }
}
