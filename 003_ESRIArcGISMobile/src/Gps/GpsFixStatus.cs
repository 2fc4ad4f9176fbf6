namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Quality of a GPS fix, numbered as the fix quality field of the GGA sentence. The other names of
    /// a member (GPS, NoFix, ...) are the names the application library uses for the same value.
    /// </summary>
    public enum GpsFixStatus
    {
        Invalid = 0,
        NoFix = Invalid,
        GpsFix = 1,
        GPS = GpsFix,
        GpsFix2DAndNoDgpsOrGpsFix3DAndNoDgps = GpsFix,
        DifferentialGpsFix = 2,
        DifferentialGPS = DifferentialGpsFix,
        PrecisePositioningService = 3,
        PPS = PrecisePositioningService,
        RealTimeKinematic = 4,
        RTK = RealTimeKinematic,
        FloatRealTimeKinematic = 5,
        Float_RTK = FloatRealTimeKinematic,
        Estimated = 6,
        StaticGPS = 7,
        Unknown = 8
    }
}
