using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The web applications that the application builder made, as the sites file (appSettings SitesConfigFile,
/// "Sites.xml") lists them: one Site element each, found by its ID.
/// </summary>
[XmlRoot("Sites")]
public class SiteConfiguration
{
    private static readonly object _lockobject = new object();

    [XmlElement("Site")]
    public Site[] Sites { get; set; }

    private static string SitesPath
    {
        get { return AppSettings.MapPath(AppSettings.SitesConfigFile); }
    }

    private static List<Site> Load()
    {
        string path = SitesPath;
        if (!File.Exists(path))
            return new List<Site>();
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            SiteConfiguration config = (SiteConfiguration)new XmlSerializer(typeof(SiteConfiguration)).Deserialize(fs);
            return new List<Site>(config.Sites ?? new Site[0]);
        }
    }

    private static void Save(List<Site> sites)
    {
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        ns.Add("", "");
        using (StreamWriter writer = new StreamWriter(SitesPath))
            new XmlSerializer(typeof(SiteConfiguration)).Serialize(writer, new SiteConfiguration { Sites = sites.ToArray() }, ns);
    }

    /// <summary>Changes the sites under the lock and saves them.</summary>
    private static void Change(Action<List<Site>> change)
    {
        lock (_lockobject)
        {
            List<Site> sites = Load();
            change(sites);
            Save(sites);
        }
    }

    public static Site[] GetSites()
    {
        lock (_lockobject)
            return Load().ToArray();
    }

    public static Site FindExistingSiteByID(string siteID)
    {
        foreach (Site site in GetSites())
            if (site.ID == siteID)
                return site;
        return null;
    }

    /// <summary>Adds the site; one whose ID is already listed (a copy of a listed site) gets an ID of its own.</summary>
    public static void AddSite(Site site)
    {
        Change(sites =>
        {
            if (sites.Exists(s => s.ID == site.ID))
                site.ID = Guid.NewGuid().ToString("N");
            sites.Add(site);
        });
    }

    public static void UpdateSiteInfo(Site site)
    {
        Change(sites =>
        {
            int i = sites.FindIndex(s => s.ID == site.ID);
            if (i >= 0) sites[i] = site;
        });
    }

    public static void DeleteSite(string siteID)
    {
        Change(sites => sites.RemoveAll(s => s.ID == siteID));
    }

    /// <summary>A renamed site keeps its ID; its name and virtual path become the new name.</summary>
    public static void RenameSite(string siteID, string newName)
    {
        Change(sites => sites.ForEach(s => { if (s.ID == siteID) s.Name = s.Path = newName; }));
    }

    public static void ChangeSitePhysicalPath(string siteID, string physicalPath)
    {
        Change(sites => sites.ForEach(s => { if (s.ID == siteID) s.PhysicalPath = physicalPath; }));
    }

    public static void UpdateVersionForAllSites(string adfVersion)
    {
        Change(sites => sites.ForEach(s => s.ADFVersion = adfVersion));
    }
}
