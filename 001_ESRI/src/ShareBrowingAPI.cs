using ESRI.ArcGIS.ADF.Manager;

/// <summary>
/// The network as the share browser shows it: the domain, its servers and their shares, as the GIS
/// server's file system sees them.
/// </summary>
public abstract class ShareBrowingAPI
{
    protected ShareBrowingAPI()
    {
    }

    public static string GetCurrentDomainName()
    {
        return ServerManagerFactory.GetFileSystemQueryManager().GetCurrentDomainName();
    }

    public static string[] GetServers(string domain)
    {
        return ServerManagerFactory.GetFileSystemQueryManager().GetServers(domain);
    }

    public static string[] GetShares(string server)
    {
        return ServerManagerFactory.GetFileSystemQueryManager().GetShares(server);
    }
}
