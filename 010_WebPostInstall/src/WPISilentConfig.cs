/*
 * Configures an installed web instance for a GIS server in one call. It resolves the port, finds
 * the instance directory, loads the services and REST configs from it, points both at the given
 * computer, ports and encoded user identity, and saves them. It then passes paths and ports to
 * helpers for directory permissions, port settings in the Manager and Security web.config files
 * and the application builder config, agsadmin group membership, and data source migration. Any
 * exception ends the run with false, and files written by earlier steps stay written.
 */
using System;
using System.Configuration;
using System.DirectoryServices;
using System.Xml.Serialization;
using System.IO;
using System.Web;
using System.Security.AccessControl;
using System.Security.Principal;

namespace WebPostInstall
{
    public class WPISilentConfig : ESRI.ArcGIS.Server.IWPISilentConfig
    {
        /// <summary>
        /// Kept between calls: Configure replaces it only when given a non-empty port, so an empty
        /// argument reuses the last value, "80" by default.
        /// </summary>
        private string instancePort = "80";

        public WPISilentConfig()
        {
        }

        public string Port
        {
            get
            {
                return instancePort;
            }
            set
            {
                instancePort = value;
            }
        }

        #region public method
        /// <summary>
        /// Returns true only when every step completes; if the services or REST config comes back
        /// null, it returns false before anything is written.
        /// </summary>
        public bool Configure(string WebServerName, string instanceName,string computerName, string UserName, string userPass, string DomainName, string port)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(port))
                {
                    Port = port;
                }
                int httpPort = 80;
                // Only the part before the first colon is the HTTP port, so "8080:x" yields 8080; the web
                // site is looked up, and its host named, by that port.
                // A non-numeric value throws and Configure returns false.
                if (Port.Contains(":"))
                {
                    httpPort = int.Parse(Port.Substring(0, Port.IndexOf(":")));
                }
                else
                {
                    httpPort = int.Parse(Port);
                }
                string servicesFileName = "";
                // The instance directory is looked up from the web server name, the instance name
                // and the parsed port, and both config files and all later paths are resolved
                // under it.
                string webServerDirectoryPath = Util.GetIISPath(WebServerName, instanceName, httpPort.ToString());
                ServicesConfig serviceConfig = Util.ServicesConfiguration(webServerDirectoryPath, out servicesFileName);
                if (serviceConfig == null)
                {
                    return false;
                }
                string restFileName = "";
                ESRI.ArcGIS.REST.RestConfig restConfig = Util.RestConfiguration(webServerDirectoryPath, out restFileName);
                if (restConfig == null)
                {
                    return false;
                }
                string webserverHost = WebServerName;
                // The host carries a port only when the caller passed one and it is not 80. Port
                // "8080" gives "server:8080", while "80" or an empty argument gives just "server",
                // even if a stored Port of "8080" set httpPort.
                if (!string.IsNullOrEmpty(port) && httpPort != 80)
                {
                    webserverHost = string.Format("{0}:{1}", WebServerName, httpPort);
                }
                // The SSL port comes from the W3SVC path of the web server and is used for the SSL
                // host and for every SSL port setting written below.
                int httpsPort = Util.GetDefaultSSLPort(string.Format("IIS://{0}/W3SVC", WebServerName));
                string webServerSslHost = string.Format("{0}:{1}", WebServerName, httpsPort);
                // Only the first server entry and its first name change, so the services file must
                // already hold at least one of each, plus an Identity element, or the indexing
                // throws and Configure returns false.
                serviceConfig.GISServers[0].ServerNames[0] = computerName;
                restConfig.GISServer.ServerName = computerName;
                restConfig.Port = httpPort;
                restConfig.SslPort = httpsPort;
                WebUser user2 = new WebUser();
                user2.Domain = DomainName;
                user2.User = UserName;
                user2.Password = userPass;

                // Both configs get the same encoded identity, built from the domain, user and
                // password set just above.
                serviceConfig.GISServers[0].Identity.EncodedString = user2.EncodedIdentity();
                restConfig.GISServer.Identity.EncodedString = user2.EncodedIdentity();
                restConfig.GISServer.SoapUrl = string.Format("http://{0}/{1}/services",webserverHost,instanceName);
                restConfig.GISServer.SoapSslUrl = string.Format("https://{0}/{1}/services", webServerSslHost, instanceName);
                restConfig.Help.BaseUrl = string.Format("http://{0}/{1}/SDK/REST/index.html?",webserverHost,instanceName);
                restConfig.ServicesDirectoryHelpUrl = string.Format("http://{0}/{1}/SDK/REST/servicesdirectory.html",webserverHost,instanceName);
                ServicesConfig.SaveServicesConfig(serviceConfig, servicesFileName);
                ESRI.ArcGIS.REST.RestConfig.SaveRestConfig(restConfig, restFileName);
                Util.AddFileAccess(restFileName, user2);

                //6. Setting directory access
                string restDir = Path.Combine(webServerDirectoryPath, "rest");
                // Permissions are set on the rest folder only after both config files have been
                // saved.
                Util.SetAspNetPermissionOnFile(WebServerName, restDir);

                //7. Set the deploy port:
                string filePath = Path.Combine(webServerDirectoryPath, "Manager", "web.config");
                // The Manager deploy port and the application builder defaults get the parsed HTTP
                // port, not the raw port argument, so "8080:x" is written as 8080.
                Util.UpdateWebConfigAppSetting(filePath, "DeployPort", httpPort.ToString());
                string appBuilderConfigFile = Path.Combine(webServerDirectoryPath, "Manager", "App_Data", "ApplicationBuilderConfig.xml");
                Util.UpdateApplicationBuilderConfig(appBuilderConfigFile, "DefaultPort", httpPort.ToString());
                Util.UpdateApplicationBuilderConfig(appBuilderConfigFile, "DefaultSSLPort", httpsPort.ToString());

                string webConfigApath = Path.Combine(webServerDirectoryPath, "Security", "web.config");
                Util.UpdateWebConfigAppSetting(webConfigApath, "HttpPort", httpPort.ToString());
                Util.UpdateWebConfigAppSetting(webConfigApath, "SSLPort",httpsPort.ToString());

                //add user to AGSAdmin group
                string DomainUser = String.Format("{0}/{1}", user2.Domain, user2.User);
                // Without a domain the computer name takes its place, so user "svc" on computer
                // "GIS1" becomes "GIS1/svc".
                if (String.IsNullOrEmpty(user2.Domain))
                    DomainUser = String.Format("{0}/{1}", computerName, user2.User);
                Util.AddUserToGroup(DomainUser, "agsadmin", computerName);

                //Migrate registered datasources to new ags instance
                string webProtocal = Convert.ToBoolean(ConfigurationManager.AppSettings["Use_https"]) ? "https" : "http";
                // Convert.ToBoolean gives false for a missing Use_https setting, so the protocol
                // defaults to http; any value other than true or false throws, and Configure
                // returns false.
                Util.MigrateDataSourcesForManager(webProtocal, httpPort.ToString(), computerName, instanceName, webServerDirectoryPath, WebServerName);

                result = true;
            }
            catch
            {
            }

            // The return value is the only sign of failure, since the empty catch discards the
            // exception.
            return result;
        }

        #endregion
    }
}
