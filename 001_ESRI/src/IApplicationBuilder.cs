/// <summary>
/// Site-copying operations; each returns success and gives a status message through its out
/// parameter.
/// </summary>
public interface IApplicationBuilder
{
    bool CopyWebsiteContentFiles(string newSitePhysicalPath, string templatePhysDir, out string status);
    bool CopyWebsiteTemplateFile(string newSitePhysicalPath, string tempFileName, string newFileName, out string status);
}
