namespace ESRI.ArcGIS.Mobile.Native
{
    /// <summary>
    /// Abstract holder of static device queries, so it cannot be instantiated itself.
    /// </summary>
    public abstract class WindowsApi
    {
        public static string PlatformType { get; }
        public static string OemInfo { get; }
        public static bool IsSmartphone { get; }
        public static bool IsPocketPC { get; }
        public static bool IsEmulator { get; }
        public static bool IsTouchScreen { get; }
    }
}
