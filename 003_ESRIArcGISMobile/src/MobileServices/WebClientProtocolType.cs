namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Protocol of the connection to the mobile server. SOAP and Soap name the SOAP protocol, JSON the
    /// binary one.
    /// </summary>
    public enum WebClientProtocolType
    {
        SoapWebService = 0,
        Soap = SoapWebService,
        SOAP = SoapWebService,
        BinaryWebService = 1,
        JSON = BinaryWebService
    }
}
