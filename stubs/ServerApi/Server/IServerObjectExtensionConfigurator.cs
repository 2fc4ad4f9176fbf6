// Stand-in for the GIS server's IServerObjectExtensionConfigurator: the settings panel of a server object extension
// in the manager (its HTML, the ids of its inputs, its script), and the extension's properties saved from the
// posted form.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ESRI.ArcGIS.Server
{
    public interface IServerObjectExtensionConfigurator
    {
        string LoadConfigurator(IServerContext serverContext, NameValueCollection ServerObjectProperties,
            NameValueCollection ExtensionProperties, NameValueCollection InfoProperties, bool isEnabled,
            string servicesEndPoint, string serviceName);

        List<string> HtmlElementIds { get; }

        string SupportingJavaScript { get; }

        void SaveProperties(IServerContext serverContext, NameValueCollection Request, bool isEnabled,
            out NameValueCollection ExtensionProperties, out NameValueCollection InfoProperties);
    }
}
