using System;
using System.IO;
using System.Web.Hosting;
using System.Xml.Serialization;

/// <summary>
/// The web applications that the manager made and keeps: the sites file named by the SitesConfigFile setting
/// (an array of Site, XML), in the manager's App_Data.
/// </summary>
public static class SiteConfiguration
{
    /// <summary>The known web applications; none while the file does not exist.</summary>
    public static Site[] GetSites()
    {
        string file = HostingEnvironment.MapPath(AppSettings.SitesConfigFile);
        if (file == null || !File.Exists(file))
            return new Site[0];
        using (Stream stream = File.OpenRead(file))
            return (Site[])new XmlSerializer(typeof(Site[])).Deserialize(stream);
    }
}
