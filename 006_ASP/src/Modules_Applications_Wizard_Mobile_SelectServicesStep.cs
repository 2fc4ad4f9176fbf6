using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Net;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.Display;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.CatalogServices;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.ADF.Web;
using System.Drawing;

/// <summary>
/// Wizard step for selecting and configuring the services of a mobile project
/// </summary>
public class Modules_Applications_Wizard_Mobile_SelectServicesStep : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage
{
    //Page controls
    protected System.Web.UI.ScriptManager Scriptmanager1;
    protected System.Web.UI.WebControls.Label labelNewLayers;
    protected System.Web.UI.WebControls.Label labelNewMobileService;
    protected System.Web.UI.WebControls.Label labelNewBaseMapLayer;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackAddLayerApply;
    protected System.Web.UI.WebControls.Button buttonAddLayerCancel;
    protected System.Web.UI.WebControls.Panel panelNewLayers;
    protected AjaxControlToolkit.ModalPopupExtender modalpopNewLayers;
    protected System.Web.UI.WebControls.Label labelAddSdcHeader;
    protected System.Web.UI.WebControls.Label labelAddSdcDescription;
    protected System.Web.UI.WebControls.Label labelAddSdcFolderNameHeader;
    protected System.Web.UI.WebControls.TextBox textboxAddSdcFolderName;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackAddSdcAdd;
    protected System.Web.UI.WebControls.Button buttonAddSdcCancel;
    protected System.Web.UI.WebControls.Panel panelAddSdcLayer;
    protected AjaxControlToolkit.ModalPopupExtender modalpopupAddSdc;
    protected System.Web.UI.WebControls.Button buttonSdcHidden;
    protected System.Web.UI.WebControls.Label labelCredentialHeader;
    protected System.Web.UI.WebControls.Label labelUserName;
    protected System.Web.UI.WebControls.TextBox textboxUserName;
    protected System.Web.UI.WebControls.Label labelExample;
    protected System.Web.UI.WebControls.Label labelPassword;
    protected System.Web.UI.WebControls.TextBox textboxPassword;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackButtonCredentialOk;
    protected System.Web.UI.WebControls.Button buttonCredentialCancel;
    protected System.Web.UI.WebControls.Panel panelSecuredService;
    protected AjaxControlToolkit.ModalPopupExtender modalpopCredentials;
    protected System.Web.UI.WebControls.Button buttonCredentialHidden;
    protected System.Web.UI.WebControls.Label labelValidationErrorTitle;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divValidationSpacer;
    protected System.Web.UI.WebControls.Label labelValidationErrorMessage;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divValidationSpacer1;
    protected System.Web.UI.WebControls.Button buttonValidateErrorOk;
    protected System.Web.UI.WebControls.Button buttonValidateCancel;
    protected System.Web.UI.WebControls.Panel panelValidationError;
    protected AjaxControlToolkit.ModalPopupExtender modalpopValidationError;
    protected System.Web.UI.WebControls.Button buttonValidationErrorHidden;
    protected ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx dataSourceDiscovery;
    protected System.Web.UI.WebControls.Panel panelMapDataSource;
    protected System.Web.UI.WebControls.Label labelMobileStepPageDesc;
    protected System.Web.UI.WebControls.Image imageAddLayer;
    protected System.Web.UI.WebControls.LinkButton linkButtonAddLayer;
    protected System.Web.UI.WebControls.Image imageRemoveLayer;
    protected System.Web.UI.WebControls.LinkButton linkButtonRemoveLayer;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackRemoveLayer;
    protected System.Web.UI.WebControls.Label labelAvailablelayersTitle;
    protected System.Web.UI.WebControls.Label labelSelectedLayerTitle;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus treeViewAvailableLayers;
    protected System.Web.UI.WebControls.Label labelNoMapLayerSelected;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divEmptyConfig;
    protected System.Web.UI.WebControls.CheckBox checkboxLayerAlias;
    protected AjaxControlToolkit.TabPanel tabpanelAliasConfig;
    protected System.Web.UI.WebControls.CheckBox checkboxLayerVisible;
    protected System.Web.UI.WebControls.CheckBox checkboxLayerSearchable;
    protected System.Web.UI.WebControls.Literal Literal1;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus treeViewViewFields;
    protected System.Web.UI.WebControls.ImageButton imagebuttonViewFieldsAdd;
    protected System.Web.UI.WebControls.ImageButton imagebuttonViewFieldsRemove;
    protected System.Web.UI.UpdatePanel updatepanelViewFieldsAddRemove;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus treeViewViewFieldsAdd;
    protected System.Web.UI.WebControls.ImageButton imagebuttonViewFieldsSortUp;
    protected System.Web.UI.WebControls.ImageButton imagebuttonViewFieldsSortDown;
    protected System.Web.UI.UpdatePanel updatepanelViewFieldSortUpDown;
    protected AjaxControlToolkit.TabPanel tabpanelViewConfig;
    protected System.Web.UI.WebControls.CheckBox checkboxLayerEdit;
    protected System.Web.UI.WebControls.Literal Literal2;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus treeViewEditFields;
    protected System.Web.UI.WebControls.ImageButton imagebuttonEditFieldsAdd;
    protected System.Web.UI.WebControls.ImageButton imagebuttonEditFieldsRemove;
    protected System.Web.UI.UpdatePanel updatepanelEditFieldsAddDelete;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus treeViewEditFieldsAdd;
    protected System.Web.UI.WebControls.ImageButton imagebuttonEditFieldsSortUp;
    protected System.Web.UI.WebControls.ImageButton imagebuttonEditFieldsSortDown;
    protected System.Web.UI.UpdatePanel updatepanelEditFieldsSortUpDown;
    protected AjaxControlToolkit.TabPanel tabpanelEditConfig;
    protected System.Web.UI.WebControls.Label labelGpsSettings;
    protected System.Web.UI.WebControls.Label labelGpsQualityFilter;
    protected System.Web.UI.WebControls.Label labelGpsRequiredFixType;
    protected System.Web.UI.WebControls.DropDownList dropdownlistGpsRequiredFixType;
    protected System.Web.UI.WebControls.Label labelGpsMaxPdop;
    protected System.Web.UI.WebControls.TextBox textboxGpsMaxPdop;
    protected System.Web.UI.WebControls.CheckBox checkboxGpsAllowOverrides;
    protected System.Web.UI.WebControls.Label labelGpsAveraging;
    protected System.Web.UI.WebControls.Label labelGpsMinPos;
    protected System.Web.UI.WebControls.TextBox textboxGpsMinPos;
    protected AjaxControlToolkit.TabPanel tabpanelGpsConfig;
    protected AjaxControlToolkit.TabContainer tabcontainerLayerConfig;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackButtonFeatureLayerConfigApply;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldConfig;
    protected System.Web.UI.WebControls.Label labelServiceNameTitle;
    protected System.Web.UI.WebControls.Label labelServiceName;
    protected System.Web.UI.WebControls.Label labelServiceUrlTitle;
    protected System.Web.UI.WebControls.TextBox textboxServiceUrl;
    protected System.Web.UI.WebControls.Label labelLayerTransparency;
    protected System.Web.UI.WebControls.TextBox textboxTransparency;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divServiceConfig;
    protected System.Web.UI.WebControls.Label labelLayerNameTitle;
    protected System.Web.UI.WebControls.Label labelLayerName;
    protected System.Web.UI.WebControls.Label labelLayerTypeHeader;
    protected System.Web.UI.WebControls.Label labelLayerType;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divLayerConfig;
    protected System.Web.UI.WebControls.Panel panelSelectedMapResourcesConfiguration;
    protected System.Web.UI.WebControls.Label labelErrorMessage;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackMobileStepConfigurePrevious;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackbuttonMobileStepConfigurationNext;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackMobileStepConfigureFinish;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackMobileStepConfigureCancel;
    protected System.Web.UI.HtmlControls.HtmlForm SelectServicesStep;

    /// <summary>
    /// Working settings for the project being built; it is the same object stored in
    /// Session["ApplicationSettings"], so changes made through it are session changes. Page_Load
    /// sets it only when the request is not a postback, so handlers running on postbacks check it
    /// for null and reload it from session first.
    /// </summary>
    private ApplicationSettings m_appSettings;
    /// <summary>
    /// Settings loaded from Session["ApplicationSettingsOrig"] by OnFinishProject in edit mode;
    /// InitializeProject(true) is called on this object to overwrite the stored project.
    /// </summary>
    private ApplicationSettings m_appSettingsOrig;

    //Instance Variables
    private string m_url = String.Empty;
    /// <summary>
    /// Layer collection of the opened mobile service; SeedAvailableFeatureLayers caches it in
    /// Session["MobileServiceLayers"] so later requests skip reopening the service, and
    /// DataSourceDeleted clears that entry.
    /// </summary>
    private ReadOnlyLayerCollection m_mobileServiceLayers = null;
    /// <summary>
    /// Name of the picked mobile service, taken from the resource definition;
    /// SeedAvailableFeatureLayers falls back to Session["MobileServiceName"] when it is empty and
    /// keeps only the part after the first slash.
    /// </summary>
    private string m_serviceName = String.Empty;
    /// <summary>
    /// Whether the picked server's catalog asks for tokens; set in
    /// dataSourceDiscovery_OnServicePicked for non-local servers only, and it decides between a
    /// token credential and an HTTP NetworkCredential when the service is opened. Being a page
    /// field, it is false again on the next request.
    /// </summary>
    private bool m_requiresToken = false;
    /// <summary>
    /// Message format reported by the server catalog; SeedAvailableFeatureLayers picks JSON only
    /// for the BIN value and SOAP for every other value, including this default.
    /// </summary>
    private esriServiceCatalogMessageFormat m_format = esriServiceCatalogMessageFormat.esriServiceCatalogMessageFormatSOAPOrBIN;
    private string m_nodeId = String.Empty;

    //Properties
    protected DefaultProfile Profile
    {
        // Profile of the current context, or null when it is not a DefaultProfile, because of the
        // as-cast.
        get { return this.Context.Profile as DefaultProfile; }
    }

