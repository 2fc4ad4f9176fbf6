using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The SOAP form of the mobile server protocol: the request bytes travel base64-encoded in one
    /// SOAP call, ExecuteRequest, whose result is the response bytes.
    /// </summary>
    [System.ComponentModel.DesignerCategory("code")]
    [WebServiceBinding(Name = "MobileServerBinding", Namespace = MobileServerNamespace)]
    internal class SoapWebService : SoapHttpClientProtocol, ISynchronizationProtocol
    {
        private const string MobileServerNamespace = "http://www.esri.com/schemas/ArcGIS/9.3";

        internal SoapWebService(string url)
        {
            Url = url;
        }

        [SoapDocumentMethod("", RequestNamespace = MobileServerNamespace, ResponseNamespace = MobileServerNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("Result", DataType = "base64Binary")]
        public byte[] ExecuteRequest([System.Xml.Serialization.XmlElement(DataType = "base64Binary")] byte[] requestData)
        {
            object[] results = Invoke("ExecuteRequest", new object[] { requestData });
            return (byte[])results[0];
        }
    }
}
