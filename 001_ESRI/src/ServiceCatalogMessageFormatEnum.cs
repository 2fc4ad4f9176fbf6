/// <summary>
/// Defines the service catalog message format
/// </summary>
public enum ServiceCatalogMessageFormatEnum
{
    /// <summary>
    /// SoapOrBin is 3, the sum of Soap and Bin, so it can be read as both set.
    /// </summary>
    Soap = 1,
    Bin = 2,
    SoapOrBin = 3,
    // The pages' name for Soap.
    SOAP = Soap
}
