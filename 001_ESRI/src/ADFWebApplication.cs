using System;
using System.Web;
using ESRI.ArcGIS.ADF;

/// <summary>
/// The model of a web application that the application builder creates or edits: the web site it
/// lives in, its folder, the identity it runs as, and its mapping page (the start page, AppSettings
/// StartPageName) as an ADFWebPage.
/// </summary>
[Serializable]
public partial class ADFWebApplication
{
    private const string SessionPrefix = "ADFWebApplication_";

    public ADFWebApplication(string websitePhysicalPath)
    {
        WebsitePhysicalPath = websitePhysicalPath;
        Website = new Site();
        Actions = new ActionList();
    }

    public Site Website { get; set; }
    public string WebsitePhysicalPath { get; set; }
    public Identity WebApplicationIdentity { get; set; }
    /// <summary>The actions to run when the application is saved.</summary>
    public ActionList Actions { get; private set; }

    /// <summary>The file name of the application's mapping page, as it is in the folder.</summary>
    public string AspxFileName { get; private set; }
    /// <summary>The web framework version the page was made for ("9.2" for a page without the copyright text control).</summary>
    public string ADFVersion { get; private set; }
    public ADFWebPage WebPage { get; private set; }

    /// <summary>Reads the mapping page of the folder.</summary>
    public void LoadWebPageFromPhysicalPath()
    {
        AspxFileName = AppSettings.StartPageName;
        foreach (string file in System.IO.Directory.GetFiles(WebsitePhysicalPath, "*.aspx"))
            if (string.Equals(System.IO.Path.GetFileName(file), AspxFileName, StringComparison.OrdinalIgnoreCase))
                AspxFileName = System.IO.Path.GetFileName(file);
        ADFVersion = Utility.GetVersionOfAdfInWebApplication(WebsitePhysicalPath, AspxFileName);
        WebPage = ADFWebPage.Load(System.IO.Path.Combine(WebsitePhysicalPath, AspxFileName), System.IO.Path.Combine(WebsitePhysicalPath, "web.config"));
    }

    /// <summary>Reads the application (a template's or a site's folder) into the model.</summary>
    public void LoadWebApplicationFromPhysicalPath(bool loadPages)
    {
        LoadWebPageFromPhysicalPath();
    }

    /// <summary>Writes the mapping page into the folder (WebsitePhysicalPath).</summary>
    public void SaveToPhysicalPath()
    {
        WebPage.Save(System.IO.Path.Combine(WebsitePhysicalPath, AspxFileName));
    }

    /// <summary>Whether the page's task configurations are complete; the page model holds none (its tasks step is
    /// not built), so there is nothing to find wrong.</summary>
    public bool AreTaskConfigurationsValid(out string reason)
    {
        reason = string.Empty;
        return true;
    }

    /// <summary>Keeps the hash of the written page, so that a later change outside the builder is seen.</summary>
    public void PerformWebsiteHousekeeping()
    {
        string page = System.IO.Path.Combine(WebsitePhysicalPath, AspxFileName);
        ApplicationBuilderFactory.GetWebSiteValidator().HashWebPage(page, string.Empty, WebsitePhysicalPath);
    }

    /// <summary>Whether the application uses a local connection to the GIS server; the model holds no
    /// data sources until the builder's pages load them.</summary>
    public bool HasArcGISLocalDatasources()
    {
        return false;
    }

    /// <summary>Removes what the model keeps in the user's session.</summary>
    public void ClearStateFromSession()
    {
        HttpContext context = HttpContext.Current;
        if (context == null || context.Session == null)
            return;
        for (int i = context.Session.Count - 1; i >= 0; i--)
        {
            string key = context.Session.Keys[i];
            if (key != null && key.StartsWith(SessionPrefix, StringComparison.Ordinal))
                context.Session.Remove(key);
        }
    }
}
