// Stand-in for the GIS server's services end point (the web root web/services, at /services): the catalog's SOAP
// operations RequiresTokens and GetTokenServiceURL at /services, and each map service's mobile server at
// /services/<Folder/Name>/MapServer/MobileServer, which takes a request as an octet-stream POST or as the SOAP call
// ExecuteRequest (the same bytes, base64) and answers with the response's bytes (see MobileRequest). When the server
// requires tokens (the store's TokenServiceUrl), a mobile request without a valid token from that service is refused
// with HTTP 499 (no token) or 498 (an invalid or expired token).
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using ESRI.ArcGIS.TokenService;
using GisServer;

namespace MobileServer
{
    public class MobileServerHandler : IHttpHandler
    {
        private const string Namespace = "http://www.esri.com/schemas/ArcGIS/9.3";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string MobileSuffix = "/MapServer/MobileServer";

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;
            string path = request.Path.Substring(Math.Min(request.Path.Length, request.ApplicationPath.Length)).Trim('/');
            byte[] body = new BinaryReader(request.InputStream).ReadBytes(request.ContentLength);
            bool soap = (request.ContentType ?? "").StartsWith("text/xml", StringComparison.OrdinalIgnoreCase);
            ServerStore store = ServerStore.Open();
            try
            {
                if (path.Length == 0 && soap)
                {
                    XmlElement call = SoapCall(body);
                    string tokenUrl = store.TokenServiceUrl;
                    if (call.LocalName == "RequiresTokens")
                        WriteSoap(response, call.LocalName, tokenUrl != null ? "true" : "false", false);
                    else if (call.LocalName == "GetTokenServiceURL")
                    {
                        // A path is on the host the client named (fastcgi-mono-server passes the Host header without
                        // its port, and the request's URL with it).
                        string host = request.Headers["Host"];
                        host = host != null && host.Contains(":") ? host : request.Url.Authority;
                        WriteSoap(response, call.LocalName, tokenUrl == null ? "" : new Uri(new Uri(request.Url.Scheme + "://" + host + "/"), tokenUrl).AbsoluteUri, false);
                    }
                    else
                        throw new InvalidOperationException("The catalog has no operation " + call.LocalName + ".");
                    return;
                }
                if (request.HttpMethod != "POST" || !path.EndsWith(MobileSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    response.StatusCode = 404;
                    response.Write("Not found: " + request.Path);
                    return;
                }
                if (store.TokenServiceUrl != null)
                {
                    Token token = new Token(false);
                    if (!token.IsValid() || token.UserName == "?")
                    {
                        bool missing = string.IsNullOrEmpty(request.QueryString["token"]);
                        response.StatusCode = missing ? 499 : 498;
                        response.StatusDescription = missing ? "Token Required" : "Invalid Token";
                        return;
                    }
                }
                string serviceName = path.Substring(0, path.Length - MobileSuffix.Length);
                if (soap)
                {
                    XmlElement call = SoapCall(body);
                    XmlNode data = call.LocalName == "ExecuteRequest" ? call.SelectSingleNode("*[local-name()='requestData']") : null;
                    if (data == null)
                        throw new InvalidOperationException("The mobile server has no operation " + call.LocalName + ".");
                    byte[] result = MobileRequest.Execute(store, serviceName, Convert.FromBase64String(data.InnerText));
                    WriteSoap(response, call.LocalName, Convert.ToBase64String(result), true);
                }
                else
                {
                    response.ContentType = "application/octet-stream";
                    response.BinaryWrite(MobileRequest.Execute(store, serviceName, body));
                }
            }
            catch (Exception e)
            {
                if (!soap)
                    throw;
                response.StatusCode = 500;
                response.ContentType = "text/xml; charset=utf-8";
                response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace + "\"><soap:Body>" +
                    "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElementEscape(e.Message) +
                    "</faultstring></soap:Fault></soap:Body></soap:Envelope>");
            }
        }

        /// <summary>The operation element in the body of a SOAP request.</summary>
        private static XmlElement SoapCall(byte[] body)
        {
            XmlDocument document = new XmlDocument();
            document.Load(new MemoryStream(body));
            XmlElement soapBody = document.DocumentElement == null ? null : document.DocumentElement["Body", SoapNamespace];
            XmlElement call = soapBody == null ? null : soapBody.FirstChild as XmlElement;
            if (call == null)
                throw new InvalidOperationException("The request is not a SOAP call.");
            return call;
        }

        /// <summary>The SOAP answer of an operation: its Result element, in the operation's namespace or in none.</summary>
        private static void WriteSoap(HttpResponse response, string operation, string result, bool qualified)
        {
            response.ContentType = "text/xml; charset=utf-8";
            response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace + "\"><soap:Body>" +
                "<" + operation + "Response xmlns=\"" + Namespace + "\"><Result" + (qualified ? "" : " xmlns=\"\"") + ">" +
                SecurityElementEscape(result) + "</Result></" + operation + "Response></soap:Body></soap:Envelope>");
        }

        private static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? "");
        }
    }
}
