/*
 * Holds one extension's settings for the manager pages and carries them to and from JSON. Web
 * access lives in the Info collection. WebEnabled reads and writes the "WebEnabled" entry as
 * lower-case text. The capabilities are kept as WebCapability objects, and SetPublishDefault and
 * GetFromJSONStringDictionary both finish by copying the enabled ones into the "WebCapabilities"
 * entry. The setters of the collections and of the capability list replace null with an empty one,
 * so the getters never return null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A server object extension of a service (or, first in a service's list, the service's own
    /// type): whether it is enabled, its properties and info, and its web access with the
    /// capabilities it can offer. The "WebEnabled" and "WebCapabilities" info entries hold the
    /// web settings as the server keeps them.
    /// </summary>
    [Serializable]
    public class ExtensionInfo : IExtensionInfo
    {
        /// <summary>
        /// Set once by the constructor, which also uses it as the starting DisplayName.
        /// </summary>
        private readonly string _typeName;
        private NameValueCollection _properties = new NameValueCollection();
        private NameValueCollection _info = new NameValueCollection();
        private List<WebCapability> _webCapabilities = new List<WebCapability>();

        public ExtensionInfo(string typeName)
        {
            _typeName = typeName;
            DisplayName = typeName;
        }

        public string TypeName
        {
            get { return _typeName; }
        }

        public string DisplayName { get; set; }
        public bool Enabled { get; set; }
        public string ConfiguratorTypeName { get; set; }

        public NameValueCollection Properties
        {
            get { return _properties; }
            set { _properties = value ?? new NameValueCollection(); }
        }

        public NameValueCollection Info
        {
            get { return _info; }
            set { _info = value ?? new NameValueCollection(); }
        }

        /// <summary>Whether the extension can be reached over the web at all.</summary>
        public virtual bool CanEnableWebAccess
        {
            // A subclass that answers false makes SetPublishDefault turn web access off.
            get { return true; }
        }

        public bool WebEnabled
        {
            get
            {
                bool value;
                // A missing or unparsable entry counts as false; bool.TryParse accepts "true" in
                // any case.
                return bool.TryParse(_info["WebEnabled"], out value) && value;
            }
            // Written as "true" or "false", the same form ToConfiguration writes.
            set { _info["WebEnabled"] = value.ToString().ToLower(); }
        }

        /// <summary>The capabilities the extension can offer, each enabled or not.</summary>
        public List<WebCapability> WebCapabilities
        {
            get { return _webCapabilities; }
            set { _webCapabilities = value ?? new List<WebCapability>(); }
        }

        /// <summary>A new extension is disabled, with web access and every capability on.</summary>
        public virtual void SetPublishDefault()
        {
            Enabled = false;
            // Capabilities are switched on before the info entry is written, so the entry lists
            // all of them.
            WebEnabled = CanEnableWebAccess;
            foreach (WebCapability capability in _webCapabilities)
                capability.Enabled = true;
            _info["WebCapabilities"] = WebCapabilitesToString();
        }

        /// <summary>The enabled capabilities, comma separated ("Map,Query").</summary>
        public string WebCapabilitesToString()
        {
            List<string> names = new List<string>();
            foreach (WebCapability capability in _webCapabilities)
                if (capability.Enabled)
                    names.Add(capability.Name);
            // With no capability enabled, the result is the empty string.
            return string.Join(",", names.ToArray());
        }

        /// <summary>Enables the capabilities named in a comma separated list and disables the others.</summary>
        public void EnableWebCapabilitiesFromString(string webCapabilitesString)
        {
            List<string> names = new List<string>();
            foreach (string name in (webCapabilitesString ?? string.Empty).Split(','))
                if (name.Trim().Length > 0)
                    names.Add(name.Trim());
            foreach (WebCapability capability in _webCapabilities)
                capability.Enabled = names.Exists(n => string.Equals(n, capability.Name, StringComparison.OrdinalIgnoreCase));
        }

        public string GetAsJSONString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder sb = new StringBuilder("{");
            // JavaScriptSerializer quotes and escapes the string, and writes null for a null
            // value.
            sb.AppendFormat("\"TypeName\":{0},", serializer.Serialize(TypeName));
            sb.AppendFormat("\"DisplayName\":{0},", serializer.Serialize(DisplayName));
            sb.AppendFormat("\"Enabled\":{0},", JSONHelper.SerializeBoolean(Enabled));
            sb.AppendFormat("\"CanEnableWebAccess\":{0},", JSONHelper.SerializeBoolean(CanEnableWebAccess));
            sb.AppendFormat("\"WebEnabled\":{0},", JSONHelper.SerializeBoolean(WebEnabled));
            sb.AppendFormat("\"ConfiguratorTypeName\":{0},", serializer.Serialize(ConfiguratorTypeName));
            sb.AppendFormat("\"Properties\":{0},", JSONHelper.NameValueCollectionToJSONString(Properties));
            sb.AppendFormat("\"Info\":{0},", JSONHelper.NameValueCollectionToJSONString(Info));
            sb.AppendFormat("\"WebCapabilities\":{0}", serializer.Serialize(_webCapabilities));
            sb.Append("}");
            return sb.ToString();
        }

        public void GetFromJSONStringDictionary(Dictionary<string, object> dict)
        {
            if (dict.ContainsKey("DisplayName"))
                DisplayName = Convert.ToString(dict["DisplayName"]);
            // Enabled turns false when the key is missing, while the other fields keep their
            // values.
            Enabled = dict.ContainsKey("Enabled") && Convert.ToBoolean(dict["Enabled"]);
            if (dict.ContainsKey("ConfiguratorTypeName"))
                ConfiguratorTypeName = Convert.ToString(dict["ConfiguratorTypeName"]);
            if (dict.ContainsKey("Properties"))
                Properties = JSONHelper.GetNameCollectionFromDictionaryObject(dict, "Properties");
            if (dict.ContainsKey("Info"))
                Info = JSONHelper.GetNameCollectionFromDictionaryObject(dict, "Info");
            // A missing or non-array value keeps the current capabilities; an array replaces them
            // all and skips items that are not objects, but an object without "Name" or "Enabled"
            // throws KeyNotFoundException.
            object[] capabilities = dict.ContainsKey("WebCapabilities") ? dict["WebCapabilities"] as object[] : null;
            if (capabilities != null)
            {
                _webCapabilities = new List<WebCapability>();
                foreach (object item in capabilities)
                {
                    Dictionary<string, object> capability = item as Dictionary<string, object>;
                    if (capability != null)
                        _webCapabilities.Add(new WebCapability(Convert.ToString(capability["Name"]), Convert.ToBoolean(capability["Enabled"])));
                }
            }
            // This is read after Info, so it overrides any "WebEnabled" entry the incoming Info
            // held.
            if (dict.ContainsKey("WebEnabled"))
                WebEnabled = Convert.ToBoolean(dict["WebEnabled"]);
            // The entry is rebuilt from the capability list so the two agree, whatever the
            // incoming Info said.
            _info["WebCapabilities"] = WebCapabilitesToString();
        }
    }
}
