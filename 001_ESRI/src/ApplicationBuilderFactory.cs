using System.Web;
using ESRI.ArcGIS.ADF.ApplicationBuilder;

/// <summary>
/// Hands out one shared ApplicationBuilder object through several interfaces. Each getter returns
/// null if that object does not implement the requested interface.
/// </summary>
public abstract class ApplicationBuilderFactory
{
    #region Public methods

    /// <summary>
    /// See ApplicationBuilder.GetApplicationBuilder() in the Help file.
    /// </summary>
    public static IApplicationBuilder GetApplicationBuilder()
    {
        // Fills the static cache on first use, so later calls skip the Application-state lookup.
        EnsureRemoteAppBuilderObject();
        return appBuilder as IApplicationBuilder;
    }
    /// <summary>
    /// See ApplicationBuilder.GetWebServerManager() in the Help file.
    /// </summary>
    public static IWebServerManager GetWebServerManager()
    {
        EnsureRemoteAppBuilderObject();
        return appBuilder as IWebServerManager;
    }
    /// <summary>
    /// See ApplicationBuilder.GetWebSiteValidator() in the Help file.
    /// </summary>
    public static IWebSiteValidator GetWebSiteValidator()
    {
        EnsureRemoteAppBuilderObject();
        return appBuilder as IWebSiteValidator;
    }
    /// <summary>
    /// See ApplicationBuilder.GetDiskOperationManager() in the Help file.
    /// </summary>
    public static IDiskOperationManager GetDiskOperationManager()
    {
        EnsureRemoteAppBuilderObject();
        return appBuilder as IDiskOperationManager;
    }
    /// <summary>
    /// See ApplicationBuilder.GetWebConfigManager() in the Help file.
    /// </summary>
    public static IWebConfigManager GetWebConfigManager()
    {
        // The web config manager comes from its own singleton, so this getter never touches the
        // Application-state object.
        return WebConfigManager.Instance;
    }
    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Optimized version of a Singleton getter-method. 
    /// </summary>
    private static object GetRemoteAppBuilderObject()
    {
        // remote singleton appBuilder
        object builder = HttpContext.Current.Application["ApplicationBuilder"];
        // A null here means no request has stored a builder yet. The check is repeated inside the
        // lock, so two concurrent first requests store only one instance.
        if (builder == null)
        {
            //Avoid locking unless needed
            lock (lockObject)
            {
                builder = HttpContext.Current.Application["ApplicationBuilder"];
                if (builder == null)
                {
                    // The new instance goes into Application state as well as the static field, so
                    // it can be found under the "ApplicationBuilder" key.
                    builder = new ESRI.ArcGIS.ADF.ApplicationBuilder.ApplicationBuilder();
                    HttpContext.Current.Application["ApplicationBuilder"] = builder;
                }
            }
        }
        return builder;
    }
    /// <summary>
    /// Creates a remote ApplicationBuilder object if one doesn't exist and stores it as a class member.
    /// </summary>
    private static void EnsureRemoteAppBuilderObject()
    {
        // Needs a current HttpContext the first time, because the fallback reads Application
        // state.
        if (appBuilder == null) appBuilder = GetRemoteAppBuilderObject();
    }

    #endregion Private methods

    #region Private members
    /// <summary>
    /// Holds the builder once found and is never reset, so the first instance is reused for the
    /// life of the app domain.
    /// </summary>
    private static object appBuilder = null;
    private static object lockObject = new object();
    #endregion Private members
}
