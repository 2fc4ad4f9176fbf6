using System;
using System.Configuration;
using System.Web;

/// <summary>
/// Summary description for AppSettings
/// Class contains application configuration
/// settings that are used throughout the application
/// </summary>
public class AppSettings
{
    #region Constructor

    public AppSettings()
    {
    }

    #endregion

    #region Members and Properties

    /// <summary>
    /// Starts at -1 so the first read of SOMStatusPollInterval loads the setting; after that the
    /// cached value is returned without reading configuration again.
    /// </summary>
    private static int _SOMStatusPollInterval = -1;

    /// <summary>
    /// Path where all resource files in application are located
    /// </summary>        
    public static string AppDataPath
    {
        get
        {
            return ConfigurationManager.AppSettings["AppDataPath"];
        }
    }

    /// <summary>
    /// Path where all image files in the application are located
    /// </summary>        
    public static string AppImagesPhyPath
    {
        get
        {
            // Resolves the merged virtual path against the current request. Outside a request it
            // returns an empty string instead of a physical path.
            return MapPath(AppImagesPath);
        }
    }
    public static string AppImagesPath
    {
        get
        {
            return MergeVariables(ConfigurationManager.AppSettings["AppImagesPath"]);
        }
    }

    /// <summary>
    /// Path to connections file. This setting can be 
    /// changed in the webconfig file.
    /// </summary>        
    public static string ConnectionsConfigFile
    {
        get
        {
            return MergeVariables(ConfigurationManager.AppSettings["ConnectionsConfigFile"]);
        }
    }

    /// <summary>
    /// Path to templates file which keeps template definitions.
    /// </summary>        
    public static string TemplatesConfigFile
    {
        get
        {
            return MergeVariables(ConfigurationManager.AppSettings["TemplatesConfigFile"]);
        }
    }

    /// <summary>
    /// Path to file that contains settings for the site builder
    /// </summary>       
    public static string SiteBuilderConfigFile
    {
        get
        {
            return MergeVariables(ConfigurationManager.AppSettings["SiteBuilderConfigFile"]);
        }
    }

    /// <summary>
    /// Path to file that contains settings for the application builder
    /// </summary>  
    public static string ApplicationBuilderConfigFile
    {
        get
        {
            return MergeVariables(ConfigurationManager.AppSettings["ApplicationBuilderConfigFile"]);
        }
    }

    /// <summary>
    /// Path to sites file which keeps application definitions.
    /// </summary>       
    public static string SitesConfigFile
    {
        get
        {
            return MergeVariables(ConfigurationManager.AppSettings["SitesConfigFile"]);
        }
    }

    /// <summary>
    /// Virtual path to the manager web
    /// </summary>        
    public static string ManagerRoot
    {
        get
        {
            string managerRoot = ConfigurationManager.AppSettings["ManagerRoot"];
            // An empty value and a missing key both fall back to "Manager".
            if (string.IsNullOrEmpty(managerRoot))
                managerRoot = "Manager";
            return managerRoot;
        }
    }

    /// <summary>
    /// Virtual path to the mobile web
    /// </summary>        
    public static string MobileRoot
    {
        get
        {
            string mobileRoot = ConfigurationManager.AppSettings["MobileRoot"];
            // An empty value and a missing key both fall back to "Mobile".
            if (string.IsNullOrEmpty(mobileRoot))
                mobileRoot = "Mobile";
            return mobileRoot;
        }
    }

    /// <summary>
    /// Virtual path to the folder which contains services page (ashx)
    /// </summary>        
    public static string ServicesRoot
    {
        get
        {
            return ConfigurationManager.AppSettings["ServicesRoot"];
        }

    }

    /// <summary>
    /// Virtual path to the folder which contains token services (ashx)
    /// </summary>        
    public static string TokensRoot
    {
        get
        {
            return ConfigurationManager.AppSettings["TokensRoot"];
        }
    }

    /// <summary>
    /// Virtual path to the folder that contains the services directory browser page (ashx)
    /// </summary>
    public static string RestRoot
    {
        get
        {
            return ConfigurationManager.AppSettings["RestRoot"];
        }
    }

    /// <summary>
    /// Virtual path to the folder that contains the KML provider page (ashx)
    /// </summary>
    public static string KMLRoot
    {
        get
        {
            return ConfigurationManager.AppSettings["KMLRoot"];
        }
    }

    /// <summary>
    /// Virtual path to the folder that contains the Explorer
    /// </summary>           
    public static string ExplorerRoot
    {
        get
        {
            return ConfigurationManager.AppSettings["ExplorerRoot"];
        }
    }

