// Stand-in for the web server's metabase (ADSI "IIS://host/W3SVC" paths), which does not exist here. There are two web
// sites. "Default Web Site" (ID 1): its root folder is named by appSettings "IISWebSiteRoot" (relative to the
// application's folder), its bindings by "IISWebSiteBindings" (default ":80:"; several ';'-separated) and
// "IISWebSiteSecureBindings" (default none). Its virtual directories are the
// folders under the root: IIS://host/W3SVC/1/Root/a/b is the folder <root>/a/b. "Web Applications" (ID 2), where the
// application builder makes its sites: its root folder is named by env IIS_APPLICATIONS_ROOT (else appSettings
// "IISApplicationsRoot", else a folder of the temp folder) and made when missing, its bindings by
// "IISApplicationsBindings" (default ":8088:"). A virtual directory of site 1 that is no folder under its root is looked
// for under site 2's root, which holds the written content (such as the KML folder).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using IOPath = System.IO.Path;
using System.Runtime.InteropServices;

namespace WindowsHost.DirectoryServices
{
    public partial class DirectoryEntry
    {
        private const string Iis = "IIS://";
        private const string SiteId = "1";
        private const string ApplicationsSiteId = "2";

        internal bool IsIis
        {
            get { return path.StartsWith(Iis, StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>The physical folder of the web site's root.</summary>
        public static string WebSiteRoot
        {
            get
            {
                string setting = ConfigurationManager.AppSettings["IISWebSiteRoot"];
                if (string.IsNullOrEmpty(setting))
                    throw new COMException("No web site root is set (appSettings IISWebSiteRoot).");
                if (setting.StartsWith("~"))
                    setting = setting.TrimStart('~', '/');
                return IOPath.GetFullPath(IOPath.Combine(AppDomain.CurrentDomain.BaseDirectory, setting));
            }
        }

        /// <summary>The physical folder of the web applications site's root (made when missing).</summary>
        public static string ApplicationsRoot
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("IIS_APPLICATIONS_ROOT");
                if (string.IsNullOrEmpty(setting))
                    setting = ConfigurationManager.AppSettings["IISApplicationsRoot"];
                if (string.IsNullOrEmpty(setting))
                    setting = IOPath.Combine(IOPath.GetTempPath(), "gisserver-webapps");
                string root = IOPath.GetFullPath(IOPath.Combine(AppDomain.CurrentDomain.BaseDirectory, setting));
                Directory.CreateDirectory(root);
                return root;
            }
        }

        /// <summary>The segments after the host: "W3SVC", "1", "Root", then virtual directories.</summary>
        private string[] IisSegments
        {
            get
            {
                string[] segments = Segments;
                if (segments.Length < 2 || !string.Equals(segments[1], "W3SVC", StringComparison.OrdinalIgnoreCase))
                    throw new COMException("Unknown metabase path: " + path);
                if (segments.Length > 2 && segments[2] != SiteId && segments[2] != ApplicationsSiteId)
                    throw new COMException("No such web site: " + path);
                if (segments.Length > 3 && !string.Equals(segments[3], "Root", StringComparison.OrdinalIgnoreCase))
                    throw new COMException("No such metabase key: " + path);
                string[] rest = new string[segments.Length - 1];
                Array.Copy(segments, 1, rest, 0, rest.Length);
                return rest;
            }
        }

        /// <summary>The folder of a virtual directory entry (W3SVC/1/Root/...), or null for the service and the site.</summary>
        private string IisFolder
        {
            get
            {
                string[] segments = IisSegments;
                if (segments.Length < 3)
                    return null;
                bool applications = segments[1] == ApplicationsSiteId;
                string folder = applications ? ApplicationsRoot : WebSiteRoot;
                if (!applications && segments.Length > 3 && !Directory.Exists(IOPath.Combine(folder, segments[3])))
                    folder = ApplicationsRoot;
                for (int i = 3; i < segments.Length; i++)
                    folder = IOPath.Combine(folder, segments[i]);
                if (!Directory.Exists(folder))
                    throw new COMException("No such virtual directory: " + path);
                return folder;
            }
        }

        private string IisSchemaClassName
        {
            get
            {
                int length = IisSegments.Length;
                return length == 1 ? "IIsWebService" : length == 2 ? "IIsWebServer" : "IIsWebVirtualDir";
            }
        }

        private Dictionary<string, object> IisProperties()
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string[] segments = IisSegments;
            if (segments.Length == 1)
            {
                values["AppRoot"] = "/LM/W3SVC";
            }
            else if (segments.Length == 2)
            {
                bool applications = segments[1] == ApplicationsSiteId;
                values["ServerComment"] = applications ? "Web Applications" : "Default Web Site";
                values["ServerBindings"] = applications ? Bindings("IISApplicationsBindings", ":8088:") : Bindings("IISWebSiteBindings", ":80:");
                values["SecureBindings"] = applications ? null : Bindings("IISWebSiteSecureBindings", null);
            }
            else
            {
                values["Path"] = IisFolder;
                values["AppRoot"] = "/LM/W3SVC/" + segments[1] + "/" + string.Join("/", segments, 2, segments.Length - 2);
            }
            return values;
        }

        /// <summary>A bindings setting: one binding as a string, several (';'-separated) as an object array.</summary>
        private static object Bindings(string key, string fallback)
        {
            string setting = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(setting))
                return fallback;
            string[] bindings = setting.Split(';');
            return bindings.Length == 1 ? (object)setting : bindings;
        }

        internal DirectoryEntry[] IisChildren()
        {
            string[] segments = IisSegments;
            string basePath = path.TrimEnd('/');
            if (segments.Length == 1)
                return new DirectoryEntry[] { new DirectoryEntry(basePath + "/" + SiteId), new DirectoryEntry(basePath + "/" + ApplicationsSiteId) };
            if (segments.Length == 2)
                return new DirectoryEntry[] { new DirectoryEntry(basePath + "/Root") };
            List<DirectoryEntry> children = new List<DirectoryEntry>();
            foreach (string folder in Directory.GetDirectories(IisFolder))
                children.Add(new DirectoryEntry(basePath + "/" + IOPath.GetFileName(folder)));
            return children.ToArray();
        }

        internal DirectoryEntry IisFind(string name)
        {
            foreach (DirectoryEntry child in IisChildren())
                if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase))
                    return child;
            throw new COMException("No such metabase key: " + path + "/" + name);
        }
    }
}
