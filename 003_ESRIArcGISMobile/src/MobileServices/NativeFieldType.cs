namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Field type codes of the native feature layer.</summary>
    public enum NativeFieldType
    {
        Invalid = -1,
        Int16 = 0,
        Int32 = 1,
        Single = 2,
        Double = 3,
        String = 4,
        Date = 5,
        Oid = 6,
        Geometry = 7,
        Blob = 8,
        Raster = 9,
        Guid = 10,
        GlobalID = 11
    }
}
