using System;
using System.Web;
using ESRI.ArcGIS.ADF;

/// <summary>
/// The model of a web application that the application builder creates or edits: the web site it
/// lives in, its folder and the identity it runs as. Loading a site's pages into the model, saving
/// them and the housekeeping after a save belong to the application builder's pages, which are not
/// built yet: those calls fail with NotSupportedException until then.
/// </summary>
[Serializable]
public class ADFWebApplication
{
    private const string SessionPrefix = "ADFWebApplication_";

    public ADFWebApplication(string websitePhysicalPath)
    {
        WebsitePhysicalPath = websitePhysicalPath;
        Actions = new ActionList();
    }

    public Site Website { get; set; }
    public string WebsitePhysicalPath { get; set; }
    public Identity WebApplicationIdentity { get; set; }
    /// <summary>The actions to run when the application is saved.</summary>
    public ActionList Actions { get; private set; }

    public void LoadWebApplicationFromPhysicalPath(bool loadPages)
    {
        throw new NotSupportedException("Loading a web application is part of the application builder's pages.");
    }

    public void SaveToPhysicalPath()
    {
        throw new NotSupportedException("Saving a web application is part of the application builder's pages.");
    }

    public void PerformWebsiteHousekeeping()
    {
        throw new NotSupportedException("Web application housekeeping is part of the application builder's pages.");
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
