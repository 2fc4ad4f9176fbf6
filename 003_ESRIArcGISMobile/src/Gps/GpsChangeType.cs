namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>What changed in the last GPS reading (flags from the GPS driver).</summary>
    [System.Flags]
    public enum GpsChangeType
    {
        None = 0,
        NoChange = None,
        LatitudeLongitude = 1,
        Position = LatitudeLongitude,
        Altitude = 2,
        CourseSpeed = 4,
        FixStatus = 8,
        FixQuality = FixStatus,
        FixSatelliteCount = 16,
        DilutionOfPrecision = 32,
        Satellites = 64
    }
}
