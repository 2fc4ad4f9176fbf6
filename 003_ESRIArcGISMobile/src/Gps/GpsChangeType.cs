namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>What changed in the last GPS reading (flags from the GPS driver). FixStatus is bit 32, the bit the
    /// application library's title panel tests.</summary>
    [System.Flags]
    public enum GpsChangeType
    {
        None = 0,
        NoChange = None,
        LatitudeLongitude = 1,
        Position = LatitudeLongitude,
        Altitude = 2,
        CourseSpeed = 4,
        FixStatus = 32,
        FixQuality = FixStatus,
        FixSatelliteCount = 16,
        DilutionOfPrecision = 8,
        Satellites = 64
    }
}
