/// <summary>
/// Manages sites on the web server: it creates, deletes, restarts, renames and copies a site,
/// checks a host and port, and finds a site's physical path. Each call that takes an ISite returns
/// a bool or a value plus a status string through an out parameter, and rename and copy also return
/// the new physical path.
/// </summary>
public interface IWebServerManager
{
    bool CreateNewSite(ISite site, out string status);
    bool DeleteSite(ISite site, out string status);
    bool RestartSite(ISite site, out string status);
    bool RenameSite(ISite site, string oldSiteName, string newSiteName, out string newSitePhysPath, out string status);
    bool CopySite(ISite site, string newSiteName, out string newSitePhysPath, out string status);
    bool ValidateWebServerOnHost(string hostname, int port);
    string GetPhysicalPathForSite(ISite site, bool makeUNCPath, out string status);
}
