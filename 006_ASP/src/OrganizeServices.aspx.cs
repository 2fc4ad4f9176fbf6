/*
 * Lists the server's service folders and the services in a chosen folder, and lets the user
 * create, delete and configure folders and start, stop, restart, pause or delete services. A first
 * page load binds the folder repeater and the protocol dropdown. Page_PreRender then emits a
 * startup script that hands the client the control ClientIDs and the folder list as JSON. Later
 * actions arrive as CallbackButton callbacks whose handlers call the folder and services managers
 * and return CallbackResults that replace panel HTML or run JavaScript. The selected folder is
 * kept in session through UserCurrentFolder, and the folder list is cached per request in
 * _folders.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text.RegularExpressions;

using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

using System.Web.Script.Serialization;

public partial class Services_OrganizeServices : ManagerWebPage
{
    /// <summary>
    /// Number of services per page. RefreshServices and ExecuteCommandOnServices both slice with
    /// this value, so a command acts on the same page the user saw; for example, 23 services give
    /// pages 0, 1 and 2.
    /// </summary>
    private const int PageSize = 10;
    /// <summary>
    /// Session key under which UserCurrentFolder keeps the selected folder name between requests.
    /// </summary>
    private const string FolderSessionConst = "Session_Current_Folder";
    #region WebControls 

    /// <summary>
    /// These fields bind to controls of the same ID in the page markup; Page_PreRender passes
    /// several of their ClientIDs to client script.
    /// </summary>
    protected System.Web.UI.ScriptManager ScriptManager1;

    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnShowServicesInFolder;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnChangePageForServicesList;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnDeleteCurrentSelectedFolder;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnSaveFolderProperties;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnExecuteCommandOnServices;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btnNewFolderOkCallback;

    protected System.Web.UI.WebControls.Repeater lstFolders;

    protected System.Web.UI.WebControls.Panel pnlDropdown;
    protected System.Web.UI.WebControls.Image imgCloseFoldersMenu;
    protected System.Web.UI.WebControls.Image Image4;
    protected System.Web.UI.WebControls.HyperLink cmdNewFolder;
    protected System.Web.UI.WebControls.Image Image6;
    protected System.Web.UI.WebControls.HyperLink cmdDeleteFolder;
    protected System.Web.UI.WebControls.Image Image8;
    protected System.Web.UI.WebControls.HyperLink cmdFolderProperties;
    protected System.Web.UI.WebControls.Image imgFolderPermissions;
    protected System.Web.UI.WebControls.HyperLink cmdPermissions;

    protected System.Web.UI.WebControls.Panel ManageFoldersMenu;
    
    protected AjaxControlToolkit.ModalPopupExtender ManageFoldersPopupExtender;

    protected System.Web.UI.WebControls.Label Label7;
    protected System.Web.UI.WebControls.Label Label12;
    protected System.Web.UI.WebControls.TextBox txtNewFolder;
    protected System.Web.UI.WebControls.Label lblErrFolderName;
    protected System.Web.UI.WebControls.Button btnOk;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.WebControls.Panel NewFolderPanel;
    protected AjaxControlToolkit.ModalPopupExtender NewFolderPopupExtender;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.Label lblProtocol;
    protected System.Web.UI.HtmlControls.HtmlSelect ddlProtocols;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.Label Label6;
    protected System.Web.UI.WebControls.Label lblMessage;
    protected System.Web.UI.WebControls.Button btnFolderPropertiesOk;
    protected System.Web.UI.WebControls.Button btnFolderPropertiesCancel;
    protected System.Web.UI.WebControls.Panel FolderPropertiesPanel;
    protected AjaxControlToolkit.ModalPopupExtender FolderPropertiesPopupExtender;
    protected ASP.framework_usercontrols_permissions_permissions_ascx permissionsDialog;
    protected System.Web.UI.WebControls.Image Image12;
    protected System.Web.UI.WebControls.Label Label10;
    protected System.Web.UI.WebControls.Image Image13;
    protected System.Web.UI.WebControls.Label Label11;
    protected System.Web.UI.WebControls.Image Image15;
    protected System.Web.UI.WebControls.Label Label14;
    protected System.Web.UI.WebControls.Image Image14;
    protected System.Web.UI.WebControls.Label Label13;
    protected System.Web.UI.WebControls.Image Image16;
    protected System.Web.UI.WebControls.Label Label15;
    protected System.Web.UI.WebControls.Image imgPermissionsContextMenu;
    protected System.Web.UI.WebControls.Label Label16;
    protected System.Web.UI.WebControls.Image Image18;
    protected System.Web.UI.WebControls.Label Label17;
    
    protected System.Web.UI.WebControls.Panel ServicesContextMenu;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.HyperLink cmdPublish;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.HyperLink cmdAddService;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox CurrentFolder;
    protected System.Web.UI.WebControls.Image imgDropDown;
    protected System.Web.UI.WebControls.HyperLink cmdManageFolders;
    protected System.Web.UI.WebControls.Image Image3;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Image Image5;
    protected System.Web.UI.WebControls.Label Label5;
    protected System.Web.UI.WebControls.Image Image7;
    protected System.Web.UI.WebControls.Label Label8;
    protected System.Web.UI.WebControls.Image Image11;
    protected System.Web.UI.WebControls.Label Label9;
    protected System.Web.UI.WebControls.Image Image9;
    protected System.Web.UI.WebControls.HyperLink cmdDelete;
    
    protected System.Web.UI.WebControls.Repeater dtlServices;
    protected System.Web.UI.WebControls.Panel ServicesPanel;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    #endregion WebControls

    /// <summary>
    /// The as-cast yields null when the context profile is of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return this.Context.Profile as System.Web.Profile.DefaultProfile;
        }
    }
	
	/// <summary>
	/// Same pattern as Profile: null when the application instance is not of the global_asax type.
	/// </summary>
	protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance as ASP.global_asax;
        }
    }

    /// <summary>
    /// Assigned on every Page_Load, so it is set before the callback handlers below use it.
    /// </summary>
    IServicesManager servicesManager = null;
    /// <summary>
    /// Only a first, non-postback load fills the controls; callbacks and postbacks skip this and
    /// rely on the callback handlers.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        servicesManager = ServerManagerFactory.GetServicesManager();

        if (!IsPostBack)
        {
            if (!string.IsNullOrEmpty(CurrentFolderName))
            {
                // A non-empty folder name is shown as is; an empty one means the root, shown as
                // "<host> (<Root>)", the same text RootFolderText builds.
                CurrentFolder.Text = string.Format("{0}", CurrentFolderName);
            }
            else
            {
                CurrentFolder.Text = string.Format("{0} ({1})", ServerManagerFactory.GetSOMServerHost(), Resources.ManagerResources.Root);
            }
            // Writing the resolved name back to session means a folder passed once in the "Folder"
            // request value stays selected on later requests that omit it.
            UserCurrentFolder = CurrentFolderName;

            // Must follow the session write above, because FolderLockType reads UserCurrentFolder.
            imgFolderPermissions.ImageUrl = FolderLockIconUrl;
            
            lstFolders.DataSource = FoldersList;
            // FoldersList is cached in _folders, so the data source and the template receive the
            // same list instance.
            lstFolders.ItemTemplate = new FolderItemTemplate(FoldersList);
            lstFolders.DataBind();

           
            LoadProtocolsDropDown();
            
        }
    }

    /// <summary>
    /// Runs only for full page renders, not for callbacks or async postbacks, because it registers
    /// the startup script and ClientIDs are only final at this stage.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if ((Page.IsCallback == false) && (ScriptManager1.IsInAsyncPostBack == false))
        {
            string InvalidFolderNameMessage = Resources.ManagerResources.InvalidNameMessage;

            // The message is embedded inside single quotes in generated JavaScript, so it is
            // escaped first.
            InvalidFolderNameMessage = Utility.MakeStringJavascriptSafe(InvalidFolderNameMessage);

            NewFolderPopupExtender.OnOkScript =  string.Format("ServicesManager.AddNewFolder('{0}','{1}','{2}','{3}','{4}','{5}');",
                                                                txtNewFolder.ClientID,
                                                                lblErrFolderName.ClientID,
                                                                btnNewFolderOkCallback.ClientID,
                                                                Resources.ManagerResources.FolderAlreadyExists,
                                                                InvalidFolderNameMessage,
                                                                Resources.ManagerResources.FolderNameRequired);

            bool securityEnabled = SecurityHelper.IsSecurityEnabled();

            cmdDeleteFolder.Attributes["onclick"] = string.Format("ServicesManager.DeleteCurrentSelectedFolder(this, '{0}');return false;", Resources.ManagerResources.DeleteFolderConfirmation);
            cmdDelete.Attributes["onclick"] = string.Format("if(confirm('{0}'))ServicesManager.DeleteSelectedServices();return false;", Resources.ManagerResources.ServicesDeleteServicesConfirmation);
            imgDropDown.Attributes["onclick"] = string.Format("return toggleDropdown(this, '{0}');", pnlDropdown.ClientID);
            
            // Passes 1 or 0 so the client can tell whether security is enabled when the
            // permissions command is clicked.
            cmdPermissions.Attributes["onclick"] = string.Format("ServicesManager.ShowFolderPermissions('{0}');return false;", securityEnabled ? 1 : 0);

            // The server keeps an empty name for the root, but the client is given the visible
            // root text in that case.
            string currentFolderNameForClientScript = !string.IsNullOrEmpty(CurrentFolderName) ? CurrentFolderName : RootFolderText;

            // The placeholders {0} to {12} must match the order of the arguments to string.Format
            // below, and the template must contain no other braces, or Format would throw.
            string startupScript = @"
                                                var imgDropdownClientID = '{0}';
                                                var pnlDropdownClientID = '{1}';
                                                var deleteButtonClientID = '{2}';
                                                var txtBoxCurrentFolderClientID = '{3}';
                                                var WebProtocolDropDownClientID = '{4}';
                                                var imgFolderPermissionsClientID = '{5}';
                                                var imgPermissionsContextMenuClientID = '{6}';
                                                ServicesManager.Folders = {7};
                                                ServicesManager.RootFolderNodeText = '{8}';
                                                ServicesManager.CurrentFolderName = '{9}';
                                                ServicesManager.ShowServicesInFolder('{10}' , true);
                                                ServicesManager.WebServicesRoot = '{11}';
                                                ServicesManager.RefreshingServicesMessage = '{12}';                                                
                                                ServicesManager.AddPopupEventHandlers();                                                 
                                               ";

            // ClientID are not generated until the Page pre render.
            startupScript = string.Format(startupScript,
                                            imgDropDown.ClientID,
                                            pnlDropdown.ClientID,
                                            cmdDeleteFolder.ClientID,
                                            CurrentFolder.ClientID,
                                            ddlProtocols.ClientID,
                                            imgFolderPermissions.ClientID,                                            
                                            imgPermissionsContextMenu.ClientID,
                                            FoldersListAsJSON,
                                            RootFolderText,
                                            Utility.MakeStringJavascriptSafe(CurrentFolderName),
                                            Utility.MakeStringJavascriptSafe(currentFolderNameForClientScript),
                                            AGSInstanceUtil.GetServicesRoot(),
                                            Resources.ManagerResources.RefreshingServicesMessages);

            // The "ClientIDs" key lets ScriptManager register this script only once per page type
            // and key.
            System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", startupScript, true);
        }
    }

    /// <summary>
    /// Fetches every service in the folder, corrects the page number, takes that page's slice, and
    /// renders it with item, header and footer templates into an in-memory Repeater. The HTML is
    /// wrapped in a table and returned as one result that replaces ServicesPanel's inner content.
    /// Outside a callback or async postback the collection comes back empty.
    /// </summary>
    private CallbackResultCollection RefreshServices(string folder, int pageSize, int pageNumber)
    {
        CallbackResultCollection results = new CallbackResultCollection();

        if ((IsCallback) || (ScriptManager1.IsInAsyncPostBack == true))
        {
            IServiceInfo[] serviceInfos = servicesManager.GetServices(folder);

            Repeater rpt = new Repeater();

            //make sure that the page number is correctly set.
            pageNumber = Utility.EnsureCorrectPagination(serviceInfos.Length, pageSize, pageNumber);

            List<IServiceInfo> pagedServiceInfos = GetPagedListOfServices(serviceInfos, pageSize, pageNumber);

            IExtensionManager extensionManager = ServerManagerFactory.GetExtensionManager();

            System.Collections.Generic.List<IServerObjectType> types = extensionManager.GetServerObjectTypes();

            rpt.DataSource = pagedServiceInfos;

            string openServiceDirectoryScript = string.Empty;

            // Takes the path of the first services directory for the item template; any failure
            // here is swallowed, so the path stays empty and the listing is still rendered.
            try
            {
                IDirectoryManager directoryManager = ServerManagerFactory.GetDirectoryManager();

                IDirectoryInfo[]
                    directories = directoryManager.GetDirectories(DirectoryTypeEnum.Services);

                if (directories != null && directories.Length > 0)
                {
                    openServiceDirectoryScript = directories[0].Path;
                }
            }
            catch
            {
            }

            rpt.ItemTemplate = new ServicesInfoItemTemplate(pagedServiceInfos, folder, types, openServiceDirectoryScript);

            // No services on the chosen page hides the header/footer content as the templates
            // decide.
            bool showing = (pagedServiceInfos.Count == 0) ? false : true;

            int numServices = serviceInfos.Length;
            
            // Ceiling division: 23 services with pageSize 10 give 23 / 10 = 2 and a remainder of
            // 3, so 3 pages; 20 give exactly 2; 0 give 0.
            int numberOfPages = numServices / pageSize;

            numberOfPages = (numServices % pageSize == 0) ? numberOfPages : (numberOfPages + 1);

            // The templates receive the PageSize constant rather than the pageSize parameter;
            // every caller passes PageSize, so the two agree.
            rpt.HeaderTemplate = new ServicesInfoHeaderFooterTemplate(showing: showing, currentPageNumber: pageNumber, numberOfPages: numberOfPages, pageSize: PageSize, numItems: numServices, showHeader: true);

            rpt.FooterTemplate = new ServicesInfoHeaderFooterTemplate(showing: showing, currentPageNumber: pageNumber, numberOfPages: numberOfPages, pageSize: PageSize, numItems: numServices, showHeader: false);

            rpt.DataBind();

            StringWriter writer = new StringWriter();

            HtmlTextWriter htmlWriter = new HtmlTextWriter(writer);

            // The Repeater is not part of the page's control tree, so it is rendered directly into
            // a string writer to obtain its HTML.
            rpt.RenderControl(htmlWriter);

            string servicesTable =
                string.Format(
                    "<table id=\"tblServicesPanel\" cellpadding=\"0\" cellspacing=\"0\" width=\"97%\">{0}</table>",
                    writer.ToString());

            writer.Close();

            results.Add(new CallbackResult(
                ServicesPanel, "innercontent", servicesTable));
        }

        return results;
    }

    /// <summary>
    /// Convert.ToInt32 gives 0 for a null page argument and throws FormatException for non-numeric
    /// text.
    /// </summary>
    protected void ChangePageForServicesDisplayed(object sender, EventArgs args)
    {
        CallbackButton btnPressed = sender as CallbackButton;

        string folderName = btnPressed.CallbackArguments["foldername"];

        string pageNumber = btnPressed.CallbackArguments["pagenumber"];

        int pageNumberAsInt = Convert.ToInt32(pageNumber);

        btnPressed.CallbackResults.CopyFrom(RefreshServices(folderName, PageSize, pageNumberAsInt));
    }

    /// <summary>
    /// The session is updated before the refresh, because FolderLockType, used for the lock-icon
    /// script, reads UserCurrentFolder. The listing always starts at page 0.
    /// </summary>
    protected void ShowServicesInFolder(object sender, EventArgs args)
    {
        CallbackButton btnPressed = sender as CallbackButton;

        string folderName = btnPressed.CallbackArguments["foldername"];

        UserCurrentFolder = folderName;

        btnPressed.CallbackResults.CopyFrom(RefreshServices(folderName, PageSize, 0));
                
        // Update views based on lock type for folder
        string script = string.Format("updateFolderLockIcon('{0}');", FolderLockType);
        btnPressed.CallbackResults.Add(
            new CallbackResult(null, null, "javascript", script)
            );    
    }

    /// <summary>
    /// An empty folder name is ignored. After a delete, the session folder is reset to the root and
    /// RefreshFolders is told it was a delete, so the client also switches its view to the root.
    /// </summary>
    protected void DeleteFolder(object sender, EventArgs e)
    {
        CallbackButton btnPressed = sender as CallbackButton;

        string folderName = btnPressed.CallbackArguments["foldername"];

        if (string.IsNullOrEmpty(folderName) == false)
        {
            IFolderManager folderManager = ServerManagerFactory.GetFolderManager();

            folderManager.DeleteFolder(folderName);
            
            UserCurrentFolder = string.Empty;

            btnPressed.CallbackResults.CopyFrom(RefreshFolders(wasDeleteOperation:true));
        }
    }

    /// <summary>
    /// Reads the folder name and a JSON object of properties from the callback arguments and passes
    /// them to UpdateFolderInfo. The root's display text is mapped back to the empty name that the
    /// folder manager uses for the root. A failure is only written to the event log; no callback
    /// result is returned to the client.
    /// </summary>
    protected void SaveFolderProperties(object sender, EventArgs e)
    {
        CallbackButton btnPressed = sender as CallbackButton;

       
        string folderName = btnPressed.CallbackArguments["foldername"];

        if (folderName.CompareTo(RootFolderText) == 0)
        {
            folderName = string.Empty;
        }

        string folderProperties = btnPressed.CallbackArguments["folderprops"];

        
        var javaScriptSerializer = new JavaScriptSerializer();

        // A JSON object deserializes to Dictionary<string, object>. A missing "WebEncrypted" or
        // "WebProtocol" key throws KeyNotFoundException.
        var kvp = javaScriptSerializer.DeserializeObject(folderProperties) as Dictionary<string, object>;

        bool isWebEncrypted = Convert.ToBoolean(kvp["WebEncrypted"]);

        string webProtocolAsString = Convert.ToString(kvp["WebProtocol"]);
            
        ServiceCatalogMessageFormatEnum webProtocol = ServiceCatalogMessageFormatEnum.SOAP;

        // Only the root's protocol is parsed from the client value; every other folder is sent the
        // SOAP default.
        if (string.IsNullOrEmpty(folderName))
        {
            webProtocol = (ServiceCatalogMessageFormatEnum)Enum.Parse(typeof(ServiceCatalogMessageFormatEnum), webProtocolAsString);
        }

        try{

            IFolderManager folderManager = ServerManagerFactory.GetFolderManager();

            folderManager.UpdateFolderInfo(folderName, webProtocol, isWebEncrypted);
                    
        }catch(Exception ex){

            System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + " " + ex.StackTrace);            
        }
    }

    /// <summary>
    /// Validates the name from the "newfolder" argument, creates the folder, and returns refreshed
    /// folder HTML and script. Any validation or creation error comes back as a JavaScript call
    /// that shows the message in lblErrFolderName.
    /// </summary>
    protected void btnNewFolderOk_Click(object sender, EventArgs e)
    {
        CallbackButton btnPressed = sender as CallbackButton;

        string folderName = btnPressed.CallbackArguments["newfolder"];

        // Validate that we have a folder name
        bool isValid = true;
        string errorMessage = string.Empty;

        // Whitespace-only names count as empty and get the "required" message rather than the
        // invalid-characters one.
        if (folderName.Trim().Length == 0)
        {
            isValid = false;
            errorMessage = Resources.ManagerResources.FolderNameRequired;
        }

        if (isValid)
        {   // validate only characters we allow     
            // Rejects names with /, :, *, ?, ', ", <, >, | or any whitespace. For example,
            // "Roads_v2" passes, while "My Maps" fails because of the space.
            Regex regEx = new Regex(@"^[^\/:*?'""<>|\s]+$");
            if (!regEx.IsMatch(folderName))
            {
                isValid = false;
                errorMessage = Resources.ManagerResources.InvalidNameMessage;
            }
        }

        if (isValid)
        {
            try
            {

                IFolderManager folderManager = ServerManagerFactory.GetFolderManager();

                // If CreateFolder throws, the refresh and the session update are skipped, so the
                // previously selected folder stays current.
                folderManager.CreateFolder(folderName);

                btnPressed.CallbackResults.CopyFrom(RefreshFolders(wasDeleteOperation:false));

                UserCurrentFolder = folderName;
                   
            }
            catch (Exception exp)
            {
                // Display error message
                string failureMessage = string.Format("ServicesManager.DisplayFolderCreationError('{0}','{1}');",
                    Utility.MakeStringJavascriptSafe(exp.Message),
                    lblErrFolderName.ClientID);

                btnPressed.CallbackResults.Add(
                    new CallbackResult(null, null, "javascript", failureMessage)
                    );
            }
        }
        else
        {
            // Display error message
            string failureMessage = string.Format("ServicesManager.DisplayFolderCreationError('{0}','{1}');",
                errorMessage,
                lblErrFolderName.ClientID);

            btnPressed.CallbackResults.Add(
                new CallbackResult(null, null, "javascript", failureMessage)
                );
        }
    }

    /// <summary>
    /// Rebuilds the folder dropdown after a create or delete. It returns the dropdown HTML for
    /// pnlDropdown plus a script that syncs the client's folder data. After a delete, it first adds
    /// the root services listing and appends a call that shows the root.
    /// </summary>
    private CallbackResultCollection RefreshFolders(bool wasDeleteOperation)
    {
        CallbackResultCollection results = new CallbackResultCollection();

        // Clearing the cache makes FoldersList query the server again, so a folder just created or
        // deleted appears in both the HTML and the JSON.
        _folders = null;
        //rebind the folder list to the new folder list.
        Repeater rpt = new Repeater();

        rpt.DataSource = FoldersList;

        rpt.ItemTemplate = new FolderItemTemplate(FoldersList);
        rpt.DataBind();

        StringWriter writer = new StringWriter();

        HtmlTextWriter htmlWriter = new HtmlTextWriter(writer);

        rpt.RenderControl(htmlWriter);

        string folderTable = string.Format("<table width=\"94%\"><tbody>{0}</tbody></table>",writer.ToString());

        // FoldersListAsJSON reads the same reloaded cache used for the HTML above, so both
        // describe the same folders.
        string script = string.Format("ServicesManager.SyncFolders({0});", FoldersListAsJSON);

        // Only perform this deferred logic if the operation is a delete operation.
        if (wasDeleteOperation == true)
        {
            // First sync all service data for all folders, this will update state of 'no services' folders as needed
            results.CopyFrom(RefreshServices(string.Empty,PageSize, 0));

            // Then sync the services for the current folder.  Need to use this callback to cause it to be deferred until after
            // required service data has finished being loaded and updated in js.
            script += string.Format("ServicesManager.ShowServicesInRoot('{0}')",CurrentFolder.ClientID);
        }

        // Results are applied in the order they are added, so after a delete the services listing
        // precedes the dropdown HTML and the script.
        results.Add(new CallbackResult(pnlDropdown, "innercontent", folderTable));

        results.Add(new CallbackResult(null, null, "javascript", script));
        
        return results;
    }

    /// <summary>
    /// Maps the "operation" argument to a CommandType, splits the comma-separated "names" argument
    /// into selected keys, and runs the command on the given page. A failure is reported through a
    /// modal error script. The page's services are re-rendered in every case, so they show their
    /// state after the command, including a partly completed one.
    /// </summary>
    protected void ExecuteCommand(object sender, EventArgs e)
    {
        CallbackButton btnPressed = sender as CallbackButton;

        string folderName = btnPressed.CallbackArguments["foldername"];

        string cmdType = btnPressed.CallbackArguments["operation"];

        // An operation string matching no case leaves the Start default in place.
        CommandType commandType = CommandType.Start;

        switch (cmdType)
        {
            case "start":
            {
                commandType = CommandType.Start;
                break;
            }

            case "stop":
            {
                commandType = CommandType.Stop;
                break;
            }

            case "restart":
            {
                commandType = CommandType.Restart;
                break;
            }

            case "pause":
            {
                commandType = CommandType.Pause;
                break;
            }

            case "delete":
            {
                commandType = CommandType.Delete;
                break;
            }
        }

        int PageNumber = Convert.ToInt32(btnPressed.CallbackArguments["pagenumber"]);

        string names = btnPressed.CallbackArguments["names"];
        
       
        // Empty entries are dropped, so "a_X,,b_Y," yields two names; an empty "names" value
        // selects nothing.
        string[] arrNames = names.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        List<string> SelectedItemNames = new List<string>(arrNames); 
        
        try
        {
            ExecuteCommandOnServices(folderName, PageNumber, SelectedItemNames, commandType);
        }
        catch (Exception ex)
        {
            string baseMessageText = ex.Message;

            // Gives the enum member name, such as "Restart", which fills the first placeholder of
            // the failure message.
            string cmdName = Enum.GetName(typeof(Services_OrganizeServices.CommandType), commandType);

            string message = string.Format(Resources.ManagerResources.ServiceCommandFailed , cmdName, baseMessageText);

            message = Utility.MakeStringJavascriptSafe(message);

            btnPressed.CallbackResults.Add(
                    CallbackResult.CreateJavaScript(
                        string.Format("ClientSideMessageDisplay.DisplayErrorMessageInModalDialog('client', '{0}', null);", message)
                        )
                    );
        }

        btnPressed.CallbackResults.CopyFrom(RefreshServices(folderName, PageSize, PageNumber));
    }

    /// <summary>
    /// Returns the text after the last '/', e.g. "Folder/Svc" gives "Svc", and returns the name
    /// unchanged when it has no '/'.
    /// </summary>
    protected string stripName(string name)
    {
        int index = name.LastIndexOf('/');
        if (index > -1)
            return name.Substring(index + 1);
        return name;
    }

    /// <summary>
    /// Adds one item per ServiceCatalogMessageFormatEnum name. The value is the enum name, which
    /// SaveFolderProperties later parses back with Enum.Parse. The caption comes from the global
    /// resource "&lt;name&gt;Caption".
    /// </summary>
    private void LoadProtocolsDropDown()
    {
        ddlProtocols.Items.Clear();
        string[] protocols = Enum.GetNames(typeof(ServiceCatalogMessageFormatEnum));

        foreach (string protocol in protocols)
        {
            string protocolCaption = (string)GetGlobalResourceObject("ManagerResources", protocol + "Caption");
            ddlProtocols.Items.Add(new System.Web.UI.WebControls.ListItem(protocolCaption, protocol));
        }
    }

    /// <summary>
    /// The empty name addresses the root folder. Its FolderName is replaced by the "&lt;host&gt;
    /// (&lt;Root&gt;)" text for display, and SaveFolderProperties maps that text back to empty.
    /// </summary>
    private IFolderInfo GetRootFolderInfo()
    {

        IFolderManager folderManager = ServerManagerFactory.GetFolderManager();

        IFolderInfo folderInfo = folderManager.GetFolderInfo(string.Empty);

        folderInfo.FolderName = RootFolderText;

        return folderInfo;
    }

    /// <summary>
    /// Page numbers are zero-based. With pageSize 10, page 2 of 23 services covers offsets 20 to
    /// 29, clipped at 23, so it returns 3 services; a page past the end returns an empty list.
    /// </summary>
    private List<IServiceInfo> GetPagedListOfServices(IServiceInfo[] serviceInfos, int pageSize, int pageNum)
    {
        List<IServiceInfo> returnList = new List<IServiceInfo>();

        int firstServiceOffset = pageNum * pageSize;

        int endServiceOffset = firstServiceOffset + pageSize;

        int numServices = serviceInfos.Length;

        for (int j = firstServiceOffset; (j < endServiceOffset) && (j < numServices); ++j)
        {
            returnList.Add(serviceInfos[j]);

        }

        return returnList;
    }

    /// <summary>
    /// Member names double as display text through Enum.GetName in ExecuteCommand.
    /// </summary>
    enum CommandType { Start, Stop, Restart, Pause, Delete }

    /// <summary>
    /// Re-reads the folder's services and takes the same page slice, so only services on that page
    /// can be acted on, and only those whose key appears in the selection. Each command acts only
    /// on suitable states. Restart stops a running or starting service and then always starts it.
    /// Delete skips services in Error and stops a running or paused one first. Any exception from
    /// the services manager ends the loop, leaving earlier services already changed.
    /// </summary>
    private void ExecuteCommandOnServices(string folderName, int PageNumber, List<string> SelectedItemNames, CommandType commandType)
    {
        IServiceInfo[] serviceInfos = servicesManager.GetServices(folderName);

        List<IServiceInfo> pagedServiceInfos = GetPagedListOfServices(serviceInfos, PageSize, PageNumber);

        int numPagedServices = pagedServiceInfos.Count;

        for (int i = 0; i < numPagedServices; ++i)
        {
            IServiceInfo serviceInfo = pagedServiceInfos[i];

            // The selection key is Name + "_" + TypeName, so the client must send names in this
            // exact form.
            if (SelectedItemNames.Contains(serviceInfo.Name + "_" + serviceInfo.TypeName) == false)
            {
                continue;
            }

            switch (commandType)
            {
                case CommandType.Start:

                    if ((serviceInfo.Status == ServiceStatusEnum.Stopped) || (serviceInfo.Status == ServiceStatusEnum.Paused))
                    {
                        servicesManager.StartService(serviceInfo.Name, serviceInfo.TypeName);
                    }

                    break;

                case CommandType.Stop:

                    if ((serviceInfo.Status == ServiceStatusEnum.Running) || (serviceInfo.Status == ServiceStatusEnum.Paused))
                    {
                        servicesManager.StopService(serviceInfo.Name, serviceInfo.TypeName);
                    }

                    break;

                case CommandType.Restart:

                    if ((serviceInfo.Status == ServiceStatusEnum.Running) || (serviceInfo.Status == ServiceStatusEnum.Starting))
                    {
                        servicesManager.StopService(serviceInfo.Name, serviceInfo.TypeName);
                    }

                    servicesManager.StartService(serviceInfo.Name, serviceInfo.TypeName);

                    break;

                case CommandType.Pause:

                    if (serviceInfo.Status == ServiceStatusEnum.Running)
                    {
                        servicesManager.PauseService(serviceInfo.Name, serviceInfo.TypeName);
                    }

                    break;

                case CommandType.Delete:

                    if (serviceInfo.Status != ServiceStatusEnum.Error)
                    {
                        if ((serviceInfo.Status == ServiceStatusEnum.Running) || (serviceInfo.Status == ServiceStatusEnum.Paused))
                        {
                            servicesManager.StopService(serviceInfo.Name, serviceInfo.TypeName);
                        }

                        servicesManager.DeleteService(serviceInfo.Name, serviceInfo.TypeName);
                    }

                    break;
            }
        }

    }


    /// <summary>
    /// Null means not yet resolved in this request; an empty string means the root.
    /// </summary>
    private string _CurrentFolderName = null;

    /// <summary>
    /// The "Folder" request value takes precedence; when it is absent or empty, the session folder
    /// is used. The result is computed once per request and then cached in _CurrentFolderName.
    /// </summary>
    private string CurrentFolderName
    {
        get
        {
            if (_CurrentFolderName == null)
            {
                this._CurrentFolderName = (this.Request["Folder"] == null) ? string.Empty : Convert.ToString(this.Request["Folder"]);
                     
                if (string.IsNullOrEmpty(_CurrentFolderName))
                {
                    _CurrentFolderName = UserCurrentFolder;
                }

            }

            return this._CurrentFolderName;
        }
    }

    /// <summary>
    /// A missing, empty or non-string session value reads as empty, which stands for the root.
    /// </summary>
    private string UserCurrentFolder
    {
        get
        { 
            return string.IsNullOrEmpty(this.Session[FolderSessionConst] as string) ? string.Empty : Session[FolderSessionConst] as string; 
        }

        set
        { 
            Session[FolderSessionConst] = value; 
        }
    }


    /// <summary>
    /// Serializes the current FoldersList on each access, so after RefreshFolders clears the cache
    /// it reflects the reloaded list.
    /// </summary>
    private string FoldersListAsJSON
    {
        get {
            JavaScriptSerializer jss = new JavaScriptSerializer();

            string list = jss.Serialize(FoldersList);
            return list;
        }
    }

    /// <summary>
    /// Per-request cache for FoldersList; a new page instance is created for each request, so the
    /// list is fetched again on every request.
    /// </summary>
    List<IFolderInfo> _folders = null;

    /// <summary>
    /// Builds the list with the root first, then one GetFolderInfo call per folder name returned by
    /// GetFolders, so a server with N folders costs N + 1 info requests.
    /// </summary>
    protected List<IFolderInfo> FoldersList
    {
        get
        {
            if (_folders == null)
            {
                _folders = new List<IFolderInfo>();

                IFolderManager folderManager = ServerManagerFactory.GetFolderManager();

                //add the entries from the array.
                string[] foldersInfo = folderManager.GetFolders();

                IFolderInfo info = GetRootFolderInfo();

                _folders.Add(info);

                foreach (string folderName in foldersInfo)
                {
                    IFolderInfo folderInfo = folderManager.GetFolderInfo(folderName);
                    _folders.Add(folderInfo);
                }
            }

            return _folders;
        }
    }

    
    /// <summary>
    /// Yields "service-locked_16x16.gif", "service-unlocked_16x16.gif" or
    /// "service-problem_16x16.gif" under the security images folder.
    /// </summary>
    private string FolderLockIconUrl
    {
        get
        {
            string lockedIconUrl = string.Format("~/Modules/Security/images/service-{0}_16x16.gif", FolderLockType);

            return lockedIconUrl;
        }
    }

    /// <summary>
    /// Returns "unlocked" when security is off, "problem" when the user lacks permissions on the
    /// session's current folder, and "locked" otherwise. Because it reads the session folder,
    /// callers must update UserCurrentFolder before using it.
    /// </summary>
    private string FolderLockType
    {
        get
        {
            string lockType = "locked";

            if (SecurityHelper.IsSecurityEnabled() == false)
            {
                lockType = "unlocked";
            }
            else
            {
                if (SecurityHelper.HasPermissions(UserCurrentFolder, string.Empty) == false)
                {
                    lockType = "problem";
                }
            }

            return lockType;
        }
    }

    /// <summary>
    /// Recomputed on each access. It must match the text used in Page_Load, GetRootFolderInfo and
    /// the comparison in SaveFolderProperties for the root to be recognized.
    /// </summary>
    private string RootFolderText
    {
        get
        {
            string serverName = ServerManagerFactory.GetSOMServerHost();

            return string.Format("{0} ({1})", serverName, Resources.ManagerResources.Root);
        }
    }
}
