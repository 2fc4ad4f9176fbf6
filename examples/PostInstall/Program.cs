// Example: the installer's part. It configures the instance "gisserver" of a copy of sample/ (the web site's
// folder, named by the metabase stand-in's settings in App.config) through IWPISilentConfig, then prints the
// result and the values that the configurator wrote, as the parts that read those files read them.
using System;
using System.IO;
using System.Xml;
using Identity = ESRI.ArcGIS.ADF.Identity;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.REST;
using ESRI.ArcGIS.Server;
using WebPostInstall;

namespace PostInstall
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 when Configure fails; errors while reading the written files are not caught
        /// and end the program.
        /// </summary>
        public static int Main(string[] args)
        {
            // WebServerName, instanceName, computerName, UserName, userPass, DomainName, port
            string[] a = args.Length == 7 ? args : new string[] { "localhost", "gisserver", "gishost", "webuser", "webuser.1", "GISHOST", "8080" };
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The copy is deleted and made again from sample on every run, so configuring always
            // starts from the unchanged files.
            string run = Path.Combine(baseDir, "run");
            if (Directory.Exists(run))
                Directory.Delete(run, true);
            Copy(Path.Combine(baseDir, "sample"), run);

            IWPISilentConfig config = new WPISilentConfig();
            // Any argument count other than seven falls back to the built-in defaults entirely,
            // and the values are passed in the order listed above.
            bool result = config.Configure(a[0], a[1], a[2], a[3], a[4], a[5], a[6]);
            Console.WriteLine("Configure: {0}", result);
            if (!result)
                return 1;

            string instance = Path.Combine(run, "wwwroot", a[1]);
            ServicesConfig services = ServicesConfig.LoadServicesConfig(Path.Combine(instance, "services", "services.config"));
            // Only the first server entry is read. FromString turns the stored Base64 form back
            // into user, password and domain, and an empty string gives an empty identity.
            Identity identity = Identity.FromString(services.GISServers[0].Identity.EncodedString);
            Console.WriteLine("services.config: server {0}, identity {1}\\{2}", services.GISServers[0].ServerNames[0], identity.Domain, identity.UserName);
            RestConfig rest = RestConfig.LoadRestConfig(Path.Combine(instance, "rest", "rest.config"));
            identity = Identity.FromString(rest.GISServer.Identity.EncodedString);
            Console.WriteLine("rest.config: server {0}, identity {1}\\{2}, Port {3}, SslPort {4}", rest.GISServer.ServerName, identity.Domain, identity.UserName, rest.Port, rest.SslPort);
            Console.WriteLine("  SoapUrl {0}\n  SoapSslUrl {1}\n  help {2}\n  services directory help {3}", rest.GISServer.SoapUrl, rest.GISServer.SoapSslUrl, rest.Help.BaseUrl, rest.ServicesDirectoryHelpUrl);
            Console.WriteLine("Manager/web.config: DeployPort {0}", AppSetting(Path.Combine(instance, "Manager", "web.config"), "DeployPort"));
            XmlDocument appBuilder = new XmlDocument();
            appBuilder.Load(Path.Combine(instance, "Manager", "App_Data", "ApplicationBuilderConfig.xml"));
            // DefaultPort and DefaultSSLPort must exist as direct children of the root element, or
            // the indexer yields null and InnerText throws.
            Console.WriteLine("ApplicationBuilderConfig.xml: DefaultPort {0}, DefaultSSLPort {1}", appBuilder.DocumentElement["DefaultPort"].InnerText, appBuilder.DocumentElement["DefaultSSLPort"].InnerText);
            string security = Path.Combine(instance, "Security", "web.config");
            Console.WriteLine("Security/web.config: HttpPort {0}, SSLPort {1}", AppSetting(security, "HttpPort"), AppSetting(security, "SSLPort"));
            Console.WriteLine("Manager/App_Data/ServerConnectionInfo.xml:");
            // Each connection entry read from the file prints its data source type and definition.
            foreach (DataSourceInfo info in new DataSourceInfoCollection(Path.Combine(instance, "Manager", "App_Data", "ServerConnectionInfo.xml")))
                Console.WriteLine("  {0}: {1}", info.DataSourceType, info.DataSourceDefinition);
            // The groups the host accounts give this user are joined with commas, which shows what
            // the configurator changed about the account.
            Console.WriteLine("Groups of {0}\\{1}: {2}", a[5], a[3], string.Join(",", WindowsHost.HostAccounts.GetGroups(a[3], a[5])));
            return result ? 0 : 1;
        }

        /// <summary>
        /// Finds an add element by key under configuration/appSettings and returns its value
        /// attribute; a missing key returns null, while a missing file throws from Load.
        /// </summary>
        private static string AppSetting(string webConfig, string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(webConfig);
            XmlElement add = (XmlElement)doc.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']");
            return add == null ? null : add.GetAttribute("value");
        }

        /// <summary>
        /// Copies files, then recurses into each subfolder, mirroring the whole tree; File.Copy
        /// without overwrite throws if a target exists, which is why the run folder is removed
        /// first.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