    /// <summary>
    /// Typed view of the application object; null when the application instance is some other type.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return this.Context.ApplicationInstance as ASP.global_asax; }
    }

    /// <summary>
    /// Page loading
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Only the first, non-postback request builds the settings and the layer tree; callbacks
        // from this page skip this block.
        if (!IsPostBack)
        {
            if (Session["ApplicationSettings"] == null)
            {
                // A fresh settings object is put in session and in the field at once, so both
                // refer to the same instance.
                Session["ApplicationSettings"] = (m_appSettings = new ApplicationSettings());
            }
            else
            {
                m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
            }

            //if no dataSources - add new
            if (!(m_appSettings.DataSourcesSettings != null && m_appSettings.DataSourcesSettings.Count >= 1))
            {
                // A null list and an empty list are both replaced by a new empty list, so
                // SeedAvailableLayers can read Count without a null check.
                m_appSettings.DataSourcesSettings = new List<DataSourceSettings>();
            }

            // Both branches reseed; the Clear drops any nodes the tree already holds so groups are
            // not listed twice.
            if (treeViewAvailableLayers.Nodes.Count > 0)
            {
                treeViewAvailableLayers.Nodes.Clear();
                SeedAvailableLayers();
            }
            else
            {
                SeedAvailableLayers();
            }
        }

        //Stop modal poup if any
        Page.ClientScript.RegisterClientScriptBlock(GetType(), "StopAnyPopup", MobileHelper.StopPagePopup(), true);




        //Register the error string constants at page load
        Page.ClientScript.RegisterClientScriptBlock(GetType(), "SubmitErrorConstants", String.Format("RegisterErrorConst('{0}', '{1}', '{2}')",
            Resources.MobileModuleResources.TransparencyValidationError, Resources.MobileModuleResources.GpsPdopValidationError, Resources.MobileModuleResources.GpsMinPosValidationError), true);
    }

    /// <summary>
    /// Gets the page title
    /// </summary>
    protected override string PageTitle
    {
        get
        {
            // Edit mode is recognised here only when the edit query value is exactly the lowercase
            // text true; the navigation handlers parse the same value with Convert.ToBoolean
            // instead.
            return (Request["edit"] == "true") ? Resources.MobileModuleResources.EditMobileProjectsHeader : Resources.MobileModuleResources.SelectMobileServicePageTitle;
        }
    }

    /// <summary>
    /// The page pre render is called before the page finishes rendering in this case we are using it to update the wizard configuration
    /// information with the data from the web map
    /// </summary>
    protected void Page_PreRender(object sender, System.EventArgs e)
    {
        // PreRender runs after the handlers of the request, so the client IDs used here are final.
        // The remove link hides the service and layer panels on the client before its callback is
        // sent, and the apply button's argument string below gathers every configuration control
        // into name=value pairs whose names must match the keys read in
        // callbackButtonFeatureLayerConfigApply_Click.
        linkButtonRemoveLayer.OnClientClick = string.Format("HidePanels('{0}', '{1}')", divServiceConfig.ClientID, divLayerConfig.ClientID);

        //Pass the custom configuration for the View and Edit tasks to the callback
        callbackButtonFeatureLayerConfigApply.CallbackArgumentsJavaScript = string.Format("'serviceName=' + document.getElementById('{0}').innerHTML + '&" +
                                                                                          "serviceUrl=' + document.getElementById('{1}').value + '&" +
                                                                                          "serviceTransparency=' + document.getElementById('{2}').value + '&" +
                                                                                          "layerViewState=' + document.getElementById('{3}').checked + '&" +
                                                                                          "layerQueryState=' + document.getElementById('{4}').checked + '&" +
                                                                                          "layerEditState= ' + document.getElementById('{5}').checked + '&" +
                                                                                          "gpsFixType=' + document.getElementById('{6}').value + '&" +
                                                                                          "gpsMaxPdop=' + document.getElementById('{7}').value + '&" +
                                                                                          "gpsAllowOverride=' + document.getElementById('{8}').checked + '&" +
                                                                                          "gpsMinPos=' + document.getElementById('{9}').value + '&" +
                                                                                          "aliasValues=' + GetAliasValues() + '&" +
                                                                                          "aliasCheckState= ' + document.getElementById('{10}').checked",
                                                                                          labelLayerName.ClientID, textboxServiceUrl.ClientID, textboxTransparency.ClientID,
                                                                                          checkboxLayerVisible.ClientID, checkboxLayerSearchable.ClientID, checkboxLayerEdit.ClientID,
                                                                                          dropdownlistGpsRequiredFixType.ClientID, textboxGpsMaxPdop.ClientID, checkboxGpsAllowOverrides.ClientID, textboxGpsMinPos.ClientID,
                                                                                          checkboxLayerAlias.ClientID);

        // ReturnSelectedRow is a client function; its value arrives as selectedRow in
        // callbackAddLayerApply_Click, where the row ids trNewMobileService and trNewBaseMapLayer
        // choose the next dialog.
        callbackAddLayerApply.CallbackArgumentsJavaScript = "'selectedRow=' + ReturnSelectedRow();";
    }

    #region Add Service Discovery

    /// <summary>
    /// Seed the available layers tree
    /// </summary>
    private void SeedAvailableLayers()
    {
        // With no data sources the tree stays empty, group headers included.
        if (m_appSettings.DataSourcesSettings.Count > 0)
        {

            // Group headers carry no checkbox and start expanded; other handlers look these groups
            // up with FindByValue using the same resource text.
            TreeViewPlusNode operationalNode = new TreeViewPlusNode(Resources.MobileModuleResources.OperationalNodeHeader);
            operationalNode.ShowCheckBox = false;
            operationalNode.Expanded = true;

            // Blank node placed between the two groups; it is added only when the operational
            // group has children.
            TreeViewPlusNode spacerNode = new TreeViewPlusNode(string.Empty);
            spacerNode.ShowCheckBox = false;

            TreeViewPlusNode baseMapNode = new TreeViewPlusNode(Resources.MobileModuleResources.BaseMapNodeHeader);
            baseMapNode.ShowCheckBox = false;
            baseMapNode.Expanded = true;
            for (int i = 0; i < m_appSettings.DataSourcesSettings.Count; i++)
            {
                // A null entry, or one that is not DataSourceSettings, stops seeding with a
                // NullReferenceException carrying a resource message; nothing reaches the tree
                // because the groups are attached only after the loop.
                DataSourceSettings dataSource = m_appSettings.DataSourcesSettings[i] as DataSourceSettings;
                if (dataSource == null)
                {
                    throw new NullReferenceException(Resources.MobileModuleResources.DataSourceLayersNull);
                }
                else
                {
                    TreeViewPlusNode treeViewNode = MobileHelper.CreateDataSourceNode(dataSource);

                    // Sorting is by the type of the node's Data: mobile services go under the
                    // operational group, every other source type under the base map group.
                    if (treeViewNode.Data is MobileServiceSettings)
                        operationalNode.Nodes.Add(treeViewNode);
                    else
                        baseMapNode.Nodes.Add(treeViewNode);
                }
            }

            // Empty groups are not shown; a project with only base map sources starts with the
            // base map group and has no spacer.
            if (operationalNode.Nodes.Count != 0)
            {
                treeViewAvailableLayers.Nodes.Add(operationalNode);
                treeViewAvailableLayers.Nodes.Add(spacerNode);
            }

            if (baseMapNode.Nodes.Count != 0)
            {
                treeViewAvailableLayers.Nodes.Add(baseMapNode);
            }
        }
    }

    /// <summary>
    /// Apply Add Layer
    /// </summary>
    protected void callbackAddLayerApply_Click(object sender, System.EventArgs args)
    {
        // Convert.ToString turns a missing argument into an empty string; the client may also send
        // the text undefined when nothing is selected, and both cases just close the popup.
        string nodeId = System.Convert.ToString(callbackAddLayerApply.CallbackArguments["selectedRow"]);

        //If no row has been selected then just close the popup
        if (String.IsNullOrEmpty(nodeId) || nodeId == "undefined")
        {
            callbackAddLayerApply.CallbackResults.Add(CallbackResult.CreateJavaScript("top.ManagerApplication.StopModalPopUp();"));
        }
        else if (nodeId == "trNewMobileService")
        {
            // Looks up the operational group to keep the project to one mobile service.
            TreeViewPlusNode node = treeViewAvailableLayers.Nodes.FindByValue(Resources.MobileModuleResources.OperationalNodeHeader);

            // If the group already holds a service, the error is shown and the dialogs closed, and
            // the method returns before the error-clearing step at the end.
            if (node != null && node.Nodes.Count > 0)
            {
                string str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Resources.MobileModuleResources.MultipleMobileServiceError);
                callbackAddLayerApply.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                callbackAddLayerApply.CallbackResults.Add(CallbackResult.CreateJavaScript("RemoveSelectedRow();$find('modalpopNewLayers').hide();top.ManagerApplication.StopModalPopUp();"));
                return;
            }
            // No service yet: the add-layer popup closes and the discovery dialog opens, whose
            // OnServicePicked event continues the flow.
            callbackAddLayerApply.CallbackResults.Add(CallbackResult.CreateJavaScript("RemoveSelectedRow();$find('modalpopNewLayers').hide();showDataSourceDiscoveryModalDialog();"));
        }
        else if (nodeId == "trNewBaseMapLayer")
        {
            // The base map choice opens the SDC folder popup, answered by callbackAddSdcAdd_Click.
            callbackAddLayerApply.CallbackResults.Add(CallbackResult.CreateJavaScript("RemoveSelectedRow();$find('modalpopNewLayers').hide();$find('modalpopupAddSdc').show();"));
        }
        else
        {
            // Any other row id only closes the popup.
            callbackAddLayerApply.CallbackResults.Add(CallbackResult.CreateJavaScript("RemoveSelectedRow();top.ManagerApplication.StopModalPopUp();"));
        }

        // Reached by every branch except the multiple-service error, so a stale message is cleared
        // whenever the popup closes normally.
        string str1 = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, string.Empty);
        callbackAddLayerApply.CallbackResults.Add(new CallbackResult(null, null, "javascript", str1));
    }

    /// <summary>
    /// Seed the available layers tree
    /// </summary>
    private void SeedAvailableFeatureLayers(object sender, ESRI.ArcGIS.ADF.Identity identity)
    {
        //If the user clicked the map resource node in the tree control the node data is passed via the callback postback then it is the callback CallbackArguments
        //in the case that the user clicked "Add Layer" in the toolbar a MapResourceNode is created and stored in the dataSourceDiscovery_OnServicePicked event for
        //the DataSourceDiscovery control's OnServicePicked event.
        if (sender == null)
            return;

        // The sender is either a CallbackButton (credential dialog) or a CompositeControl
        // (discovery control); both are as-casts, and error scripts go to the composite control
        // when it is set, else to the button.
        CallbackButton callbackButton = sender as CallbackButton;
        ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl treeViewControl = sender as ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl;

        // Reloads the shared settings, because this method runs on callbacks where Page_Load did
        // not set the field.
        if (Session["ApplicationSettings"] == null)
        {
            Session["ApplicationSettings"] = (m_appSettings = new ApplicationSettings());
        }
        else
        {
            m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
        }

        //Hold a dirty limitation: only one mobile service can be contained in one project
        MobileService service = null;
        // The service is opened over the network only when no layer collection is cached in
        // session; otherwise the cached layers are reused and the open, credential and cache steps
        // are skipped.
        if (Session["MobileServiceLayers"] == null)
        {
            service = new MobileService();

            //If there is no service URL specified, then get it from session
            if (String.IsNullOrEmpty(m_url))
            {
                // Convert.ToString of a missing session entry gives an empty string, and the
                // method then returns without queuing anything.
                m_url = Convert.ToString(Session["MobileServiceUrl"]);
                if (m_url != String.Empty)
                {
                    service.Url = m_url;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A URL set during this request by dataSourceDiscovery_OnServicePicked is both
                // applied and remembered for later requests, such as the credential retry.
                Session["MobileServiceUrl"] = service.Url = m_url;
            }

            // The cache goes under the first DATA directory the server manager reports; if none is
            // reported the path stays empty and the cache path becomes a slash followed by the
            // cache name.
            IServerDirectoryManager directoryManager = ServerManagerFactory.GetServerDirectoryManager();

            IServerDirectoryInfo[] directory = directoryManager.GetDirectories(DirectoryTypeEnum.DATA);

            string path = String.Empty;

            if (directory != null && directory.Length > 0)
            {
                path = directory[0].Path;
            }

            //If the mobile cache is never created
            if (String.IsNullOrEmpty(Convert.ToString(Session["MapCacheName"])))
            {
                // A random file name is created once per session and then reused, so reopening the
                // service writes to the same cache folder.
                Session["MapCacheName"] = System.IO.Path.GetRandomFileName();
            }

            //If the mobile cache has been opened
            if (service.IsOpen)
            {
                // An open service is closed and its existing cache deleted before CacheStoragePath
                // is assigned below.
                service.Close();

                //If mobile service has already been cached, then overwrite it
                if (service.CacheExists)
                {
                    service.DeleteCache();
                }
            }
            // A forward slash joins directory and cache name; e.g. data directory C:\data and
            // cache name k3x.q1z give C:\data/k3x.q1z.
            service.CacheStoragePath = path + "/" + Convert.ToString(Session["MapCacheName"]);

            //Record the REST format error
            string str = String.Empty;
            try
            {
                // Token case: a user name and password both present become a token credential,
                // otherwise an empty one is sent. With a null identity neither this branch nor the
                // next runs and no credential is assigned.
                if (m_requiresToken && identity != null)
                {
                    if (!String.IsNullOrEmpty(identity.UserName) && !String.IsNullOrEmpty(identity.Password))
                    {
                        service.ServiceConnection.TokenCredential = new ESRI.ArcGIS.Mobile.CatalogServices.TokenCredential(identity.UserName, identity.Password);
                    }
                    else
                    {
                        //Send empty credential back, may be the token service and mobile service is in the same ACL
                        service.ServiceConnection.TokenCredential = new ESRI.ArcGIS.Mobile.CatalogServices.TokenCredential(String.Empty, String.Empty);
                    }
                }
                else if (!m_requiresToken && identity != null)
                {
                    // Without tokens the identity becomes an HTTP NetworkCredential, with the
                    // domain only when one is given; e.g. user1, pw and CORP give
                    // NetworkCredential(user1, pw, CORP).
                    if (!String.IsNullOrEmpty(identity.UserName) && !String.IsNullOrEmpty(identity.Password))
                    {
                        //An assumption that no token service but HTTP basic authentication, NOT suporting SSL
                        if (!String.IsNullOrEmpty(identity.Domain))
                            service.ServiceConnection.WebClientProtocol.Credentials = new System.Net.NetworkCredential(identity.UserName, identity.Password, identity.Domain);
                        else
                            service.ServiceConnection.WebClientProtocol.Credentials = new System.Net.NetworkCredential(identity.UserName, identity.Password);
                    }
                    else
                    {
                        // A missing user name or password yields an empty NetworkCredential.
                        service.ServiceConnection.WebClientProtocol.Credentials = new System.Net.NetworkCredential();
                    }
                }
                // Only esriServiceCatalogMessageFormatBIN selects JSON; SOAP is used for
                // SOAPOrBIN, the field default, and any other value.
                if (this.m_format == esriServiceCatalogMessageFormat.esriServiceCatalogMessageFormatBIN)
                {
                    service.ServiceConnection.WebClientProtocolType = WebClientProtocolType.JSON;
                }
                else
                {
                    service.ServiceConnection.WebClientProtocolType = WebClientProtocolType.SOAP;
                }
                // Opening comes only after credentials and protocol are set.
                // Session["MobileServiceLayers"] is written only after a successful open, so a
                // failed attempt is retried in full on the next pick or credential submit.
                service.InitializeLifetimeService();
                //The mobile service will kept in memory
                service.Open(CacheOpenMode.Temporary);
            }
            catch (System.Net.WebException ex)
            {
                // The message is HTML-encoded and then made JavaScript-safe because it is placed
                // inside a quoted innerHTML assignment.
                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(HttpUtility.HtmlEncode(ex.Message + " " + ex.Status)));
                // Protocol errors can carry an HTTP response whose status code and description
                // replace the generic message.
                if (ex.Status == System.Net.WebExceptionStatus.ProtocolError)
                {
                    System.Net.HttpWebResponse errorResponse = ex.Response as System.Net.HttpWebResponse;
                    if (errorResponse != null)
                    {
                        // StatusCode is cast to int so the label shows the number, e.g. 404: Not
                        // Found.
                        str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(HttpUtility.HtmlEncode(Convert.ToInt32(errorResponse.StatusCode) + ": " + errorResponse.StatusDescription)));
                        // A 401 from the discovery control reopens the credentials popup, and
                        // callbackButtonCredentialOk_Click then calls back in with the typed
                        // identity; a 401 raised from the credential button itself shows the
                        // status text instead.
                        if (errorResponse.StatusCode.Equals(System.Net.HttpStatusCode.Unauthorized))
                        {
                            if (treeViewControl != null)
                                treeViewControl.CallbackResults.Add(CallbackResult.CreateJavaScript("top.ManagerApplication.StartModalPopUp(true);$find('modalpopCredentials').show();"));
                            else
                                callbackButton.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                            // In the discovery case no status text is queued, so the popup opens
                            // with no error line.
                            return;
                        }
                        else
                        {
                            if (treeViewControl != null)
                                treeViewControl.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                            else if (callbackButton != null)
                                callbackButton.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                        }
                    }
                    else
                    {
                        // A protocol error without an HttpWebResponse shows the exception message
                        // plus its status.
                        if (treeViewControl != null)
                            treeViewControl.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                        else if (callbackButton != null)
                            callbackButton.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                    }
                    // Every protocol-error path returns here, so no layers are read and no node is
                    // added.
                    return;
                }
                else
                {
                    // Web errors other than protocol errors show the message and status the same
                    // way.
                    if (treeViewControl != null)
                        treeViewControl.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                    else if (callbackButton != null)
                        callbackButton.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                }
                return;
            }
            catch (Exception ex)
            {
                // Any other exception from setting up or opening the service shows only its
                // message.
                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(HttpUtility.HtmlEncode(ex.Message)));

                if (treeViewControl != null)
                    treeViewControl.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                else if (callbackButton != null)
                    callbackButton.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                return;
            }

            // Stored only after a successful open; later requests reuse this collection instead of
            // contacting the server.
            Session["MobileServiceLayers"] = (m_mobileServiceLayers = service.Layers);
        }
        else
        {
            // Cached branch: no service is opened in this request and the layers come from an
            // earlier one.
            m_mobileServiceLayers = (Session["MobileServiceLayers"] as ReadOnlyLayerCollection);
        }

        //If there is no service name specified, then get it from session
        if (String.IsNullOrEmpty(m_serviceName))
        {
            // The session value was written by dataSourceDiscovery_OnServicePicked.
            m_serviceName = Session["MobileServiceName"] as String;
        }

        // Keeps only the text after the first slash when that slash is not at position 0; e.g.
        // Folder/Parcels becomes Parcels, while Parcels stays as it is.
        if (m_serviceName.IndexOf("/") > 0)
        {
            m_serviceName = m_serviceName.Substring(m_serviceName.IndexOf("/") + 1);
        }
        MobileServiceSettings mobileServiceSettings = new MobileServiceSettings(m_serviceName);
        // The catalog format is recorded with the settings alongside the protocol choice made
        // above.
        mobileServiceSettings.WebClientProtocolType = m_format;

        // The data source node is created before the URL and layers are filled in; the layer nodes
        // below become its children.
        TreeViewPlusNode dataSourceNode = MobileHelper.CreateDataSourceNode(mobileServiceSettings);

        //If there is no service URL specified, then get it from session
        if (!String.IsNullOrEmpty(m_url))
        {
            // m_url is set either by the pick handler in this request or from
            // Session["MobileServiceUrl"] in the open branch above; when it is empty the method
            // returns and nothing is added to the tree or the settings.
            mobileServiceSettings.Url = this.m_url;
        }
        else
        {
            return;
        }

        // Only feature layers become settings; other layer types in the collection are skipped.
        for (int i = 0; i < m_mobileServiceLayers.Count; i++)
        {
            ESRI.ArcGIS.Mobile.MobileServices.FeatureLayer layer = (m_mobileServiceLayers[i] as ESRI.ArcGIS.Mobile.MobileServices.FeatureLayer);

            if (layer != null)
            {
                // The constructor takes the layer name and whether new features may be created.
                FeatureLayerSettings featureLayerSettings = new FeatureLayerSettings(layer.Name, layer.AllowNew);
                // Column indexes of the ID, global ID and geometry columns; the field-listing and
                // alias loops skip these positions.
                featureLayerSettings.FidColumnIndex = layer.FidColumnIndex;
                featureLayerSettings.GlobalIdColumnIndex = layer.GlobalIdColumnIndex;
                featureLayerSettings.GeometryColumnIndex = layer.GeometryColumnIndex;
                TreeViewPlusNode featureLayerNode = MobileHelper.CreateFeatureLayerNode(featureLayerSettings);

                // Every new layer starts visible and searchable, while attribute editing follows
                // the service's modify permission.
                featureLayerSettings.Viewable = true;
                featureLayerSettings.Queryable = true;
                featureLayerSettings.AttributeEditable = layer.AllowModify;

                // Editable when the service allows adding or modifying features; e.g. AllowNew
                // true with AllowModify false gives Editable true but AttributeEditable false.
                if (layer.AllowNew || layer.AllowModify)
                {
                    featureLayerSettings.Editable = true;
                }
                else
                {
                    featureLayerSettings.Editable = false;
                }

                //Get the attribute column information from a blank feature table
                FeatureDataTable dataTable = layer.GetDataTable();

                //Associate the feature layer's fields with the feature layer settings
                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    // Each table column becomes a field entry: alias from the column caption, view
                    // and edit flags from the layer, and ReadOnly and DataType kept so the edit
                    // list can later drop read-only or unsupported fields.
                    FieldSettings fieldSettings = new FieldSettings(dataTable.Columns[j].ColumnName);
                    fieldSettings.Alias = dataTable.Columns[j].Caption;
                    fieldSettings.Edit = featureLayerSettings.Editable;
                    fieldSettings.View = featureLayerSettings.Viewable;
                    fieldSettings.ReadOnly = dataTable.Columns[j].ReadOnly;
                    fieldSettings.DataType = dataTable.Columns[j].DataType;
                    featureLayerSettings.Fields.Add(fieldSettings);
                }
                // Settings and node are attached together, so tree order matches
                // FeaturelayerSettings order.
                mobileServiceSettings.FeaturelayerSettings.Add(featureLayerSettings);
                dataSourceNode.Nodes.Add(featureLayerNode);
            }
        }

        //Close ADF MobileService after getting all the layers
        MobileHelper.ReleaseMobileService(service);

        // Need to redefine the operational node with the new mobile service information.
        TreeViewPlusNode operationalNode = treeViewAvailableLayers.Nodes.FindByValue(Resources.MobileModuleResources.OperationalNodeHeader);
        // With no operational group yet, e.g. when the project so far holds only base map sources,
        // a new group is inserted at position 0 so it sits above the base map group.
        if (operationalNode == null)
        {
            operationalNode = new TreeViewPlusNode(Resources.MobileModuleResources.OperationalNodeHeader);
            operationalNode.ShowCheckBox = false;
            operationalNode.Expanded = true;
            treeViewAvailableLayers.Nodes.Insert(0, operationalNode);
        }
        else
        {
            if (operationalNode.Nodes.Count > 0)
            {
                // RemoveRange(0, Count - 1) removes every child except the last one; with one
                // existing child nothing is removed and the new node is appended after it.
                operationalNode.Nodes.RemoveRange(0, operationalNode.Nodes.Count - 1);
            }
        }
        // DataSourceAdded then appends the settings to DataSourcesSettings and queues client
        // scripts on the tree, which the caller has to copy into its own callback.
        operationalNode.Nodes.Add(dataSourceNode);
        DataSourceAdded(mobileServiceSettings);
    }

    /// <summary>
    /// Callback to validate credentials
    /// </summary>
    protected void callbackButtonCredentialOk_Click(object sender, System.EventArgs e)
    {
        // The block runs unless the user name is empty while a password is given; e.g. both empty
        // still runs and passes an identity with empty values, which becomes an empty
        // NetworkCredential.
        if (!(string.IsNullOrEmpty(textboxUserName.Text) && !string.IsNullOrEmpty(textboxPassword.Text)))
        {
            string[] userName = textboxUserName.Text.Split(new char[] { '/', '\\' });
            ESRI.ArcGIS.ADF.Identity identity;
            //The user doesn't specify the DOMAIN
            if (userName.Length == 1)
            {
                // One part means no domain, passed on as an empty string.
                identity = new ESRI.ArcGIS.ADF.Identity(userName[0], textboxPassword.Text, string.Empty);
            }
            //The user specifies the DOMAIN
            else if (userName.Length == 2)
            {
                identity = new ESRI.ArcGIS.ADF.Identity(userName[1], textboxPassword.Text, userName[0]);
            }
            //The user format is wrong
            else
            {
                // Three or more parts, e.g. a\b\c, keep the credentials popup open without trying
                // to connect.
                callbackButtonCredentialOk.CallbackResults.Add(CallbackResult.CreateJavaScript("top.ManagerApplication.StartModalPopUp(true);$find('modalpopCredentials').show();"));
                return;
            }
            // This runs in a new request, so m_url, m_requiresToken and m_format hold their
            // defaults: the URL comes from Session["MobileServiceUrl"], the identity is sent as an
            // HTTP NetworkCredential and SOAP is used. Error scripts go to this button's results
            // because the sender is the button.
            SeedAvailableFeatureLayers(sender, identity);
        }
        // Queued after any error script, so the dialog closes even when connecting failed and the
        // error stays visible in the label.
        callbackButtonCredentialOk.CallbackResults.Add(CallbackResult.CreateJavaScript("hideDataSourceDiscoveryModalDialog(); top.ManagerApplication.StopModalPopUp();"));
        treeViewAvailableLayers.Refresh();

    }

    #endregion

    #region Layer Configuration

    /// <summary>
    /// Retrieve the layer configuration for the specified treeview node
    /// </summary>
    protected void treeViewAvailableLayers_nodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        // Fills the client panels for the clicked node by queuing scripts on the tree's own
        // callback results.
        if (args.Node == null)
            return;

        // Data source nodes show the service or layer panel; feature layer nodes, handled further
        // down, show the field panel.
        if (args.Node.Data is DataSourceSettings)
        {
            DataSourceSettings dataSource = args.Node.Data as DataSourceSettings;
            if (dataSource == null)
            {
                return;
            }
            string str = string.Empty;
            if (dataSource is MobileServiceSettings)
            {
                // The name is HTML-encoded and JavaScript-escaped because it is written into
                // innerHTML inside a quoted string.
                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelServiceName.ClientID, Utility.MakeStringJavascriptSafe(HttpUtility.HtmlEncode((dataSource as MobileServiceSettings).Name)));
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                // An empty URL leaves whatever the textbox held from the previous selection.
                if ((dataSource as MobileServiceSettings).Url != string.Empty)
                {
                    str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxServiceUrl.ClientID, Utility.MakeStringJavascriptSafe((dataSource as MobileServiceSettings).Url));
                    args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                }

                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, string.Empty);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                // An empty transparency is shown as 0.
                if ((dataSource as MobileServiceSettings).Transparency != string.Empty)
                {
                    str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxTransparency.ClientID, Utility.MakeStringJavascriptSafe((dataSource as MobileServiceSettings).Transparency));
                }
                else
                {
                    str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxTransparency.ClientID, "0");
                }
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                str = string.Format("document.getElementById('{0}').style.display = 'none'", divEmptyConfig.ClientID);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                //Hide the field control while selecting the Mobile service
                str = string.Format("document.getElementById('{0}').style.display = 'none'", divFieldConfig.ClientID);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                // ToggleConfigurations receives the service panel first here, and the layer panel
                // first for SDC and raster sources.
                args.Node.TreeViewPlus.CallbackResults.Add(divServiceConfig, "javascript", string.Format("ToggleConfigurations('{0}', '{1}')", divServiceConfig.ClientID, divLayerConfig.ClientID));
            }
            else if (dataSource is TileServiceSettings)
            {
                // Tile services fill the same service panel as mobile services.
                str = string.Format("document.getElementById('{0}').content = ('{1}')", labelServiceName.ClientID, Utility.MakeStringJavascriptSafe(dataSource.Name));
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                if ((dataSource as TileServiceSettings).Url != string.Empty)
                {
                    str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxServiceUrl.ClientID, Utility.MakeStringJavascriptSafe((dataSource as TileServiceSettings).Url));
                    args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                }

                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, string.Empty);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                // Unlike the mobile branch, an empty transparency writes nothing, so the previous
                // textbox value stays.
                if ((dataSource as TileServiceSettings).Transparency != string.Empty)
                {
                    str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxTransparency.ClientID, Utility.MakeStringJavascriptSafe((dataSource as TileServiceSettings).Transparency));
                    args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
                }
                args.Node.TreeViewPlus.CallbackResults.Add(divServiceConfig, "javascript", string.Format("ToggleConfigurations('{0}', '{1}')", divServiceConfig.ClientID, divLayerConfig.ClientID));

            }
            else if (dataSource is SdcServiceSettings)
            {
                // SDC and raster sources use the layer panel: their name and a fixed type label.
                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelLayerName.ClientID, Utility.MakeStringJavascriptSafe(HttpUtility.HtmlEncode((dataSource as SdcServiceSettings).Name)));
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelLayerType.ClientID, "SDC Layer");
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                //Hide the service configuration content
                str = string.Format("document.getElementById('{0}').style.display = 'none'", divEmptyConfig.ClientID);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                //Hide the field control while selecting the tile service, raster service and SDC service
                str = string.Format("document.getElementById('{0}').style.display = 'none'", divFieldConfig.ClientID);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                // Layer panel first, so the layer details show instead of the service details.
                args.Node.TreeViewPlus.CallbackResults.Add(divLayerConfig, "javascript", string.Format("ToggleConfigurations('{0}', '{1}')", divLayerConfig.ClientID, divServiceConfig.ClientID));

                //Clear the error message
                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, string.Empty);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
            }
            else if (dataSource is RasterServiceSettings)
            {
                str = string.Format("document.getElementById('{0}').value = ('{1}')", labelLayerName.ClientID, Utility.MakeStringJavascriptSafe(dataSource.Name));
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelLayerType.ClientID, "Raster Layer");
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                //Hide the field control while selecting the tile service, raster service and SDC service
                str = string.Format("document.getElementById('{0}').style.display = 'none'", divFieldConfig.ClientID);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                args.Node.TreeViewPlus.CallbackResults.Add(divLayerConfig, "javascript", string.Format("ToggleConfigurations('{0}', '{1}')", divLayerConfig.ClientID, divServiceConfig.ClientID));

                str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, string.Empty);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
            }
        }
        else if (args.Node.Data is FeatureLayerSettings)
        {
            FeatureLayerSettings featureLayerSettings = args.Node.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            List<FieldSettings> fieldList = featureLayerSettings.Fields;

            // A layer with no field list leaves the panels as they were.
            if (fieldList == null)
            {
                return;
            }

            // clear editable field information
            if (treeViewViewFields.Nodes.Count > 0)
            {
                // All four field trees are emptied before refilling: available and chosen view
                // fields, available and chosen edit fields.
                treeViewViewFields.Nodes.Clear();
            }

            if (treeViewEditFields.Nodes.Count > 0)
            {
                treeViewEditFields.Nodes.Clear();
            }

            if (treeViewViewFieldsAdd.Nodes.Count > 0)
            {
                treeViewViewFieldsAdd.Nodes.Clear();
            }

            if (treeViewEditFieldsAdd.Nodes.Count > 0)
            {
                treeViewEditFieldsAdd.Nodes.Clear();
            }

            // Generate the alias table with the necessary fields
            System.Web.UI.WebControls.Table controlTable = ConfigureAliasPanel(featureLayerSettings);

            // The boolean is printed in lowercase so it is a valid JavaScript literal.
            string str = string.Format("document.getElementById('{0}').checked = {1}", checkboxLayerAlias.ClientID, featureLayerSettings.UseClientAliasValues.ToString().ToLower());
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            if (controlTable != null)
            {
                // The alias table is rendered to HTML on the server and sent as the new content of
                // divAliasTable.
                args.Node.TreeViewPlus.CallbackResults.Add(RefreshAliasControlHtml(controlTable));
            }

            List<FieldSettings> orginalList = featureLayerSettings.Fields;
            // Copies taken before the loops: adding default fields to ViewFields and EditFields
            // below does not change these snapshots.
            List<FieldSettings> viewList = new List<FieldSettings>(featureLayerSettings.ViewFields);
            List<FieldSettings> editList = new List<FieldSettings>(featureLayerSettings.EditFields);

            // The view trees follow the layer's Viewable flag; nodes of a disabled tree are made
            // unselectable.
            treeViewViewFields.Enabled = featureLayerSettings.Viewable;
            treeViewViewFieldsAdd.Enabled = treeViewViewFields.Enabled;

            // populate the view field list
            for (int i = 0; i < orginalList.Count; i++)
            {
                FieldSettings fieldSettings = orginalList[i];
                if (fieldSettings == null)
                {
                    continue;
                }

                // System columns (object ID, global ID, geometry) are left out of the view list by
                // their column index.
                if (featureLayerSettings.FidColumnIndex == i || featureLayerSettings.GlobalIdColumnIndex == i || featureLayerSettings.GeometryColumnIndex == i)
                {
                    continue;
                }

                TreeViewPlusNode fieldNode = MobileHelper.CreateFieldNode(fieldSettings);
                fieldNode.ClickBehavior = (!treeViewViewFields.Enabled) ? TreeViewPlusNodeClickBehavior.Unselectable : TreeViewPlusNodeClickBehavior.Selectable;
                treeViewViewFields.Nodes.Add(fieldNode);

                // A layer with no chosen view fields yet gets every listed field as a default: a
                // copy goes into the chosen tree and the original into ViewFields. Because
                // viewList was copied while empty, the loop below adds nothing on this first
                // selection; e.g. columns OBJECTID, SHAPE, NAME, TYPE with the first two as system
                // columns put NAME and TYPE in both.
                if (viewList.Count == 0)
                {
                    FieldSettings cloneSettings = new FieldSettings(fieldSettings);
                    treeViewViewFieldsAdd.Nodes.Add(MobileHelper.CreateFieldNode(cloneSettings));
                    featureLayerSettings.ViewFields.Add(fieldSettings);
                }
            }

            // On later selections the chosen tree is rebuilt from the saved ViewFields in their
            // stored order.
            for (int i = 0; i < viewList.Count; i++)
            {
                FieldSettings fieldSettings = viewList[i];
                if (fieldSettings == null)
                {
                    continue;
                }
                treeViewViewFieldsAdd.Nodes.Add(MobileHelper.CreateFieldNode(fieldSettings));
            }

            // refresh the view field control
            treeViewViewFields.Refresh();
            treeViewViewFieldsAdd.Refresh();

            // update the callback to populate the edit field lists
            args.Node.TreeViewPlus.CallbackResults.CopyFrom(treeViewViewFields.CallbackResults);
            // Refresh fills each field tree's own callback results, which are copied into the
            // results of the tree that raised this callback.
            args.Node.TreeViewPlus.CallbackResults.CopyFrom(treeViewViewFieldsAdd.CallbackResults);

            // The edit trees follow Editable in the same way.
            treeViewEditFields.Enabled = featureLayerSettings.Editable;
            treeViewEditFieldsAdd.Enabled = treeViewEditFields.Enabled;

            // populate the edit field list
            for (int i = 0; i < orginalList.Count; i++)
            {
                FieldSettings fieldSettings = orginalList[i];
                if (fieldSettings == null)
                {
                    continue;
                }

                // Edit candidates are fields that are not read-only and whose data type the helper
                // accepts; system columns are not skipped by index here, only through these
                // checks.
                if (!fieldSettings.ReadOnly && MobileHelper.ValidateDataType(fieldSettings))
                {
                    TreeViewPlusNode fieldNode = MobileHelper.CreateFieldNode(fieldSettings);
                    fieldNode.ClickBehavior = treeViewEditFields.Enabled ? TreeViewPlusNodeClickBehavior.Selectable : TreeViewPlusNodeClickBehavior.Unselectable;
                    treeViewEditFields.Nodes.Add(fieldNode);

                    // Same default rule as for view fields: with no saved edit fields, every
                    // candidate is added.
                    if (editList.Count == 0)
                    {
                        FieldSettings cloneSettings = new FieldSettings(fieldSettings);
                        treeViewEditFieldsAdd.Nodes.Add(MobileHelper.CreateFieldNode(cloneSettings));
                        featureLayerSettings.EditFields.Add(fieldSettings);
                    }
                }
            }

            for (int i = 0; i < editList.Count; i++)
            {
                FieldSettings fieldSettings = editList[i];
                if (fieldSettings == null)
                {
                    continue;
                }

                TreeViewPlusNode fieldNode = MobileHelper.CreateFieldNode(fieldSettings);
                // Click behavior of chosen edit fields follows the enabled state of
                // treeViewEditFieldsAdd, which was set from Editable above.
                fieldNode.ClickBehavior = (!treeViewEditFieldsAdd.Enabled) ? TreeViewPlusNodeClickBehavior.Unselectable : TreeViewPlusNodeClickBehavior.Selectable;
                treeViewEditFieldsAdd.Nodes.Add(fieldNode);
            }

            GpsSettings gpsSettings = featureLayerSettings.GpsSettings;

            // populate the gps settings
            if (gpsSettings != null)
            {
                // Dropdown values 1 to 8 correspond to the fix type names in this switch, and 0 is
                // sent for a null or unrecognised name. The apply handlers map the numbers back
                // with the reverse switch, so both switches and the dropdown items must change
                // together.
                int fixType = 0;
                string gpsfixType = gpsSettings.FixType;
                if (gpsfixType != null)
                {
                    switch (gpsfixType)
                    {
                        case "GpsFix":
                            fixType = 1;
                            break;
                        case "DGpsFix":
                            fixType = 2;
                            break;
                        case "PpsFix":
                            fixType = 3;
                            break;
                        case "RealTimeKinematic":
                            fixType = 4;
                            break;
                        case "FloatRealTimeKinematic":
                            fixType = 5;
                            break;
                        case "Estimated":
                            fixType = 6;
                            break;
                        case "Manual input mode":
                            fixType = 7;
                            break;
                        case "Simulation mode":
                            fixType = 8;
                            break;
                    }
                }
                str = string.Format("document.getElementById('{0}').value = '{1}'", dropdownlistGpsRequiredFixType.ClientID, fixType);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                // PDOP and minimum positions are written as stored, with no range check here.
                str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxGpsMaxPdop.ClientID, gpsSettings.MaximumPdop);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                str = string.Format("document.getElementById('{0}').checked = {1}", checkboxGpsAllowOverrides.ClientID, gpsSettings.AllowUserOverrides.ToString().ToLower());
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

                str = string.Format("document.getElementById('{0}').value = ('{1}')", textboxGpsMinPos.ClientID, gpsSettings.MinimumPositions);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
            }

            // Refresh the edit field controls
            treeViewEditFields.Refresh();
            treeViewEditFieldsAdd.Refresh();

            // update the callback to populate the edit field lists
            args.Node.TreeViewPlus.CallbackResults.CopyFrom(treeViewEditFields.CallbackResults);
            args.Node.TreeViewPlus.CallbackResults.CopyFrom(treeViewEditFieldsAdd.CallbackResults);

            str = string.Format("document.getElementById('{0}').checked = {1}", checkboxLayerVisible.ClientID, featureLayerSettings.Viewable.ToString().ToLower());
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            str = string.Format("document.getElementById('{0}').checked = {1}", checkboxLayerSearchable.ClientID, featureLayerSettings.Queryable.ToString().ToLower());
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            str = string.Format("document.getElementById('{0}').checked = {1}", checkboxLayerEdit.ClientID, featureLayerSettings.Editable.ToString().ToLower());
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            string tempString = string.Empty;
            // A layer whose attributes may be edited but which is not editable on the server shows
            // a notice in the error label; otherwise the label is cleared.
            if (featureLayerSettings.AttributeEditable == true && featureLayerSettings.ServerEditable == false)
            {
                tempString = Resources.MobileModuleResources.FeatureLayerAttributeEditing;
            }
            str = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, tempString);
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            // The edit checkbox is disabled when AttributeEditable is false, e.g. for a layer
            // whose service has AllowModify false.
            str = string.Format("document.getElementById('{0}').disabled = {1}", checkboxLayerEdit.ClientID, (!featureLayerSettings.AttributeEditable).ToString().ToLower());
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            //Hide the service configuration content
            str = string.Format("document.getElementById('{0}').style.display = 'none'", divServiceConfig.ClientID);
            // Only the field panel stays visible for feature layers: the service, empty and layer
            // panels are hidden.
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            str = string.Format("document.getElementById('{0}').style.display = 'none'", divEmptyConfig.ClientID);
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            str = string.Format("document.getElementById('{0}').style.display = 'none'", divLayerConfig.ClientID);
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

            str = string.Format("document.getElementById('{0}').style.display = ''", divFieldConfig.ClientID);
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));
        }
    }

    /// <summary>
    /// Configures the specified control panel with the provided layerInfo
    /// </summary>
    /// <param name="featureLayerSettings">Layer of which to configure the alias panel with</param>
    private System.Web.UI.WebControls.Table ConfigureAliasPanel(FeatureLayerSettings featureLayerSettings)
    {
        // Null settings give null, and the caller then skips sending an alias table.
        return (featureLayerSettings != null) ? MobileHelper.BuildAliasTable(featureLayerSettings) : null;
    }

    #endregion

    #region Layer Configuration Control Event Handlers

    /// <summary>
    /// Callback for updating the configuration of the selected layer
    /// </summary>
    protected void callbackButtonLayerConfigApply_Click(object sender, System.EventArgs e)
    {
        //Parse the parameters from client side and apply them into the selectedlayer
        bool view = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["layerViewState"]);
        // Reads the same arguments as callbackButtonFeatureLayerConfigApply_Click, without query
        // state, aliases or service fields.
        bool edit = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["layerEditState"]);
        // Convert.ToInt32 gives 0 for a missing argument, which matches no case of the switch
        // below and leaves the fix type unchanged; non-numeric text throws FormatException.
        int fixType = System.Convert.ToInt32(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsFixType"]);
        string maxPdop = System.Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsMaxPdop"]);
        bool overRule = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsAllowOverride"]);
        string minPos = System.Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsMinPos"]);

        FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;

        if (featureLayerSettings == null)
        {
            return;
        }

        // GPS settings are created on first use and attached to the layer.
        GpsSettings gpsSettings = featureLayerSettings.GpsSettings;

        if (featureLayerSettings.GpsSettings == null)
        {
            gpsSettings = new GpsSettings();
            featureLayerSettings.GpsSettings = gpsSettings;
        }

        switch (fixType)
        {
            case 1:
                gpsSettings.FixType = "GpsFix";
                break;
            case 2:
                gpsSettings.FixType = "DGpsFix";
                break;
            case 3:
                gpsSettings.FixType = "PpsFix";
                break;
            case 4:
                gpsSettings.FixType = "RealTimeKinematic";
                break;
            case 5:
                gpsSettings.FixType = "FloatRealTimeKinematic";
                break;
            case 6:
                gpsSettings.FixType = "Estimated";
                break;
            case 7:
                gpsSettings.FixType = "Manual input mode";
                break;
            case 8:
                gpsSettings.FixType = "Simulation mode";
                break;
        }

        // Values are stored as parsed, with no clamping; non-numeric text throws.
        gpsSettings.MaximumPdop = Convert.ToInt32(maxPdop);
        gpsSettings.MinimumPositions = Convert.ToInt32(minPos);
        gpsSettings.AllowUserOverrides = overRule;

        featureLayerSettings.Viewable = view;
        featureLayerSettings.Editable = edit;

        List<FieldSettings> editList = featureLayerSettings.EditFields;
        List<FieldSettings> viewList = featureLayerSettings.ViewFields;

        if (editList == null || viewList == null)
        {
            return;
        }

        // Set the features to editable
        for (int j = 0; j < editList.Count; j++)
        {
            FieldSettings fieldSettings = editList[j];
            if (fieldSettings == null)
            {
                continue;
            }
            // Flags are matched by position: editList[j] takes the checkbox state of node j of
            // treeViewEditFields, so the pairing holds only while both hold the same fields in the
            // same order.
            fieldSettings.Edit = Convert.ToBoolean(treeViewEditFields.Nodes[j].Checked.ToString().ToLower());
        }

        // Set the features to viewable
        for (int j = 0; j < viewList.Count; j++)
        {
            FieldSettings fieldSettings = viewList[j];
            if (fieldSettings == null)
            {
                continue;
            }
            fieldSettings.View = Convert.ToBoolean(treeViewViewFields.Nodes[j].Checked.ToString().ToLower());
        }

        // Set the treeview statuses of the view and edit nodes
        treeViewViewFields.Enabled = (!treeViewViewFields.Enabled || view);
        treeViewViewFields.Refresh();
        // Tree refresh results are forwarded through the button's callback.
        callbackButtonFeatureLayerConfigApply.CallbackResults.CopyFrom(treeViewViewFields.CallbackResults);

        treeViewEditFields.Enabled = (!treeViewEditFields.Enabled || edit);
        // Refresh the edit controls
        treeViewEditFields.Refresh();
        callbackButtonFeatureLayerConfigApply.CallbackResults.CopyFrom(treeViewEditFields.CallbackResults);
    }

    /// <summary>
    /// Callback for removing a selected Map Layer from the treeViewAvailableLayers and collapses the current configuration inforamtion.
    /// </summary>
    protected void callbackRemoveLayer_click(object sender, System.EventArgs e)
    {
        //retrieve the selected node and remove it from the treeview
        TreeViewPlusNode selectedNode = treeViewAvailableLayers.SelectedNode;
        // Nothing selected means nothing changes.
        if (selectedNode == null)
        {
            return;
        }

        // Only data source nodes can be removed; feature layer nodes and group headers are
        // ignored.
        if (!(selectedNode.Data is DataSourceSettings))
        {
            return;
        }

        DataSourceSettings dataSourceSettings = selectedNode.Data as DataSourceSettings;
        // The settings go first; DataSourceDeleted also drops the cached layer collection so the
        // next picked service is opened again.
        DataSourceDeleted(dataSourceSettings);

        // When the selected node has a parent node, the parent is removed too once it has no
        // children left.
        if (selectedNode.Parent is TreeViewPlusNode)
        {
            // When the last source of a group goes, the group header is removed as well; e.g.
            // deleting the only SDC folder removes the base map header.
            TreeViewPlusNode parentNode = (TreeViewPlusNode)selectedNode.Parent;
            parentNode.Nodes.Remove(selectedNode);
            if (parentNode.Nodes.Count == 0)
            {
                parentNode.Remove();
            }
        }
        else
        {
            selectedNode.Remove();
        }

        if (dataSourceSettings is MobileServiceSettings)
        {
            // Tells the client no mobile service is present; DataSourceAdded sends the matching
            // true.
            callbackRemoveLayer.CallbackResults.Add(CallbackResult.CreateJavaScript("mobileServicePresent(false);"));
        }

        treeViewAvailableLayers.Refresh();

        //right now if someone clicks the minus nothing will show for config
        divEmptyConfig.Style.Add(HtmlTextWriterStyle.Display, "''");
    }

    #endregion

    #region Add Service Discovery

    /// <summary>
    /// Filter the services for special resource
    /// </summary>
    protected void dataSourceDiscovery_OnFilterServices(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ref TreeViewPlusNode node)
    {
        // Called by the discovery control with a server node; it prunes the child nodes down to
        // those the server catalog lists as mobile services.
        if (node == null)
        {
            return;
        }
        // get the geodata server url.
        ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo dataSourceInfo = node.Data as ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo;
        if (dataSourceInfo == null)
        {
            return;
        }
        // get the list of services that provides offline data access.
        ESRI.ArcGIS.ADF.ArcGISServer.Catalog catalog = ESRI.ArcGIS.ADF.ArcGISServer.Catalog.Create(dataSourceInfo.DataSourceDefinition, dataSourceInfo.Identity);

        // One catalog request per filtered node, using that node's data source definition and
        // identity.
        ESRI.ArcGIS.ADF.ArcGISServer.ServiceDescription[] services = catalog.GetServiceDescriptions();

        List<string> filteredServices = new List<string>();

        for (int j = 0; j < services.Length; j++)
        {
            ESRI.ArcGIS.ADF.ArcGISServer.ServiceDescription serviceDescription = services[j];

            if (serviceDescription == null)
            {
                continue;
            }

            // Only descriptions of type MobileServer are kept, by name.
            if (serviceDescription.Type == "MobileServer")
            {
                filteredServices.Add(serviceDescription.Name);
            }
        }

        // now filter the services.
        for (int i = 0; i < node.Nodes.Count; i++)
        {
            TreeViewPlusNode serverNode = node.Nodes[i];
            if (serverNode == null)
            {
                continue;
            }

            // Children that are not resource nodes stay in place.
            ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo resInfo = serverNode.Data as ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo;
            if (resInfo == null)
            {
                continue;
            }

            // The inner loop stops at a name match; reaching the last name without a match removes
            // the node and steps i back so the child that shifted into this index is checked too.
            // E.g. names [A, B] and children A, X, B: X is removed at j = 1 and index 1, now B, is
            // checked next. With an empty name list the inner loop never runs and every child
            // stays.
            for (int j = 0; j < filteredServices.Count; j++)
            {
                if (filteredServices[j] == serverNode.Text)
                {
                    break;
                }
                if (j == filteredServices.Count - 1)
                {
                    node.Nodes.Remove(serverNode);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Apply Add SDC layer
    /// </summary>
    protected void callbackAddSdcAdd_Click(object sender, System.EventArgs e)
    {
        // The base map group is found or created before the folder name is checked.
        TreeViewPlusNode node = treeViewAvailableLayers.Nodes.FindByValue(Resources.MobileModuleResources.BaseMapNodeHeader);

        if (node == null)
        {
            node = new TreeViewPlusNode(Resources.MobileModuleResources.BaseMapNodeHeader);
            node.ShowCheckBox = false;
            node.Expanded = true;
            treeViewAvailableLayers.Nodes.Add(node);
        }

        // An empty folder name only closes the popup.
        if (String.IsNullOrEmpty(textboxAddSdcFolderName.Text))
        {
            callbackAddSdcAdd.CallbackResults.Add(CallbackResult.CreateJavaScript("top.ManagerApplication.StopModalPopUp();"));
            return;
        }

        // The typed folder name becomes the source name, which the apply handler can later change
        // through its serviceName argument.
        SdcServiceSettings sdcService = new SdcServiceSettings(textboxAddSdcFolderName.Text);
        node.Nodes.Add(MobileHelper.CreateDataSourceNode(sdcService));
        // Registered in DataSourcesSettings so SeedAvailableLayers lists it on a fresh load.
        DataSourceAdded(sdcService);
        callbackAddSdcAdd.CallbackResults.Add(CallbackResult.CreateJavaScript("top.ManagerApplication.StopModalPopUp();"));
        treeViewAvailableLayers.Refresh();
    } //Apply SDC method callbackAddSdcAdd_Click

    /// <summary>
    /// Discover service
    /// </summary>
    protected void dataSourceDiscovery_OnServicePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo resInfo, string resourceName, ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo dataSourceInfo)
    {
        // Nothing happens without a resource, and the URL is built only for folder-type resources
        // with non-empty definitions.
        if (resInfo == null)
        {
            return;
        }
        if (dataSourceInfo != null)
        {
            //Build the mobile service URL from the data source and resource definitions
            if (dataSourceInfo.DataSourceDefinition != String.Empty && resInfo.ResourceDefinition != String.Empty && resInfo.Type == ESRI.ArcGIS.ADF.Web.DataSources.ResourceType.Folder)
            {
                // The service name is the text after the first '@' of the resource definition, or
                // the whole definition when it has none, since IndexOf returns -1 and Substring
                // then starts at 0. It is kept in session for later requests.
                Session["MobileServiceName"] = m_serviceName = resInfo.ResourceDefinition.Substring(resInfo.ResourceDefinition.IndexOf("@") + 1);

                if (dataSourceInfo.DataSourceType == "ArcGIS Server Local")
                {
                    // Local server: the current request's scheme, the data source definition as
                    // host, the services virtual path, the name and /MapServer/MobileServer.
                    m_url = HttpContext.Current.Request.Url.Scheme + "://" + dataSourceInfo.DataSourceDefinition +
                        AGSInstanceUtil.GetServicesVirtualPath() + m_serviceName + "/MapServer/MobileServer";
                }
                else if (dataSourceInfo.DataSourceType == "ArcGIS Server Internet")
                {
                    string[] protocol = dataSourceInfo.DataSourceDefinition.Split('/');
                    if (protocol.Length >= 5)
                    {
                        m_url = Convert.ToString(protocol.GetValue(0)) + "//" + Convert.ToString(protocol.GetValue(2)) +
                            @"/" + Convert.ToString(protocol.GetValue(3)) + @"/" + Convert.ToString(protocol.GetValue(4)) + @"/" + m_serviceName + "/MapServer/MobileServer";
                    }
                }
            }

            // Any other data source type, or a URL that could not be built, leaves m_url empty,
            // and no script is queued.
            if (m_url != string.Empty)
            {
                // Token requirement and message format are asked of the catalog only for non-local
                // servers; a local server keeps the defaults, false and SOAPOrBIN.
                if (dataSourceInfo.DataSourceType != "ArcGIS Server Local")
                {
                    ESRI.ArcGIS.ADF.ArcGISServer.Catalog cataLog = ESRI.ArcGIS.ADF.ArcGISServer.Catalog.Create(dataSourceInfo.DataSourceDefinition, dataSourceInfo.Identity);
                    if (cataLog.RequiresTokens())
                    {
                        m_requiresToken = true;
                    }
                    else
                    {
                        m_requiresToken = false;
                    }
                    m_format = cataLog.GetMessageFormats();
                }

                //Seed feature layer naviagtion tree and cache the mobile service locally
                SeedAvailableFeatureLayers(sender, dataSourceInfo.Identity);

                //Generate the mobile catalog image
                if (!GenerateMobileCatalogImage(dataSourceInfo, resInfo, resourceName))
                {
                    // The catalog image is built even when seeding queued an error; a false result
                    // adds its own message.
                    sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Resources.MobileModuleResources.GenerateCatalogImageError)));
                }

                treeViewAvailableLayers.Refresh();
                // The discovery control raised this callback, so the tree's results, including the
                // scripts queued by DataSourceAdded, are copied into it.
                sender.CallbackResults.CopyFrom(treeViewAvailableLayers.CallbackResults);
                // Closes the discovery dialog after everything else has been queued.
                sender.CallbackResults.Add(CallbackResult.CreateJavaScript("hideDataSourceDiscoveryModalDialog(); top.ManagerApplication.StopModalPopUp();"));
            }
        }
    }

    /// <summary>
    /// Generate the catalog image
    /// </summary>
    private bool GenerateMobileCatalogImage(DataSourceInfo dsInfo, ResourceInfo resInfo, string resName)
    {
        // Returns false only for a null argument; exceptions from the map calls are not caught
        // here and propagate after the resource manager is disposed.
        if (dsInfo == null || resInfo == null)
        {
            return false;
        }

        string statusMessage = string.Empty;
        // A definer for the map target turns the discovery result into a map resource item.
        IDataSourceDefiner dataSourceDefiner = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Map.ToString(), out statusMessage);

        MapResourceItem resourceItem = DataSourceDiscovery.ToResourceItem(dataSourceDefiner, dsInfo, resInfo, resName) as MapResourceItem;

        // A short-lived resource manager holds just this item and is disposed in the finally
        // block.
        MapResourceManager resourceManager = new MapResourceManager();

        try
        {
            // The item is added, its resource created and the manager initialised before the
            // resource is read from the item below.
            resourceManager.ResourceItems.Add(resourceItem);
            resourceManager.CreateResource(resourceItem);
            resourceManager.CreateResources();
            resourceManager.Initialize();

            IMapResource res = (IMapResource)resourceItem.Resource;

            IMapFunctionality mapFunc = (IMapFunctionality)res.CreateFunctionality(typeof(IMapFunctionality), "foo");

            // Set the default/initial image size
            ImageDescriptor imgDesc = new ImageDescriptor(ESRI.ArcGIS.ADF.Web.ImageFormat.PNG24, 150, 135);
            imgDesc.TransparentBackground = false;
            imgDesc.TransparentColor = System.Drawing.Color.Transparent;

            // A 150 by 135 pixel PNG24 image with an opaque background serves as the catalog
            // thumbnail.
            mapFunc.DisplaySettings.ImageDescriptor = imgDesc;
            ESRI.ArcGIS.ADF.Web.Geometry.Envelope extent = res.MapInformation.DefaultExtent;
            ESRI.ArcGIS.ADF.Web.Geometry.Envelope fullExtent = res.MapInformation.FullExtent;

            //Draw the mobile service content
            ESRI.ArcGIS.ADF.Web.MapImage imgView = mapFunc.DrawExtent(extent);

            // The settings are reloaded here too, since the method runs on a callback.
            if (m_appSettings == null)
            {
                m_appSettings = (ApplicationSettings)Session["ApplicationSettings"];
            }

            // The image is stored on every mobile service entry in the list; with one service per
            // project that is the one just added.
            for (int i = 0; i < m_appSettings.DataSourcesSettings.Count; i++)
            {
                DataSourceSettings dataSourceSettings = m_appSettings.DataSourcesSettings[i];
                if (dataSourceSettings == null)
                {
                    continue;
                }
                if (dataSourceSettings is MobileServiceSettings)
                {
                    (dataSourceSettings as MobileServiceSettings).CatalogImage = imgView;
                }
            }
        }
        finally
        {
            resourceManager.Dispose();
        }
        return true;
    }

    /// <summary>
    /// Data source has been added
    /// </summary>
    /// <param name="dataSourceSettings">Added data source</param>
    private void DataSourceAdded(DataSourceSettings dataSourceSettings)
    {
        if (dataSourceSettings == null)
        {
            return;
        }

        if (m_appSettings == null)
        {
            m_appSettings = (ApplicationSettings)Session["ApplicationSettings"];
        }
        m_appSettings.DataSourcesSettings.Add(dataSourceSettings);

        // Only a mobile service clears the error label and tells the client one is present; the
        // scripts sit on the tree's results until a caller copies them into the active callback.
        if (dataSourceSettings is MobileServiceSettings)
        {
            treeViewAvailableLayers.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, string.Empty)));
            treeViewAvailableLayers.CallbackResults.Add(CallbackResult.CreateJavaScript("mobileServicePresent(true);"));
        }
    }

    /// <summary>
    /// Data source has been deleted
    /// </summary>
    /// <param name="dataSourceSettings">Specified data source</param>
    private void DataSourceDeleted(DataSourceSettings dataSourceSettings)
    {
        if (dataSourceSettings == null)
        {
            return;
        }

        if (m_appSettings == null)
        {
            m_appSettings = (ApplicationSettings)Session["ApplicationSettings"];
        }
        // Removal uses the settings object itself, which is the Data of the removed tree node.
        m_appSettings.DataSourcesSettings.Remove(dataSourceSettings);

        // The cached layers are cleared for any removed source type, so the next service pick
        // opens the service again.
        if (Session["MobileServiceLayers"] != null)
        {
            Session["MobileServiceLayers"] = null;
        }
    }

    /// <summary>
    /// Get data source infomation from its nested resource node
    /// </summary>
    /// <returns></returns>
    private ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo getDataSourceInfo(TreeViewPlusNode resourceNode)
    {
        // Walks up from a resource node through its parents, by recursion, until one carries
        // DataSourceInfo.
        TreeViewPlusNode parentNode = resourceNode.Parent as TreeViewPlusNode;

        if (parentNode != null && parentNode.Data is ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo)
        {
            return parentNode.Data as ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo;
        }
        else
        {
            return getDataSourceInfo(parentNode);
        }
    }


    #endregion

    /// <summary>
    /// Redraw alias content on client
    /// </summary>
    private CallbackResult RefreshAliasControlHtml(System.Web.UI.Control control)
    {
        // Renders the control into a string on the server.
        System.IO.StringWriter writer = new System.IO.StringWriter();
        HtmlTextWriter output = new HtmlTextWriter(writer);
        control.RenderControl(output);
        string sb = writer.ToString();
        writer.Close();
        // The client replaces the inner content of the element with id divAliasTable with this
        // HTML.
        return new CallbackResult("div", "divAliasTable", "innercontent", sb);
    }

    #region Event Handlers for ADD/REMOVE and SORT UP/DOWN

    /// <summary>
    /// Handler for the ImageButton's OnCommand event
    /// </summary>
    protected void imagebuttonFieldSettings_OnCommand(object sender, CommandEventArgs e)
    {
        // One handler serves all eight field buttons, told apart by CommandName: add, remove, move
        // up and move down, for the view lists and for the edit lists.
        if (e.CommandName == "ViewFieldsAdd")
        {
            if (treeViewViewFields.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewViewFields.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            // A field whose name is already chosen is not added twice.
            for (int i = 0; i < treeViewViewFieldsAdd.Nodes.Count; i++)
            {
                FieldSettings fieldSetting = treeViewViewFieldsAdd.Nodes[i].Data as FieldSettings;
                if (fieldSetting == null)
                {
                    continue;
                }

                if (fieldSetting.Name == selectedSetting.Name)
                {
                    return;
                }
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            // A copy is added, so the chosen entry is a separate object from the one in Fields.
            FieldSettings cloneSettings = new FieldSettings(selectedSetting);
            treeViewViewFieldsAdd.Nodes.Add(MobileHelper.CreateFieldNode(cloneSettings));
            // Tree node and ViewFields entry are appended together, keeping positions in step for
            // the sort commands.
            featureLayerSettings.ViewFields.Add(cloneSettings);
            treeViewViewFieldsAdd.Refresh();
        }
        else if (e.CommandName == "ViewFieldsRemove")
        {
            if (treeViewViewFieldsAdd.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewViewFieldsAdd.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            // Removal from ViewFields uses the node's Data object.
            treeViewViewFieldsAdd.Nodes.Remove(treeViewViewFieldsAdd.SelectedNode);
            featureLayerSettings.ViewFields.Remove(selectedSetting);
            treeViewViewFieldsAdd.Refresh();
        }
        else if (e.CommandName == "ViewFieldsSortUp")
        {
            if (treeViewViewFieldsAdd.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewViewFieldsAdd.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            int index = treeViewViewFieldsAdd.Nodes.IndexOf(treeViewViewFieldsAdd.SelectedNode);
            // The first entry cannot move up.
            if (index != 0)
            {
                // The node is removed, and a freshly built node is inserted one place higher and
                // reselected.
                treeViewViewFieldsAdd.Nodes.RemoveAt(index);
                TreeViewPlusNode selectedNode = MobileHelper.CreateFieldNode(selectedSetting);
                treeViewViewFieldsAdd.Nodes.Insert(index - 1, selectedNode);
                treeViewViewFieldsAdd.SelectedNode = selectedNode;

                // This is a potential problem area were we are making an assumption inside of the ui side code. 
                // Should we be allowed to do this like a call directly to another method?
                // Should this be handled by the MapConfiguration wrapper class in the future?
                treeViewViewFieldsAdd_nodeSelected(treeViewViewFieldsAdd, new TreeViewPlusNodeEventArgs(selectedNode));

                // The list is changed the same way, relying on tree position equalling list
                // position; e.g. [A, B, C] with C selected at index 2 becomes [A, C, B] in both.
                featureLayerSettings.ViewFields.Remove(selectedSetting);
                featureLayerSettings.ViewFields.Insert(index - 1, selectedSetting);

                treeViewViewFieldsAdd.Refresh();
            }
        }
        else if (e.CommandName == "ViewFieldsSortDown")
        {
            if (treeViewViewFieldsAdd.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewViewFieldsAdd.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            int index = treeViewViewFieldsAdd.Nodes.IndexOf(treeViewViewFieldsAdd.SelectedNode);
            // The last entry cannot move down.
            if (index != (treeViewViewFieldsAdd.Nodes.Count - 1))
            {
                // Removing first shifts later nodes up, so inserting at index + 1 lands one place
                // lower; e.g. [A, B, C] with A at index 0 becomes [B, A, C].
                treeViewViewFieldsAdd.Nodes.Remove(treeViewViewFieldsAdd.SelectedNode);
                TreeViewPlusNode selectedNode = MobileHelper.CreateFieldNode(selectedSetting);
                treeViewViewFieldsAdd.Nodes.Insert(index + 1, selectedNode);
                treeViewViewFieldsAdd.SelectedNode = selectedNode;

                // This is a potential problem area were we are making an assumption inside of the ui side code. 
                // Should we be allowed to do this like a call directly to another method?
                // Should this be handled by the MapConfiguration wrapper class in the future?
                treeViewViewFieldsAdd_nodeSelected(treeViewViewFieldsAdd, new TreeViewPlusNodeEventArgs(selectedNode));

                featureLayerSettings.ViewFields.Remove(selectedSetting);
                featureLayerSettings.ViewFields.Insert(index + 1, selectedSetting);

                treeViewViewFieldsAdd.Refresh();
            }
        }
        else if (e.CommandName == "EditFieldsAdd")
        {
            // The edit commands mirror the view commands on treeViewEditFields,
            // treeViewEditFieldsAdd and EditFields.
            if (treeViewEditFields.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewEditFields.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            for (int i = 0; i < treeViewEditFieldsAdd.Nodes.Count; i++)
            {
                FieldSettings fieldSetting = treeViewEditFieldsAdd.Nodes[i].Data as FieldSettings;
                if (fieldSetting == null)
                {
                    continue;
                }

                if (fieldSetting.Name == selectedSetting.Name)
                {
                    return;
                }
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            // A copy is appended, as for view fields.
            FieldSettings cloneSettings = new FieldSettings(selectedSetting);
            treeViewEditFieldsAdd.Nodes.Add(MobileHelper.CreateFieldNode(cloneSettings));
            featureLayerSettings.EditFields.Add(cloneSettings);
            treeViewEditFieldsAdd.Refresh();
        }
        else if (e.CommandName == "EditFieldsRemove")
        {
            if (treeViewEditFieldsAdd.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewEditFieldsAdd.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            // Removal from EditFields uses the node's Data object.
            treeViewEditFieldsAdd.Nodes.Remove(treeViewEditFieldsAdd.SelectedNode);
            featureLayerSettings.EditFields.Remove(selectedSetting);
            treeViewEditFieldsAdd.Refresh();
        }
        else if (e.CommandName == "EditFieldsSortUp")
        {
            if (treeViewEditFieldsAdd.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewEditFieldsAdd.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            int index = treeViewEditFieldsAdd.Nodes.IndexOf(treeViewEditFieldsAdd.SelectedNode);
            // Same move-up step as for view fields, removing by node instead of by index.
            if (index != 0)
            {
                treeViewEditFieldsAdd.Nodes.Remove(treeViewEditFieldsAdd.SelectedNode);
                TreeViewPlusNode selectedNode = MobileHelper.CreateFieldNode(selectedSetting);
                treeViewEditFieldsAdd.Nodes.Insert(index - 1, selectedNode);
                treeViewEditFieldsAdd.SelectedNode = selectedNode;

                // This is a potential problem area were we are making an assumption inside of the ui side code.
                // Should we be allowed to do this like a call directly to another method?
                // Should this be handled by the MapConfiguration wrapper class in the future?
                treeViewEditFieldsAdd_nodeSelected(treeViewEditFieldsAdd, new TreeViewPlusNodeEventArgs(selectedNode));

                // EditFields is reordered to match the tree.
                featureLayerSettings.EditFields.Remove(selectedSetting);
                featureLayerSettings.EditFields.Insert(index - 1, selectedSetting);

                treeViewEditFieldsAdd.Refresh();
            }
        }
        else if (e.CommandName == "EditFieldsSortDown")
        {
            if (treeViewEditFieldsAdd.SelectedNode == null)
            {
                return;
            }

            FieldSettings selectedSetting = treeViewEditFieldsAdd.SelectedNode.Data as FieldSettings;

            if (selectedSetting == null)
            {
                return;
            }

            //Get the currently selected layer so we can add the field to it
            FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;
            if (featureLayerSettings == null)
            {
                return;
            }

            int index = treeViewEditFieldsAdd.Nodes.IndexOf(treeViewEditFieldsAdd.SelectedNode);
            // Same move-down step; the last entry stays where it is.
            if (index != (treeViewEditFieldsAdd.Nodes.Count - 1))
            {
                treeViewEditFieldsAdd.Nodes.Remove(treeViewEditFieldsAdd.SelectedNode);
                TreeViewPlusNode selectedNode = MobileHelper.CreateFieldNode(selectedSetting);
                treeViewEditFieldsAdd.Nodes.Insert(index + 1, selectedNode);
                treeViewEditFieldsAdd.SelectedNode = selectedNode;

                // This is a potential problem area were we are making an assumption inside of the ui side code. 
                // Should we be allowed to do this like a call directly to another method?
                // Should this be handled by the MapConfiguration wrapper class in the future?
                treeViewEditFieldsAdd_nodeSelected(treeViewEditFieldsAdd, new TreeViewPlusNodeEventArgs(selectedNode));

                featureLayerSettings.EditFields.Remove(selectedSetting);
                featureLayerSettings.EditFields.Insert(index + 1, selectedSetting);

                treeViewEditFieldsAdd.Refresh();
            }
        }
    }

    /// <summary>
    /// Make treeview enable/disable when the layer viewable/editable configuration has changed
    /// </summary>
    private void treeViewViewFieldsAdd_nodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {

    }

    /// <summary>
    /// Make treeview enable/disable when the layer viewable/editable configuration has changed
    /// </summary>
    private void treeViewEditFieldsAdd_nodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {

    }

    #endregion

    #region Event Handlers for Layer Configuration

    /// <summary>
    /// Main apply handler for the configuration panel: the argument string built in Page_PreRender
    /// supplies the values, the selected tree node decides which settings receive them, and a
    /// finishProject request parameter of true also saves the project through OnFinishProject.
    /// </summary>
    protected void callbackButtonFeatureLayerConfigApply_Click(object sender, System.EventArgs e)
    {
        //Parse the parameters from client side and apply them into the selectedlayer
        bool view = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["layerViewState"]);
        // Searchability is read only when the layer is visible, so a hidden layer is saved as not
        // searchable, and the checkbox is reset to match further down.
        bool query = false;
        if (view)
            query = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["layerQueryState"]);
        bool edit = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["layerEditState"]);
        bool setAliases = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["aliasCheckState"]);
        // Comma-separated name and alias pairs produced by the client function GetAliasValues.
        string aliasValues = Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["aliasValues"]);
        string serviceName = Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["serviceName"]);
        string serviceUrl = Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["serviceUrl"]);
        string serviceTransparency = Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["serviceTransparency"]);
        bool finish = false;

        // Request.Params merges query string, form, cookies and server variables, so finishProject
        // may come from any of them.
        NameValueCollection collection = Page.Request.Params;
        if (null != collection)
        {
            if (!string.IsNullOrEmpty(collection["finishProject"]))
            {
                // Convert.ToBoolean accepts true or false in any letter case; other text throws
                // FormatException.
                finish = Convert.ToBoolean(collection["finishProject"]);
            }
        }

        int fixType = System.Convert.ToInt32(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsFixType"]);
        string maxPdop = System.Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsMaxPdop"]);
        bool overRule = System.Convert.ToBoolean(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsAllowOverride"]);
        string minPos = System.Convert.ToString(callbackButtonFeatureLayerConfigApply.CallbackArguments["gpsMinPos"]);

        //Reset all the settings after finishing the project
        if (treeViewAvailableLayers.SelectedNode == null)
        {
            // With nothing selected there is nothing to apply, but a finish request is still
            // honoured.
            if (finish)
            {
                OnFinishProject();
            }
            return;
        }

        if (treeViewAvailableLayers.SelectedNode.Data is DataSourceSettings)
        {
            DataSourceSettings dataSourceSettings = treeViewAvailableLayers.SelectedNode.Data as DataSourceSettings;

            if (dataSourceSettings is SdcServiceSettings)
            {
                // SDC sources are renamed from the serviceName argument, which the client reads
                // from the layer name label.
                dataSourceSettings.Name = serviceName;
            }
            else if (dataSourceSettings is MobileServiceSettings)
            {
                (dataSourceSettings as MobileServiceSettings).Url = serviceUrl;
                //Get the transparency value from front end
                int transparency = 0;
                try
                {
                    // Transparency is clamped to 0..100; e.g. 150 becomes 100 and -5 becomes 0.
                    transparency = Convert.ToInt32(serviceTransparency);
                    if (transparency > 100)
                    {
                        transparency = 100;
                    }
                    if (transparency <= 0)
                    {
                        transparency = 0;
                    }
                }
                catch
                {
                    // Non-numeric text puts 100 back in the textbox, shows a message and returns;
                    // the URL set above stays changed, the transparency does not.
                    transparency = 100;
                    //Write back error message and update text box content
                    callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('labelErrorMessage').innerHTML = ('{1}')", labelErrorMessage.ClientID,
                        "You must enter a transparency value between 1 and 100.")));
                    callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').value = ('{1}')", textboxTransparency.ClientID, transparency.ToString())));

                    return;
                }
                (dataSourceSettings as MobileServiceSettings).Transparency = transparency.ToString();
                // Keeps the session URL in step so a later reopen of the service uses the edited
                // address.
                Session["MobileServiceUrl"] = Convert.ToString(serviceUrl);
            }
            else if (dataSourceSettings is TileServiceSettings)
            {
                (dataSourceSettings as TileServiceSettings).Url = serviceUrl;
                (dataSourceSettings as TileServiceSettings).Transparency = serviceTransparency;
            }
        }

        // Data source nodes are not FeatureLayerSettings, so after their update the method exits
        // here, finishing the project first if asked.
        FeatureLayerSettings featureLayerSettings = treeViewAvailableLayers.SelectedNode.Data as FeatureLayerSettings;

        if (featureLayerSettings == null)
        {
            if (finish)
            {
                OnFinishProject();
            }
            return;
        }

        // Settings are written in order, so an invalid PDOP or minimum-position value below
        // returns after the alias flag and fix type are already stored.
        featureLayerSettings.UseClientAliasValues = setAliases;
        GpsSettings gpsSettings = featureLayerSettings.GpsSettings;

        if (featureLayerSettings.GpsSettings == null)
        {
            gpsSettings = new GpsSettings();
            featureLayerSettings.GpsSettings = gpsSettings;
        }

        // 0, or any value outside 1..8, leaves the stored fix type unchanged.
        switch (fixType)
        {
            case 1:
                gpsSettings.FixType = "GpsFix";
                break;
            case 2:
                gpsSettings.FixType = "DGpsFix";
                break;
            case 3:
                gpsSettings.FixType = "PpsFix";
                break;
            case 4:
                gpsSettings.FixType = "RealTimeKinematic";
                break;
            case 5:
                gpsSettings.FixType = "FloatRealTimeKinematic";
                break;
            case 6:
                gpsSettings.FixType = "Estimated";
                break;
            case 7:
                gpsSettings.FixType = "Manual input mode";
                break;
            case 8:
                gpsSettings.FixType = "Simulation mode";
                break;
        }

        //Get the maximum PDOP value from the front end

        int iMaxPdop;
        try
        {
            // PDOP is clamped to 0..10; e.g. 12 becomes 10.
            iMaxPdop = Convert.ToInt32(maxPdop);
            if (iMaxPdop >= 10)
            {
                iMaxPdop = 10;
            }
            if (iMaxPdop <= 0)
            {
                iMaxPdop = 0;
            }
        }
        catch
        {
            // Non-numeric PDOP puts 6 back in the textbox and returns without saving the remaining
            // settings.
            iMaxPdop = 6;
            //Write back error message and update text box content
            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('labelErrorMessage').innerHTML = ('{1}')", labelErrorMessage.ClientID,
                "You must enter a max Pdop value between 0 and 12.")));
            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').value = ('{1}')", textboxGpsMaxPdop.ClientID, iMaxPdop.ToString())));

            return;
        }

        //Get the minimum position value from the front end

        int iMinPos;
        try
        {
            // Minimum positions are clamped to 0..50; e.g. 80 becomes 50.
            iMinPos = Convert.ToInt32(minPos);
            if (iMinPos >= 50)
            {
                iMinPos = 50;
            }
            if (iMinPos <= 0)
            {
                iMinPos = 0;
            }
        }
        catch
        {
            // Non-numeric input puts 10 back in the textbox and returns.
            iMinPos = 10;
            //Write back error message and update text box content
            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('labelErrorMessage').innerHTML = ('{1}')", labelErrorMessage.ClientID,
                "You must enter a minimum positions value between 0 and 100.")));
            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').value = ('{1}')", textboxGpsMinPos.ClientID, iMinPos.ToString())));

            return;
        }

        gpsSettings.MaximumPdop = iMaxPdop;
        gpsSettings.MinimumPositions = iMinPos;
        gpsSettings.AllowUserOverrides = overRule;

        // Layer flags are stored only after all numeric inputs parsed.
        featureLayerSettings.Viewable = view;
        featureLayerSettings.Queryable = query;
        featureLayerSettings.Editable = edit;

        List<FieldSettings> editList = featureLayerSettings.EditFields;
        List<FieldSettings> viewList = featureLayerSettings.ViewFields;
        List<FieldSettings> fieldList = featureLayerSettings.Fields;

        if (editList == null || viewList == null || fieldList == null)
        {
            return;
        }

        // Set the features to editable
        for (int j = 0; j < editList.Count; j++)
        {
            FieldSettings fieldSettings = editList[j];
            if (fieldSettings == null)
            {
                continue;
            }
            // Flags are paired by position with the nodes of the available-field trees, as in the
            // other apply handler.
            fieldSettings.Edit = Convert.ToBoolean(treeViewEditFields.Nodes[j].Checked.ToString().ToLower());
        }

        // Set the features to viewable
        for (int j = 0; j < viewList.Count; j++)
        {
            FieldSettings fieldSettings = viewList[j];
            if (fieldSettings == null)
            {
                continue;
            }
            fieldSettings.View = Convert.ToBoolean(treeViewViewFields.Nodes[j].Checked.ToString().ToLower());
        }



        if (!string.IsNullOrEmpty(aliasValues))
        {
            // The string alternates field name and alias, e.g. NAME,Owner,TYPE,Kind.
            string[] temporaryAlias = aliasValues.Split(',');
            // Aliases are applied only when there are exactly two entries per field counted by
            // DetermineFieldCount; e.g. 3 fields need 6 entries, and an odd count never matches
            // because of the .5 fraction.
            if ((temporaryAlias.Length * 0.5) == MobileHelper.DetermineFieldCount(featureLayerSettings))
            {
                int j = 0;
                for (int i = 0; i < fieldList.Count; i++)
                {
                    FieldSettings fieldSetting = fieldList[i];
                    if (fieldSetting == null)
                    {
                        continue;
                    }
                    // System columns are skipped without consuming a pair, so pairs line up with
                    // the non-system fields in column order.
                    if (featureLayerSettings.FidColumnIndex == i || featureLayerSettings.GeometryColumnIndex == i || featureLayerSettings.GlobalIdColumnIndex == i)
                    {
                        continue;
                    }

                    // j points at a name and j+1 at its alias, and j moves two places per
                    // non-system field; an alias is applied only when its name equals this field's
                    // name, so NAME,Owner,TYPE,Kind gives NAME the alias Owner and TYPE the alias
                    // Kind.
                    string temp1 = Convert.ToString(temporaryAlias.GetValue(j));
                    string temp2 = Convert.ToString(temporaryAlias.GetValue(++j));
                    if (temp1 == fieldSetting.Name)
                    {
                        fieldSetting.Alias = temp2;
                    }
                    j++;
                }
            }
        }

        // Set the treeview statuses of the view and edit nodes
        treeViewViewFields.Enabled = (!treeViewViewFields.Enabled || view);
        // Selections are cleared and every node's click behavior is reset to the tree's new
        // enabled state.
        treeViewViewFields.SelectedNode = null;
        for (int i = 0; i < treeViewViewFields.Nodes.Count; i++)
        {
            TreeViewPlusNode node = treeViewViewFields.Nodes[i];
            if (node == null)
            {
                continue;
            }
            node.ClickBehavior = (!treeViewViewFields.Enabled) ? TreeViewPlusNodeClickBehavior.Unselectable : TreeViewPlusNodeClickBehavior.Selectable;
        }
        treeViewViewFieldsAdd.Enabled = treeViewViewFields.Enabled;
        treeViewViewFieldsAdd.SelectedNode = null;
        for (int i = 0; i < treeViewViewFieldsAdd.Nodes.Count; i++)
        {
            TreeViewPlusNode node = treeViewViewFieldsAdd.Nodes[i];
            if (node == null)
            {
                continue;
            }
            node.ClickBehavior = (!treeViewViewFieldsAdd.Enabled) ? TreeViewPlusNodeClickBehavior.Unselectable : TreeViewPlusNodeClickBehavior.Selectable;
        }
        treeViewViewFields.Refresh();
        treeViewViewFieldsAdd.Refresh();
        callbackButtonFeatureLayerConfigApply.CallbackResults.CopyFrom(treeViewViewFields.CallbackResults);

        //Set the where is query
        string str = string.Format("document.getElementById('{0}').checked = {1}", checkboxLayerSearchable.ClientID, query.ToString().ToLower());
        // The searchable checkbox is rewritten because query was forced false for a hidden layer.
        callbackButtonFeatureLayerConfigApply.CallbackResults.Add(new CallbackResult(null, null, "javascript", str));

        // Same enabled-state expression as for the view trees, driven by edit.
        treeViewEditFields.Enabled = (!treeViewEditFields.Enabled || edit);
        treeViewEditFields.SelectedNode = null;
        for (int i = 0; i < treeViewEditFields.Nodes.Count; i++)
        {
            TreeViewPlusNode node = treeViewEditFields.Nodes[i];
            if (node == null)
            {
                continue;
            }
            node.ClickBehavior = (!treeViewEditFields.Enabled) ? TreeViewPlusNodeClickBehavior.Unselectable : TreeViewPlusNodeClickBehavior.Selectable;
        }
        treeViewEditFieldsAdd.Enabled = treeViewEditFields.Enabled;
        treeViewEditFieldsAdd.SelectedNode = null;
        for (int i = 0; i < treeViewEditFieldsAdd.Nodes.Count; i++)
        {
            TreeViewPlusNode node = treeViewEditFieldsAdd.Nodes[i];
            if (node == null)
            {
                continue;
            }
            node.ClickBehavior = (!treeViewEditFieldsAdd.Enabled) ? TreeViewPlusNodeClickBehavior.Unselectable : TreeViewPlusNodeClickBehavior.Selectable;
        }


        // Finishing runs before the final refresh; its scripts go into this button's results, as
        // do the copies below.
        if (finish)
        {
            OnFinishProject();
        }

        // Refresh the edit controls
        treeViewEditFields.Refresh();
        treeViewEditFieldsAdd.Refresh();

        // Scripts queued on the layer tree are forwarded through this callback.
        callbackButtonFeatureLayerConfigApply.CallbackResults.CopyFrom(treeViewAvailableLayers.CallbackResults);
        callbackButtonFeatureLayerConfigApply.CallbackResults.CopyFrom(treeViewEditFields.CallbackResults);
    }

    /// <summary>
    /// Treeview node collapsed event handler
    /// </summary>
    protected void treeViewAvailableLayers_nodeCollapsed(object sender, TreeViewPlusNodeEventArgs e)
    {
        //Exit the process if the selected node is the same as before
        if (treeViewAvailableLayers.SelectedNode == e.Node)
            return;
        // Collapsing a node other than the selected one clears the selection and shows the empty
        // panel on the client.
        treeViewAvailableLayers.SelectedNode = null;
        treeViewAvailableLayers.CallbackResults.Add(CallbackResult.CreateJavaScript("ShowEmptyDiv();"));
        treeViewAvailableLayers.Refresh();
    }
    /// <summary>
    /// Expanding a node shows the empty panel only when nothing is selected, so an open
    /// configuration stays in view.
    /// </summary>
    protected void treeViewAvailableLayers_nodeExpanded(object sender, TreeViewPlusNodeEventArgs e)
    {
        // When a service in Web Map tree is selected, hide all panel regards to the tree's previous selection
        if (treeViewAvailableLayers.SelectedNode != null)
        {
            return;
        }

        treeViewAvailableLayers.CallbackResults.Add(CallbackResult.CreateJavaScript("ShowEmptyDiv();"));
    }
    #endregion

    #region Common Util

    /// <summary>
    /// Apply mobile configuration and go to next step
    /// </summary>
    protected void callbackbuttonMobileStepConfigurationNext_click(object sender, System.EventArgs e)
    {
        //FAIL-OVER: If the session state is missing, we need to load it directly again
        if (m_appSettings == null)
        {
            // Fields start empty on each request, so the settings come from session here.
            m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
        }

        //NO NULLS IN HASH TABLE
        if (m_appSettings == null)
            return;

        //IF THERE IS NO MOBILE SERVICE, EXIT THE PROCESS
        if (m_appSettings.DataSourcesSettings == null)
        {
            // A null source list queues the message asking for a mobile service.
            callbackbuttonMobileStepConfigurationNext.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('labelErrorMessage').innerHTML = ('{1}')", labelErrorMessage.ClientID,
                Resources.MobileModuleResources.MustSpecifyMobileService)));
        }

        MobileServiceSettings mobileServiceSettings = null;

        //IF NO MOBILE SERVICE IN DATA SOURCE SETTINGS, EXIT THE PROCESS
        for (int i = 0; i < m_appSettings.DataSourcesSettings.Count; i++)
        {
            // The last mobile service in the list is the one kept; one service per project is
            // enforced when sources are added.
            if (m_appSettings.DataSourcesSettings[i] is MobileServiceSettings)
            {
                mobileServiceSettings = m_appSettings.DataSourcesSettings[i] as MobileServiceSettings;
            }
        }
        if (mobileServiceSettings == null)
        {
            callbackbuttonMobileStepConfigurationNext.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('labelErrorMessage').innerHTML = ('{1}')", labelErrorMessage.ClientID,
                Resources.MobileModuleResources.MustSpecifyMobileService)));
            return;
        }
        else
        {
            bool edit = false;

            if (Context.Request.QueryString.Count > 0)
            {
                // Convert.ToBoolean gives false for a missing edit value and throws on text other
                // than true or false.
                edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
                if (edit)
                {
                    // In edit mode Next queues nothing and the page stays as it is.
                    return;
                }
            }

            //IF EVERYTHING IS NORMAL, WE CAN GO TO THE NEXT STEP
            callbackbuttonMobileStepConfigurationNext.CallbackResults.Add(CallbackResult.CreateJavaScript("window.location='ConfigureMobileTasksStep.aspx'"));
        }
    }

    /// <summary>
    /// Go to previous step
    /// </summary>
    protected void callbackMobileStepConfigurePrevious_click(object sender, System.EventArgs e)
    {

        bool edit = false;

        if (Context.Request.QueryString.Count > 0)
        {
            edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
            if (edit)
            {
                return;
            }
        }

        // Outside edit mode Previous goes back to the first wizard page; in edit mode it does
        // nothing.
        callbackMobileStepConfigurePrevious.CallbackResults.Add(CallbackResult.CreateJavaScript("window.location='NewMobileApplicationStep.aspx'"));
    }

    /// <summary>
    /// Saves the project: applies name and description from the request, in edit mode first
    /// overwrites the stored project through the original settings, then initialises the working
    /// settings, deleting the project again on failure, and finally releases session state and
    /// sends the browser to the management page. Its only caller is
    /// callbackButtonFeatureLayerConfigApply_Click, which is why every message goes to that
    /// button's results.
    /// </summary>
    private void OnFinishProject()
    {
        if (m_appSettings == null)
        {
            m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
        }

        if (m_appSettings == null)
            return;

        // Name and description replace the stored ones only when the request carries non-empty
        // values.
        NameValueCollection collection = Page.Request.Params;

        if (null != collection)
        {
            if (!string.IsNullOrEmpty(collection["projectName"]))
            {
                m_appSettings.Name = collection["projectName"];
            }

            if (!string.IsNullOrEmpty(collection["projectDesc"]))
            {
                m_appSettings.Description = collection["projectDesc"];
            }
        }

        bool edit = false;

        if (Context.Request.QueryString.Count > 0)
        {
            edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
            if (edit)
            {
                if (m_appSettingsOrig == null)
                {
                    m_appSettingsOrig = Session["ApplicationSettingsOrig"] as ApplicationSettings;
                }

                if (m_appSettingsOrig != null)
                {
                    try
                    {
                        // The version number is raised on the working settings, while
                        // InitializeProject(true) runs on the original settings.
                        m_appSettings.ProjectVersion += 1;
                        //Overwrite the project configuration setting in the database with the modified settings
                        m_appSettingsOrig.InitializeProject(edit);
                    }
                    catch (Exception exc)
                    {
                        //Rollback
                        string str = m_appSettingsOrig.DeleteProject();
                        // A non-empty text from DeleteProject is shown together with the exception
                        // message; otherwise just the exception message.
                        if (!String.IsNullOrEmpty(str))
                        {
                            str += " : " + exc.Message;
                            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')",
                                labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(str))));
                        }
                        else
                        {
                            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')",
                                labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(exc.Message))));
                        }
                        // A failed edit save returns before the working settings are initialised.
                        return;
                    }
                }
            }
        }

        try
        {
            // Runs in both modes once the edit step, if any, has succeeded.
            m_appSettings.InitializeProject(false);
        }
        catch (ArgumentNullException)
        {
            // An ArgumentNullException is reported as the missing-mobile-service message, without
            // deleting anything.
            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')",
                labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(Resources.MobileModuleResources.MustSpecifyMobileService))));
            return;
        }
        catch (Exception exc)
        {
            //Rollback
            string str = m_appSettings.DeleteProject();

            // Other failures delete the project and report the same way as in the edit branch.
            if (!String.IsNullOrEmpty(str))
            {
                str += " : " + exc.Message;
                callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')",
                    labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(str))));
            }
            else
            {
                callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')",
                    labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(exc.Message))));
            }
            return;
        }

        //BY NOW EVEYTHING IS GOOD TO SAVE
        MobileHelper.ReleaseSessionState(Page);

        // Edit mode reloads the management page through the client function ReloadCatalog, and
        // only during an asynchronous postback; otherwise nothing is queued.
        if (edit)
        {
            ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
            if (!(scriptManager == null) && scriptManager.IsInAsyncPostBack)
            {

                string str = Page.ResolveClientUrl("ManageMobileApplications.aspx");
                if (!string.IsNullOrEmpty(str))
                {
                    callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("ReloadCatalog('{0}');", str)));
                }
                else
                {
                    return;
                }
            }
        }
        else
        {
            // New projects navigate straight to the management page.
            callbackButtonFeatureLayerConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript("window.location='ManageMobileApplications.aspx'"));
        }
    }
    #endregion

    /// <summary>
    /// Go to Manage Mobile Application page to view the product
    /// </summary>
    protected void callbackMobileStepConfigureFinish_click(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Cancel new mobile application creating, redirect user to Manage Mobile Application page
    /// </summary>
    protected void callbackMobileStepConfigureCancel_click(object sender, System.EventArgs e)
    {

        // Session state is released first, in both modes.
        MobileHelper.ReleaseSessionState(Page);

        bool edit = false;

        if (Context.Request.QueryString.Count > 0)
        {
            // Unlike Next and Previous, edit mode does not return early here; it chooses the
            // reload path below.
            edit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
        }

        if (edit)
        {
            ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
            // As in OnFinishProject, the catalog reload is queued only during an asynchronous
            // postback.
            if (!(scriptManager == null) && scriptManager.IsInAsyncPostBack)
            {

                string str = Page.ResolveClientUrl("ManageMobileApplications.aspx");
                if (!string.IsNullOrEmpty(str))
                {
                    callbackMobileStepConfigureCancel.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("ReloadCatalog('{0}');", str)));
                }
                else
                {
                    return;
                }
            }
        }
        else
        {
            // A new project's cancel navigates straight to the management page.
            callbackMobileStepConfigureCancel.CallbackResults.Add(CallbackResult.CreateJavaScript("window.location='ManageMobileApplications.aspx'"));
        }
    }

}
