namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Request codes written as the first byte of a request to the mobile server (the other requests
    /// write their code as a number: 0 schema, 1 features, 2 raster tiles, 5 close version, 6 post
    /// features, 7 feature count).
    /// </summary>
    public enum RequestType
    {
        CreateVersion = 3
    }
}
