using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

/// <summary>
/// Lists extension types and builds and saves their configuration panels.
/// </summary>
public interface IExtensionManager
{
    List<IServerObjectType> GetServerObjectTypes();

    /// <summary>
    /// Get a string representation of the ui panel that is used to configure this extension and its associated web formats.
    /// The servicesEndPoint, serviceName, and serviceTypeName are read-only properties used to lookup what web capabilitites are available off of the SOM instance
    /// </summary>
    ExtensionPropertiesMessage GetExtensionPropertyPanelHTML(IExtensionInfo exInfo, bool isEnabled, string serviceEndPoint, string serviceName, string serviceTypeName); 

    /// <summary>
    /// This give the extension manager a chance to process any updated info from the extension configuration panel.
    /// A collection is returned in the name value collection that will be used to update the web capabilites and other info on the client
    /// </summary>
    NameValueCollection SaveExtensionPropertyPanel(IExtensionInfo exInfo, bool isEnabled, NameValueCollection request, out NameValueCollection infoProps, string servicesEndPoint, string serviceName, string serviceTypeName);

    /// <summary>
    /// Returns a new info object for the named extension.
    /// </summary>
    IExtensionInfo CreateNewExtensionInfo(string extensionName);
}
