/*
 * Server-side step of a wizard that publishes a GIS resource file as a service. On the first full
 * request it fills a folder dropdown, preselecting the folder kept in session. On each full
 * request it writes control client IDs, localized strings and the publishable extensions into a
 * client script block. The client then makes two callbacks. ValidateResource checks the path, name
 * and folder and returns a default service description as JSON, with extensions switched on by
 * capability. FinishWizard takes that JSON back, fills per-type paths and directories, adds and
 * starts the service, and for map documents may also publish separate GP and data services under
 * the same name; every outcome returns as a call on the client PublishWizard object.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Web.Script.Serialization;

using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ServerManager;
using ESRI.ArcGIS.ADF.Manager;
using Path = System.IO.Path;
using ImageServiceInfo = ESRI.ArcGIS.ServerManager.ImageServiceInfo;


public partial class Modules_Services_Wizard_PublishGISResource : System.Web.UI.UserControl
{
    /// <summary>
    /// Rebuilt on every request in CreateChildControls; Page_PreRender reads its ClientID, so child
    /// controls must exist before pre-render runs.
    /// </summary>
    private GeodatabaseShareBrowser gdbBrowser = null;
    /// <summary>
    /// Session key holding the folder the user was last working in; read through UserCurrentFolder
    /// to preselect the dropdown.
    /// </summary>
    private const string FolderSessionConst = "Session_Current_Folder";

    /// <summary>
    /// Clears the panel before adding, so a second call doesn't leave two browsers in it. The fixed
    /// ID "gb" keeps the browser's client ID the same on every request, so the script emitted in
    /// Page_PreRender always names the same element.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        browserPanel.Controls.Clear();
        gdbBrowser = new GeodatabaseShareBrowser();
        gdbBrowser.ID = "gb";        
        gdbBrowser.ShareHostName = ServerManagerFactory.GetSOMServerHost();
        // Only files whose extensions the provider reports as publishable can be picked; the same
        // list is sent to the client as a JavaScript array by
        // getPublishableFileExtensionsAsJavascriptArray.
        gdbBrowser.BrowsableFileExtensions = ServerManagerFactory.GetFileExtensionProvider().GetPublishableFileExtensions().ToArray();
        browserPanel.Controls.Add(gdbBrowser);
    
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // Counts both client callbacks and ScriptManager partial postbacks as asynchronous;
        // GetCurrent returns null when the page has no ScriptManager, hence the null test before
        // reading IsInAsyncPostBack.
        bool isInAsyncPostBack = Page.IsCallback || (System.Web.UI.ScriptManager.GetCurrent(this.Page) == null ? false : System.Web.UI.ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack);

        // The folder list is built only on the first full request, so later requests don't rebuild
        // the items and reset the user's selection.
        if (!this.IsPostBack && !isInAsyncPostBack)
        {
            showFolders();
        }        
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        bool isInAsyncPostBack = Page.IsCallback || (System.Web.UI.ScriptManager.GetCurrent(this.Page) == null ? false : System.Web.UI.ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack);

        // isInAsyncPostBack already includes Page.IsCallback, so this is true only on full page
        // requests; callbacks and partial postbacks get no new script block.
        if (!Page.IsCallback && !isInAsyncPostBack)
        {            
            imgBrowse.Attributes["onclick"] = "PublishWizard.ShowFileBrowserComponent();";
            
            // Generate client script blocks dynamically
            string validResourceJs = 
                         @"var g_drlFolderClientID = '{0}';
                                        g_btnValidateGISResourceClientID = '{1}';
                                        g_btnFinishWizardClientID = '{2}';
                                        g_btnNextBtnClientID = '{3}';
                                        PublishWizard.FileBrowserComponentID = '{4}';
                                        PublishWizard.FileBrowserModalExtenderID = '{5}';
                                        PublishWizard.ServicesRoot = '{6}';
                                        PublishWizard.PublishSummaryGISServicesText = '{7}';
                                        PublishWizard.PublishSummaryWebServicesText = '{8}';  
                                        PublishWizard._antiAliasingOptionPrompt = '{9}';
                                        PublishWizard._textAntiAliasingOptionPrompt = '{10}';                                      
                                        PublishWizard.PublishableFileExtensions = {11};
                                        PublishWizard.LblAlwaysEnabled = '{12}';
                                        ";

            // Every placeholder except {11} sits inside single quotes in the script. {11} is
            // inserted bare because it is already an array literal, e.g. ['.mxd','.msd'].
            string js = string.Format(validResourceJs, drlFolders.ClientID,
                btnValidateGISResource.ClientID, btnFinishWizard.ClientID, btnNext1.ClientID,
                gdbBrowser.ClientID, browserModalDialogExtender.ClientID,
                AGSInstanceUtil.GetServicesRoot(), Resources.ManagerResources.PublishSummaryGISServicesString,
                Resources.ManagerResources.PublishSummaryWebServicesString,
                Resources.ManagerResources.AntiAliasingPrompt, Resources.ManagerResources.TextAntiAliasingPrompt,
                getPublishableFileExtensionsAsJavascriptArray(),
                Resources.ManagerResources.LblAlwaysEnabled);

            // Registered under this control's type and the key "clientID"; ClientScriptManager
            // emits a given type/key pair once per page, so a second registration in the same
            // request adds nothing.
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "clientID", js, true);
        }
    }

    /// <summary>
    /// Builds a JavaScript array literal from the provider's list. Builder length greater than 1
    /// means at least one item follows the opening bracket, so commas go only between items: two
    /// items give ['.mxd','.msd'], an empty list gives [].
    /// </summary>
    private string getPublishableFileExtensionsAsJavascriptArray()
    {
        StringBuilder builder = new StringBuilder("[");
        List<string> validExtensions = ServerManagerFactory.GetFileExtensionProvider().GetPublishableFileExtensions();

        foreach (string validExtension in validExtensions)
        {
            if (builder.Length > 1)
                builder.Append(",");

            builder.AppendFormat("'{0}'", validExtension);
        }
        builder.Append("]");

        return builder.ToString();

    }

    /// <summary>
    /// Rebuilds the dropdown from scratch: the root entry always comes first, followed by the
    /// server's folders in the order the folder manager returns them.
    /// </summary>
    private void showFolders()
    {
        drlFolders.Items.Clear();

        
        //Add the root folder to the list.

        string serverName = ServerManagerFactory.GetSOMServerHost();
        // The root entry's text and value are both "<host> (<Root label>)". FinishWizard,
        // ValidateService and GetReturnUrl compare the selected folder with this same string,
        // case-insensitively, to tell root from a real folder.
        string displayName = serverName + " ("+ Resources.ManagerResources.Root+")";
        drlFolders.Items.Add(new ListItem(displayName, displayName));

        IFolderManager folderManager = ServerManagerFactory.GetFolderManager();
        string[] folders = folderManager.GetFolders();

        /* If the user is coming from organize services page, we should display 
         * the folder that he is currently in and should be selected by default
         */
        string currentFolder = UserCurrentFolder;

        foreach (string s in folders)
        {
            ListItem item = new ListItem(s, s);            

            // Exact, case-sensitive match against the session folder; at most one item can be
            // selected because folder names come from the server list.
            if (s.CompareTo(currentFolder) == 0)
            {
                item.Selected = true;
            }

            drlFolders.Items.Add(item);
        }

        // With no folder in session, the root entry at index 0 is selected. If the session names a
        // folder that is no longer listed, no item is marked and the dropdown shows its first
        // item.
        if (currentFolder.Length == 0)
            drlFolders.SelectedIndex = 0;
    }

    /// <summary>
    /// Checks run in a fixed order: path present, resource exists, name present, folder present,
    /// then name and folder rules. The first failure adds one DisplayResourceError result and
    /// stops. On success the client gets the service type, the service JSON and the comma-joined
    /// disallowed capabilities.
    /// </summary>
    protected void ValidateResource(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string serviceName = btn.CallbackArguments["name"];
        string resourcePath = btn.CallbackArguments["path"];
        string folderName = btn.CallbackArguments["folder"];
        // Convert.ToBoolean reads a missing (null) argument as false.
        bool isNewFolder = Convert.ToBoolean(btn.CallbackArguments["isNewFolder"]);
        bool isRDS = Convert.ToBoolean(btn.CallbackArguments["isRDS"]);
        bool isToolbox = Convert.ToBoolean(btn.CallbackArguments["isToolbox"]);
        string serviceJSON = btn.CallbackArguments["serviceJSON"];

        
                
        // The empty-path test comes first because DoesResourceFileExist dereferences the path.
        if (String.IsNullOrEmpty(resourcePath))
        {
            btn.CallbackResults.Add(DisplayResourceError(Resources.ManagerResources.ServiceResourceErrMsg1));
            return;
        }
        else if (!DoesResourceFileExist(resourcePath))
        {
            btn.CallbackResults.Add(DisplayResourceError(Resources.ManagerResources.ServiceParametersErrMsg4));
            return;
        }

        if (String.IsNullOrEmpty(serviceName))
        {
            btn.CallbackResults.Add(DisplayResourceError(Resources.ManagerResources.ServiceResourceErrMsg2));
            return;
        }
        if (String.IsNullOrEmpty(folderName))
        {
            btn.CallbackResults.Add(DisplayResourceError(Resources.ManagerResources.FolderNameRequired));
            return;
        }




        // The service type is decided from the resource path together with the raster dataset and
        // toolbox flags.
        string serviceType = FileExtensionMap.GetServiceType(resourcePath, isRDS, isToolbox);

        // Validate inputs.
        string validationResult = ValidateService(serviceType, serviceName, isNewFolder, folderName);
        if (!string.IsNullOrEmpty(validationResult))
        {
            btn.CallbackResults.Add(DisplayResourceError(validationResult));
            return;
        }

        try
        {
            IServicesManager servicesManager = ServerManagerFactory.GetServicesManager();
            // A fresh instance of the type carrying its default extension list. Nothing is
            // published here; this object only feeds the JSON sent to the client.
            IServiceInfo si = servicesManager.CreateNewServiceInstance(serviceType);


            string dataFrame = string.Empty;
            List<string> disallowedCapabilities;
            // Only map services get real values here. For .msd the enabled list is KmlServer
            // alone. For .mxd the map document provider supplies the list, the data frame and the
            // disallowed capabilities.
            List<string> enabledCapabilities = GetEnabledCapabilitiesForService(serviceType, resourcePath, out dataFrame, out disallowedCapabilities);

            // configure services
            if (string.Compare(serviceType, ServiceTypes.MapServer) == 0)
            {
                // For .mxd, GeoDataServer and GPServer are attached as extensions so the client
                // can offer them. FinishWizard later reads their enabled state and publishes each
                // one as its own service.
                if(isMxd(resourcePath))
                {
                    // if resource is .MXD, add the GeoDataServer and GPServer extensions
                    IExtensionManager em = ServerManagerFactory.GetExtensionManager();
                    string ext=Extension.GeoDataServer.ToString();
                    IExtensionInfo extInfo = em.CreateNewExtensionInfo(ext);
                    // The display name is taken from a throwaway instance of the extension's own
                    // service type, via its extension of the same name.
                    extInfo.DisplayName = servicesManager.CreateNewServiceInstance(ext).FindExtensionByName(ext).DisplayName;
                    si.Extensions.Add(extInfo);

                    ext = Extension.GPServer.ToString();
                    extInfo = em.CreateNewExtensionInfo(ext);
                    extInfo.DisplayName = servicesManager.CreateNewServiceInstance(ext).FindExtensionByName(ext).DisplayName;
                    si.Extensions.Add(extInfo);

                    (si as IMapServiceInfo).DataFrame = dataFrame;
                }
                else if (isMsd(resourcePath))
                {
                    // get ClearTypeMode
                    IMapDocumentInfoProvider mdip = ServerManagerFactory.GetMapDocumentInfoProvider();
                    string antiAliasingMode;
                    string textAntiAliasingMode;
                    // For .msd the document's anti-aliasing and text anti-aliasing modes are read
                    // and sent to the client. This result is added before OnValidationSuccess, so
                    // the client receives it first.
                    mdip.GetAntiAliasingValuesForMsd(resourcePath, out antiAliasingMode, out textAntiAliasingMode);
                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("PublishWizard._setAntiAliasingValuesForMsd('{0}','{1}');",
                        antiAliasingMode, textAntiAliasingMode)));
                }
            }

           

            // disable all extensions
            DisableAllExtensionsForService(si);
                       
            // enable extensions to be published based on capabilities
            EnableExtensionsBasedOnCapabilities(si, enabledCapabilities);

            if (string.Compare(serviceType, ServiceTypes.MapServer) == 0 && isMxd(resourcePath))
            {
                // GeoDataServer always starts switched off for .mxd, even if a capability enabled
                // it; GPServer keeps whatever the capabilities gave it. The lookup finds the
                // extension added above.
                si.FindExtensionByName(Extension.GeoDataServer.ToString()).Enabled=false;
            }           

            // For .msd this yields "WCSServer,WFSServer,NAServer,MobileServer"; for other non-map
            // types it yields an empty string.
            string allCapabilities = string.Join(",", disallowedCapabilities.ToArray());

            // With no JSON from the client, the new instance is serialized. Otherwise the client's
            // JSON is parsed and re-serialized by JavaScriptSerializer and echoed back in place of
            // the new instance; si is still built, but its extension settings are not returned.
            if (string.IsNullOrEmpty(serviceJSON))
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("PublishWizard.OnValidationSuccess('{0}',{1}, '{2}');", serviceType, si.GetAsJSONString(), allCapabilities)));
            else
            {
                JavaScriptSerializer ser = new JavaScriptSerializer();
                string serviceJSONLiteral = ser.Serialize(ser.DeserializeObject(serviceJSON));
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("PublishWizard.OnValidationSuccess('{0}',{1}, '{2}');", serviceType, serviceJSONLiteral, allCapabilities)));
            }
            
            
            
        }
        catch(UnauthorizedAccessException)
        {
            // Access denial gets a fixed resource message; any other exception's own message is
            // shown to the user as-is.
            btn.CallbackResults.Add(DisplayResourceError(Resources.ManagerResources.SOCHasNoAccess));
        }
        catch (Exception ex)
        {
            btn.CallbackResults.Add(DisplayResourceError(ex.Message));
        }


     }



    /// <summary>
    /// Leaves exactly the extension whose type name equals the service's own type enabled and
    /// switches off every other one.
    /// </summary>
    private void DisableAllExtensionsForService(IServiceInfo serviceInfo)
    {
        foreach (IExtensionInfo ei in serviceInfo.Extensions)
        {
            // We never want to disable the main Service type extension
            if (string.Compare(ei.TypeName, serviceInfo.TypeName) == 0)
                ei.Enabled = true;
            else
                ei.Enabled = false;
        }
    }

    /// <summary>
    /// Capabilities are matched to extensions by name; a capability with no matching extension is
    /// ignored.
    /// </summary>
    private void EnableExtensionsBasedOnCapabilities(IServiceInfo serviceInfo, List<string> capabilities)
    {
        foreach (string cap in capabilities)
        {
            IExtensionInfo ei = serviceInfo.FindExtensionByName(cap);
            if (ei != null)
            {
                ei.Enabled = true;
            }
        }
    }

    /// <summary>
    /// Builds the service from the JSON the client edited after validation and overrides per-type
    /// fields from the callback arguments. It then adds and starts the service, and after that any
    /// GP or data service requested through the map service's extensions. A failure at these stages
    /// sends OnPublishFail with a return URL and ends the callback. Full success sends
    /// OnSuccessfulPublish with the folder's page URL.
    /// </summary>
    protected void FinishWizard(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string serviceInstanceName = btn.CallbackArguments["name"];
        string resourcePath = btn.CallbackArguments["path"];
        string folderName = btn.CallbackArguments["folder"];
        string serviceJSON = btn.CallbackArguments["serviceJSON"];
        string serviceType = btn.CallbackArguments["serviceType"];
        bool isNewFolder = Convert.ToBoolean(btn.CallbackArguments["isNewFolder"]);
        bool isRDS = Convert.ToBoolean(btn.CallbackArguments["isRDS"]);

        IServicesManager servicesManager = ServerManagerFactory.GetServicesManager();
        IServerDirectoryManager dirManager = ServerManagerFactory.GetServerDirectoryManager();
        IFolderManager folderManager = ServerManagerFactory.GetFolderManager();


        // The new folder is created before any service is added, so it remains even if a later add
        // or start fails.
        if (isNewFolder)
            folderManager.CreateFolder(folderName);

        // An empty name falls back to the file name without its extension, e.g. C:\data\roads.mxd
        // gives "roads".
        if (String.IsNullOrEmpty(serviceInstanceName))
            serviceInstanceName = Path.GetFileNameWithoutExtension(resourcePath);

        string serverName = ServerManagerFactory.GetSOMServerHost();
        string displayName = serverName + " ("+ Resources.ManagerResources.Root+")";
        // Root or an empty folder leaves the name bare; folder "City" with name "Parcels" gives
        // "City/Parcels". This full name becomes the service name, the WMS title, and the GP
        // service's map server reference.
        if (string.Compare(folderName, displayName, true) != 0
            && !string.IsNullOrEmpty(folderName))
        {
            serviceInstanceName = folderName + "/" + serviceInstanceName;
        }


       


        // Create service from JSON
        JavaScriptSerializer ser = new JavaScriptSerializer();
        // A JSON value that is not an object yields null here, because the as-cast fails.
        Dictionary<string, Object> jsonDict = ser.DeserializeObject(serviceJSON) as Dictionary<string, Object>;       
        IServiceInfo serviceInfo = servicesManager.CreateNewServiceInstance(serviceType);
        IExtensionManager em = ServerManagerFactory.GetExtensionManager();
        // The extension manager is passed in so the extension entries in the JSON can be rebuilt
        // as extension infos.
        serviceInfo.GetFromJSONStringDictionary(jsonDict, em);

        // override any information that was defaulted by JSON (extension defaults, filepath value)
        serviceInfo.Name = serviceInstanceName;

        // Call new AGS method
        serviceInfo.SetPublishDefault();

        // Both flags can only become true in the map service case; they decide whether the extra
        // GP and data services are published after the map service starts.
        bool overrideGPServiceProperties = false;
        bool overrideDataServiceProperties = false;
        switch (serviceInfo.TypeName)
        {
            case ServiceTypes.MapServer:
                {
                    IMapServiceInfo msi = serviceInfo as IMapServiceInfo;

                    // The path from the callback argument replaces any file path the JSON carried.
                    msi.FilePath = resourcePath;

                    // Get default directory
                    if (msi.OutputDir.Equals("::use_first"))
                    {
                        // Used only when the output directory is the placeholder "::use_first".
                        // The first configured output directory is taken, with image return type
                        // "URL". If none is configured, both directories are blanked and the type
                        // becomes "MIME".
                        IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.outputDir);
                        if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
                        {
                            msi.OutputDir = defaultOutputDirs[0].Path;
                            msi.VirtualOutputDir = defaultOutputDirs[0].Url;
                            msi.SupportedImageReturnTypes = "URL";
                        }
                        else
                        {
                            msi.OutputDir = string.Empty;
                            msi.VirtualOutputDir = string.Empty;
                            msi.SupportedImageReturnTypes = "MIME";
                        }
                    }

                    // set overrideGPServiceProperties if GPServer Enabled, if GPServer is enabled
                    // GP service will be created later on
                    // do the same for GeodataService
                    foreach (IExtensionInfo ei in serviceInfo.Extensions)
                    {
                        // First we check for enabled extensions that need to be published under this map service
                        if (ei.TypeName.Equals(Extension.GPServer.ToString()))
                        {
                            // GP and data flags follow the enabled state the client left in the
                            // JSON.
                            if (ei.Enabled)
                                overrideGPServiceProperties = true;

                        }
                        else if (ei.TypeName.Equals(Extension.GeoDataServer.ToString()))
                        {
                            if (ei.Enabled)
                                overrideDataServiceProperties = true;
                        }
                        else if (ei.TypeName.Equals(Extension.WFSServer.ToString()))
                        {
                            // msi.Name is already the full name, so for "City/Parcels" the schema
                            // URI is services root + "City/Parcels/MapServer/WFSServer" and the
                            // prefix is "City_Parcels", since slashes become underscores.
                            string serviceTypeRaw = AGSInstanceUtil.GetServicesRoot() + msi.Name + "/" + msi.TypeName + "/WFSServer";
                            string serviceName = serviceInstanceName.Replace("/", "_");
                            // Set extension parameter values
                            ei.Properties["AppSchemaURI"] = serviceTypeRaw;
                            ei.Properties["AppSchemaPrefix"] = serviceName;
                        }
                        else if (ei.TypeName.Equals(Extension.WMSServer.ToString()))
                        {
                            // The online resource is the map service URL plus "/WMSServer"; the
                            // title is the full service name and the layer name is always "WMS".
                            ei.Properties["OnlineResource"] = AGSInstanceUtil.GetServicesRoot() + msi.Name + "/" + msi.TypeName + "/WMSServer";
                            ei.Properties["Title"] = serviceInstanceName;
                            ei.Properties["Name"] = "WMS";
                        }
                        else if (ei.TypeName.Equals(Extension.KmlServer.ToString()))
                        {
                            // The KML end point is the map service URL itself, with no extension
                            // suffix.
                            string serviceTypeRaw = AGSInstanceUtil.GetServicesRoot() + msi.Name + "/" + msi.TypeName;
                            ei.Properties["EndPointURL"] = serviceTypeRaw;
                           
                        }
                       
                    }

                    // Now that we know if GPServer / dataServer should be enabled, disable these extensions
                    // underneath the main Map Service
                    IExtensionInfo gpEi = serviceInfo.FindExtensionByName(Extension.GeoDataServer.ToString());
                    // GeoDataServer and GPServer are removed from the map service whether enabled
                    // or not, because they are published as separate services after the map
                    // service starts. gpEi first holds the GeoDataServer entry.
                    if (gpEi != null)
                    {
                        serviceInfo.Extensions.Remove(gpEi);
                    }
                    gpEi = serviceInfo.FindExtensionByName(Extension.GPServer.ToString());
                    if (gpEi != null)
                    {
                        serviceInfo.Extensions.Remove(gpEi);
                    }
                } break;
            case ServiceTypes.GeocodeServer:
                {
                    IGeocodeServiceInfo gsi = serviceInfo as IGeocodeServiceInfo;

                    // A path containing "SERVER=" (any case) is a database connection string: the
                    // service name becomes the locator name and the whole string becomes the
                    // workspace connection.
                    if (resourcePath.IndexOf("SERVER=", StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        gsi.Locator = serviceInstanceName;
                        gsi.LocatorWorkspaceConnectionString = resourcePath;
                    }
                    else
                    {
                        // Otherwise the path is split at its last backslash: C:\loc\streets.loc
                        // gives locator "streets" and workspace "C:\loc\" (trailing backslash
                        // added). C:\data\city.gdb\streets gives locator "streets" and workspace
                        // "C:\data\city.gdb" with no trailing backslash.
                        int lastIndex = resourcePath.LastIndexOf('\\');
                        string locatorName = resourcePath.Substring(lastIndex + 1);
                        string locatorWorkspacePath = resourcePath.Substring(0, lastIndex);

                        // The extension is everything after the first dot, and only an exact "loc"
                        // (any case) causes the name to be trimmed.
                        int dotIndex = locatorName.IndexOf('.');
                        if (dotIndex > -1)
                        {
                            string extention = locatorName.Substring(dotIndex + 1);
                            if (extention.Equals("loc", StringComparison.InvariantCultureIgnoreCase))
                            {
                                locatorName = locatorName.Substring(0, dotIndex);
                                locatorWorkspacePath = locatorWorkspacePath + "\\";
                            }
                        }
                        gsi.Locator = locatorName;
                        gsi.LocatorWorkspacePath = locatorWorkspacePath;
                    }

                } break;
            case ServiceTypes.GeoDataServer:
                {
                    IGeoDataServiceInfo gdsi = serviceInfo as IGeoDataServiceInfo;

                    // The file path always comes from the callback argument; the output directory
                    // rule matches the map case, minus the image return type.
                    gdsi.FilePath = resourcePath;

                    // Get default directory
                    if (gdsi.OutputDir.Equals("::use_first"))
                    {
                        IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.outputDir);
                        if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
                        {
                            gdsi.OutputDir = defaultOutputDirs[0].Path;
                            gdsi.VirtualOutputDir = defaultOutputDirs[0].Url;
                        }
                        else
                        {
                            gdsi.OutputDir = string.Empty;
                            gdsi.VirtualOutputDir = string.Empty;
                        }
                    }
                    // WFS extension
                    foreach (IExtensionInfo ei in serviceInfo.Extensions)
                    {
                        if (ei.TypeName.Equals(Extension.WFSServer.ToString()))
                        {
                            // The WFS URI and prefix are built as in the map case but with the
                            // GeoDataServer type, e.g. root +
                            // "City/Parcels/GeoDataServer/WFSServer" with prefix "City_Parcels".
                            string serviceTypeRaw = AGSInstanceUtil.GetServicesRoot() + gdsi.Name + "/" + gdsi.TypeName + "/WFSServer";
                            string serviceName = serviceInstanceName.Replace("/", "_");

                            // Set extension parameter values
                            ei.Properties["AppSchemaURI"] = serviceTypeRaw;
                            ei.Properties["AppSchemaPrefix"] = serviceName;
                        }
                    }

                } break;
            case ServiceTypes.GlobeServer:
                {
                    IGlobeServiceInfo gsi = serviceInfo as IGlobeServiceInfo;

                    // Globe services only need the file path; everything else stays as loaded from
                    // JSON and the publish defaults.
                    gsi.FilePath = resourcePath;
                } break;
            case ServiceTypes.GPServer:
                {
                    IGPServiceInfo gpsi = serviceInfo as IGPServiceInfo;

                    // The toolbox path comes straight from the resource path argument.
                    gpsi.ToolBox = resourcePath;

                    // Get default directory
                    if (gpsi.JobsDir.Equals("::use_first"))
                    {
                        // The jobs and output directories are each resolved separately, and only
                        // when their own value is the "::use_first" placeholder.
                        IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.jobsDir);
                        if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
                        {
                            gpsi.JobsDir = defaultOutputDirs[0].Path;
                            gpsi.VirtualJobsDir = defaultOutputDirs[0].Url;
                        }
                        else
                        {
                            gpsi.JobsDir = string.Empty;
                            gpsi.VirtualJobsDir = string.Empty;
                        }
                    }
                    // Get default directory
                    if (gpsi.OutputDir.Equals("::use_first"))
                    {
                        IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.outputDir);
                        if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
                        {
                            gpsi.OutputDir = defaultOutputDirs[0].Path;
                            gpsi.VirtualOutputDir = defaultOutputDirs[0].Url;
                        }
                        else
                        {
                            gpsi.OutputDir = string.Empty;
                            gpsi.VirtualOutputDir = string.Empty;
                        }
                    }

                } break;
            case ServiceTypes.ImageServer:
                {
                    ImageServiceInfo isi = serviceInfo as ImageServiceInfo;
                    bool remoteSingleUrl = false;

                    // RasterDataset/RasterCatalog url case
                    List<string> singleUrlFileTypes = ServerManagerFactory.GetFileExtensionProvider().GetFileExtensionsForServerObjectType(ServiceTypes.ImageServer);
                    string fileExtension = Path.GetExtension(resourcePath);
                    foreach (string s in singleUrlFileTypes)
                    {
                        if (string.Compare(s, fileExtension, true) == 0)
                        {
                            remoteSingleUrl = true;
                            break;
                        }
                    }

                    // Get default directory
                    IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.outputDir);
                    // Unlike the other types, the image service's output directory is always
                    // overwritten, with no placeholder test.
                    if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
                    {
                        isi.OutputDir = defaultOutputDirs[0].Path;
                        isi.VirtualOutputDir = defaultOutputDirs[0].Url;
                    }
                    else
                    {
                        isi.OutputDir = string.Empty;
                        isi.VirtualOutputDir = string.Empty;
                    }

                    bool isServiceDefinitionFile = string.Compare(fileExtension, ".iscdef", true) == 0;
                    // A .iscdef file always goes to ServiceDefinition. Otherwise the path goes to
                    // Path only when its extension is in the ImageServer list or the raster
                    // dataset flag is set, and to ServiceDefinition in every other case. Whichever
                    // property is not used is cleared.
                    if (!(remoteSingleUrl || isRDS) || isServiceDefinitionFile)
                    {
                        isi.ServiceDefinition = resourcePath;
                        isi.Path = string.Empty;
                    }
                    else
                    {
                        isi.Path = resourcePath;
                        isi.ServiceDefinition = string.Empty;
                    }
                    

                    // Disabled extensions are left untouched. Enabled WCS and WMS extensions get
                    // their publish defaults, and WMS then receives the same online resource,
                    // title and name as in the map case.
                    foreach (IExtensionInfo ei in serviceInfo.Extensions)
                    {
                        // our only requirement for extensions is they must be enabled
                        if (!ei.Enabled)
                            continue;

                        if (ei.TypeName.Equals(Extension.WCSServer.ToString()) ||
                            ei.TypeName.Equals(Extension.WMSServer.ToString()))
                        {
                            
                            // Call new AGS method
                            ei.SetPublishDefault();

                            // Set required wms properties
                            if (ei.TypeName.Equals(Extension.WMSServer.ToString()))
                            {
                                ei.Properties["OnlineResource"] = AGSInstanceUtil.GetServicesRoot() + isi.Name + "/" + isi.TypeName + "/WMSServer";
                                ei.Properties["Title"] = serviceInstanceName;
                                ei.Properties["Name"] = "WMS";
                            }
                        }
                    }
                } break;
        }

        string rawErrorMsg = string.Empty;
        try
        {
            // Adding and starting are tried separately so the message can say which stage failed,
            // with PublishErrorMsg1 for add and PublishErrorMsg2 for start. A service that was
            // added but fails to start stays registered.
            servicesManager.AddService(serviceInfo);
        }
        catch (Exception ex)
        {
            rawErrorMsg = Resources.ManagerResources.PublishErrorMsg1 + " " + ex.Message;
            btn.CallbackResults.Add(GetServiceCreationError(rawErrorMsg, folderName));
            return;
        }
        try
        {
            servicesManager.StartService(serviceInfo.Name, serviceInfo.TypeName);
        }
        catch (Exception ex)
        {
            rawErrorMsg = Resources.ManagerResources.PublishErrorMsg2 + " " + ex.Message;
            btn.CallbackResults.Add(GetServiceCreationError(rawErrorMsg, folderName));
            return;
        }

