/*
 * An extension identified by a read-only type name, with settable display name, enabled flag,
 * property and info collections, web access flags and capabilities. It can be written to a JSON
 * string and read from a deserialized dictionary, and its capabilities also round-trip through one
 * string.
 */
using System.Collections.Generic;
using System.Web;
using System.Collections.Specialized;

public interface IExtensionInfo
{
    string TypeName { get; }

    #region Class Properties

    string DisplayName { get; set; }

    bool Enabled { get; set; }

    System.Collections.Specialized.NameValueCollection Properties { get; set; }

    System.Collections.Specialized.NameValueCollection Info { get; set; }

    bool CanEnableWebAccess { get; }
    bool WebEnabled { get; set; }

    List<WebCapability> WebCapabilities { get; set; }

    string ConfiguratorTypeName { get; set; }

    #endregion Class Properties

    #region Class Methods

    void SetPublishDefault();
    string GetAsJSONString();

    void GetFromJSONStringDictionary(Dictionary<string, object> dict);

    string WebCapabilitesToString();
    void EnableWebCapabilitiesFromString(string webCapabilitesString);

    #endregion Class Methods
}
