using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>A coordinate in the cache's integer precision system, passed to the native engine as two ints.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CoreCoordinate
    {
        public int X;
        public int Y;
    }
}
