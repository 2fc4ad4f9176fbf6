/// <summary>
/// Checks whether a site can be edited, returning its physical path as well, and whether its name
/// is valid; HashWebPage takes a page, its code-behind and a site path, and
/// HasSiteBeenModifiedExternally takes the same two files plus a hash file path.
/// </summary>
public interface IWebSiteValidator
{
    bool CanSiteBeEdited(ISite site, out string status, out string websitePhyPath);
    bool ValidateSiteName(ISite site, out string status);
    bool HasSiteBeenModifiedExternally(string aspxFilePath, string aspxCodeBehindFilePath, string hashFilePath);
    void HashWebPage(string aspxFilePath, string aspxCodeBehindFilePath, string newSitePhysicalPath);

}
