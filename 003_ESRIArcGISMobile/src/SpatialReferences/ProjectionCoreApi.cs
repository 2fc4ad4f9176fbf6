using System;

using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.SpatialReferences
{
    #region CoreApi

    /// <summary>
    /// Create and clone return native handles that the caller frees with the matching Delete call.
    /// </summary>
    internal static class ProjectionCoreApi
    {
        #region Constants

        /// <summary>
        /// Both the static constructor and every DllImport use this name, so the imports bind to
        /// the module the constructor loads.
        /// </summary>
        internal const string c_peDllName = "ESRIMobilePE.dll";

        internal const int PE_BUFFER_MAX = 1024;
        internal const int PE_NAME_MAX = 64;
        /// <summary>
        /// Parameter pointer arrays passed to the native side should have at least this many
        /// entries, because the engine reads up to 16.
        /// </summary>
        internal const int PE_PARM_MAX = 16;

        #endregion Constants

        /// <summary>
        /// Runs before the first call to any method of this class, so the native library is loaded
        /// before any import is resolved.
        /// </summary>
        static ProjectionCoreApi()
        {
            ESRI.ArcGIS.Mobile.Native.WindowsApi.LoadCore(c_peDllName);
        }

        #region API

        #region CoordinateSystem

        //PE_DLLFUNC(PE_COORDSYS *, pe_coordsys_from_string,(WCHAR *coordsys_string, WCHAR **errstr)) 
        [DllImport(c_peDllName, EntryPoint = ("pe_coordsys_from_string_w"))]
        internal static extern IntPtr CreateCoordSys([MarshalAs(UnmanagedType.LPWStr)] string projectionString);

        //PE_DLLFUNC(PE_COORDSYS *, pe_coordsys_clone,(PE_COORDSYS *ref)) pe_coordsys_del
        [DllImport(c_peDllName, EntryPoint = "pe_coordsys_clone")]
        internal static extern IntPtr CloneCoordSys(IntPtr csHandle);

        //PE_DLLFUNC(void, pe_coordsys_del,(PE_COORDSYS *coordsys))
        [DllImport(c_peDllName, EntryPoint = "pe_coordsys_del")]
        internal static extern void DeleteCoordSys(IntPtr csHandle);

        //PE_DLLFUNC(int, pe_coordsys_p,(PE_COORDSYS *coordsys))
        [DllImport(c_peDllName, EntryPoint = "pe_coordsys_p")]
        internal static extern int IsValid(IntPtr csHandle);

        //PE_DLLFUNC(int, pe_geogcs_p,(PE_COORDSYS *coordsys))
        [DllImport(c_peDllName, EntryPoint = "pe_geogcs_p")]
        internal static extern int IsGeoCoordSys(IntPtr csHandle);

        //PE_DLLFUNC(PE_UNIT *, pe_geogcs_unit,(PE_COORDSYS *geogcs))
        [DllImport(c_peDllName, EntryPoint = "pe_geogcs_unit")]
        private static extern IntPtr GetGeoCoordSysUnit(IntPtr csHandle);

        //PE_DLLFUNC(PE_DATUM *, pe_geogcs_datum,(PE_COORDSYS *geogcs));
        [DllImport(c_peDllName, EntryPoint = "pe_geogcs_datum")]
        internal static extern IntPtr GetDatum(IntPtr csHandle);

        //PE_DLLFUNC(int, pe_projcs_p,(PE_COORDSYS *coordsys))
        [DllImport(c_peDllName, EntryPoint = "pe_projcs_p")]
        internal static extern int IsPrjCoordSys(IntPtr csHandle);

        //PE_DLLFUNC(PE_COORDSYS *, pe_projcs_geogcs,(PE_COORDSYS *projcs))
        [DllImport(c_peDllName, EntryPoint = "pe_projcs_geogcs")]
        internal static extern IntPtr GetGeoGcsFromProjCS(IntPtr csHandle);

        //PE_DLLFUNC(PE_UNIT *, pe_projcs_unit,(PE_COORDSYS *projcs))
        [DllImport(c_peDllName, EntryPoint = "pe_projcs_unit")]
        private static extern IntPtr GetPrjCoordSysUnit(IntPtr csHandle);

        //PE_DLLFUNC(PE_METHOD *, pe_method_new,(WCHAR *name))
        [DllImport(c_peDllName, EntryPoint = "pe_method_new_w")]
        internal static extern IntPtr CreateMethod([MarshalAs(UnmanagedType.LPWStr)] string methodName);

        //PE_DLLFUNC(void, pe_parameter_method_defaults,(PE_METHOD *method, PE_PARM **params))
        [DllImport(c_peDllName, EntryPoint = "pe_parameter_method_defaults")]
        internal static extern void QueryDefaultParameters(IntPtr methodHandle, [In, Out] IntPtr[] parameters);

        //PE_DLLFUNC(void, pe_parameter_value_set,(PE_PARM *param, double value))
        [DllImport(c_peDllName, EntryPoint = "pe_parameter_value_set")]
        internal static extern void SetParameterValue(IntPtr parameter, double value);

        //PE_DLLFUNC(PE_GEOGTRAN *, pe_geogtran_new,(WCHAR *name, PE_COORDSYS *geogcs1, PE_COORDSYS *geogcs2, PE_METHOD *method, PE_PARM **params))
        //raw_parameters: need to pass the address of a one-dimensional array of parameter pointers of at least 16 elements, 
        //or enough to cover all the required ones. (This routine copies them internally.)
        [DllImport(c_peDllName, EntryPoint = "pe_geogtran_new_w")]
        internal static extern IntPtr CreateGeoTransformation([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr geogCSHandle1, IntPtr geogCSHandle2, IntPtr methodHandle, IntPtr[] parameters);

        //PE_DLLFUNC(void, pe_geogtran_del,(PE_GEOGTRAN *geogtran))
        [DllImport(c_peDllName, EntryPoint = "pe_geogtran_del")]
        internal static extern void DeleteGeoTransformation(IntPtr geoTranHandle);

        //PE_DLLFUNC(int, pe_geog_to_geog,(PE_GEOGTRAN *geogtran, int coord_cnt, double coords[][2], double elevs[], int direction))
        [DllImport(c_peDllName, EntryPoint = "pe_geog_to_geog")]
        internal static extern int GeogToGeog(IntPtr geoTranHandle, int coordinateCount, [In, Out] double[,] coordinates, [In, Out] double[] elevations, int direction);

        //PE_DLLFUNC(WCHAR *, pe_geogtran_to_string,(PE_GEOGTRAN *ggtran, WCHAR *str))
        [DllImport(c_peDllName, EntryPoint = "pe_geogtran_to_string_w")]
        internal static extern void GeoTransformationString(IntPtr geoTranHandle, [In, Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder geoTransformationString);

        //PE_DLLFUNC(int, pe_geog_to_proj,(PE_COORDSYS *projcs, int coord_cnt, double coords[][2]))
        [DllImport(c_peDllName, EntryPoint = "pe_geog_to_proj")]
        internal static extern int Project(IntPtr projHandle, int coordinateCount, [In, Out] double[,] coordinates);

        //PE_DLLFUNC(int, pe_proj_to_geog,(PE_COORDSYS *projcs, int coord_cnt, double coords[][2]))
        [DllImport(c_peDllName, EntryPoint = "pe_proj_to_geog")]
        internal static extern int Unproject(IntPtr projHandle, int coordinateCount, [In, Out] double[,] coordinates);

        //PE_DLLFUNC(PE_SPHEROID *, pe_datum_spheroid,(PE_DATUM *datum))
        [DllImport(c_peDllName, EntryPoint = "pe_datum_spheroid")]
        internal static extern IntPtr GetSpheroid(IntPtr datumHandle);

        //PE_DLLFUNC(double, pe_spheroid_axis,(PE_SPHEROID *sph))
        [DllImport(c_peDllName, EntryPoint = "pe_spheroid_axis_w")]
        internal static extern void GetSemiAxis(IntPtr spheroidHandle, [In, Out] ref double semiAxis);


        // PE_DLLFUNC(PE_UNIT *, pe_unit_new, (WCHAR *name));
        [DllImport(c_peDllName, EntryPoint = "pe_unit_new_w")]
        internal static extern IntPtr CreatUnit([MarshalAs(UnmanagedType.LPWStr)] string unitName, double factor);

        //PE_DLLFUNC(const WCHAR *, pe_unit_name,(PE_UNIT *)unit);
        [DllImport(c_peDllName, EntryPoint = "pe_unit_name_w")]
        internal static extern void GetUnitName(IntPtr unitHandle, [In, Out, MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder name);
        //StringBuilder is ok as It's size is already allocaed by the caller.
        //ReadOnly runtime returned data, such as PE_UNIT *, returns a pointer to an internal object whose predicted lifetime is at least as long as the object against which the routine executes


        //PE_DLLFUNC(double, pe_unit_factor,(PE_UNIT *unit));
        [DllImport(c_peDllName, EntryPoint = "pe_unit_factor_w")]
        internal static extern void GetUnitFactor(IntPtr unitHandle, [In, Out] ref double factor);

        //PE_DLLFUNC(int, pe_unit_eq,(PE_DICT_UNIT *udict1, PE_DICT_UNIT *udict2));
        [DllImport(c_peDllName, EntryPoint = "pe_unit_eq")]
        internal static extern int UnitsAreEqual(IntPtr unitHandle1, IntPtr unitHandle2);

        //PE_DLLFUNC(int, pe_unit_del,(PE_UNIT *unit));
        [DllImport(c_peDllName, EntryPoint = "pe_unit_del")]
        internal static extern int DeleteUnit(IntPtr unitHandle);

        /// <summary>
        /// Returns the angular unit of a geographic system or the linear unit of a projected one.
        /// The unit belongs to csHandle, so use it only while csHandle is alive and never pass it
        /// to DeleteUnit.
        /// </summary>
        internal static IntPtr GetUnit(IntPtr csHandle)
        {
            // The native predicates return an int, and any nonzero value means true.
            if (IsGeoCoordSys(csHandle) != 0)
            {
                return GetGeoCoordSysUnit(csHandle);
            }
            // Any handle not reported as geographic goes here, including one that is neither
            // geographic nor projected, because IsPrjCoordSys is not checked.
            return GetPrjCoordSysUnit(csHandle);
        }
        #endregion CoordinateSystem

        #endregion API
    }
    #endregion CoreApi
}
