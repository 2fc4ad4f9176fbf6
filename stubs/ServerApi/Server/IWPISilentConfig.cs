// Stand-in for the GIS server's IWPISilentConfig: the interface through which the installer runs the web
// post-install configuration of an instance (implemented by the post-install part's WPISilentConfig).
namespace ESRI.ArcGIS.Server
{
    public interface IWPISilentConfig
    {
        bool Configure(string WebServerName, string instanceName, string computerName, string UserName,
            string userPass, string DomainName, string port);
    }
}
