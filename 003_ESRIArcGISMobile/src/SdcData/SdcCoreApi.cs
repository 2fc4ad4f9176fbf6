/*
 * Declares P/Invoke bindings into the native core DLL for opening a dataset, reading its full
 * extent and projection, and drawing a map onto a device context. Callers get a handle from
 * OpenDataset, pass it to the other calls, and release it with CloseDataset.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.Native;

namespace ESRI.ArcGIS.Mobile.SdcData
{
    internal static class SdcCoreApi
    {
        /// <summary>
        /// Runs before the first use of any member here, so LoadCore receives the DLL name ahead of
        /// every native call.
        /// </summary>
        static SdcCoreApi()
        {
            WindowsApi.LoadCore(c_mobileCoreDllName);
        }

        /// <summary>
        /// Passed by reference to native code, so field order fixes the layout the native side
        /// reads.
        /// </summary>
        internal struct SdcRect
        {
            internal double Left;
            internal double Top;
            internal double Right;
            internal double Bottom;
        }

        internal struct SdcScreenRect
        {
            internal int Left;
            internal int Top;
            internal int Right;
            internal int Bottom;
        }

        internal struct SdcPoint
        {
            internal double X;
            internal double Y;
        } 
        
        internal const string c_mobileCoreDllName = "ESRIMobileSdc.dll";

        /// <summary>
        /// SetLastError keeps the native error code for Marshal.GetLastWin32Error after this call.
        /// </summary>
        [DllImport(c_mobileCoreDllName, SetLastError = true)]
        internal static extern IntPtr OpenDataset([MarshalAs(UnmanagedType.LPWStr)]string datasetPath, Guid key);

        [DllImport(c_mobileCoreDllName)]
        internal static extern void CloseDataset(IntPtr sdcHandle);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool GetFullExtent(IntPtr sdcHandle, [In, Out] ref SdcRect sdcFullExtent);

        [DllImport(c_mobileCoreDllName)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool DrawMap(IntPtr sdcHandle, IntPtr hdcHandle, ref SdcScreenRect clientRectangle, ref SdcPoint mapCenter, double rotationAngle, double scale, IntPtr drawingCanceled);

        [DllImport(c_mobileCoreDllName, EntryPoint = "GetProjectionString")]
        private static extern IntPtr GetProjectionStringIntPtr(IntPtr handle);

        /// <summary>
        /// The returned pointer is read as UTF-16; a zero pointer gives null.
        /// </summary>
        internal static String GetProjectionString(IntPtr handle) {
            return Marshal.PtrToStringUni(GetProjectionStringIntPtr(handle));
        }
    }
}
