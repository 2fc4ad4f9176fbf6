/*
 * Hosts a ServicesBrowser inside a hidden panel that a modal popup extender shows, and passes the
 * browser's events on to this control's own subscribers. The public properties only store
 * settings. CreateChildControls copies them into a new browser, so changes must be made before
 * child controls are created. Add and remove events first write the change through
 * ServerConnectionInfoConfiguration inside an impersonation scope, then raise the matching outer
 * event. Pick, cancel and filter events are passed straight through. On full page loads,
 * OnPreRender gives client script the client IDs of the popup extender and the browser.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// Manager_Framework_DataSourceDiscovery
/// </summary>
public class Manager_Framework_DataSourceDiscovery : System.Web.UI.UserControl
{
  #region Constructors and Destructor

    public Manager_Framework_DataSourceDiscovery()
  {
    // By default the control is not limited to ArcGIS Server and includes OGC WMS sources.
    _ArcGISServerOnly = false;
    _ArcGISServerInternetOnly = false;
    _Include_OGC_WMS_DataSources = true;
      _ResourceTypes = new ResourceType[] { ResourceType.ImageServer, ResourceType.MapServer, ResourceType.GPServer,
                                                  ResourceType.NetworkAnalystServer,
                                                  ResourceType.GeometryServer, ResourceType.GeoDataServer, ResourceType.OGCService
                                          };
    // The default title is an HTML fragment built from two localized resource strings: a bold
    // heading followed by a small prompt paragraph.
    _titleText = "<div style=\"margin-top:30px;margin-left:30px;font-weight: bold;font-size:16px;\">" + Resources.ManagerResources.DataSourceDiscoveryControlTitle + "</div><p class=\"small\">" + Resources.ManagerResources.AvailableServicesPrompt + "</p>";
  }

    #endregion

  #region Event Delegates
  public delegate void DataSource_OnRemove(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi);
  public delegate void DataSource_OnAdd(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi);
  public delegate void DataSource_OnServicePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender,
                                                  ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo resourceInfo,
                                                  string resourceName,
                                                  ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo dataSourceInfo);
  public delegate void DataSource_OnServicePickCancelled(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender,
                                                         EventArgs args);
  /// <summary>
  /// root is passed by reference, so a handler may replace the whole tree root, not just edit its
  /// children.
  /// </summary>
  public delegate void DataSource_OnFilterServices(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ref TreeViewPlusNode root);

    #endregion

  #region Events
  /// <summary>
  /// These explicit accessors keep handlers in the private delegate fields below. Each relay method
  /// checks its field for null before invoking it, so having no subscribers is allowed.
  /// </summary>
  public event DataSource_OnAdd DataSourceAdd
  {
    add { onDataSourceAdd += value; }
    remove { onDataSourceAdd -= value; }
  }
  public event DataSource_OnRemove DataSourceRemove
  {
    add { onDataSourceRemove += value; }
    remove { onDataSourceRemove -= value; }
  }
  public event DataSource_OnServicePicked ServicePicked
  {
    add { onServicePicked += value; }
    remove { onServicePicked -= value; }
  }
  public event DataSource_OnServicePickCancelled ServicePickCancelled
  {
    add { onServicePickCancelled += value; }
    remove { onServicePickCancelled -= value; }
  }
  public event DataSource_OnFilterServices FilterServices
  {
    add { onFilterServices += value; }
    remove { onFilterServices -= value; }
  }
  #endregion
  #region Public Properties
  public bool ArcGISServerOnly
  {
    get { return _ArcGISServerOnly; }
    set { _ArcGISServerOnly = value; }
  }
  public bool ArcGISServerInternetOnly
  {
    get { return _ArcGISServerInternetOnly; }
    set { _ArcGISServerInternetOnly = value; }
  }
  public bool Include_OGC_WMS_DataSources
  {
    get { return _Include_OGC_WMS_DataSources; }
    set { _Include_OGC_WMS_DataSources = value; }
  }
  /// <summary>
  /// Browsable(false) keeps this array out of the designer's property grid.
  /// </summary>
  [System.ComponentModel.Browsable(false)]
  public ResourceType[] ResourceTypes
  {
    get { return _ResourceTypes; }
    set { _ResourceTypes = value; }
  }
  public string TitleText { 
    get {return _titleText;} 
    set{ _titleText = value;}
  }
  protected System.Web.Profile.DefaultProfile Profile
  {
    get { return ((System.Web.Profile.DefaultProfile)(Context.Profile)); }
  }
  protected ASP.global_asax ApplicationInstance
  {
    get { return ((ASP.global_asax)(Context.ApplicationInstance)); }
  }
  #endregion

    #region Member Variables

    protected System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
    protected System.Web.UI.WebControls.Panel DataSourceDiscoveryDialog;
    protected System.Web.UI.WebControls.Button btnLaunchDatasourceModalPopup;
    protected AjaxControlToolkit.ModalPopupExtender LaunchDatasourceModalPopupExtender;

    /// <summary>
    /// sb stays null until CreateChildControls runs. ASP.NET ensures child controls exist before
    /// the prerender stage, which is why OnPreRender can read sb.ClientID.
    /// </summary>
    private ServicesBrowser sb = null;
    private DataSource_OnAdd onDataSourceAdd;
    private DataSource_OnRemove onDataSourceRemove;
    private DataSource_OnServicePicked onServicePicked;
    private DataSource_OnServicePickCancelled onServicePickCancelled;
    private DataSource_OnFilterServices onFilterServices;

    private bool _ArcGISServerOnly;
    private bool _ArcGISServerInternetOnly;
    private bool _Include_OGC_WMS_DataSources;
    private ResourceType[] _ResourceTypes;
    private string _titleText;

    #endregion

    #region Protected Method Overrides

    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        // Clearing first removes the whitespace literal the panel already holds and any earlier
        // browser, so the panel ends up with exactly one ServicesBrowser even if child controls
        // are recreated.
        DataSourceDiscoveryDialog.Controls.Clear();
        sb = new ServicesBrowser();
        // The data source list is read fresh from configuration every time the browser is created.
        sb.DataSources = ServerConnectionInfoConfiguration.GetDataSources();
        sb.ArcGISServerOnly = ArcGISServerOnly;
        sb.ArcGISServerInternetOnly = ArcGISServerInternetOnly;
        sb.Include_OGC_WMS_DataSources = Include_OGC_WMS_DataSources;
        sb.ResourceTypes = ResourceTypes;
        sb.TitleText = TitleText;

        // The fixed ID keeps the browser's ClientID the same across requests, which the startup
        // script and postbacks rely on.
        sb.ID = "ServicesBrowser";
        sb.DataSourceAdd += new ServicesBrowser.OnDataSourceAdd( OnControlDataSourceAdd );
        sb.DataSourceRemove += new ServicesBrowser.OnDataSourceRemove( OnControlDataSourceRemove );
        sb.ServicePickCancelled += new ServicesBrowser.OnServicePickCancelled( OnControlServicePickCancelled );
        sb.ServicePicked += new ServicesBrowser.OnServicePicked( OnControlServicePicked );
        sb.FilterServices += new ServicesBrowser.OnFilterServices( OnFilterServices );
        // On reset, the browser receives a fresh list from configuration through the out
        // parameter.
        sb.DataSourceListReset += new ServicesBrowser.OnDataSourceListReset( OnDataSourceListReset );
        DataSourceDiscoveryDialog.Controls.Add( sb );        
    }

    protected override void OnPreRender(EventArgs e)
    {
        // Registers the script only on full page renders. During partial updates, the variables
        // set on the first load stay in place.
        if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            // The script sets the global variables ModalExtenderID and ServicesBrowserID.
            // Registration is keyed by this type and "_startup", so with two instances on one page
            // only the first instance's IDs are emitted.
            string script = string.Format(@"ModalExtenderID = '{0}';
                                        ServicesBrowserID = '{1}';", LaunchDatasourceModalPopupExtender.ClientID, sb.ClientID);
            ScriptManager.RegisterStartupScript(this, this.GetType(), "_startup", script, true);
        }
    }
    
    #endregion

    #region ServicesBrowser Event Handlers
    private void OnFilterServices( ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ref ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNode root )
    {
        if (onFilterServices != null)
            onFilterServices( sender, ref root );
    }

    private void OnControlServicePicked( ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo )
    {
        if (onServicePicked != null)
            onServicePicked( sender, resourceInfo, resourceName, dataSourceInfo );
    }
    private void OnControlServicePickCancelled( ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, EventArgs args )
    {
        // Subscribers always receive EventArgs.Empty, not the arguments the browser supplied.
        if (onServicePickCancelled != null)
            onServicePickCancelled( sender, EventArgs.Empty );

    }
    private void OnControlDataSourceRemove( ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi )
    {
      // The configuration write runs under impersonation. finally always undoes it, even if
      // RemoveDataSource throws. An exception also skips the outer event, so subscribers hear only
      // about removals that succeeded.
      WindowsVistaImpersonation winImpersonation = new WindowsVistaImpersonation();
      winImpersonation.Impersonate();
      try
      {
       ServerConnectionInfoConfiguration.RemoveDataSource(dsi);
      }
     finally
      {
        winImpersonation.UndoImpersonation();
      }
      if (onDataSourceRemove != null)
            onDataSourceRemove( sender, dsi );
    }
    private void OnControlDataSourceAdd( ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi )
    {
       // Follows the same pattern as removal: the new source is persisted under impersonation, and
       // the outer event is raised only if AddNewDataSource returns normally.
       WindowsVistaImpersonation winImpersonation = new WindowsVistaImpersonation();
       winImpersonation.Impersonate();
       try
       {
        ServerConnectionInfoConfiguration.AddNewDataSource(dsi);
       }
       finally
       {
         winImpersonation.UndoImpersonation();
       }
        if( onDataSourceAdd != null )
            onDataSourceAdd( sender, dsi );
    }

    private void OnDataSourceListReset( ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, out DataSourceInfoCollection args)
    {
      // The out parameter must be assigned before the method returns. It always receives the
      // current list from configuration.
      args = ServerConnectionInfoConfiguration.GetDataSources();
    }
    #endregion


}
