// Stand-in for the maker's SOAP proxy enumeration of the message formats a services catalog (or a mobile
// project's service) speaks: SOAP, binary, or either.
namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public enum esriServiceCatalogMessageFormat
    {
        esriSCMFSoap = 1,
        esriSCMFBin = 2,
        esriSCMFSoapOrBin = 3,
        // The same formats under the names the manager's mobile pages use.
        esriServiceCatalogMessageFormatSOAP = esriSCMFSoap,
        esriServiceCatalogMessageFormatBIN = esriSCMFBin,
        esriServiceCatalogMessageFormatSOAPOrBIN = esriSCMFSoapOrBin
    }
}
