using System;
using WindowsHost.DirectoryServices;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// Looks web sites and virtual directories up in the web server's metabase (IIS://host/W3SVC).
    /// </summary>
    public static class IISHelper
    {
        /// <summary>
        /// The metabase path ("IIS://host/W3SVC/n") of the web site on the host whose bindings hold the
        /// given binding (":port:"), or null with the reason in errorMessage.
        /// </summary>
        public static string GetIISLocation(string host, string binding, out string errorMessage)
        {
            errorMessage = null;
            if (string.IsNullOrEmpty(host))
                host = "localhost";
            try
            {
                DirectoryEntry service = new DirectoryEntry(string.Format("IIS://{0}/W3SVC", host));
                foreach (DirectoryEntry site in service.Children)
                {
                    if (site.SchemaClassName != "IIsWebServer")
                        continue;
                    PropertyValueCollection bindings = site.Properties["ServerBindings"];
                    for (int i = 0; i < bindings.Count; i++)
                    {
                        string siteBinding = Convert.ToString(bindings[i]);
                        if (siteBinding.IndexOf(binding, StringComparison.OrdinalIgnoreCase) >= 0)
                            return site.Path;
                    }
                }
                errorMessage = string.Format("No web site on {0} is bound to {1}", host, binding);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return null;
        }

        /// <summary>The physical folder of a metabase path such as "IIS://host/W3SVC/1/Root/vdir".</summary>
        public static bool GetPhysicalPath(string iisPath, out string physicalPath, out string errorMessage)
        {
            physicalPath = null;
            errorMessage = null;
            try
            {
                DirectoryEntry entry = new DirectoryEntry(iisPath);
                physicalPath = Convert.ToString(entry.Properties["Path"].Value);
                entry.Close();
                if (string.IsNullOrEmpty(physicalPath))
                {
                    errorMessage = "No physical path is set for " + iisPath;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
