using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Mobile.Native
{
    /// <summary>
    /// Abstract holder of static device queries and of the few window-system calls the SDK makes,
    /// so it cannot be instantiated itself. This build runs on a desktop: the device flags describe
    /// a desktop whose mouse is the stylus of a touch screen, a window's device context comes from
    /// System.Drawing, and BitBlt copies between device contexts through the native core (mapped in
    /// the assembly's .config).
    /// </summary>
    public abstract class WindowsApi
    {
        /// <summary>Raster operations of BitBlt.</summary>
        internal enum BitBltRop : uint
        {
            SRCCOPY = 0x00CC0020
        }

        private static readonly Dictionary<IntPtr, Graphics> s_deviceContexts = new Dictionary<IntPtr, Graphics>();

        public static string PlatformType
        {
            get { return Environment.OSVersion.Platform.ToString(); }
        }

        public static string OemInfo
        {
            get { return Environment.MachineName; }
        }

        public static bool IsSmartphone
        {
            get { return false; }
        }

        public static bool IsPocketPC
        {
            get { return false; }
        }

        public static bool IsEmulator
        {
            get { return false; }
        }

        public static bool IsTouchScreen
        {
            get { return true; }
        }

        /// <summary>
        /// Makes sure a native library can be bound. The runtime loads the library named by the
        /// DllImport declarations itself (through the assembly's dllmap), so nothing is preloaded.
        /// </summary>
        internal static void LoadCore(string dllName)
        {
        }

        /// <summary>Copies a rectangle of pixels from one device context to another.</summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop);

        /// <summary>Gets a device context for the window; release it with ReleaseDC.</summary>
        internal static IntPtr GetDC(IntPtr windowHandle)
        {
            Graphics graphics = Graphics.FromHwnd(windowHandle);
            IntPtr hdc = graphics.GetHdc();
            lock (s_deviceContexts)
            {
                s_deviceContexts[hdc] = graphics;
            }
            return hdc;
        }

        internal static int ReleaseDC(IntPtr windowHandle, IntPtr hdc)
        {
            Graphics graphics;
            lock (s_deviceContexts)
            {
                if (!s_deviceContexts.TryGetValue(hdc, out graphics))
                    return 0;
                s_deviceContexts.Remove(hdc);
            }
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            return 1;
        }
    }
}