#region OverriddenCreateService

        // The GP service is published only after the map service is running. It shares the map
        // service's name, points its MapServer at that name, and reuses the map document and data
        // frame.
        if (overrideGPServiceProperties)
        {
            IGPServiceInfo gpsi = servicesManager.CreateNewServiceInstance(ServiceTypes.GPServer) as IGPServiceInfo;

            // Publish with default values.
            gpsi.Name = serviceInstanceName;
            gpsi.SetPublishDefault();

            // Set specific properties
            gpsi.MapFile = resourcePath;
            gpsi.MapServer = serviceInstanceName;
            gpsi.DataFrame = (serviceInfo as IMapServiceInfo).DataFrame;

            // Directories are set from the first configured jobs and output directories only when
            // some exist; otherwise the values from SetPublishDefault remain.
            IServerDirectoryInfo[] jobDirs = dirManager.GetDirectories(DirectoryTypeEnum.jobsDir);

            if (jobDirs != null && jobDirs.Length > 0)
            {
                gpsi.JobsDir = jobDirs[0].Path;
                gpsi.VirtualJobsDir = jobDirs[0].Url;
            }

            IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.outputDir);
            if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
            {
                gpsi.OutputDir = defaultOutputDirs[0].Path;
                gpsi.VirtualOutputDir = defaultOutputDirs[0].Url;
            }

            try
            {
                servicesManager.AddService(gpsi);
            }
            catch (Exception ex)
            {
                rawErrorMsg = Resources.ManagerResources.PublishErrorMsg1 + " " + ex.Message;
                btn.CallbackResults.Add(GetServiceCreationError(rawErrorMsg, folderName));
                return;
            }
            try
            {
                servicesManager.StartService(gpsi.Name, gpsi.TypeName);
            }
            catch (Exception ex)
            {
                rawErrorMsg = Resources.ManagerResources.PublishErrorMsg2 + " " + ex.Message;
                btn.CallbackResults.Add(GetServiceCreationError(rawErrorMsg, folderName));
                return;
            }
        }

        // The data service shares the map service's name, document and data frame; its output
        // directory follows the "::use_first" rule.
        if (overrideDataServiceProperties)
        {
            IGeoDataServiceInfo gdsi = servicesManager.CreateNewServiceInstance(ServiceTypes.GeoDataServer) as IGeoDataServiceInfo;

            // Publish with default values.
            gdsi.Name = serviceInstanceName;
            gdsi.SetPublishDefault();

            // Set specific properties
            gdsi.MapFile = resourcePath;
            gdsi.DataFrame = (serviceInfo as IMapServiceInfo).DataFrame;

            // Get default directory
            if (gdsi.OutputDir.Equals("::use_first"))
            {
                IServerDirectoryInfo[] defaultOutputDirs = dirManager.GetDirectories(DirectoryTypeEnum.outputDir);
                if (defaultOutputDirs != null && defaultOutputDirs.Length > 0)
                {
                    gdsi.OutputDir = defaultOutputDirs[0].Path;
                    gdsi.VirtualOutputDir = defaultOutputDirs[0].Url;
                }
                else
                {
                    gdsi.OutputDir = string.Empty;
                    gdsi.VirtualOutputDir = string.Empty;
                }
            }

            try
            {
                servicesManager.AddService(gdsi);
            }
            catch (Exception ex)
            {
                rawErrorMsg = Resources.ManagerResources.PublishErrorMsg1 + " " + ex.Message;
                btn.CallbackResults.Add(GetServiceCreationError(rawErrorMsg, folderName));
            }
            try
            {
                servicesManager.StartService(gdsi.Name, gdsi.TypeName);
            }
            catch (Exception ex)
            {
                rawErrorMsg = Resources.ManagerResources.PublishErrorMsg2 + " " + ex.Message;
                btn.CallbackResults.Add(GetServiceCreationError(rawErrorMsg, folderName));
                return;
            }
        }
