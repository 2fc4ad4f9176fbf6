using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ServerManager;
using System.Web.Script.Serialization;


public partial class GISServer_Directories : ManagerWebPage
{
    #region Members
    private const  int pageSize = 20;
    #endregion
	
    #region Properties

    #region Private Properties
    /// <summary>
    /// Shortcut reference to the Profile class
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }


    /// <summary>
    /// Shortcut reference to the ApplicationInstance -class
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion

    #endregion

    #region Eventhandlers
    /// <summary>
    /// Fills the drop down lists and registers the page script on the first request
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //load up the directories types in the dropdown lists 
            LoadDropDowns();

            //Attach the action for this UI initialization script on the webpage
            string js = string.Format(@"                        
                        ServerDirectoriesUIManager.ConfirmDeleteMessage = '{0}';  
                        ServerDirectoriesUIManager.AddNewDirectoryMessage = '{1}';
                        ServerDirectoriesUIManager.EditExistingDirectoryMessage = '{2}';
                                                ", Resources.ManagerResources.DirectoriesDeleteDirectoryQuestion, Resources.ManagerResources.AddNewServerDirectory,
                                                    Resources.ManagerResources.EditServerDirectory);
            Page.ClientScript.RegisterStartupScript(this.GetType(), "PageJavascript", js, true);

            //attach the confirmation message box for deletion of directory
            cmdDeleteDirectories.OnClientClick = "ServerDirectoriesUIManager.DeleteSelectedDirectories();return false;";
        }
    }
    #endregion

    #region Callback functions and related private functions
    /// <summary>
    /// Callback function to handle pagination operation
    /// </summary>
    protected void SwitchPageNumber(object sender, EventArgs e)
    {
        //Get the callback button that calls the function
        CallbackButton btn = sender as CallbackButton;

        //Retrieve the required callback arguments for the operation
        string dirTypeString = btn.CallbackArguments["dirtype"];
        // 9999 is kept when the "dirtype" argument names no DirectoryTypeEnum member;
        // RefreshDirectoryList then takes its default branch and lists server directories for that
        // value.
        DirectoryTypeEnum dtype = (DirectoryTypeEnum)9999;
        // Enum.IsDefined with a string is case-sensitive and matches member names only, so
        // "output" or a numeric string leaves the fallback in place; a null argument makes
        // IsDefined throw before any listing is built.
        if (Enum.IsDefined(typeof(DirectoryTypeEnum), dirTypeString))
        {
            dtype = (DirectoryTypeEnum)Enum.Parse(typeof(DirectoryTypeEnum), dirTypeString);
        }
        // Convert.ToInt32 returns 0 for a null argument, so a missing page number shows the first
        // page; a non-numeric string throws FormatException out of the callback.
        int pageNumber = Convert.ToInt32(btn.CallbackArguments["pageNum"]);

        //Update the results with the required page
        btn.CallbackResults.CopyFrom(RefreshDirectoryList(pageNumber, dtype));
    }

    /// <summary>
    /// Callback function to handle directory type change operation
    /// </summary>
    protected void SwitchDirectoryType(object sender, EventArgs e)
    {
        //Get the callback button that calls the function
        CallbackButton btn = sender as CallbackButton;

        //Retrieve the required callback arguments for the operation
        string dirTypeString = btn.CallbackArguments["dirtype"];
        // Same fallback as in SwitchPageNumber: an unknown type name leaves 9999, which the
        // listing treats through its default branch.
        DirectoryTypeEnum dtype = (DirectoryTypeEnum)9999;
        if (Enum.IsDefined(typeof(DirectoryTypeEnum), dirTypeString))
        {
            dtype = (DirectoryTypeEnum)Enum.Parse(typeof(DirectoryTypeEnum), dirTypeString);
        }
        // Page numbers are zero-based; RefreshDirectoryList clamps this value against the current
        // count before slicing.
        int pageNumber = Convert.ToInt32(btn.CallbackArguments["pageNum"]);

        //Update the results with the required page
        btn.CallbackResults.CopyFrom(RefreshDirectoryList(pageNumber, dtype));
    }

    /// <summary>
    /// Callback function to handle to add/edit directories
    /// </summary>
    protected void UpdateServerDirectories(object sender, EventArgs e)
    {
        //Get the callback button that calls the function
        CallbackButton btn = sender as CallbackButton;

        //Retrieve the required callback arguments for the operation
        string dirTypeString = btn.CallbackArguments["dirtype"];
        // With the fallback value the switch below takes its default branch, so the request is
        // treated as a server directory (output, cache or job) rather than an input directory.
        DirectoryTypeEnum dtype = (DirectoryTypeEnum)9999;
        if (Enum.IsDefined(typeof(DirectoryTypeEnum), dirTypeString))
        {
            dtype = (DirectoryTypeEnum)Enum.Parse(typeof(DirectoryTypeEnum), dirTypeString);
        }
        int pageNumber = Convert.ToInt32(btn.CallbackArguments["pageNum"]);
        // Convert.ToBoolean accepts "true"/"false" in any case and returns false for null, so a
        // missing flag is handled as an add.
        bool isEdit = Convert.ToBoolean(btn.CallbackArguments["isEdit"]);
        string dirDetails = btn.CallbackArguments["dir"];

        //Instantiate new javascript serializer object
        JavaScriptSerializer serializer = new JavaScriptSerializer();

        // Any failure, including deserialization, a refused add or a manager error, is reported to
        // the client through OnServerDirectoryOperationFailure instead of escaping the callback.
        try
        {
            switch (dtype)
            {
                // These labels share the default branch, so every type other than Input, including
                // the 9999 fallback, goes to the server directory manager.
                case DirectoryTypeEnum.Cache:
                case DirectoryTypeEnum.Job:
                case DirectoryTypeEnum.Output:
                default:
                    // The JSON in "dir" must map onto ServerDirectoryInfo; the type used for the
                    // capacity check comes from this payload, not from the "dirtype" argument.
                    ServerDirectoryInfo dirInfo = serializer.Deserialize<ServerDirectoryInfo>(dirDetails);
                    IServerDirectoryManager serverDirectoryManager = ServerManagerFactory.GetServerDirectoryManager();
                    if (isEdit)
                    {
                        //Update the value and save
                        serverDirectoryManager.UpdateDirectory(dirInfo);
                    }
                    else //this is a new request
                    {
                        //First check if the service can accept any more inputs given the directory type
                        if (!serverDirectoryManager.CanAddDirectory(dirInfo.Type))
                        {
                            // Thrown only so the catch below turns the resource text into the
                            // client error call; nothing is added when the limit is reached.
                            throw new Exception(Resources.ManagerResources.ServerDirectoryAddFailed);
                        }
                        else
                        {
                            serverDirectoryManager.AddDirectory(dirInfo);
                        }
                    }
                    break;

                case DirectoryTypeEnum.Input:
                    // Input directories are deserialized as DirectoryInfoBase; a null result (for
                    // example an empty "dir") does nothing here, yet the listing is still
                    // refreshed and success is reported.
                    DirectoryInfoBase obj = serializer.Deserialize<DirectoryInfoBase>(dirDetails);
                    if (obj != null)
                    {
                        IDirectoryManager directoryManager = ServerManagerFactory.GetDirectoryManager();
                        if (isEdit)
                        {
                            //Update the value and save
                            directoryManager.UpdateDirectory(obj);
                        }
                        else //this is a new request
                        {
                            //First check if the service can accept any more inputs given the directory type
                            if (!directoryManager.CanAddDirectory(obj.Type))
                            {
                                // The input limit message is the same text RefreshDirectoryList
                                // sends with the add button state for input directories.
                                throw new Exception(Resources.ManagerResources.InputDirectoryLimitMessage);
                            }
                            else
                            {
                                directoryManager.AddDirectory(obj);
                            }
                        }
                    }
                    break;
            }

            //Update the results with the required page of the directory listing
             btn.CallbackResults.CopyFrom(RefreshDirectoryList(pageNumber, dtype));

            // The success script is added only after the refreshed listing, so the client gets the
            // new rows and Directories before OnServerDirectoryOperationSuccess runs.
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript("ServerDirectoriesUIManager.OnServerDirectoryOperationSuccess();"));
        }
        catch (Exception ex)
        {
            // The message is escaped inside GetDirectoryUpdateError before it is placed in a
            // single-quoted script literal.
            btn.CallbackResults.Add(GetDirectoryUpdateError(ex.Message));
        }
    }
    
    /// <summary>
    /// Callback function to delete the directories
    /// </summary>
    protected void DeleteServerDirectories(object sender, EventArgs e)
    {
        //Get the callback button that calls the function
        CallbackButton btn = sender as CallbackButton;

        //Retrieve the required callback arguments for the operation
        string dirTypeString = btn.CallbackArguments["dirtype"];
        // Same fallback as the other callbacks; here it sends unknown types through the server
        // directory branch of the switch.
        DirectoryTypeEnum dtype = (DirectoryTypeEnum)9999;
        if (Enum.IsDefined(typeof(DirectoryTypeEnum), dirTypeString))
        {
            dtype = (DirectoryTypeEnum)Enum.Parse(typeof(DirectoryTypeEnum), dirTypeString);
        }
        int pageNumber = Convert.ToInt32(btn.CallbackArguments["pageNum"]);
        // "names" is a comma-separated list of directory names; empty entries are dropped by the
        // split below.
        string dirs = btn.CallbackArguments["names"];

        // An empty or missing list returns without adding any callback result, so the listing and
        // error display on the client stay as they were.
        if (!string.IsNullOrEmpty(dirs))
        {
            //who is using our services and what directories are they in use ?
            IServicesManager servicesManager = ServerManagerFactory.GetServicesManager();
            // All services are read once and passed to every in-use check so each name is tested
            // against the same list.
            IServiceInfo[] svcInfos = servicesManager.GetServices(null);

            //split multiple directory delete requests into seperate directory names
            string[] dirNames = dirs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            switch (dtype)
            {
                case DirectoryTypeEnum.Input:
                    IDirectoryManager directoryManager = ServerManagerFactory.GetDirectoryManager();
                    // When deletion is not allowed for the type the loop is skipped and no error
                    // is sent; the page is still refreshed and the error panel cleared.
                    if (directoryManager.CanDeleteDirectory(dtype))
                    {
                        //for each directory passed in, check if its in use and delete it
                        foreach (string directory in dirNames)
                        {
                            //check if the directory is in use by any of the services, if not delete
                            if (directoryManager.IsDirectoryInUse(directory, dtype, svcInfos))
                            {
                                // Stops at the first directory in use; names earlier in the list
                                // are already deleted, later ones are left, and the listing is not
                                // refreshed.
                                btn.CallbackResults.Add(GetDirectoryDeleteError(Resources.ManagerResources.DirInUseMsg));
                                return;
                            }
                            else
                            {
                                try
                                {
                                    //if not ; delete the current directory
                                    directoryManager.DeleteDirectory(directory);
                                }
                                catch (Exception ex)
                                {
                                    // A failed delete also stops the batch with earlier deletions
                                    // kept and no refreshed listing.
                                    btn.CallbackResults.Add(GetDirectoryDeleteError(ex.Message));
                                    return;
                                }
                            }
                        }
                    }
                    break;

                case DirectoryTypeEnum.Cache:
                case DirectoryTypeEnum.Job:
                case DirectoryTypeEnum.Output:
                // Every type but Input, including the 9999 fallback, is deleted through the server
                // directory manager.
                default:
                    IServerDirectoryManager serverDirectoryManager = ServerManagerFactory.GetServerDirectoryManager();
                    if (serverDirectoryManager.CanDeleteDirectory(dtype))
                    {
                        //for each directory passed in, check if its in use and delete it
                        foreach (string directory in dirNames)
                        {
                            //check if the directory is in use by any of the services, if not delete
                            if (serverDirectoryManager.IsDirectoryInUse(directory, dtype, svcInfos))
                            {
                                // As for input directories, the first name in use ends the batch
                                // and leaves earlier deletions in place.
                                btn.CallbackResults.Add(GetDirectoryDeleteError (Resources.ManagerResources.DirInUseMsg));
                                return;
                            }
                            else
                            {
                                try
                                {
                                    //if not ; delete the current directory
                                    serverDirectoryManager.DeleteDirectory(directory);
                                }
                                catch (Exception ex)
                                {
                                    btn.CallbackResults.Add(GetDirectoryDeleteError(ex.Message));
                                    return;
                                }
                            }
                        }
                    }
                    break;
            }

            //Update the results with the required page of the directory listing            
            btn.CallbackResults.CopyFrom(RefreshDirectoryList(pageNumber, dtype));

            // Sent only when every named directory was handled, to clear an error left on the
            // client by an earlier failed operation.
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript("ServerDirectoriesUIManager.ClearOperationError();"));
        }
    }
    #endregion

    #region Utility methods
    /// <summary>
    /// Refreshes the handled directory types list
    /// </summary>
    private CallbackResultCollection RefreshDirectoryList(int pageNumber, DirectoryTypeEnum dirType)
    {        
        CallbackResultCollection dirResults = new CallbackResultCollection();
        Repeater objDataList = null;
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        string jsonDirList = string.Empty;
        bool enableAddDirectoryButton = false;
        string addDirectoryButtonMessage = string.Empty;

        switch (dirType)
        {
            case DirectoryTypeEnum.Input:
                IDirectoryManager directoryManager = ServerManagerFactory.GetDirectoryManager();
                IDirectoryInfo[] dirs = directoryManager.GetDirectories(dirType);

                // Clamps the requested page to the current count, which keeps a page valid after
                // deletions shrink the list; the clamped value is also sent in the header and
                // footer.
                pageNumber = Utility.EnsureCorrectPagination(dirs.Length, pageSize, pageNumber);
                List<IDirectoryInfo> pagedDirs = GetPagedListOfDirectories<IDirectoryInfo>(dirs, pageSize, pageNumber);
                bool dataAvailable = dirs.Length > 0;

                int numRows = dirs.Length;
                // Rounds up: 45 directories with pageSize 20 give 45 / 20 = 2 plus 1 for the
                // remainder 5, so 3 pages; exactly 40 gives 2.
                int numPages = numRows / pageSize;
                numPages = ((numRows % pageSize) == 0) ? (numPages) : (numPages + 1);
                                
                objDataList = new Repeater();
                objDataList.ItemTemplate = new DirectoryTemplate(pagedDirs);
                objDataList.HeaderTemplate = new DirectoryHeaderTemplate(dataAvailable, pageNumber, numPages, pageSize, numRows, true);
                objDataList.FooterTemplate = new DirectoryHeaderTemplate(dataAvailable, pageNumber, numPages, pageSize, numRows, false);
                objDataList.DataSource = pagedDirs;
                objDataList.DataBind();

                jsonDirList = serializer.Serialize(pagedDirs);
                // The add button is enabled for input directories only; for the other types it
                // stays false with an empty message.
                enableAddDirectoryButton = true;
                addDirectoryButtonMessage = Resources.ManagerResources.InputDirectoryLimitMessage;
                break;
            case DirectoryTypeEnum.Output:
            case DirectoryTypeEnum.Cache:
            case DirectoryTypeEnum.Job:
            default:
                //populate the handled directories from SOM
                IServerDirectoryManager serverdirsmanager = ServerManagerFactory.GetServerDirectoryManager();
                IServerDirectoryInfo[] somdirs = serverdirsmanager.GetDirectories(dirType);

                pageNumber = Utility.EnsureCorrectPagination(somdirs.Length, pageSize, pageNumber);
                List<IServerDirectoryInfo> pagedSomDirs = GetPagedListOfDirectories<IServerDirectoryInfo>(somdirs, pageSize, pageNumber);
                bool somdataAvailable = somdirs.Length > 0;

                int sonumRows = somdirs.Length;
                // Same round-up as for input directories: 41 rows make 3 pages of 20, 20, 1.
                int sonumPages = sonumRows / pageSize;
                sonumPages = ((sonumRows % pageSize) == 0) ? (sonumPages) : (sonumPages + 1);

                objDataList = new Repeater();
                objDataList.ItemTemplate = new ServerDirectoryItemTemplate(pagedSomDirs);
                objDataList.HeaderTemplate = new ServerDirectoryHeaderFooterTemplate(somdataAvailable, pageNumber, sonumPages, pageSize, sonumRows, true);
                objDataList.FooterTemplate = new ServerDirectoryHeaderFooterTemplate(somdataAvailable, pageNumber, sonumPages, pageSize, sonumRows, false);
                objDataList.DataSource = pagedSomDirs;
                objDataList.DataBind();

                jsonDirList = serializer.Serialize(pagedSomDirs);
                break;
        }        

        // Both branches set objDataList, so this check always passes here.
        if (objDataList != null)
        {
            // Render the results into a string
            System.IO.StringWriter stringWriter = new System.IO.StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);

            objDataList.RenderControl(htmlWriter);
            // The repeater output holds only rows, so it is wrapped in the table the client looks
            // up by id tblServerDirectoriesListingPanel.
            string formattedData = string.Format("<table id=\"tblServerDirectoriesListingPanel\" cellpadding=\"0\" cellspacing=\"0\" width=\"685px\">{0}</table>", stringWriter.ToString());
            stringWriter.Close();

            //Replace the content
            dirResults.Add(new CallbackResult(ServerDirectoriesListingPanel, "innercontent", new object[] { formattedData }));
        }

        //enable/disable the add new directory button
        string javascriptOperation = "EnableDisableAddDeleteDirectoryLinks('{0}', '{1}');";
        // The literal "true"/"false" is placed inside quotes, so the client function receives
        // strings, not booleans.
        string partialJScript = (enableAddDirectoryButton ? "true" : "false");
        // The resource message is placed inside single quotes without escaping, unlike the error
        // helpers.
        string fullJScript = string.Format(javascriptOperation, partialJScript, addDirectoryButtonMessage);
        dirResults.Add(new CallbackResult(null, null, "javascript", new object[] { fullJScript }));

        //return back the json serialized list of directories
        string dirJsonScript = string.Format("ServerDirectoriesUIManager.Directories = {0};", jsonDirList);
        // Only the current page is serialized, so ServerDirectoriesUIManager.Directories holds at
        // most pageSize entries, in the same order as the rendered rows.
        dirResults.Add(CallbackResult.CreateJavaScript(dirJsonScript));

        return dirResults;
    }

    /// <summary>
    /// Gets a paged list of directories out of the total set of given directories
    /// </summary>
    private List<T> GetPagedListOfDirectories<T>(T [] dires, int pageSize, int pageNum)
    {
        List<T> directoryList = new List<T>();
        // Zero-based paging: page 2 with pageSize 20 covers indices 40 to 59.
        int startIndex = pageNum * pageSize;
        int endIndex = startIndex + pageSize;
        int endIndexLimiter = dires.Length;

        // Stops at the array end, so the last page may be short and a page past the end gives an
        // empty list rather than throwing.
        for (int i = startIndex; i < endIndex && i < endIndexLimiter ; i++)
        {
            directoryList.Add(dires[i]);
        }

        return directoryList;
    }
    
    /// <summary>
    /// Gets a directory delete javascript error message callback result
    /// </summary>
    private CallbackResult GetDirectoryDeleteError(string message)
    {
        // The message is escaped because it goes inside a single-quoted JavaScript string literal.
        message = Utility.MakeStringJavascriptSafe(message);
        string js = string.Format("ServerDirectoriesUIManager.ShowOperationError('{0}');", message);
        CallbackResult objResult = CallbackResult.CreateJavaScript(js);
        return objResult;        
    }

    /// <summary>
    /// Gets a directory update javascript error message callback result
    /// </summary>
    private CallbackResult GetDirectoryUpdateError(string message)
    {
        // Escaped for the same single-quoted literal as in GetDirectoryDeleteError.
        message = Utility.MakeStringJavascriptSafe(message);
        string js = string.Format("ServerDirectoriesUIManager.OnServerDirectoryOperationFailure('{0}');", message);        
        CallbackResult objResult = CallbackResult.CreateJavaScript(js);
        return objResult;        
    }

    /// <summary>
    /// Loads up the drop down lists for the page
    /// </summary>
    private void LoadDropDowns()
    {
        // directories types
        ddlServerDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.OutputDirectories, DirectoryTypeEnum.Output.ToString()));
        // Values are enum member names, which is the form the callbacks accept through
        // Enum.IsDefined and Enum.Parse; changing them to numbers would make every type fall back
        // to 9999.
        ddlServerDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.CacheDirectories, DirectoryTypeEnum.Cache.ToString()));
        ddlServerDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.JobsDirectories, DirectoryTypeEnum.Job.ToString()));
        ddlServerDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.InputDirectory, DirectoryTypeEnum.Input.ToString()));
        ddlServerDirectoryTypes.Attributes["onchange"] = "ServerDirectoriesUIManager.ChangeDirectoryType(this);";

        // The add/edit type list uses the same member-name values as the type filter above.
        lstDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.Output, DirectoryTypeEnum.Output.ToString()));
        lstDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.Cache, DirectoryTypeEnum.Cache.ToString()));
        lstDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.Jobs, DirectoryTypeEnum.Job.ToString()));
        lstDirectoryTypes.Items.Add(new ListItem(Resources.ManagerResources.Input, DirectoryTypeEnum.Input.ToString()));
        lstDirectoryTypes.Attributes["onchange"] = "ServerDirectoriesUIManager.ChangeInputType(this);";

        // cleaning mode types
        lstCleaningModeTypes.Items.Add(new ListItem(Resources.ManagerResources.CleaningModeNoneText, "0"));
        // Cleaning modes are sent as the numeric strings 0, 1 and 2 rather than names, so their
        // order and values must stay in step with the client.
        lstCleaningModeTypes.Items.Add(new ListItem(Resources.ManagerResources.CleaningModeSlidingText, "1"));
        lstCleaningModeTypes.Items.Add(new ListItem(Resources.ManagerResources.CleaningModeAbsoluteText, "2"));
    }
    #endregion
}
