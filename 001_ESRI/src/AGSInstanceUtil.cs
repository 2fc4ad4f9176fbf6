using System;
using System.IO;
using System.Web;
using ESRI.ArcGIS.ADF;

/// <summary>
/// The web applications of the GIS server's web instance, beside the manager: services, REST, tokens,
/// security, KML, mobile and explorer. Their names come from the *Root settings; the instance is the
/// manager's parent virtual path (for "/arcgis/Manager" it is "/arcgis"). Virtual paths end with "/",
/// physical folders (from the web server's metabase) with a separator, and roots are full URLs on the
/// host the manager was reached at.
/// </summary>
public abstract class AGSInstanceUtil
{
    protected AGSInstanceUtil()
    {
    }

    private static string InstanceVirtualPath
    {
        get
        {
            string app = (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/');
            int slash = app.LastIndexOf('/');
            return slash <= 0 ? "/" : app.Substring(0, slash) + "/";
        }
    }

    private static string VirtualPathOf(string root)
    {
        return InstanceVirtualPath + (root ?? string.Empty).Trim('/') + "/";
    }

    private static string PhysicalPathOf(string virtualPath)
    {
        string error;
        string siteLocation = IISHelper.GetIISLocation("localhost", ":" + AppSettings.DeployPort + ":", out error);
        if (siteLocation == null)
            throw new ApplicationException(error);
        string physicalPath;
        if (!IISHelper.GetPhysicalPath(siteLocation + "/Root" + virtualPath.TrimEnd('/'), out physicalPath, out error))
            throw new ApplicationException(error);
        return physicalPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
    }

    /// <summary>scheme://host[:port] of the current request.</summary>
    private static string RequestRoot
    {
        get
        {
            Uri url = HttpContext.Current.Request.Url;
            return url.GetLeftPart(UriPartial.Authority);
        }
    }

    private static ISite SiteOf(string root)
    {
        Site site = new Site();
        site.Name = (root ?? string.Empty).Trim('/');
        site.Path = VirtualPathOf(root);
        site.PhysicalPath = PhysicalPathOf(site.Path);
        site.ID = "1";
        if (HttpContext.Current != null)
        {
            Uri url = HttpContext.Current.Request.Url;
            site.HttpScheme = url.Scheme;
            site.Host = url.Host;
            site.Port = url.Port;
        }
        else
            site.Host = "localhost";
        return site;
    }

    public static string GetServicesVirtualPath() { return VirtualPathOf(AppSettings.ServicesRoot); }
    public static string GetServicesPhysicalPath() { return PhysicalPathOf(GetServicesVirtualPath()); }
    /// <summary>The URL under which the services are reached, such as "http://host/arcgis/services/".</summary>
    public static string GetServicesRoot() { return RequestRoot + GetServicesVirtualPath(); }

    public static string GetSecurityVirtualPath() { return VirtualPathOf(AppSettings.SecurityRoot); }
    public static string GetSecurityPhysicalPath() { return PhysicalPathOf(GetSecurityVirtualPath()); }

    public static string GetExplorerVirtualPath() { return VirtualPathOf(AppSettings.ExplorerRoot); }
    public static string GetExplorerPhysicalPath() { return PhysicalPathOf(GetExplorerVirtualPath()); }

    public static string GetKMLVirtualPath() { return VirtualPathOf(AppSettings.KMLRoot); }
    public static string GetKMLPhysicalPath() { return PhysicalPathOf(GetKMLVirtualPath()); }

    public static string GetMobileVirtualPath() { return VirtualPathOf(AppSettings.MobileRoot); }
    public static string GetMobileRoot() { return RequestRoot + GetMobileVirtualPath(); }

    public static ISite GetWebApplicationForServicesDirectory() { return SiteOf(AppSettings.ServicesRoot); }
    /// <summary>A site object of the services web application of its own, whose Name a caller sets to a folder or service.</summary>
    public static ISite GetClonedWritableSiteObjectForServicesDirectory() { return SiteOf(AppSettings.ServicesRoot); }
    public static ISite GetWebApplicationForSecurityDirectory() { return SiteOf(AppSettings.SecurityRoot); }
    public static ISite GetWebApplicationForTokensDirectory() { return SiteOf(AppSettings.TokensRoot); }
    public static ISite GetWebApplicationForRestDirectory() { return SiteOf(AppSettings.RestRoot); }

    /// <summary>Whether the GIS server's security (permissions on folders and services) is on.</summary>
    public static bool IsSecurityEnabled() { return SecurityHelper.IsSecurityEnabled(); }

    /// <summary>Whether a web application is secured: its web.config has authorization rules that give access.</summary>
    public static bool IsSecurityEnabled(ISite site) { return WebConfigHelper.HasPermissions(site); }
}