    /// <summary>
    /// Virtual path to the folder that contains security administration page
    /// </summary>       
    public static string SecurityRoot
    {
        get
        {
            return ConfigurationManager.AppSettings["SecurityRoot"];
        }
    }

    /// <summary>
    /// Path to the file that contains the list of servers for the Explorer
    /// </summary>       
    public static string ServicesConfigFile
    {
        get
        {
            return ConfigurationManager.AppSettings["ServicesConfigFile"];
        }
    }


    /// <summary>
    /// Name of the application's default north arrow image file as it appears
    /// inside the configured folder.
    /// </summary>       
    public static string DefaultNorthArrowFileName
    {
        get
        {
            return ConfigurationManager.AppSettings["DefaultNorthArrowFileName"];
        }
    }

    /// <summary>
    /// Path to the folder that contains images for north arrow oriented maps
    /// </summary>       
    public static string DefaultNorthArrowImageFolderPath
    {
        get
        {
            return ConfigurationManager.AppSettings["DefaultNorthArrowImageFolderPath"];
        }
    }
    /// <summary>
    /// The location of the OGC WMS 
    /// </summary>
    public static string OGC_WMS_EndPoint1
    {
        get
        {
            return ConfigurationManager.AppSettings["OGC_WMS_EndPoint1"];
        }
    }
    
    /// <summary>
    /// The location of the second OGC WMS 
    /// </summary>
    public static string OGC_WMS_EndPoint2
    {
        get
        {
            return ConfigurationManager.AppSettings["OGC_WMS_EndPoint2"];
        }
    }

    /// <summary>
    /// The location of ArcGIS Online 
    /// </summary>
    public static string ArcGISOnline_EndPoint
    {
        get
        {
            return ConfigurationManager.AppSettings["ArcGISOnline_EndPoint"];
        }
    }
    /// <summary>
    /// Flag indicating whether the web editor should allow the user to create custom templates
    /// </summary>          
    public static bool AllowCustomTemplates
    {
        get
        {
            string propToUse = ConfigurationManager.AppSettings["AllowCustomTemplates"];
            // A missing or empty value means custom templates are allowed. Any other value must be
            // "true" or "false", ignoring case, or Convert.ToBoolean throws.
            if (!string.IsNullOrEmpty(propToUse))
                return Convert.ToBoolean(propToUse);
            else
                return true;
        }
    }

    /// <summary>
    /// Name of the start page
    /// </summary>       
    public static string StartPageName
    {
        get
        {
            return ConfigurationManager.AppSettings["StartPageName"];
        }
    }

    /// <summary>
    /// Property that indicates whether browser is automatically closed on dbl click
    /// </summary>        
    public static bool AutoCloseBrowserOnDoubleClick
    {
        get
        {
            string bAutoClose = ConfigurationManager.AppSettings["AutoCloseBrowserOnDoubleClick"];
            bool ret = false;
            // TryParse leaves ret false when the value is missing or not a boolean, so a bad
            // setting turns the feature off without an error.
            bool.TryParse(bAutoClose, out ret);
            return ret;
        }
    }

    /// <summary>
    /// Port at which ServerManager is exposing a service.
    /// </summary>        
    public static string ServerManagerServicePort
    {
        get
        {
            return ConfigurationManager.AppSettings["ServerManagerServicePort"];
        }
    }

    /// <summary>
    /// Port at which the application builder is exposing a service.
    /// </summary>        
    public static string ApplicationBuilderServicePort
    {
        get
        {
            return ConfigurationManager.AppSettings["ApplicationBuilderServicePort"];
        }
    }

    /// <summary>
    ///  Publish port for the application.
    /// </summary>        
    public static int DeployPort
    {
        get
        {
            int deployPort;
            // A missing or non-numeric DeployPort falls back to 80.
            if (!int.TryParse(ConfigurationManager.AppSettings["DeployPort"], out deployPort))
                deployPort = 80;
            return deployPort;
        }
    }

    /// <summary>
    /// The resource ID for the application title.
    /// </summary>
    public static string ApplicationTitleResourceID
    {
        get
        {
            return ConfigurationManager.AppSettings["ApplicationTitleResourceID"];
        }
    }

    /// <summary>
    /// Overall configuration for whether to use ArcIMS Web Manager. The underlying config variable name is the value
    /// used for the ApplicationTitleResourceID property, so it's not truly representative.
    /// </summary>
    public static bool IsArcIMSWebManager
    {
        get
        {
            bool retVal;
            // True for any value other than an exact, case-sensitive "ArcGISServerManager",
            // including a missing setting. So a missing or differently cased value is treated as
            // ArcIMS Web Manager.
            retVal = (string.Compare(AppSettings.ApplicationTitleResourceID, "ArcGISServerManager") != 0);
            return retVal;
        }
    }

