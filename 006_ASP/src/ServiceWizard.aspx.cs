/*
 * Runs a multi-step wizard that creates a new server service or edits an existing one. On the
 * first request it builds or fetches the service object, stores it in session, shows or hides tabs
 * and buttons, and registers startup JavaScript holding client IDs, localized strings and the
 * service as JSON. Each later step runs through a callback button handler. The handler reads
 * CallbackArguments, calls the services, extension, directory or cache managers, and returns
 * JavaScript or HTML fragments as CallbackResults instead of re-rendering the page. Handlers share
 * state through session: the current service object, the chosen service type, the radio option and
 * the user's folder. CurrentService throws when session holds no service, so the first-load path
 * must run before any callback that reads it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;
using System.Web.Script.Serialization;
using Resources;

public partial class Modules_Services_ServiceWizard : ManagerWebPage, System.Web.SessionState.IRequiresSessionState
{
	#region Class Members

    /// <summary>
    /// Fetched from the factory at the start of every request in Page_Load, including callbacks, so
    /// each handler has a fresh reference; nothing here keeps it between requests.
    /// </summary>
    private IServicesManager servicesManager = null;
    private IArcGISServerManager serverManager = null;

    /// <summary>
    /// Created in CreateChildControls on every request; Page_PreRender reads its ClientID, so it
    /// must exist before prerender runs.
    /// </summary>
    private GeodatabaseShareBrowser gdbBrowser = null;
    private ShareBrowser sldBrowser = null;
    /// <summary>
    /// Session key for the remembered folder. UserCurrentFolder falls back to it only when the
    /// request carries no Folder value.
    /// </summary>
    private const string FolderSessionConst = "Session_Current_Folder";

	#endregion

	#region Child Controls

    /// <summary>
    /// Rebuilds both file browsers on every request. The fixed IDs give the same client IDs each
    /// time, so the IDs handed to client script in Page_PreRender keep matching the rendered
    /// elements on later callbacks.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        // browser to select file geodatabase supporting raster catalog
        browserPanel.Controls.Clear();
        // The panel is cleared before the add, so it holds this one geodatabase browser and not a
        // copy from an earlier pass.
        gdbBrowser = new GeodatabaseShareBrowser();
        gdbBrowser.ID = "gb";
        gdbBrowser.ShareHostName = ServerManagerFactory.GetSOMServerHost();
        // The browser lists only the extensions the provider reports as publishable, turned into
        // the array the control expects.
        gdbBrowser.BrowsableFileExtensions = ServerManagerFactory.GetFileExtensionProvider().GetPublishableFileExtensions().ToArray();
        browserPanel.Controls.Add(gdbBrowser);

        // browser to select service layer definition file
        sldBrowser = new ShareBrowser();
        sldBrowser.ID = "sldBrowser";
        sldBrowser.ShareHostName = ServerManagerFactory.GetSOMServerHost();
        // The layer definition browser shows only .xml files.
        sldBrowser.BrowsableFileExtensions = new string[] { ".xml" };
        sldBrowserPanel.Controls.Add(sldBrowser);
    }

	#endregion

	#region Page Events

    /// <summary>
    /// Fetches the managers on every request. The remaining setup runs only on the first,
    /// non-postback request. A Service value in the request selects edit mode; without one the page
    /// is creating a new service.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        servicesManager = ServerManagerFactory.GetServicesManager();
        serverManager = ServerManagerFactory.GetArcGISServerManager();
        if (!IsPostBack)
        {
            // Use the instance util to find, instantiate, and use the name of the most likely default service type
            if (IsNewServiceWizard)
            {
                // Creates a fresh instance of the requested type (MapServer when Type is absent).
                // When a folder is known and the default name has no slash, the name gets that
                // folder as a prefix: folder "A" and name "Roads" give "A/Roads". An empty name or
                // a name that already contains '/' is left unchanged.
                this.CurrentService = servicesManager.CreateNewServiceInstance(this.ServiceTypeName);
                if (!string.IsNullOrEmpty(UserCurrentFolder) && !string.IsNullOrEmpty(this.CurrentService.Name)
                    && this.CurrentService.Name.IndexOf('/') < 0)
                {
                    CurrentService.Name = string.Format("{0}/{1}", UserCurrentFolder, this.CurrentService.Name);
                }
                btnFinish.Text = ManagerResources.Finish;

                // A new service never shows the Caching tab.
                Caching.Visible = false;
            }
            else
            {
                this.CurrentService = servicesManager.GetService(this.ServiceName, this.ServiceTypeName);
                // The button text reflects what saving will do: FinishWizard stops and restarts a
                // started service, so a running service gets the "save and restart" label.
                if (this.CurrentService.Status == ServiceStatusEnum.Started)
                {
                    btnFinish.Text = ManagerResources.SaveAndRestart;
                }
                else
                {
                    btnFinish.Text = ManagerResources.Save;
                }

                // Hide summary in Edit Mode
                Summary.Visible = false;
                ServiceGeneralUC.lblServiceGeneral.Visible = false;
                // Without Next and Previous, edit mode is completed through the Finish button
                // alone.
                btnNext.Visible = btnPrevious.Visible = false;

                // Hide caching in editing mode as this requires restart for resource (there are some restrictions for editing).
                if (string.Compare(ServiceTypeName, "MapServer") != 0)
                {
                    // In edit mode the Caching tab stays visible only when the type is exactly
                    // MapServer; the comparison is case-sensitive.
                    this.Caching.Visible = false;
                }

                // Hide parameters tab for geometry server
                if (string.Compare(ServiceTypeName, "GeometryServer") == 0)
                {
                    // A GeometryServer edit hides the Parameters tab.
                    this.Parameters.Visible = false;     
                }
            }

            // Set the service type based on whatever server type was found or requested
            this.ServiceType = ServiceTypeName;

            // The session ServiceType is set just above. ValidateServiceName checks names against
            // it until ChangeServiceType replaces it.
            this.LoadServiceTypeDropDown();

            // RegisterInitialJavascript reads CurrentService from session, so it has to run after
            // one of the branches above has stored it.
            RegisterInitialJavascript();
        }
    }

    /// <summary>
    /// On the first request, passes control client IDs and config data to the client scripts.
    /// Placeholders {3} and {4} are inserted unquoted because they are already JavaScript array and
    /// object literals. All the others are wrapped in single quotes as strings.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string clientScript = @"                                                                        
                        ServiceWizard.FileBrowserComponentID = '{0}'; 
                        ServiceWizard.ServiceTypeDropDownClientID = '{1}';   
                        ExtensionConfigurator.FileBrowserComponentID = '{2}';
                        ServiceWizard.ImageServerFileFormats = {3};
                        FileExtensionValidator.FileExtensionMapping = {4};
                        ExtensionConfigurator.LblAlwaysEnabled = '{5}';
                        ServiceWizard.InputDirectory = '{6}';
                        ";

            string scriptToAdd = string.Format(clientScript,
                                        gdbBrowser.ClientID,
                                        ServiceGeneralUC.ServicesDropDown.ClientID,
                                        sldBrowser.ClientID,
                                        getImageServerFileFormats(),
                                        getFileExtensionMapAsJSON(),
                                        Resources.ManagerResources.LblAlwaysEnabled,
                                        getInputDirectory()
                                        );

            // The "ClientIDs" key differs from the "StartupScript" key used in
            // RegisterInitialJavascript, so both blocks are registered. The true flag makes
            // ASP.NET wrap this one in script tags.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "ClientIDs", scriptToAdd, true);
        }
    }

    /// <summary>
    /// Serializes the provider's mapping from server object type to file extensions. The result
    /// becomes FileExtensionValidator.FileExtensionMapping on the client.
    /// </summary>
    private string getFileExtensionMapAsJSON()
    {
        System.Web.Script.Serialization.JavaScriptSerializer serializer =
            new System.Web.Script.Serialization.JavaScriptSerializer();

        string jsonString = serializer.Serialize(ServerManagerFactory.GetFileExtensionProvider().GetServerObjectTypeFileExtensionMapping());

        return jsonString;
    }

    /// <summary>
    /// Builds a JavaScript array literal by hand. Once anything follows the opening bracket the
    /// length exceeds 1, so every item after the first is preceded by a comma. Example: ".tif" and
    /// ".img" give "['.tif','.img']", and an empty list gives "[]".
    /// </summary>
    private string getImageServerFileFormats()
    {
        StringBuilder builder = new StringBuilder("[");

        List<string> imageExtensions = ServerManagerFactory.GetFileExtensionProvider().GetFileExtensionsForServerObjectType("ImageServer");
        foreach (string ie in imageExtensions)
        {
            if (builder.Length > 1)
            {
                builder.Append(",");
            }

            builder.AppendFormat("'{0}'", ie);
        }

        builder.Append("]");

        string ret = builder.ToString();

        return ret;
    }

    /// <summary>
    /// Returns the path of the first Input-type directory with each backslash doubled. The value
    /// lands inside a single-quoted JavaScript string, so C:\in is written as C:\\in and read back
    /// by the browser as C:\in. No directories, or any exception from the manager, yields an empty
    /// string.
    /// </summary>
    private string getInputDirectory()
    {
        try
        {
            IDirectoryManager manager = ServerManagerFactory.GetDirectoryManager();
            IDirectoryInfo[] directories = manager.GetDirectories(DirectoryTypeEnum.Input);
            if (directories != null && directories.Length > 0)
            {
                return directories[0].Path.Replace("\\","\\\\");
            }
        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs when the user picks another type in the drop-down. It replaces the session ServiceType
    /// and CurrentService with a fresh instance of that type, discarding the earlier object, and
    /// sends the instance's JSON back as ServiceWizard.ServiceInfo.
    /// </summary>
    protected void ChangeServiceType(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string serviceTypeName = btn.CallbackArguments["serviceType"];
        ServiceType = serviceTypeName;

        IServiceInfo info = servicesManager.CreateNewServiceInstance(serviceTypeName);
        CurrentService = info;
        string JSONstring = info.GetAsJSONString();
        string Script = string.Format("ServiceWizard.ServiceInfo = {0};",JSONstring);

        btn.CallbackResults.Add(new CallbackResult(null,null,"javascript",Script));
    }

    /// <summary>
    /// Stores the chosen radio option in session when one is supplied. A missing retrieveMapService
    /// argument converts to false.
    /// </summary>
    protected void TrackRadioOptionChange(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        //<param name="option">Specifies the radio option of the form: 1,2,or 3</param>
        string option = btn.CallbackArguments["option"];
        //<param name="serviceName">Name of the Service</param>
        string serviceName = btn.CallbackArguments["serviceName"];
        //If switching to the second option, should return the name of the corresponding map service
        //that is publishing the GP service as map or image service which is then used to retrieve the current extent
        bool retrieveMapService = Convert.ToBoolean(btn.CallbackArguments["retrieveMapService"]);

        if (!string.IsNullOrEmpty(option))
        {
            int intOption = Convert.ToInt32(option);
            this.RadioOption = intOption;
            
            // The default script calls the client function with no argument. Only when a MapServer
            // service with the same name is found does the call carry that service's name. A
            // failed lookup is swallowed and the argument-less call is sent.
            if (retrieveMapService)
            {
                string scriptToAdd = "ServiceWizard.ShowMapServiceForGPService();";

                // NIM057133 -- Add this GP Service using map service option for drawn extent task
                // See if there is a corresponding map service for this GP service
                IServiceInfo si = null;
                try
                {
                    si = servicesManager.GetService(serviceName, "MapServer");
                    scriptToAdd = string.Format("ServiceWizard.ShowMapServiceForGPService('{0}');", si.Name);
                }
                catch
                {
                }

                btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", scriptToAdd));
            }
        }           
    }

    /// <summary>
    /// Looks up the data frames of the given map document and sends them to the client as one
    /// comma-joined, single-quoted string. A missing path or a failed lookup adds nothing for the
    /// frames.
    /// </summary>
    protected void RetrieveDataFramesForMapDocument(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string pathToMapDocument = btn.CallbackArguments["mappath"];
        if (!string.IsNullOrEmpty(pathToMapDocument))
        {
            try
            {
                IMapDocumentInfoProvider mapDocumentInfo = ServerManagerFactory.GetMapDocumentInfoProvider();
                string[] dataFrames = mapDocumentInfo.GetMapDataFrames(pathToMapDocument);
                string strDataFrames = string.Join(",", dataFrames);
                string scriptToAdd = string.Format("ServiceWizard.AddMapLayerDataFrames('{0}');", strDataFrames);
                btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", scriptToAdd));
            }
            catch
            {
            }
        }

        // Added outside the if and the try, so the change-data-frame button is re-enabled on every
        // call, including failed or empty ones.
        btn.CallbackResults.Add(new CallbackResult(null,
            null, "javascript", string.Format("$get('{0}').disabled=false;", ServiceParametersUC.ChangeDataFrameButton.ClientID)));
    }

    /// <summary>
    /// Sets ServiceWizard.ServiceInfo.DataFrame on the client to the document's active data frame.
    /// A missing path or any exception sends nothing back.
    /// </summary>
    protected void RetrieveActiveDataFrameForMapDocument(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        //Get the ActiveMap path from request
        string pathToMapDocument = btn.CallbackArguments["mappath"];

        if (!string.IsNullOrEmpty(pathToMapDocument))
        {
            try
            {
                IMapDocumentInfoProvider mapDocumentInfo = ServerManagerFactory.GetMapDocumentInfoProvider();
                string activeDataFrame = mapDocumentInfo.GetMapActiveDataFrame(pathToMapDocument);
                string Script = string.Format("ServiceWizard.ServiceInfo.DataFrame='{0}';", activeDataFrame);
                btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", Script));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Saves the property panel of the previously shown extension and loads the panel of the newly
    /// chosen one in a single round trip. When both are present, the save runs first: the extension
    /// manager turns the posted element values into properties and info, and both are written onto
    /// the matching extension of the session service. The new panel's HTML and script follow, then
    /// one script that sets the IDs to monitor, records the saved values on the client and, if
    /// requested, continues the finish.
    /// </summary>
    protected void LoadSavePropertyConfigurator(object sender, EventArgs e)
    {
        IExtensionManager em =  ServerManagerFactory.GetExtensionManager();

        CallbackButton btn = sender as CallbackButton;

        //<param name="serviceName">Name of the Service</param>
        string serviceName = btn.CallbackArguments["serviceName"];

        //Add user's current folder to name if editing service in a folder
        string fullServiceName = serviceName; 
        // Same folder prefixing as Page_Load: a name that already contains '/' is used as given.
        if (!string.IsNullOrEmpty(UserCurrentFolder) && serviceName.IndexOf('/') < 0)
        {
            fullServiceName = string.Format("{0}/{1}", UserCurrentFolder, serviceName);
        }

        //<param name="serviceType">Type of service</param>
        string serviceType = btn.CallbackArguments["serviceType"];

        // <param name="extensionTypeName">Extension type Name</param>
        string extensionTypeName = btn.CallbackArguments["extensionTypeName"];

        //<param name="prevExt">Previous Selected extension Name</param>
        string prevExtType = btn.CallbackArguments["prevExt"];

        // Both enabled flags stay false when their argument is missing or empty, instead of being
        // passed to Convert.ToBoolean.
        bool prevExtEnabled = false;
        // NIM066193 -- Can have 2 SD extensions, but only 1 of each type, hence the Arc prefix have enabled attribute false
        if(!string.IsNullOrEmpty(btn.CallbackArguments["prevExtEnabled"]))
        {
            prevExtEnabled = Convert.ToBoolean(btn.CallbackArguments["prevExtEnabled"]);            
        }

        bool enabled = false;
        if (!string.IsNullOrEmpty(btn.CallbackArguments["enabled"]))
        {
            enabled = Convert.ToBoolean(btn.CallbackArguments["enabled"]);
        }
         

        //<param name="request">To check which panel to show</param>
        string request = btn.CallbackArguments["request"];

        string SOMHost = ServerManagerFactory.GetSOMServerHost();

        // When finish is requested, the finish call is placed last in the final script, so it runs
        // after the previous extension's values have been recorded on the client.
        string finishingString = Convert.ToBoolean(btn.CallbackArguments["finish"]) ?
                                    "ServiceWizard.InitiateWizardFinish();" : string.Empty;

        // code for the previous extension

        // sample $get("39909X478X2224").value = 0.0004; $get("39909X478X2235").value = 0.0003; 
        System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
        // Parses the request JSON, an object of element IDs and values, into a dictionary and
        // flattens it into the NameValueCollection the extension manager reads.
        Dictionary<string, object> dict = ser.DeserializeObject(request) as Dictionary<string, object>;
        NameValueCollection ClientIDsAndValue = JSONHelper.GetNameCollectionFromDictionaryObject(dict);

        string ServicesRoot = AGSInstanceUtil.GetServicesRoot();

        //<param name="config">configuration object</param>
        NameValueCollection config = new NameValueCollection();

       
        // Both collections start empty. When there is no previous extension they stay empty, and
        // the final script then carries no save call.
        NameValueCollection info = new NameValueCollection();

        if (!string.IsNullOrEmpty(prevExtType))
        {
            // get the previous extension's name
            IExtensionInfo prevExt = this.CurrentService.FindExtensionByName(prevExtType);
            // Returns the server object properties and fills info through the out parameter. Both
            // are assigned to the extension found on the session CurrentService, so FinishWizard
            // later works on the updated object.
            config = em.SaveExtensionPropertyPanel(prevExt, prevExtEnabled, ClientIDsAndValue,out info, ServicesRoot, fullServiceName, serviceType);
            prevExt.Properties = config;
            prevExt.Info = info;
        }

        string scriptToAdd = string.Empty;

        if (!string.IsNullOrEmpty(extensionTypeName))
        {
            IExtensionInfo ext = this.CurrentService.FindExtensionByName(extensionTypeName);           

            //<param name="config">configuration object</param>
            ExtensionPropertiesMessage extMessage = em.GetExtensionPropertyPanelHTML(ext, enabled, ServicesRoot, fullServiceName, serviceType);

            string html = extMessage.html;

            // Replaces the inner content of the ExtensionPropertyPage div with the new panel's
            // HTML. The panel's own script is sent as a separate result right after it.
            btn.CallbackResults.Add(new CallbackResult("div", "ExtensionPropertyPage", "innercontent", html));
            btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", extMessage.javascript));

            string sIds = ser.Serialize(extMessage.ids);
            // The serialized ID list tells the client which input elements of the new panel to
            // watch.
            scriptToAdd = string.Format("ExtensionConfigurator.IDsToMonitor = {0};", sIds);
        }

        string finalScript = string.Empty;
        if (!string.IsNullOrEmpty(prevExtType))
        {
            string serializedSOMProperties = JSONHelper.NameValueCollectionToJSONString(config);            
            string serializedProperties = JSONHelper.NameValueCollectionToJSONString(info);
            // The previous extension's type is passed as a quoted string, while config and info
            // are passed as JSON objects built by JSONHelper.
            finalScript = string.Format("ExtensionConfigurator.SavePropertiesForExtension('{0}',{1},{2});", prevExtType, serializedSOMProperties, serializedProperties);
        }                

        // Fixed order: set the monitored IDs, then save the previous extension, then the optional
        // finish. Any missing part contributes an empty string.
        string finalJavaScriptString = string.Format("{0}{1}{2}", scriptToAdd, finalScript, finishingString);
        btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", finalJavaScriptString));
    }

    /// <summary>
    /// Produces one of three client outcomes: name required, name invalid, or name already taken
    /// for the session ServiceType. A name that passes all three checks clears the error and moves
    /// the wizard to the next step after a delay.
    /// </summary>
    protected void ValidateServiceName(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string serviceName = btn.CallbackArguments["name"];
        string script = string.Empty;

        if (string.IsNullOrEmpty(serviceName))
        {
            script = string.Format("ServiceWizard.DisplayServiceNameError('{0}');", ManagerResources.NameRequired);
        }
        else if (!ServiceNameValidator.isValidServiceName(serviceName))
        {
            script = string.Format("ServiceWizard.DisplayServiceNameError('{0}');", ManagerResources.InvalidServiceName);
        }
        else
        {
            string SOMHost = ServerManagerFactory.GetSOMServerHost();
            string name = serviceName;
            string serviceType = this.ServiceType;

            if (servicesManager.DoesServiceAlreadyExist(name, serviceType))
            {
                string errorMessage = ManagerResources.ServiceResourceErrMsg3;
                // A duplicate GeometryServer gets its own message instead of the generic one.
                if (string.Compare(serviceType, "GeometryServer") == 0)
                {
                    errorMessage = ManagerResources.GeometryServiceExists;
                }

                // Passed through Utility.MakeStringJavascriptSafe before it goes inside the single
                // quotes of the error call.
                errorMessage = Utility.MakeStringJavascriptSafe(errorMessage);
                script = string.Format("ServiceWizard.DisplayServiceNameError('{0}');", errorMessage);
            }
            else
            {
                script = "ServiceWizard.ClearServiceNameError();ServiceWizard.GoToNextStepWithDelay();";
            }
        }

        btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", script));
    }

    /// <summary>
    /// Checks run in order: empty name, then existence on disk for any type except GeocodeServer,
    /// then the calling button's ID. The ID decides the next move: advance, finish, or only clear
    /// errors. An invalid resource never reaches the button check.
    /// </summary>
    protected void ValidateResource(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string resourceFileName = btn.CallbackArguments["resourceFileName"];
        string serviceType = btn.CallbackArguments["currentServiceType"];
        string script = string.Empty;

        if (string.IsNullOrEmpty(resourceFileName))
        {
            // string.Format with no arguments returns the text unchanged; DisplayResourceNameError
            // is passed to the client as a function or value reference, not as a string.
            script = string.Format("ServiceWizard.ValidationError(DisplayResourceNameError);");
        }
        else if ((serviceType != "GeocodeServer") && (!DoesResourceFileExist(resourceFileName)))
        {
            script = string.Format("ServiceWizard.ValidationError(DisplayResourcePathError);");
        }
        else if (btn.ID == "btnValidateResourceBeforeNext")
        {
            script = "ClearAllErrors();ServiceWizard.GoToNextStepWithDelay();";
        }
        else if (btn.ID == "btnValidateResourceBeforeFinish")
        {
            script = "ClearAllErrors();ServiceWizard.FinishWizardWithDelay();";
        }
        else
        {
            script = "ClearAllErrors()";
        }

        btn.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
    }

    /// <summary>
    /// Merges the client's JSON into the session CurrentService, then updates the existing service
    /// (edit) or adds a new one. Any exception in the merge, the cache step, the status query, or
    /// the add and start path skips to OnPublishFail with the escaped message. A failure during the
    /// stop, update and restart sequence is caught separately and shown as an alert, after which
    /// OnSuccessfulPublish is still sent.
    /// </summary>
    protected void FinishWizard(object sender, EventArgs e)
    {
        string finalScript = string.Empty;
        CallbackButton btn = sender as CallbackButton;
        string serviceParameters = btn.CallbackArguments["service"];
        string serviceType = btn.CallbackArguments["serviceType"];
        bool isEdit = Convert.ToBoolean(btn.CallbackArguments["isEdit"]);
        bool startService = Convert.ToBoolean(btn.CallbackArguments["start"]);
		//Folder name to store service.
        string currentFolder = btn.CallbackArguments["currentFolder"];
		
        JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
        Dictionary<string, object> dict = ser.DeserializeObject(serviceParameters) as Dictionary<string, object>;

        IExtensionManager em = ServerManagerFactory.GetExtensionManager();
        try
        {
            // Overwrites the session service's settings with the posted values; extension settings
            // are resolved through the extension manager.
            this.CurrentService.GetFromJSONStringDictionary(dict, em);

           //For edit only, check if MapServer has cached data and phase CacheStateProperties.xml
            if (isEdit)
            {
                // Name and type are read after the merge, so they reflect what the user submitted.
                string serviceName = this.CurrentService.Name;
                string serverObjectTypeName = this.CurrentService.TypeName;
                string writeCacheStateMessage = string.Empty;
                if (string.Compare(this.CurrentService.TypeName, "MapServer") == 0)
                {
                    IMapServicesCacheManager mapsvcCacheMgr = ServerManagerFactory.GetMapServicesCacheManager();
                    bool serviceTilingSchemeExists = false;
                    bool serviceIsCached = false;
   
                    // The tiling-scheme flag is captured before the cache state is written. The
                    // alerts below therefore appear only when no scheme existed before this save.
                    mapsvcCacheMgr.GetTilingSchemeInfoForMapService(serviceName, out serviceTilingSchemeExists, out serviceIsCached, false);
                    IMapServiceInfo mapsvc = this.CurrentService as IMapServiceInfo;
                  
                    // for now, write the mapServices cachestateproperties if the service is cached in dynamic mode
                    if (mapsvc.IsCached && mapsvc.TilingScheme != null)
                    {
                        // get the source CacheDir that points to location where the cached tiles are currently located
                        string sourceCacheDir = ((IServiceInfo)mapsvc).SOMCacheDir;
                        
                        // write it out (overwrite the file without warning if file already exist)
                        bool cacheDirSet = mapsvcCacheMgr.WriteCacheStateProperties(this.CurrentService.Name, sourceCacheDir,
                                                                                  mapsvc.TilingScheme, out writeCacheStateMessage);
                        // After a successful write, a service that had no tiling scheme before
                        // gets an alert whose text depends on CacheOnDemand. A failed write shows
                        // the manager's message in an alert instead.
                        if (cacheDirSet)
                        {
                            if (!serviceTilingSchemeExists)
                            {
                                if (mapsvc.CacheOnDemand)
                                {
                                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", Resources.ManagerResources.CachingMessage_OnDemand)));
                                }
                                else
                                {
                                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", Resources.ManagerResources.CachingMessage_NotOnDemand)));
                                }
                            }
                        }
                        else
                        {
                            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", writeCacheStateMessage)));
                        }
                    }
                }

                // update based on new parameters
                ServiceStatusEnum status = servicesManager.GetServiceStatus(serviceName, serverObjectTypeName);
                // The restart sequence follows the current status. A started service is stopped,
                // updated and started. A paused service is stopped, updated, started and paused
                // again, so it ends in its old state. Any other status gets only an update and
                // stays as it was.
                try
                {
                    if (status == ServiceStatusEnum.Started)
                    {
                        servicesManager.StopService(serviceName, serverObjectTypeName);
                        servicesManager.UpdateService(this.CurrentService);
                        servicesManager.StartService(serviceName, serverObjectTypeName);
                    }
                    else if (status == ServiceStatusEnum.Paused)
                    {
                        servicesManager.StopService(serviceName, serverObjectTypeName);
                        servicesManager.UpdateService(this.CurrentService);
                        servicesManager.StartService(serviceName, serverObjectTypeName);
                        servicesManager.PauseService(serviceName, serverObjectTypeName);
                    }
                    else
                    {
                        servicesManager.UpdateService(this.CurrentService);
                    }
                }
                catch (Exception ex2)
                {
                    // The exception is reported but not rethrown, so the outer block still reports
                    // a successful publish.
                    string message = string.Format(Resources.ManagerResources.ServiceRestartFailed, ex2.Message);
                    message = Utility.MakeStringJavascriptSafe(message);
                    string restartMessage = string.Format("alert('{0}');",message);
                    btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", restartMessage));
                }
            }
            else
            {
                // A new service is placed in the folder sent by the client (currentFolder), not in
                // UserCurrentFolder. A name that already contains '/' is kept as it is.
                if (!string.IsNullOrEmpty(currentFolder) && !CurrentService.Name.Contains("/"))
                {
                    CurrentService.Name = string.Format("{0}/{1}", currentFolder, CurrentService.Name);
                }

                // Adds the service, then starts it only when the client asked for it, using the
                // possibly prefixed name.
                servicesManager.AddService(CurrentService);
                if (startService)
                {
                    servicesManager.StartService(CurrentService.Name, CurrentService.TypeName);
                }
            }

            finalScript = "ServiceWizard.OnSuccessfulPublish();";
        }
        catch (Exception ex)
        {
            string message = Utility.MakeStringJavascriptSafe(ex.Message);
            finalScript = string.Format("ServiceWizard.OnPublishFail('{0}');", message);
        }

        // Added after any alerts from the edit path, so the outcome script is the last result the
        // client receives.
        btn.CallbackResults.Add(new CallbackResult(null,null,"javascript",finalScript));

    }

    /// <summary>
    /// Fills the Summary tab from a separate instance built from the posted JSON. The session
    /// CurrentService is not touched, so viewing the summary changes nothing that FinishWizard will
    /// save.
    /// </summary>
    protected void GetServiceSummary(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string serviceParameters = btn.CallbackArguments["service"];
        string serviceType = btn.CallbackArguments["serviceType"];

        JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();

        Dictionary<string, object> dict = ser.DeserializeObject(serviceParameters) as Dictionary<string, object>;

        IServiceInfo info = servicesManager.CreateNewServiceInstance(serviceType);
        IExtensionManager em = ServerManagerFactory.GetExtensionManager();
        info.GetFromJSONStringDictionary(dict, em);


        btn.CallbackResults.Add(new CallbackResult(lblName, "innercontent", new object[]{info.Name}));
        btn.CallbackResults.Add(new CallbackResult(lblType, "innercontent",
            new object[] { GetTypeDisplayName(info.TypeName) }));
        btn.CallbackResults.Add(new CallbackResult(lblDescription, "innercontent",
            new object[] { info.Description }));
        btn.CallbackResults.Add(new CallbackResult(lblStartUpType, "innercontent",
            new object[] { info.StartupType.ToString() }));

        StringBuilder builder = new StringBuilder();
        builder.Append("<ul style='padding-left:0px; list-style-type:none'>");
        // Lists every service property as "key: value" in a bulleted list without bullets.
        foreach(string key in info.Properties.Keys)
        {
            builder.Append("<li style='padding-left:15px'>");
            builder.Append(key + ": " + info.Properties[key]);
            builder.Append("</li>");
        }

        if(serviceType == "MapServer")
        {
            // Applies only to a MapServer whose FilePath ends in .msd, compared ignoring case, so
            // ".MSD" also matches. The provider must assign both out values, so the initial
            // strings never reach the output.
            string mxd = info.Properties["FilePath"];
            if (mxd != null && mxd.EndsWith(".msd", true, System.Globalization.CultureInfo.InvariantCulture))
            {
                string antiAliasingMode = "None";
                string textAntialiasingMode = "Force";
                IMapDocumentInfoProvider provider = ServerManagerFactory.GetMapDocumentInfoProvider();
                provider.GetAntiAliasingValuesForMsd(mxd, out antiAliasingMode, out textAntialiasingMode);

                builder.Append("<li style='padding-left:15px'>");
                builder.Append(ManagerResources.AntiAliasingPrompt + " " + antiAliasingMode);
                builder.Append("</li>");

                builder.Append("<li style='padding-left:15px'>");
                builder.Append(ManagerResources.TextAntiAliasingPrompt + " " + textAntialiasingMode);
                builder.Append("</li>");
            }
        }

        builder.Append("</ul>");

        btn.CallbackResults.Add(new CallbackResult(literalParameters, "innercontent", new object[] { builder.ToString() }));

        btn.CallbackResults.Add(new CallbackResult(lblWebEnabled, "innercontent",
                                                            new object[] { info.WebEnabled.ToString() }));


        btn.CallbackResults.Add(new CallbackResult(lblWebCapabilities, "innercontent",
            new object[] { info.WebCapabilities }));

        StringBuilder builderProp = new StringBuilder();
        builderProp.Append("<ul style='padding-left:0px; list-style-type:none'>");
        // Starts at index 1, so the first extension in the list is never shown. Each later
        // extension appears only when it is enabled, followed by its Info entries.
        for (int i = 1, count = info.Extensions.Count; i < count; i++)
        {
            IExtensionInfo extInfo = info.Extensions[i];

            if (extInfo.Enabled)
            {
                builderProp.Append("<li>");
                builderProp.Append(extInfo.TypeName);


                builderProp.Append("<ul style='padding-left:0px; margin-bottom:0; list-style-type:none'>");
                foreach (string key in extInfo.Info.Keys)
                {
                    builderProp.Append("<li style='padding-left:15px'>");
                    builderProp.Append(key + ": " + extInfo.Info[key]);
                    builderProp.Append("</li>");
                }
                builderProp.Append("</ul>");

                builderProp.Append("</li>");
            }
        }
        builderProp.Append("</ul>");

        btn.CallbackResults.Add(new CallbackResult(literalCapabilities, "innercontent",
                                                            new object[] {builderProp.ToString() }));

        
        btn.CallbackResults.Add(new CallbackResult(lblIsPooled, "innercontent",
            new object[] {info.IsPooled.ToString()}));

        btn.CallbackResults.Add(new CallbackResult(lblMaxInstances, "innercontent",
            new object[] { info.MaxInstances.ToString() }));

        btn.CallbackResults.Add(new CallbackResult(lblMinInstances, "innercontent",
            new object[] { info.MinInstances.ToString() }));

        btn.CallbackResults.Add(new CallbackResult(lblMaxUsageTime, "innercontent", 
            new object[] { info.UsageTimeout.ToString() }));

        btn.CallbackResults.Add(new CallbackResult(lblMaxWaitTime, "innercontent",
            new object[] { info.WaitTimeout.ToString() }));

        btn.CallbackResults.Add(new CallbackResult(lblIsolationLevel, "innercontent",
            new object[] { info.IsolationLevel.ToString() }));

        btn.CallbackResults.Add(new CallbackResult(lblRecycleInterval, "innercontent",
            new object[] { info.RecycleInterval.ToString() + " " + ManagerResources.Seconds }));

        btn.CallbackResults.Add(new CallbackResult(lblRecycleStartTime, "innercontent",
            new object[] { info.RecycleStartTime.ToString("t", DateTimeFormatInfo.InvariantInfo) }));
    }

    /// <summary>
    /// Returns the map service's in-memory tiling scheme as JSON plus two flags. The flags are
    /// written as lowercase true and false because bool.ToString gives "True" and "False", which
    /// JavaScript does not accept as literals.
    /// </summary>
    protected void GetTilingSchemeInfo(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string serviceName = btn.CallbackArguments["servicename"];
        IMapServicesCacheManager cachingMgr = ServerManagerFactory.GetMapServicesCacheManager();
        bool tilingSchemeExists = false;
        bool serviceIsCached = false;
        ITilingSchemeInfo in_memory_tiling_scheme = cachingMgr.GetTilingSchemeInfoForMapService(serviceName, 
                                                out tilingSchemeExists, out serviceIsCached, true);

        System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
        string serializedTilingScheme = serializer.Serialize(in_memory_tiling_scheme);

        string tilingSchemeExists_str = (tilingSchemeExists) ? "true" : "false";
        string serviceIsCached_str = (serviceIsCached) ? "true" : "false";
        string script = string.Format("TilingScheme = {0};ServiceCachedCheck({1},{2});", serializedTilingScheme, tilingSchemeExists_str, serviceIsCached_str);
        btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", script));
    }

    /// <summary>
    /// Sends the cache manager's suggested scale levels to OnSuggestedScaleLevelsLoad as a JSON
    /// array of numbers.
    /// </summary>
    protected void GetSuggestedScaleLevels(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string inMemoryServiceName = btn.CallbackArguments["servicename"];
        string numlevelsarg = btn.CallbackArguments["numlevels"];
        int numLevels = 2;
        int.TryParse(numlevelsarg, out numLevels);

        IMapServicesCacheManager cachingMgr = ServerManagerFactory.GetMapServicesCacheManager();
        List<double> suggestedScales = cachingMgr.GetSuggestedCacheLevels(inMemoryServiceName, numLevels);

        System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
        string serializedList = serializer.Serialize(suggestedScales);

        string script = string.Format("OnSuggestedScaleLevelsLoad({0});", serializedList);
        btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", script));
    }
		
	#endregion

	#region Helper Functions

    /// <summary>
    /// Maps a type name to its display name by exact, case-sensitive match against the types the
    /// extension manager reports.
    /// </summary>
    private string GetTypeDisplayName(string name)
    {
        IExtensionManager em =  ServerManagerFactory.GetExtensionManager();
        List<IServerObjectType> autoTypes = em.GetServerObjectTypes();
        string displayName = autoTypes.Find(o => o.Name.Equals(name)).DisplayName;
        return displayName;                    
    }

    /// <summary>
    /// Loads the Services Drop Down
    /// </summary>
    private void LoadServiceTypeDropDown()
    {
        // Binds the sorted server object types to the drop-down, showing DisplayName and posting
        // Name. It preselects the type from the request and sends later changes to the client
        // handler.
        IExtensionManager em = ServerManagerFactory.GetExtensionManager();
        List<IServerObjectType> autoTypes = em.GetServerObjectTypes();
        autoTypes.Sort();

        DropDownList categories = ServiceGeneralUC.ServicesDropDown;
        categories.DataSource = autoTypes;
        categories.DataTextField = "DisplayName";
        categories.DataValueField = "Name";
        categories.DataBind();
        Utility.SelectDropDownListItemByValue(categories, ServiceTypeName);
        categories.Attributes["onchange"] = "ServiceWizard.OnChangeServiceType(this);";
    }

    /// <summary>
    /// Adds the startup js on the clientside
    /// </summary>
    private void RegisterInitialJavascript()
    {

        // DropDown Extension on change is being handled
        // Add the rest on the client side javascript handlers

        btnPrevious.Attributes["onclick"] = "ServiceWizard.GoToPreviousStep();return false;";
        // Returning false stops the browser's own postback. Moving between steps and finishing go
        // through client validation and callbacks.
        btnNext.Attributes["onclick"] = "ServiceWizard.ValidateBeforeNextStep();return false;";
        btnFinish.Attributes["onclick"] = "ServiceWizard.ValidateBeforeFinish();return false;";

    
        System.Web.Script.Serialization.JavaScriptSerializer serializer =
            new System.Web.Script.Serialization.JavaScriptSerializer();

        // Serializes the session service, which becomes ServiceWizard.ServiceInfo on the client.
        string obj = this.CurrentService.GetAsJSONString();

        string isEditMode = (!IsNewServiceWizard)? "true" : "false";

        IServerDirectoryManager sdm = ServerManagerFactory.GetServerDirectoryManager();
        IServerDirectoryInfo[] serverDirs = sdm.GetDirectories();
        // The server directories are serialized as a JSON array for
        // ServiceWizard.ServerDirectories.
        string serverDirString = serializer.Serialize(serverDirs);

        string serviceName = this.ServiceName;
        // Applies the folder prefix to the name sent to the client: folder "A" and name "Roads"
        // give "A/Roads".
        if (!string.IsNullOrEmpty(UserCurrentFolder) && serviceName.IndexOf('/') < 0)
        {
            serviceName = string.Format("{0}/{1}", UserCurrentFolder, serviceName);
        }

        // Placeholders {0}, {21} and {28} hold serializer output, which already has its own
        // quotes, and are left unquoted. {1}, {20} and {2} are inserted as a raw object, a raw
        // array and a bare true or false. Every other placeholder holds a resource string wrapped
        // in single quotes.
        string clientScript = @"
                        ServiceWizard.CurrentServiceType = {0};
                        ServiceWizard.ServiceInfo = {1};
                        ServiceWizard.IsEditMode = {2};
                        Constants.MapServicePrompt = '{3}';
                        Constants.GlobeServicePrompt = '{4}';
                        Constants.GDBInstruction = '{5}';
                        Constants.GeocodeServicePrompt = '{6}';
                        Constants.ImageServicePrompt = '{7}';
                        Constants.GPServicePrompt = '{8}';
                        Constants.GPToolboxOption = '{9}';
                        Constants.MapDocumentOption = '{10}';
                        Constants.GDBOption = '{11}';                        
                        Constants.GPToolboxPrompt = '{12}';
                        Constants.MapDocumentPrompt = '{13}';
                        Constants.GDBPrompt = '{14}';
                        Constants.GeoDataServicePrompt = '{15}';    
                        Constants.ActiveDataFrameString = '{16}';     
                        Constants.ImageReturnTypeMIMEOnly = '{17}';
                        Constants.ImageReturnTypeMIMEPlusURL = '{18}'; 
                        Constants.ServerDirectoryNone = '{19}';
                        ServiceWizard.ServerDirectories = {20};     
                        ServiceWizard.ServiceName = {21};   
                        ServiceWizard.ServicesRoot = '{22}'; 
                        Constants.ResourceNameRequired = '{23}';
                        Constants.JobDirRequired = '{24}';
                        Constants.CacheDirRequired = '{25}';    
                        Constants.EnableWebAccess = '{26}';
                        Constants.WebAccess = '{27}';   
                        ServiceWizard.CurrentFolder = {28};
                        Constants.ResourcePathInvalid = '{29}';
                        Constants.AddNewService = '{30}';
                        Constants.General = '{31}';
	                    Constants.Parameters = '{32}';
	                    Constants.Capabilities = '{33}';
	                    Constants.Pooling = '{34}';
	                    Constants.Processes = '{35}';
	                    Constants.Summary = '{36}';
                    ";

            string scriptToAdd = string.Format(clientScript,
                                            serializer.Serialize(this.ServiceTypeName),
                                            obj,
                                            isEditMode,
                                            Resources.ManagerResources.MapDocumentPrompt,
                                            Resources.ManagerResources.GlobeDocumentPrompt,
                                            Resources.ManagerResources.ServiceParametersLabel3, //instruction on gdb raster catalog
                                            Resources.ManagerResources.LocatorNamePrompt,
                                            Resources.ManagerResources.ImageDataSourcePrompt,
                                            Resources.ManagerResources.ServiceParametersLabel4,
                                            Resources.ManagerResources.ServiceParametersOption3,
                                            Resources.ManagerResources.ServiceParametersOption2,
                                            Resources.ManagerResources.ServiceParametersOption1,
                                            Resources.ManagerResources.ToolboxPrompt,
                                            Resources.ManagerResources.MapDocumentPrompt,
                                            Resources.ManagerResources.GeodatabasePrompt,
                                            Resources.ManagerResources.GeodatabasePrompt,
                                            Resources.ManagerResources.ActiveDataFrame,

                                            Resources.ManagerResources.MIMEOnly,
                                            Resources.ManagerResources.MIMEAndURL,

                                            Resources.ManagerResources.None,
                                            serverDirString,

                                            serializer.Serialize(serviceName),
                                            AGSInstanceUtil.GetServicesRoot(),
                                            Resources.ManagerResources.ServiceParametersErrMsg1, //for resources
                                            Resources.ManagerResources.ServiceParametersErrMsg2, // for job 
                                            Resources.ManagerResources.ServiceParametersErrMsg3, // for cache
                                            Resources.ManagerResources.EnableWebAccess,
                                            Resources.ManagerResources.WebAccess,
                                            serializer.Serialize(this.UserCurrentFolder),
                                            Resources.ManagerResources.ServiceParametersErrMsg4,
                                            Resources.ManagerResources.AddNewService,
                                            Resources.ManagerResources.General,

                                            Resources.ManagerResources.Parameters,
                                            Resources.ManagerResources.Capabilities,
                                            Resources.ManagerResources.Pooling,
                                            Resources.ManagerResources.Processes,
                                            Resources.ManagerResources.Summary
                                            );

            // The "StartupScript" key keeps this block separate from the "ClientIDs" block
            // registered in Page_PreRender; the true flag adds the script tags.
            Page.ClientScript.RegisterStartupScript(this.GetType(),"StartupScript", scriptToAdd,true);        

    }

    /// <summary>
    /// Any resource text containing "SERVER=", in any letter case, is accepted without a file
    /// check. Otherwise the path is cut right after the first .gdb, .mdb or .sde found, tried in
    /// that order, so that the container is checked. Example: C:\data\city.gdb\roads is checked as
    /// C:\data\city.gdb. The result is true when that path exists as a directory or a file on the
    /// web server.
    /// </summary>
    private bool DoesResourceFileExist(string resourceFileName)
    {
        if (resourceFileName.IndexOf("SERVER=", StringComparison.InvariantCultureIgnoreCase) > -1)
        {
            return true;
        }

        int index = -1;
        string fileToCheck;
        
        if ((index = resourceFileName.IndexOf(".gdb",StringComparison.InvariantCultureIgnoreCase)) > -1)
        {
            fileToCheck = resourceFileName.Substring(0, index + 4);
        }
        else if ((index = resourceFileName.IndexOf(".mdb", StringComparison.InvariantCultureIgnoreCase)) > -1)
        {
            fileToCheck = resourceFileName.Substring(0, index + 4);
        }
        else if ((index = resourceFileName.IndexOf(".sde", StringComparison.InvariantCultureIgnoreCase)) > -1)
        {
            fileToCheck = resourceFileName.Substring(0, index + 4);
        }
        else
        {
            fileToCheck = resourceFileName;
        }

        return (System.IO.Directory.Exists(fileToCheck)) || System.IO.File.Exists(fileToCheck);

    }
        
	#endregion

	#region Properties
    
    /// <summary>
    /// The startup type isn't being manipulated in this page, so if caption becomes available by the API
    /// this property isn't needed
    /// </summary>
    private string StartupType
    {
        // Reports AutoStart for a new service and the session service's own startup type when
        // editing.
        get
        {
            if (IsNewServiceWizard)
            {
                return StartupTypeEnum.AutoStart.ToString();
            }
            else
            {
                return this.CurrentService.StartupType.ToString();
            }
        }
    }
  
    /// <summary>
    /// Checks if user is making a new service of editing an existing one
    /// </summary>
    private bool IsNewServiceWizard
    {
        get
        {
            // The request's Service value alone decides the mode: absent or empty means a new
            // service.
            return string.IsNullOrEmpty(Request["Service"]);
        }
    }


    /// <summary>
    /// The name of the existing service if this wizard was used to edit a service
    /// and not create a new service
    /// </summary>
    private string ServiceName
    {
        get
        {
            return ((!string.IsNullOrEmpty(Request["Service"]))?Request["Service"] : string.Empty);
        }
    }

    /// <summary>
    /// The name of the service type 
    /// </summary>
    private string ServiceTypeName
    {
        get
        {
            // Falls back to MapServer when the request names no type.
            return (!string.IsNullOrEmpty(Request["Type"])) ? Request["Type"] : "MapServer";
        }
    }

    private string ServiceType
    {
        get
        {
            // Written by Page_Load and ChangeServiceType and read by ValidateServiceName, so it
            // follows the type chosen in the drop-down rather than the one in the request.
            return Session["ServiceWizardServiceType"] as string;
        }
        set
        {
            Session["ServiceWizardServiceType"] = value;
        }
    }

    /// <summary>
    /// current folder which User uses to publish service
    /// </summary>
    private string CurrentFolder
    {
        get
        {
            return (!string.IsNullOrEmpty(Request["Folder"])) ? Request["Folder"] : string.Empty;
        }
    }

    /// <summary>
    /// User's current folder to store or get service 
    /// </summary>
    private string UserCurrentFolder
    {
        get
        {
            // Precedence: the Folder value in the request, then the folder remembered in session,
            // then an empty string. The setter writes only the session entry.
            if (!string.IsNullOrEmpty(CurrentFolder))
            {
                return CurrentFolder;
            }
            else if (!string.IsNullOrEmpty(Session[FolderSessionConst] as string))
            {
                return Session[FolderSessionConst] as string;
            }
            else
            {
                return string.Empty;
            }
        }

        set
        {
            Session[FolderSessionConst] = value;
        }
    }
    private IServiceInfo CurrentService
    {
        get
        {
            // Throws when nothing is stored under this key, for example when no first-load request
            // in this session has run Page_Load to create the service.
            IServiceInfo value = Session["ServiceWizardCurrentService"] as IServiceInfo;
            if (value == null)
            {
                throw new ApplicationException(
                    "Unable to retrieve service information from session state");
            }
            return value;
        }
        set
        {
            Session["ServiceWizardCurrentService"] = value;
        }
    }

    private int RadioOption
    {
        get
        {
            object option = Session["RadioOption"];
            // Returns 0 until TrackRadioOptionChange has stored an option.
            return (option!=null)? Convert.ToInt32(option) : 0;
        }
        set
        {
            Session["RadioOption"] = value;
        }
    }

	#endregion


    protected override string PageTitle
    {
        get
        {
            // A new service gets the "add new service" title with the General step name. Editing
            // shows the service name as given in the request.
            if (IsNewServiceWizard)
            {
                return ManagerResources.AddNewService + " - " + Resources.ManagerResources.General;
            }
            else
            {
                return ManagerResources.Editing + " " + ServiceName;
            }
        }
    }
}
