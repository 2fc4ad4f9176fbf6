using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.Mobile.CatalogServices
{
    /// <summary>
    /// SOAP client of the server's service catalog (the ".../services" endpoint above a service
    /// URL). It tells whether the server requires tokens and where its token service is.
    /// </summary>
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "CatalogBinding", Namespace = CatalogNamespace)]
    public class CatalogService : SoapHttpClientProtocol
    {
        private const string CatalogNamespace = "http://www.esri.com/schemas/ArcGIS/9.3";

        /// <summary>Creates the client for the catalog of the server that serves serviceUrl.</summary>
        public CatalogService(string serviceUrl)
        {
            if (string.IsNullOrEmpty(serviceUrl))
                throw new ArgumentNullException("serviceUrl");
            string path = new Uri(serviceUrl).GetLeftPart(UriPartial.Path);
            int index = path.IndexOf("/services", StringComparison.OrdinalIgnoreCase);
            Url = index < 0 ? path : path.Substring(0, index + "/services".Length);
        }

        [SoapDocumentMethod("", RequestNamespace = CatalogNamespace, ResponseNamespace = CatalogNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("Result", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool RequiresTokens()
        {
            return (bool)Invoke("RequiresTokens", new object[0])[0];
        }

        [SoapDocumentMethod("", RequestNamespace = CatalogNamespace, ResponseNamespace = CatalogNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("Result", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string GetTokenServiceURL()
        {
            return (string)Invoke("GetTokenServiceURL", new object[0])[0];
        }
    }
}
