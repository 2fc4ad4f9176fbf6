using System;
using System.IO;
using System.Web.Hosting;
using System.Xml.Serialization;

/// <summary>
/// The web applications that the manager keeps (those it built or registered), in the sites file named by
/// appSettings SitesConfigFile (a virtual path): the list of their Site entries, as XmlSerializer writes a Site[].
/// </summary>
public static class SiteConfiguration
{
    /// <summary>The site with the given id; null when the file lists none.</summary>
    public static Site FindExistingSiteByID(string siteID)
    {
        foreach (Site site in ReadSites())
            if (site.ID == siteID)
                return site;
        return null;
    }

    private static Site[] ReadSites()
    {
        string file = HostingEnvironment.MapPath(AppSettings.SitesConfigFile);
        if (file == null || !File.Exists(file))
            return new Site[0];
        using (Stream stream = File.OpenRead(file))
            return (Site[])new XmlSerializer(typeof(Site[])).Deserialize(stream);
    }
}