#endregion
        


        // The return URL is escaped before being placed inside the single-quoted script argument.
        string js = string.Format("PublishWizard.OnSuccessfulPublish('{0}');", Utility.MakeStringJavascriptSafe(GetReturnUrl(folderName)));
        btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", new object[1] { js }));

    }

    /// <summary>
    /// Both the message and the return URL are escaped for the single-quoted JavaScript arguments;
    /// the client receives the error text and the page to return to.
    /// </summary>
    private CallbackResult GetServiceCreationError(string errorMsg, string folder)
    {
        string returnUrl = Utility.MakeStringJavascriptSafe(GetReturnUrl(folder));

        errorMsg = Utility.MakeStringJavascriptSafe(errorMsg);
        CallbackResult cr = new CallbackResult(null, null, "javascript", new object[1] { string.Format("PublishWizard.OnPublishFail('{0}','{1}');", errorMsg, returnUrl) });

        return cr;

    }

    /// <summary>
    /// With application path "/Manager" and folder "City" this returns
    /// "/Manager/Modules/Services/OrganizeServices.aspx?Folder=City"; root or an empty folder adds
    /// no query string.
    /// </summary>
    private string GetReturnUrl(string folder)
    {
        string url = Request.ApplicationPath + "/Modules/Services/OrganizeServices.aspx";

        string serverName = ServerManagerFactory.GetSOMServerHost();
        string displayName = serverName + " (" + Resources.ManagerResources.Root + ")";

        if (!string.IsNullOrEmpty(folder) && string.Compare(folder, displayName, true) != 0)
        {
            url += string.Format("?Folder={0}", folder);
        }

        return url;
    }

    /// <summary>
    /// Only map services have capabilities. For .msd, four capabilities are disallowed and only KML
    /// is enabled; for .mxd, the document provider decides. For other types the empty disallowed
    /// list itself is returned as the enabled list, so the result and the out parameter are the
    /// same empty instance.
    /// </summary>
    private List<string> GetEnabledCapabilitiesForService(string serviceType, string resourcePath, out string dataFrame, out List<string> disallowedCapabilities)
    {
        dataFrame = string.Empty;
        disallowedCapabilities = new List<string>();

        switch (serviceType)
        {
            case ServiceTypes.MapServer:
                {
                    if (isMsd(resourcePath))
                    {
                        disallowedCapabilities.Add("WCSServer");
                        disallowedCapabilities.Add("WFSServer");
                        disallowedCapabilities.Add("NAServer");
                        disallowedCapabilities.Add("MobileServer");

                        return new List<string>(1) { Extension.KmlServer.ToString() };
                    }
                    else
                    {
                        IMapDocumentInfoProvider mdip = ServerManagerFactory.GetMapDocumentInfoProvider();
                        return mdip.GetMapCapabilities(resourcePath, out dataFrame, out disallowedCapabilities);
                    }
                }
            case ServiceTypes.GeoDataServer:
            case ServiceTypes.ImageServer:
                return disallowedCapabilities;
            default:
                return disallowedCapabilities;
        }
    }

    /// <summary>
    /// Compares the last four characters case-insensitively, so "ROADS.MXD" counts as a map
    /// document.
    /// </summary>
    private bool isMxd(string resourcePath)
    {
        return (string.Compare(resourcePath.Substring(resourcePath.Length - 4), ".mxd", true) == 0);
    }

    private bool isMsd(string resourcePath)
    {
        return (string.Compare(resourcePath.Substring(resourcePath.Length - 4), ".msd", true) == 0);
    }


    /// <summary>
    /// An empty string means valid; otherwise the first failing rule's message is returned. For a
    /// new folder, only the folder is checked (not already present, valid name). For an existing
    /// folder, the bare service name must be valid and the full name, e.g. "City/Parcels", must not
    /// already exist for this type.
    /// </summary>
    private string ValidateService(string serviceType, string serviceName, bool isNewFolder, string folderName)
    {
        string errorMsg = string.Empty;

        // Validate new folders
        if (isNewFolder)
        {
            if (FolderAlreadyExists(folderName))
                return Resources.ManagerResources.FolderAlreadyExists;

            if (!ServiceNameValidator.isValidFolderName(folderName))
                return Resources.ManagerResources.InvalidFolderName;
        }
        else
        {
            // Validate all other service properties (i.e., not folder names).
            IServicesManager sManager = ServerManagerFactory.GetServicesManager();

            string name = serviceName;
            string serverName = ServerManagerFactory.GetSOMServerHost();
            string displayName = serverName + " (" + Resources.ManagerResources.Root + ")";
            if (string.Compare(folderName, displayName, true) != 0
                && !string.IsNullOrEmpty(folderName))
            {
                name = folderName + "/" + serviceName;
            }

            // Name validity is checked on the bare name, while the duplicate check below uses the
            // folder-prefixed name.
            if (!ServiceNameValidator.isValidServiceName(serviceName))
                return Resources.ManagerResources.InvalidServiceName;

            if (sManager.DoesServiceAlreadyExist(name, serviceType))
                return Resources.ManagerResources.ServiceResourceErrMsg3;
        }

        return errorMsg;
    }

    /// <summary>
    /// Case-insensitive scan of the server's folders, so "city" matches an existing "City".
    /// </summary>
    private bool FolderAlreadyExists(string folderName)
    {
        bool folderAlreadyExists = false;

        IFolderManager fManager = ServerManagerFactory.GetFolderManager();
        string[] allFolders = fManager.GetFolders();
        foreach (string f in allFolders)
        {
            if (string.Compare(f, folderName, true) == 0)
            {
                folderAlreadyExists = true;
                break;
            }
        }

        return folderAlreadyExists;
        

    }

    /// <summary>
    /// The message is escaped so it can sit inside the single-quoted argument of
    /// DisplayResourceError.
    /// </summary>
    private CallbackResult DisplayResourceError(string errorMsg)
    {
        errorMsg = Utility.MakeStringJavascriptSafe(errorMsg);
        CallbackResult cr = new CallbackResult(null, null, "javascript", new object[1] { string.Format("PublishWizard.DisplayResourceError('{0}');", errorMsg) });
        return cr;

    }

    /// <summary>
    /// A missing session value, or one that is not a string, reads as an empty string, which
    /// showFolders treats as "select root".
    /// </summary>
    private string UserCurrentFolder
    {
        get
        {
            string folder = (Session[FolderSessionConst] is string) ? Session[FolderSessionConst] as string : string.Empty;

            return folder;
        }

        set
        {
            Session[FolderSessionConst] = value;
        }
    }
    /// <summary>
    /// Connection strings containing "SERVER=" pass without a check. Other paths are cut just after
    /// the first ".gdb", ".mdb" or ".sde" (tried in that order, any case), e.g.
    /// C:\data\city.gdb\parcels becomes C:\data\city.gdb. The check then passes if either a
    /// directory or a file exists at that path.
    /// </summary>
    private bool DoesResourceFileExist(string resourceFileName)
    {
        if (resourceFileName.IndexOf("SERVER=", StringComparison.InvariantCultureIgnoreCase) > -1)
        {
            // geodatabase connection file. We do not check if this database exists. We let SOM tell us that.
            return true;
        }
        else
        {
            string filePath;
            int index = resourceFileName.IndexOf(".gdb", StringComparison.InvariantCultureIgnoreCase);
            if (index > -1)
            {
                filePath = resourceFileName.Substring(0, index + 4);
            }
            else
            {
                index = resourceFileName.IndexOf(".mdb", StringComparison.InvariantCultureIgnoreCase);
                if (index > -1)
                {
                    filePath = resourceFileName.Substring(0, index + 4);
                }
                else
                {
                    index = resourceFileName.IndexOf(".sde", StringComparison.InvariantCultureIgnoreCase);
                    if (index > -1)
                    {
                        filePath = resourceFileName.Substring(0, index + 4);
                    }
                    else
                    {
                        filePath = resourceFileName;
                    }
                }
            }

            return Directory.Exists(filePath) || File.Exists(filePath);
        }


    }

}