    /// <summary>
    /// The relative URL to the logo for the header and the footer.
    /// </summary>
    public static string LogoImageUrl
    {
        get
        {
            return ConfigurationManager.AppSettings["logoImageUrl"];
        }
    }

    /// <summary>
    /// The frequency (in SECONDS) for polling the current ArcGIS Manager for GIS Server status.
    /// </summary>
    public static int SOMStatusPollInterval
    {
        get
        {
            if (_SOMStatusPollInterval == -1)
            {
                // Convert.ToInt32 gives 0 for a missing key and throws on text that is not an
                // integer. If the setting itself is -1, it is read again on every call because the
                // sentinel never changes.
                _SOMStatusPollInterval = Convert.ToInt32(ConfigurationManager.AppSettings["SOMStatusPollInterval"]);
            }
            return _SOMStatusPollInterval;
        }
    }

    /// <summary>
    /// The server and port of ArcGISAppBuilderService
    /// </summary>
    public static string ApplicationBuilderHost
    {
        get
        {
            return ConfigurationManager.AppSettings["ApplicationBuilderHost"];
        }
    }

    /// <summary>
    /// This setting determines whether certain detailed messages are sent to the client.
    /// </summary>
    public static bool EnableDetailedMessagesOnClient
    {
        get
        {
            string flag = ConfigurationManager.AppSettings["EnableDetailedMessagesOnClient"];
            // A missing key gives false. A present value that is not "true" or "false" throws
            // FormatException.
            return (flag != null && Convert.ToBoolean(flag));
        }
    }

    /// <summary>
    /// The URL for the help "Resource Center" to be used for context sensitive help.
    /// </summary>
    public static string ResourceCenterUrl
    {
        get
        {
            return ConfigurationManager.AppSettings["ResourceCenterUrl"];
        }

    }

    /// <summary>
    /// URL of the page for contacting support
    /// </summary>
    public static string ContactUsLink
    {
        get
        {
            return ConfigurationManager.AppSettings["ContactUsLink"];
        }
    }

    /// <summary>
    /// Method that enables a variable to be stuck inside a configuration string. Current variables supported are application-relative only,
    /// although it is possible to pass in a full URl or full physical path instead, the other configuration values will handle it as-is.
    /// </summary>
    private static string MergeVariables(string instr)
    {
        // Only the %AppDataPath% token is replaced, and every occurrence of it. A null input is
        // returned unchanged, so a missing setting still comes back as null.
        if (instr != null && instr.IndexOf("%AppDataPath%") > -1)
        {
            // If AppDataPath is not configured, Replace gets null and removes the token. For
            // example, "%AppDataPath%/Sites.xml" becomes "/Sites.xml".
            instr = instr.Replace("%AppDataPath%", AppSettings.AppDataPath);
        }
        return instr;
    }

    /// <summary>
    /// Needs HttpContext.Current. Background threads and startup code without a request get
    /// String.Empty, so callers must handle an empty result.
    /// </summary>
    public static string MapPath(string virtualPath)
    {
        HttpContext context = HttpContext.Current;
        if(context != null) {
            return context.Server.MapPath(virtualPath);
        }
        else
            return String.Empty;
    }
    /// <summary>
    /// The relative path to the sample server log files used as log files when the ArcGIS Manager server is unreachable.
    /// </summary>
    public static string DisconnectedSOMServerLogPath
    {
        get
        {
            return ConfigurationManager.AppSettings["DisconnectedSOMServerLogPath"];
        }
    }

    /// <summary>
    /// The relative path to the folder that contains user control tasks for the task editor
    /// </summary>
    public static string UserControlTasksPath
    {
        get
        {
            return ConfigurationManager.AppSettings["UserControlTasksPath"];
        }
    }

    /// <summary>
    /// The relative path to the destination of compiled user control tasks for the task editor
    /// </summary>
    public static string UserControlTasksDestinationPath
    {
        get
        {
            return ConfigurationManager.AppSettings["UserControlTasksDestinationPath"];
        }
    }

    /// <summary>
    /// The relative path to the folder that contains user control task configurators for the task editor
    /// </summary>
    public static string UserControlTaskConfiguratorsPath
    {
        get
        {
            return ConfigurationManager.AppSettings["UserControlTaskConfiguratorsPath"];
        }
    }
    #endregion 
}
