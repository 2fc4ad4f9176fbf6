/*
 * Runs the installer's silent configuration on a fresh copy of the example site and reads each
 * written file back with the reader that uses it. The files checked include services.config,
 * rest.config, the web.config app settings, the application builder XML and the server connection
 * list, along with the account's groups. Other tests cover a port with text after a colon, port
 * 80, and an instance whose services file is missing, where nothing in the site may change. Every
 * test gets the site copied anew by the constructor.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.REST;
using ESRI.ArcGIS.Server;
using WindowsHost;
using Xunit;

namespace WebPostInstall.Tests
{
    using Identity = ESRI.ArcGIS.ADF.Identity;

    /// <summary>The installer's call: Configure on a fresh copy of the example's sample site (App.config points the
    /// metabase and accounts stand-ins at it), then the written files read back by their readers.</summary>
    public class WPISilentConfigTests
    {
        /// <summary>
        /// A fixed folder, so the constructor deletes what an earlier test left there before
        /// copying.
        /// </summary>
        private static readonly string Site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
        private static readonly string Instance = Path.Combine(Site, "wwwroot", "gisserver");

        public WPISilentConfigTests()
        {
            if (Directory.Exists(Site))
                Directory.Delete(Site, true);
            // Copy never overwrites, so this works only after the deletion above.
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../examples/PostInstall/sample"), Site);
        }

        private static bool Configure(string port)
        {
            IWPISilentConfig config = new WPISilentConfig();
            // The values come back below: localhost and gisserver in the URLs, gishost as server
            // name, and webuser, webuser.1 and GISHOST as the identity.
            return config.Configure("localhost", "gisserver", "gishost", "webuser", "webuser.1", "GISHOST", port);
        }

        private static RestConfig Rest()
        {
            // Loads the file again on each call, so it reflects the latest Configure.
            return RestConfig.LoadRestConfig(Path.Combine(Instance, "rest", "rest.config"));
        }

        private static string AppSetting(string webConfig, string key)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(Instance, webConfig) };
            // A key missing from the file makes Settings[key] null and this line throw.
            return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings[key].Value;
        }

        [Fact]
        public void ConfigureWritesEachFileAndTheReadersReadItBack()
        {
            Assert.True(Configure("8080"));

            ServicesConfig services = ServicesConfig.LoadServicesConfig(Path.Combine(Instance, "services", "services.config"));
            Assert.Equal("gishost", services.GISServers[0].ServerNames[0]);
            // The identity is stored encoded; decoding it must return the user, password and
            // domain that were passed in.
            Identity identity = Identity.FromString(services.GISServers[0].Identity.EncodedString);
            Assert.Equal(new[] { "webuser", "webuser.1", "GISHOST" }, new[] { identity.UserName, identity.Password, identity.Domain });

            RestConfig rest = Rest();
            Assert.Equal("gishost", rest.GISServer.ServerName);
            Assert.Equal(services.GISServers[0].Identity.EncodedString, rest.GISServer.Identity.EncodedString);
            Assert.Equal(8080, rest.Port);
            // 8443 is expected though the port argument names only 8080.
            Assert.Equal(8443, rest.SslPort);
            Assert.Equal("http://localhost:8080/gisserver/services", rest.GISServer.SoapUrl);
            Assert.Equal("https://localhost:8443/gisserver/services", rest.GISServer.SoapSslUrl);
            Assert.Equal("http://localhost:8080/gisserver/SDK/REST/index.html?", rest.Help.BaseUrl);
            Assert.Equal("http://localhost:8080/gisserver/SDK/REST/servicesdirectory.html", rest.ServicesDirectoryHelpUrl);

            Assert.Equal("8080", AppSetting("Manager/web.config", "DeployPort"));
            Assert.Equal("8080", AppSetting("Security/web.config", "HttpPort"));
            Assert.Equal("8443", AppSetting("Security/web.config", "SSLPort"));
            XmlDocument appBuilder = new XmlDocument();
            appBuilder.Load(Path.Combine(Instance, "Manager/App_Data/ApplicationBuilderConfig.xml"));
            Assert.Equal("8080", appBuilder.DocumentElement["DefaultPort"].InnerText);
            Assert.Equal("8443", appBuilder.DocumentElement["DefaultSSLPort"].InnerText);

            // The earlier application's data source is migrated (its file renamed), the Manager's kept, the new ones added once.
            Assert.True(File.Exists(Path.Combine(Instance, "Manager/Applications/App_Data/ServerConnectionInfo.xml.bak")));
            string[] sources = new DataSourceInfoCollection(Path.Combine(Instance, "Manager/App_Data/ServerConnectionInfo.xml"))
                .Select(info => info.DataSourceType + " " + info.DataSourceDefinition).ToArray();
            // The order counts: the migrated old source first, the Manager's kept ones next, then
            // the two new ones, each added once.
            Assert.Equal(new[] { "ArcGIS Server Internet http://oldhost/gisserver/services", "ArcGIS Server Local localhost",
                "ArcGIS Server Internet http://online.example.com/services", "ArcGIS Server Local gishost",
                "ArcGIS Server Internet http://localhost:8080/gisserver/services" }, sources);

            Assert.Contains("agsadmin", HostAccounts.GetGroups("webuser", "GISHOST"));
        }

        [Fact]
        public void PortBeforeTheColonIsTheHttpPortAndPort80LeavesTheHostBare()
        {
            // Text after the colon is ignored; 8080 becomes the HTTP port.
            Assert.True(Configure("8080:x"));
            Assert.Equal(8080, Rest().Port);
            Assert.Equal("http://localhost:8080/gisserver/services", Rest().GISServer.SoapUrl);

            Assert.True(Configure("80"));
            Assert.Equal(80, Rest().Port);
            // Port 80 is left out of the URL, which keeps a bare host.
            Assert.Equal("http://localhost/gisserver/services", Rest().GISServer.SoapUrl);
            Assert.Equal("80", AppSetting("Manager/web.config", "DeployPort"));
        }

        [Fact]
        public void InstanceWithoutServicesFileReturnsFalseAndChangesNothing()
        {
            File.Delete(Path.Combine(Instance, "services", "services.config"));
            // Each entry is a path joined with its file's text, so a file that is changed, added
            // or removed alters the array.
            string[] before = Directory.GetFiles(Site, "*", SearchOption.AllDirectories).Select(f => f + File.ReadAllText(f)).ToArray();

            Assert.False(Configure("8080"));

            Assert.Equal(before, Directory.GetFiles(Site, "*", SearchOption.AllDirectories).Select(f => f + File.ReadAllText(f)).ToArray());
        }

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
