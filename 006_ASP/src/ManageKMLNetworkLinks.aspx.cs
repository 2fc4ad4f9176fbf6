using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.Profile;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;   
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;   
using System.Web.UI.WebControls.WebParts;
using Resources;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Exceptions;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using AjaxControlToolkit;
using Path = System.IO.Path;

public class Applications_ManageKMLNetworkLinks : ManagerWebPage, System.Web.SessionState.IRequiresSessionState
{
    public new string ExtenderName = string.Empty;
    private bool IsUnauthorizedException = false;
    private const int pageSize = 20;
    protected HtmlHead Head1;
    protected ScriptManager ScriptManager1;
    protected CallbackButton btnSwitchPageNumber;
    protected CallbackButton btnDeleteKMLFiles;
    protected System.Web.UI.WebControls.Image Image1;
    protected LinkButton cmdPublish;
    protected System.Web.UI.WebControls.Image Image2;
    protected LinkButton cmdCreate;
    protected System.Web.UI.WebControls.Image Image9;
    protected LinkButton cmdDelete;
    protected Repeater dtlLinks;
    protected Panel KMLLinksListingPanel;
    protected Label lblErrMsg;
    protected Button btnReturn;
    protected Panel UploadKMLFilePanel;
    protected Label Label1;
    protected Label lblIP;
    protected Button btnOK;
    protected Panel KMLInsufficientPrivilegesPanel;
    protected ModalPopupExtender KMLModalPopup;
    protected Button hdnButton;
    protected HtmlForm form1;
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (!Page.IsCallback && !ScriptManager1.IsInAsyncPostBack && !IsUnauthorizedException)
        {
            //Set client side message for confirmation message while deleting the existing KML links
            string confirmationMessage = string.Format(@"
                                KMLLinksUIManager.ConfirmDeleteMessage = '{0}';
                                        ",ManagerResources.KmlDeleteConfirm);
            // This script runs only on full page loads; callbacks and async postbacks keep the
            // message that was already set on the client.
            Page.ClientScript.RegisterStartupScript(GetType(), "Startup", confirmationMessage, true);
        
            //set the event handler for the delete command
            cmdDelete.OnClientClick = "KMLLinksUIManager.DeleteSelectedLinks();return false;";
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!ScriptManager1.IsInAsyncPostBack)
        {
            //Check if the user has access to read/write files from the directory containing KMZ files
            string kmlPath = AGSInstanceUtil.GetKMLPhysicalPath();
            // A fresh GUID name means the probe never opens an existing published file, and the
            // finally block can delete whatever it created.
            Guid fileGUID = Guid.NewGuid();
            string testFileName = fileGUID.ToString() + ".dat";
            string testFilePath = System.IO.Path.Combine(kmlPath, testFileName);
            WindowsVistaImpersonation priv = new WindowsVistaImpersonation(false);
            FileStream file = null;
            try
            {
                priv.Impersonate();
                KMLModalPopup.PopupControlID = "UploadKMLFilePanel";
                KMLModalPopup.OkControlID = "btnReturn";
                // These assignments run before the probe on purpose; if the probe throws, the
                // catch block overwrites the popup and button targets with the privileges dialog.
                cmdPublish.OnClientClick = "KMLLinksUIManager.LaunchModalPopup();return false;";
                cmdCreate.OnClientClick = "KMLLinksUIManager.RedirectToCreateKMLLink();return false;";
                // Opening with ReadWrite is the actual access test; only
                // UnauthorizedAccessException switches the page to the insufficient-privileges
                // dialog, and any other exception escapes Page_Load.
                file = new FileStream(testFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
            catch (UnauthorizedAccessException)
            {
                // Page_PreRender reads this flag and then skips wiring cmdDelete to the real
                // delete script, so the popup assignment made below stays in force.
                IsUnauthorizedException = true;
                //mark the flag so that we do not override the page_prerendering event
                KMLModalPopup.PopupControlID = "KMLInsufficientPrivilegesPanel";
                KMLModalPopup.OkControlID = "btnOK";
                cmdDelete.OnClientClick = "KMLLinksUIManager.LaunchModalPopup();return false;";
                cmdCreate.OnClientClick = "KMLLinksUIManager.LaunchModalPopup();return false;";
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
                // Impersonation is undone before the cleanup delete, so the probe file is removed
                // under the process identity, and a failure there is ignored.
                priv.UndoImpersonation();
                if (File.Exists(testFilePath))
                {
                    try
                    {
                        File.Delete(testFilePath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }

    //
    // delete a group of KML links and update the links list with server response.
    //
    protected void DeleteKMLFiles(object sender, EventArgs args)
    { 
        //Get the instance of the sender and check the arguments
        CallbackButton sendingBtn = sender as CallbackButton;
        
        //Get the argument passed for retrieving the accurate page number and publish the UI. 
        int pagenum = Convert.ToInt32(sendingBtn.CallbackArguments["pagenum"]);

        //Get the argument containing the list of file names to be deleted such as "AURORA,PACIFIC MARINE"
        String FileNames = sendingBtn.CallbackArguments["names"];
        // An empty or missing "names" argument sends back no callback results at all, so the
        // client list stays unchanged.
        if (!string.IsNullOrEmpty(FileNames))
        {
            //get the list of file names separated by ','
            string[] Filenames = FileNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            
            //Get the path of all KMZ files
            string kmlPath = AGSInstanceUtil.GetKMLPhysicalPath();
            try
            {
                for (int i = 0; i < Filenames.Length; i++)
                {
                    // The folder path is concatenated directly, so this assumes GetKMLPhysicalPath
                    // ends with a separator.
                    string fileName = string.Format("{0}{1}.kmz", kmlPath, Filenames[i]);
                    // The name comes from the client, so only a file whose resolved directory is
                    // exactly the KML folder is deleted; a name holding a path segment resolves
                    // elsewhere and is skipped without any message.
                    if (IsFileInFolder(kmlPath, fileName) && File.Exists(fileName))
                    {
                        WindowsVistaImpersonation priv = new WindowsVistaImpersonation();
                        try
                        {
                            priv.Impersonate();
                            File.Delete(fileName);
                        }
                        catch (UnauthorizedAccessException)
                        { 
                            // A denied delete adds an error result but does not stop the loop, so
                            // the remaining names are still tried and the list is still refreshed.
                            sendingBtn.CallbackResults.Add(GetOperationErrorResult(ManagerResources.KmlErrMsg1));
                        }
                        finally
                        {
                            priv.UndoImpersonation();
                        }
                    }
                }
                //Refresh the list after the selected links have been deleted.
                sendingBtn.CallbackResults.CopyFrom(RefreshLinksList(pagenum));
            }
            catch
            {
                //Publish the operation error if there is any runtime exception.
                sendingBtn.CallbackResults.Add(GetOperationErrorResult(ManagerResources.KmlErrMsg1));
            }
        }
    }

    protected void SwitchPageNumber(object sender, EventArgs args)
    {
        //Get the instance of the sender and check the arguments
        CallbackButton sendingBtn = sender as CallbackButton;
        //Get the argument passed for retrieving the accurate page number and publish the UI. 
        int pagenum =Convert.ToInt32(sendingBtn.CallbackArguments["pagenum"]);
        sendingBtn.CallbackResults.CopyFrom(RefreshLinksList(pagenum));
    }

    //Method to refreh the list of kml/kmz network links by reading the list of file in the 
    //KML folder.
    private CallbackResultCollection RefreshLinksList(int pageNumber)
    {
        //Get the physical path of the KML folder
        string kmlPath = AGSInstanceUtil.GetKMLPhysicalPath();

        CallbackResultCollection callbackResults = new CallbackResultCollection();

        //read the kmz files from the directory into a list
        List<string> fileNames = new List<string>();
        DirectoryInfo kmlDir = new DirectoryInfo(kmlPath);
        FileInfo[] files = kmlDir.GetFiles("*.kmz");
        foreach (FileInfo file in files)
        {
            string name = Path.GetFileNameWithoutExtension(file.Name);
            fileNames.Add(name);
        }

        // calculate the total number of pages
        bool bListNotEmpty = files.Length > 0;
        int totalCount = files.Length;
        // Ceiling division: 45 files with a page size of 20 gives 2 from the division, plus 1 for
        // the remainder, so 3 pages; 0 files gives 0 pages.
        int lastPage = totalCount / pageSize;
        lastPage = (totalCount % pageSize == 0) ? lastPage : lastPage + 1;

        //Now calculate the subset so that indexes are preserved while publishing only a subset
        pageNumber = Utility.EnsureCorrectPagination(fileNames.Count, pageSize, pageNumber);
        List<string> kmlLinksPaged = GetPagedListOfLinks(fileNames, pageSize, pageNumber);

        //Create a repeater for the new set of records
        Repeater repeater = new Repeater();
        repeater.ItemTemplate = new KMLLinkItemTemplate(kmlLinksPaged);
        repeater.HeaderTemplate = new KMLLinkHeaderFooterTemplate(bListNotEmpty, pageNumber, lastPage, pageSize, totalCount, true /* header */);
        repeater.FooterTemplate = new KMLLinkHeaderFooterTemplate(bListNotEmpty, pageNumber, lastPage, pageSize, totalCount, false /* footer */);
        repeater.DataSource = kmlLinksPaged;
        repeater.DataBind();

        System.IO.StringWriter sw = new System.IO.StringWriter();
        HtmlTextWriter textwriter = new HtmlTextWriter(sw);
        repeater.RenderControl(textwriter);

        string consolidated = string.Format("<table id=\"KMLLinksListingLayout\" cellpadding=\"0\" cellspacing=\"0\" width=\"550px\">{0}</table>", sw.ToString());
        sw.Close();

        callbackResults.Add(new CallbackResult(KMLLinksListingPanel, "innercontent", consolidated));
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        // The client receives every file name, not only the current page, so its link indexes line
        // up with positions in the full list.
        string jsonStr = serializer.Serialize(fileNames);
        string stateChgScript = 
            string.Format("KMLLinksUIManager.Links = {0};KMLLinksUIManager.ClearOperationError();",
            jsonStr);
        // The script result comes after the HTML result, so the client state is updated and old
        // errors are cleared only once the new markup is in place.
        callbackResults.Add(new CallbackResult(null, null, "javascript", stateChgScript));//add the script to set the current set of links
        return callbackResults;
    }

    private List<string> GetPagedListOfLinks(List<string> links, int pageSize, int pageNum)
    {
        List<string> sublist = new List<string>();
        //Get the starting index of the paged record
        int open = pageNum * pageSize;

        //Determine the end index 
        int close = open + pageSize;

        //total number of links
        int distance = links.Count;

        //add a subset of collection based on pageNum and pageSize to publish a page with a subset of records
        for (int i = open; i < close && i < distance; i++)
        {
            sublist.Add(links[i]);
        }
        return sublist;
    }

    //Check that a file path points directly into the given folder
    private static bool IsFileInFolder(string folder, string filePath)
    {
        char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        // An empty folder falls back to the current directory, and trailing separators are trimmed
        // on both sides so "C:\kml\" and "C:\kml" compare as equal.
        string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(separators);
        string fileDir = Path.GetDirectoryName(Path.GetFullPath(filePath));
        if (fileDir == null)
        {
            return false;
        }
        // The comparison ignores case, in line with Windows file names; subfolders of the folder
        // do not match.
        return string.Equals(baseDir, fileDir.TrimEnd(separators), StringComparison.OrdinalIgnoreCase);
    }

    //Set operation error client script in the callback result
    private CallbackResult GetOperationErrorResult(string message)
    {
        // The message sits inside a single-quoted JavaScript literal, so it is escaped first to
        // keep the script valid.
        message = Utility.MakeStringJavascriptSafe(message);
        string script = string.Format("KMLLinksUIManager.DisplayOperationError('{0}');", message);
        CallbackResult resultScript = new CallbackResult(null, null, "javascript", script);
        return resultScript;
    }
}
