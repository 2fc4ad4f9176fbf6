using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

/// <summary>
/// A web application of the web server: its name, URL parts (scheme, host, port, virtual path) and
/// physical folder, as the manager lists and edits them.
/// </summary>
[Serializable]
public class Site : ISite
{
    public Site()
    {
        HttpScheme = "http";
        Port = 80;
    }

    public string Name { get; set; }
    public string HttpScheme { get; set; }
    public string Host { get; set; }
    public int Port { get; set; }
    /// <summary>The virtual path, such as "/rest".</summary>
    public string Path { get; set; }
    public string PhysicalPath { get; set; }
    /// <summary>The metabase id of the web site that holds the application.</summary>
    public string ID { get; set; }
    /// <summary>The host name that clients outside the server's network use.</summary>
    public string InternetHost { get; set; }
    public string Description { get; set; }
    public string Author { get; set; }
    public string ADFVersion { get; set; }

    /// <summary>The application's URL: scheme://host[:port]/path (the scheme may be stored as "http" or "http://",
    /// the path with or without its leading "/").</summary>
    [ScriptIgnore]
    public string Url
    {
        get
        {
            string scheme = HttpScheme.Replace("://", "");
            bool defaultPort = (Port == 80 && scheme == "http") || (Port == 443 && scheme == "https");
            return string.Format("{0}://{1}{2}/{3}", scheme, Host, defaultPort ? "" : ":" + Port, Path.TrimStart('/'));
        }
    }

    /// <summary>Takes every setting of another site.</summary>
    public void CopyFromSite(Site other)
    {
        Name = other.Name; HttpScheme = other.HttpScheme; Host = other.Host; Port = other.Port; Path = other.Path;
        PhysicalPath = other.PhysicalPath; ID = other.ID; InternetHost = other.InternetHost;
        Description = other.Description; Author = other.Author; ADFVersion = other.ADFVersion;
    }

    /// <summary>The site as a JSON object of its settings, for the browser's wizard.</summary>
    public string GetAsJSON()
    {
        return new JavaScriptSerializer().Serialize(this);
    }

    /// <summary>Takes the settings of a JSON object that GetAsJSON wrote (and the browser may have changed).</summary>
    public void GetFromJSON(string json)
    {
        Site other = new JavaScriptSerializer().Deserialize<Site>(json);
        if (other != null)
            CopyFromSite(other);
    }
}
