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

    /// <summary>Writes the mapping page into the folder (WebsitePhysicalPath): its form, its browser title, and in
    /// the web.config its theme and, where the page uses local GIS server connections, the identity that reaches the
    /// server; then runs the actions (task control folders copied or deleted).</summary>
    public void SaveToPhysicalPath()
    {
        string page = System.IO.Path.Combine(WebsitePhysicalPath, AspxFileName);
        WebPage.Save(page);
        if (BrowserTitle != null)
        {
            string text = AspxXmlHelper.GetAspxFileContents(page);
            AspxXmlHelper.SaveAspxFileContents(page, System.Text.RegularExpressions.Regex.Replace(text, "<title>[^<]*</title>",
                "<title>" + HttpUtility.HtmlEncode(BrowserTitle) + "</title>", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        }
        Site site = new Site();
        site.PhysicalPath = WebsitePhysicalPath;
        IWebConfigManager webConfig = ApplicationBuilderFactory.GetWebConfigManager();
        if (!string.IsNullOrEmpty(ChosenThemeName))
            webConfig.SetPageTheme(site, ChosenThemeName);
        string status;
        if (HasArcGISLocalDatasources() && WebApplicationIdentity != null && !string.IsNullOrEmpty(WebApplicationIdentity.UserName))
            webConfig.SetIdentity(site, true, string.IsNullOrEmpty(WebApplicationIdentity.Domain) ? WebApplicationIdentity.UserName
                : WebApplicationIdentity.Domain + "\\" + WebApplicationIdentity.UserName, WebApplicationIdentity.Password, false, out status);
        foreach (ActionBase action in Actions)
            if (action is TaskControlDirectoryCopyDelete)
                ((TaskControlDirectoryCopyDelete)action).Execute(WebsitePhysicalPath);
        Actions.Clear();
    }

    /// <summary>The application's images folder (under its folder).</summary>
    public string ImagesSubFolder
    {
        get { return "images"; }
    }

    /// <summary>The text of the page's title in the browser (null: as the page has it).</summary>
    public string BrowserTitle { get; set; }

    /// <summary>The themes of the application (the folders of its App_Themes), once loaded.</summary>
    public System.Collections.Generic.List<string> Themes { get; private set; }

    /// <summary>The theme of the application's pages (its web.config's pages theme; null or empty: as it is).</summary>
    public string ChosenThemeName { get; set; }

    public void LoadThemesForWebApp()
    {
        Themes = new System.Collections.Generic.List<string>();
        string themes = System.IO.Path.Combine(WebsitePhysicalPath, "App_Themes");
        if (System.IO.Directory.Exists(themes))
            foreach (string folder in System.IO.Directory.GetDirectories(themes))
                Themes.Add(System.IO.Path.GetFileName(folder));
    }

    public void LoadPageThemeForWebApp()
    {
        if (ChosenThemeName != null)
            return;
        Site site = new Site();
        site.PhysicalPath = WebsitePhysicalPath;
        ChosenThemeName = ApplicationBuilderFactory.GetWebConfigManager().GetPageTheme(site);
    }

    /// <summary>Whether every task of the page is configured (has its markup tag); else the title of the first that
    /// is not.</summary>
    public bool AreTaskConfigurationsValid(out string reason)
    {
        reason = string.Empty;
        foreach (ESRI.ArcGIS.ADF.ApplicationBuilder.TaskInfo task in WebPage.TaskInfos)
            if (string.IsNullOrEmpty(task.Tag))
            {
                reason = task.Title;
                return false;
            }
        return true;
    }

    /// <summary>Keeps the hash of the written page, so that a later change outside the builder is seen.</summary>
    public void PerformWebsiteHousekeeping()
    {
        string page = System.IO.Path.Combine(WebsitePhysicalPath, AspxFileName);
        ApplicationBuilderFactory.GetWebSiteValidator().HashWebPage(page, string.Empty, WebsitePhysicalPath);
    }

    /// <summary>Whether a resource of the page comes from a local connection to the GIS server.</summary>
    public bool HasArcGISLocalDatasources()
    {
        foreach (ESRI.ArcGIS.ADF.Web.UI.WebControls.GISResourceItem item in WebPage.GetResourceItemsEnumerator())
            if (item.Definition != null && item.Definition.DataSourceType == "ArcGIS Server Local")
                return true;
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
