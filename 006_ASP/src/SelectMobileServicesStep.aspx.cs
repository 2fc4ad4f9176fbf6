/*
 * Code-behind for the wizard step that picks mobile map services. It declares the controls the
 * derived page builds, handles adding and removing layers, and moves between wizard steps.
 * Page_Load works out the application name, the page count and the current page from the query
 * string or from shared static values. On the first request only, it loads session data,
 * initializes data sources and builds the wizard steps. The navigation handlers copy the mobile
 * map data into the session hashtable before redirecting to the neighbouring step.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.REST;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Extensions;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Mobile.SystemFramework;

using AjaxControlToolkit;
using ManagerARCGISServerSite;

public partial class Modules_Applications_Wizard_Mobile_SelectServicesStep : ApplicationMobileWizardPage
{
  #region Page controls

  /// <summary>
  /// Each field is assigned by the derived page's build methods. Fields inside tab templates, such
  /// as checkboxLayerAlias, stay null until their tab panel instantiates its template.
  /// </summary>
  protected HtmlForm SelectServicesStep;
  protected ScriptManager Scriptmanager1;

  protected Label labelNewLayers;
  protected Label labelNewMobileService;
  protected Label labelNewBaseMapLayer;
  protected CallbackButton callbackAddLayerApply;
  protected Button buttonAddLayerCancel;
  protected Panel panelNewLayers;
  protected ModalPopupExtender modalpopNewLayers;

  protected Label labelAddSdcHeader;
  protected Label labelAddSdcDescription;
  protected Label labelAddSdcFolderNameHeader;
  protected TextBox textboxAddSdcFolderName;
  protected CallbackButton callbackAddSdcAdd;
  protected Button buttonAddSdcCancel;
  protected Panel panelAddSdcLayer;
  protected ModalPopupExtender modalpopupAddSdc;
  protected Button buttonSdcHidden;

  protected Label labelCredentialHeader;
  protected Label labelUserName;
  protected TextBox textboxUserName;
  protected Label labelExample;
  protected Label labelPassword;
  protected TextBox textboxPassword;
  protected CallbackButton callbackButtonCredentialOk;
  protected Button buttonCredentialCancel;
  protected Panel panelSecuredService;
  protected ModalPopupExtender modalpopCredentials;
  protected Button buttonCredentialHidden;

  protected Label labelValidationErrorTitle;
  protected HtmlGenericControl divValidationSpacer;
  protected Label labelValidationErrorMessage;
  protected HtmlGenericControl divValidationSpacer1;
  protected Button buttonValidateErrorOk;
  protected Button buttonValidateCancel;
  protected Panel panelValidationError;
  protected ModalPopupExtender modalpopValidationError;
  protected Button buttonValidationErrorHidden;

  protected ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx dataSourceDiscovery;
  protected Panel panelMapDataSource;

  protected Label labelMobileStepPageDesc;
  protected System.Web.UI.WebControls.Image imageAddLayer;
  protected LinkButton linkButtonAddLayer;
  protected System.Web.UI.WebControls.Image imageRemoveLayer;
  protected LinkButton linkButtonRemoveLayer;
  protected CallbackButton callbackRemoveLayer;
  protected Label labelAvailablelayersTitle;
  protected Label labelSelectedLayerTitle;
  protected TreeViewPlus treeViewAvailableLayers;

  protected Label labelNoMapLayerSelected;
  protected HtmlGenericControl divEmptyConfig;

  protected CheckBox checkboxLayerAlias;
  protected TabPanel tabpanelAliasConfig;

  protected CheckBox checkboxLayerVisible;
  protected CheckBox checkboxLayerSearchable;
  protected Literal Literal1;
  protected TreeViewPlus treeViewViewFields;
  protected ImageButton imagebuttonViewFieldsAdd;
  protected ImageButton imagebuttonViewFieldsRemove;
  protected UpdatePanel updatepanelViewFieldsAddRemove;
  protected TreeViewPlus treeViewViewFieldsAdd;
  protected ImageButton imagebuttonViewFieldsSortUp;
  protected ImageButton imagebuttonViewFieldsSortDown;
  protected UpdatePanel updatepanelViewFieldSortUpDown;
  protected TabPanel tabpanelViewConfig;

  protected CheckBox checkboxLayerEdit;
  protected Literal Literal2;
  protected TreeViewPlus treeViewEditFields;
  protected ImageButton imagebuttonEditFieldsAdd;
  protected ImageButton imagebuttonEditFieldsRemove;
  protected UpdatePanel updatepanelEditFieldsAddDelete;
  protected TreeViewPlus treeViewEditFieldsAdd;
  protected ImageButton imagebuttonEditFieldsSortUp;
  protected ImageButton imagebuttonEditFieldsSortDown;
  protected UpdatePanel updatepanelEditFieldsSortUpDown;
  protected TabPanel tabpanelEditConfig;

  protected Label labelGpsSettings;
  protected Label labelGpsQualityFilter;
  protected Label labelGpsRequiredFixType;
  protected DropDownList dropdownlistGpsRequiredFixType;
  protected Label labelGpsMaxPdop;
  protected TextBox textboxGpsMaxPdop;
  protected CheckBox checkboxGpsAllowOverrides;
  protected Label labelGpsAveraging;
  protected Label labelGpsMinPos;
  protected TextBox textboxGpsMinPos;
  protected TabPanel tabpanelGpsConfig;

  protected TabContainer tabcontainerLayerConfig;
  protected CallbackButton callbackButtonFeatureLayerConfigApply;
  protected HtmlGenericControl divFieldConfig;

  protected Label labelServiceNameTitle;
  protected Label labelServiceName;
  protected Label labelServiceUrlTitle;
  protected TextBox textboxServiceUrl;
  protected Label labelLayerTransparency;
  protected TextBox textboxTransparency;
  protected HtmlGenericControl divServiceConfig;

  protected Label labelLayerNameTitle;
  protected Label labelLayerName;
  protected Label labelLayerTypeHeader;
  protected Label labelLayerType;
  protected HtmlGenericControl divLayerConfig;

  protected Panel panelSelectedMapResourcesConfiguration;
  protected Label labelErrorMessage;

  protected CallbackButton callbackMobileStepConfigurePrevious;
  protected CallbackButton callbackbuttonMobileStepConfigurationNext;
  protected CallbackButton callbackMobileStepConfigureFinish;
  protected CallbackButton callbackMobileStepConfigureCancel;

  #endregion // Page controls

  private void Page_Load(object sender, System.EventArgs e)
  {
    // Get the application name
    m_applicationName = Request[Constants.QUERYSTRING_APPLICATIONNAME];
    // Request[...] searches the query string, form, cookies and server variables. Only when that
    // finds nothing is the legacy name read, and then only from the query string.
    if (m_applicationName == null)
      m_applicationName = Request.QueryString[Constants.QUERYSTRING_LEGACYAPPLICATIONNAME];

    // Attempt to get the number of pages from querystring first.  If not found, then get
    // the number of pages from the static property, SelectedPageIndex, - since we have 
    // cross-page posting.
    int selectedPageIndex = -1;

    // A page count in the query string wins; if it is missing or not an integer,
    // MobileWizardPageCount.Previous is parsed instead.
    if (!(int.TryParse(Request.QueryString[Constants.QUERYSTRING_NUMBEROFPAGES], out m_wizardPageCount)))
      ApplicationMobileWizardPage.MobileWizardPageCount.TryParse(ApplicationMobileWizardPage.MobileWizardPageCount.Previous.ToString(), out m_wizardPageCount);

    bool hasValues = false;

    // Any exception while reading the shared index counts as no value, leaving
    // m_pageBeingDisplayed unchanged.
    try
    {
      hasValues = ApplicationMobileWizardPage.SelectedPageIndex.TryParse(ApplicationMobileWizardPage.SelectedPageIndex.Previous.ToString(), out selectedPageIndex);
    }
    catch
    {
      hasValues = false;
    }
    if (hasValues)
    {
      m_pageBeingDisplayed = selectedPageIndex;

      // Once the shared index has been copied into m_pageBeingDisplayed, it is reset to -1.
      ApplicationMobileWizardPage.SelectedPageIndex.Previous = -1;
    }

    // Postbacks stop here, so session loading, data source setup and step creation run only on the
    // first request.
    if (IsPostBack)
      return;

    if (!(IsPostBack))
      labelErrorMessage.Text = "";

    GetDataFromSession();

    // Initialize the data sources
    InitializeDataSource();

    // When the query string names a data source, the request waits two seconds and then runs the
    // remove-layer handler with that name as the value.
    if (Request.QueryString[Constants.QUERYSTRING_DATASOURCENAME] != null)
    {
      System.Threading.Thread.Sleep(2000);

      callbackRemoveLayer_click(
        this,
        new CallbackButtonClickEventArgs(Request.QueryString[Constants.QUERYSTRING_DATASOURCENAME], string.Empty)
      );

      // Disable the add layer link, since they obtained the source from the portal.
      linkButtonAddLayer.Visible = false;
    }

    createWizardSteps(Constants.WIZARDMOBILESERVICE);
  }

  #region ASP.NET Event Handlers

  /// <summary>
  /// Blocks the request thread for two seconds, then adds the picked service to the configuration
  /// with false as the second argument.
  /// </summary>
  public void dataSourceDiscovery_OnServicePicked(AGSListItem selection)
  {
    System.Threading.Thread.Sleep(2000);

    AddSelectedServiceToConfig(selection, false);
  }

  /// <summary>
  /// Keeps, in input order, services whose name contains "/MapServer" or "/FeatureServer"
  /// (case-sensitive). "Roads/MapServer" stays and "Roads/GPServer" is dropped; an empty input
  /// gives an empty array.
  /// </summary>
  public void dataSourceDiscovery_OnFilterServices(DiscoverableService[] services, out DiscoverableService[] filteredServices)
  {
    System.Collections.Generic.List<DiscoverableService> filteredServicesList
       = new System.Collections.Generic.List<DiscoverableService>();

    foreach (DiscoverableService service in services)
    {
      if (service.Name.Contains("/MapServer") || service.Name.Contains("/FeatureServer"))
        filteredServicesList.Add(service);
    }

    filteredServices = filteredServicesList.ToArray();
  }

  protected void callbackAddLayerApply_Click(object sender, CallbackButtonClickEventArgs e)
  {
    ESRI.ArcGIS.ADF.Connection.AGS.Server wizardServer = GetSiteAGSServer();
    if (wizardServer == null)
      labelErrorMessage.Text = string.Empty;

    mapServiceRequestDetails layers = null;

    // The label text is compared with the case constants exactly (ordinal, case-sensitive); text
    // matching neither constant leaves the method without adding anything.
    switch (labelNewLayers.Text)
    {
      case Constants.STRINGMOBILESERVICELAYER:

        // Copy the mapService as a new item in MCS
        try
        {
          layers = AddNewMobileServiceToSite(wizardServer);

          // A null result ends the handler quietly, with nothing selected or displayed.
          if (layers == null)
            return;

          // At this point, selectedNodes is no longer valid, since update to the site
          // altered the mapServices.config file, and that event handler causes this
          // page to be refreshed. So get all the nodes, and search through each for
          // our node.

          TreeViewPlusNode tn = FindMatchingNode(treeViewAvailableLayers, layers.ServiceName);

          // Build a collection of nodes, even though one will be selected
          tn.Selected = true;

          ArcGISServerMapServer mapServicesHelper = new ArcGISServerMapServer();
          string configFile = Constants.STRINGCONFIGFILENAME;

          BaseConfig configData = mapServicesHelper.InitializeServiceConfigurationData(wizardServer, tn, configFile);

          // Shows the configuration of the newly found node with the add action.
          DisplayConfigurationData(URI, Constants.CONFIGMOBILEFIELDLAYERACTIONADD, configData);
        }
        catch (Exception ex)
        {
          // The failure is logged with its message and stack trace, then rethrown as a new
          // Exception whose message includes ex.ToString(). The original exception is kept only as
          // text, not as InnerException.
          logEvent(string.Format(Constants.STRINGMOBILEERRORADDINGMOBILESERVICE, ex.Message, ex.StackTrace), LogMessageType.ExceptionOccurred);
          throw new Exception(Constants.STRINGMOBILEERRORADDINGMOBILESERVICE + " " + ex.ToString());
        }
        break;

      case Constants.STRINGMOBILEBASEMAPLAYER:

        // Copy the mapService as a new item in MCS
        try
        {
          AddNewBaseMapToSite(wizardServer);

          // At this point, selectedNodes is no longer valid, since update to the site
          // altered the mapServices.config file, and that event handler causes this
          // page to be refreshed. So get all the nodes, and search through each for
          // our node.

          // Build a collection of nodes, even though one will be selected
          listviewAvailableLayers_SelectIndexChanged(this, new EventArgs());

          // Already selected becausee of above call to refresh the config
          TreeViewPlusNode treeNode = treeViewAvailableLayers.SelectedNode;

          // The same ArcGISServerMapServer steps as the mobile service case then load and display
          // the selected node's configuration.
          ArcGISServerMapServer mapServicesHelper = new ArcGISServerMapServer();

          string configFile = Constants.STRINGCONFIGFILENAME;

          BaseConfig configData = mapServicesHelper.InitializeServiceConfigurationData(wizardServer, treeNode, configFile);

          DisplayConfigurationData(URI, Constants.CONFIGMOBILEFIELDLAYERACTIONADD, configData);
        }
        catch (Exception ex)
        {
          logEvent(string.Format(Constants.STRINGMOBILEFAILUREADDINGMOBILEBASEMAP, ex.Message, ex.StackTrace), LogMessageType.ExceptionOccurred);
          throw new Exception(Constants.STRINGMOBILEFAILUREADDINGMOBILEBASEMAP + " " + ex.ToString());
        }
        break;
    }
  }

  #endregion ASP.NET Event Handlers

  /// <summary>
  /// Removes every topic named as the removal tag plus one of the seven mobile topic suffixes, then
  /// the first layer whose Alias equals e.Value, then refreshes the bindings. For the value
  /// "Parcels", topics named Constants.LABELREMOVAL + "Parcels" + each suffix are uninitialized and
  /// removed.
  /// </summary>
  protected void callbackRemoveLayer_click(object sender, CallbackButtonClickEventArgs e)
  {
    // The UI component is detached from PanelTable before its topics are removed.
    PanelTable.Controls.Remove(m_wizardData.UIComponents as Control);

    string removeLayerTag = Constants.LABELREMOVAL + e.Value;

    // Walks backwards, so removing topic i does not shift the topics still to be visited.
    for (var i = m_wizardData.Topics.Count - 1; i >= 0; i--)
    {
      Topic topic = m_wizardData.Topics[i];
      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEALIAS)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }

      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEMAPSERVICE)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }

      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEVIEW)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }

      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEEDIT)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }

      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEGPS)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }

      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEFIELDLAYER)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }

      if (topic.TopicName == removeLayerTag + Constants.STRINGTOPICTAGMOBILEPAGE)
      {
        UnInitializeStepData(topic);
        m_wizardData.Topics.Remove(topic);
      }
    }

    foreach (MobileLayer mobileLayer in GetMobileWizardData().Layers)
    {
      // Stops at the first match, because continuing the foreach after removing from Layers would
      // break the enumeration.
      if (mobileLayer.Alias.Equals(e.Value))
      {
        GetMobileWizardData().Layers.Remove(mobileLayer);
        break;
      }
    }

    // The refresh runs with the same sender and arguments, after all removals.
    callbackRefreshUIControlBindings(sender, e);
  }

  #region Event Handlers (for control events to which you have attached event handlers)

  // Need to handle the two type of node when selected, one is a child
  // which is the mapService and the other the parent which is a portal mapService.
  protected void treeViewAvailableLayers_nodeSelected(object sender, TreeViewPlusNodeSelectedEventArgs e)
  {
    // User is not selecting a service from the portal, they have explicitly selected a service under
    // the mapServices section.
    if (treeViewAvailableLayers.SelectedNode.ParentNode == null)
    {
      // User has selected a portal mapService, so handle their event for the node.
      labelSelectedLayerTitle.Visible = false;

      // With Visible false, the panel and the selected-layer title are not rendered at all, rather
      // than just hidden by CSS.
      panelSelectedMapResourcesConfiguration.Visible = false;
    }
    else
    {
      labelSelectedLayerTitle.Visible = true;

      panelSelectedMapResourcesConfiguration.Visible = true;
    }
  }
  /// <summary>
  /// No action is taken on collapse or expand.
  /// </summary>
  protected void treeViewAvailableLayers_nodeCollapsed(object sender, TreeViewPlusNodeCollapsedEventArgs e)
  {
  }
  protected void treeViewAvailableLayers_nodeExpanded(object sender, TreeViewPlusNodeExpandedEventArgs e)
  {
  }

  /// <summary>
  /// All field add, remove and sort buttons arrive here and are passed on unchanged; CommandName
  /// tells fieldSettings_OnCommand which action was asked for.
  /// </summary>
  protected void imagebuttonFieldSettings_OnCommand(object sender, CommandEventArgs e)
  {
    fieldSettings_OnCommand(sender, e);
  }

  /// <summary>
  /// Saves the mobile map data under STRINGSESSIONDATAKEYMOBILEDATA, reusing the session hashtable
  /// or starting a new one. It then redirects to the data source step with the page index one
  /// lower: from page 3 it asks for page 2.
  /// </summary>
  protected void callbackMobileStepConfigurePrevious_click(object sender, CallbackButtonClickEventArgs e)
  {
    Hashtable htPrevStepFormData = (Hashtable)this.GetDataFromSession();

    if (htPrevStepFormData == null)
      htPrevStepFormData = new Hashtable();

    htPrevStepFormData[Constants.STRINGSESSIONDATAKEYMOBILEDATA] = GetMobileMapData();

    this.SendDataToSession(htPrevStepFormData);

    // Passing false to Redirect does not end the response, so the rest of the page lifecycle still
    // runs after this call.
    Response.Redirect(URI + (Constants.STRINGURL_SELECTMOBILESERVICEDATASOURCE + GetLinkQueryStringForWizard(m_applicationName, m_wizardPageCount, m_pageBeingDisplayed - 1)), false);
  }

  /// <summary>
  /// Works like Previous but goes to the security step with the page index one higher, for example
  /// from 3 to 4.
  /// </summary>
  protected void callbackbuttonMobileStepConfigurationNext_click(object sender, CallbackButtonClickEventArgs e)
  {
    Hashtable htPrevStepFormData = this.GetDataFromSession();

    if (htPrevStepFormData == null)
      htPrevStepFormData = new Hashtable();

    htPrevStepFormData[Constants.STRINGSESSIONDATAKEYMOBILEDATA] = GetMobileMapData();

    this.SendDataToSession(htPrevStepFormData);

    Response.Redirect(URI + (Constants.STRINGURL_MOBILESERVICESECURITY + GetLinkQueryStringForWizard(m_applicationName, m_wizardPageCount, m_pageBeingDisplayed + 1)), false);
  }

  /// <summary>
  /// Sets the finish page's static ApplicationName and reads the mobile map data into the
  /// hashtable. It then calls RenameSiteToMobileFolderTopic and EnableNextTargetDestination before
  /// saving and redirecting, so the data is captured before those two calls.
  /// </summary>
  protected void callbackMobileStepConfigureFinish_click(object sender, CallbackButtonClickEventArgs e)
  {
    Modules_Applications_Wizard_Mobile_Optimize_MobileServiceFinish.ApplicationName = m_applicationName;

    Hashtable htPrevStepFormData = this.GetDataFromSession();

    if (htPrevStepFormData == null)
      htPrevStepFormData = new Hashtable();

    htPrevStepFormData[Constants.STRINGSESSIONDATAKEYMOBILEDATA] = GetMobileMapData();

    MobileMap map = GetMobileWizardData();

    RenameSiteToMobileFolderTopic();

    EnableNextTargetDestination();

    this.SendDataToSession(htPrevStepFormData);

    Response.Redirect(URI + (Constants.STRINGURL_MOBILESERVICEFINISH + GetLinkQueryStringForWizard(m_applicationName, m_wizardPageCount, m_pageBeingDisplayed + 1)), false);
  }

  /// <summary>
  /// Cancel saves nothing to the session. It only sets the finish page's application name and
  /// redirects to the cancel URL with the next page index.
  /// </summary>
  protected void callbackMobileStepConfigureCancel_click(object sender, CallbackButtonClickEventArgs e)
  {
    Modules_Applications_Wizard_Mobile_Optimize_MobileServiceFinish.ApplicationName = m_applicationName;

    Response.Redirect(URI + (Constants.STRINGURL_MOBILESERVICECANCEL + GetLinkQueryStringForWizard(m_applicationName, m_wizardPageCount, m_pageBeingDisplayed + 1)), false);
  }

  #endregion // Event Handlers
}
