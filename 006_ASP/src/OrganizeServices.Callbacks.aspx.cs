/*
 * Handles the client callbacks of the services organizing page: creating, deleting and selecting
 * folders, paging the services list, and running an operation on the checked services. Each
 * handler first checks that its request values are present and otherwise does nothing. It then
 * sets Session["ReadFromRequest"] to false and takes the manager from a new ServicesManagerSesion.
 * Next it changes the manager and hands it back through UpdateManagerState. That write-back comes
 * last in every handler, after all changes to the manager.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.SDK.ServerManager;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Framework.Web;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ServerManager;
using System.Data.OleDb;

public partial class Services_OrganizeServices : System.Web.UI.Page
{
    #region Overriden Events

    protected override void OnInit(EventArgs e)
    {
        // Links the label to the protocol drop-down so it renders as a label for that control; it
        // is set before the base OnInit runs.
        lblProtocol.AssociatedControlID = ddlProtocols.ID;

        base.OnInit(e);
    }

    #endregion

    #region Main UI Page

    protected void ShowServicesInFolder(object sender, CallbackButtonClickEventArgs e)
    {
        if (Request["foldername"] != null)
        {
            Session["ReadFromRequest"] = false;
            ServicesManagerSesion mgrSession = new ServicesManagerSesion();
            ServicesManager myServicesManager = mgrSession.Manager;
            myServicesManager.CurrentFolderName = Request["foldername"].ToString();
            // The folder name is assigned first so the refresh lists the services of the folder
            // named in the request.
            myServicesManager.RefreshServicesList(false, true);
            mgrSession.UpdateManagerState(myServicesManager);
        }
    }

    protected void ChangePageForServicesDisplayed(object sender, CallbackButtonClickEventArgs e)
    {
        if (Request["foldername"] != null && Request["pagenumber"] != null)
        {
            Session["ReadFromRequest"] = false;
            ServicesManagerSesion mgrSession = new ServicesManagerSesion();
            ServicesManager myServicesManager = mgrSession.Manager;
            myServicesManager.CurrentFolderName = Request["foldername"].ToString();
            int pageNumber = 0;
            // A missing digit string or one that does not parse leaves pageNumber at 0, so "abc"
            // gives page 0 while "3" gives page 3.
            int.TryParse(Request["pagenumber"], out pageNumber);
            myServicesManager.CurrentPageNumber = pageNumber;
            myServicesManager.RefreshServicesList(false, true);
            mgrSession.UpdateManagerState(myServicesManager);
        }
    }

    protected void DeleteFolder(Object sender, CallbackButtonClickEventArgs e)
    {
        if (Request["foldername"] != null)
        {
            Session["ReadFromRequest"] = false;
            ServicesManagerSesion mgrSession = new ServicesManagerSesion();
            ServicesManager myServicesManager = mgrSession.Manager;
            myServicesManager.CurrentFolderName = Request["foldername"].ToString();
            // The folder is set on the manager beforehand because this call takes no folder
            // argument.
            myServicesManager.DeleteFolderFromServer();
            mgrSession.UpdateManagerState(myServicesManager);
        }
    }

    protected void SaveFolderProperties(Object sender, CallbackButtonClickEventArgs e)
    {
        if (Request["foldername"] != null)
        {
            Session["ReadFromRequest"] = false;
            ServicesManagerSesion mgrSession = new ServicesManagerSesion();
            ServicesManager myServicesManager = mgrSession.Manager;
            // Only the folder name is recorded here; no other folder property is read from the
            // request.
            myServicesManager.CurrentFolderName = Request["foldername"].ToString();
            mgrSession.UpdateManagerState(myServicesManager);
        }
    }

    protected void ExecuteCommand(object sender, CallbackButtonClickEventArgs e)
    {
        if (Request["foldername"] != null)
        {
            Session["ReadFromRequest"] = false;
            ServicesManagerSesion mgrSession = new ServicesManagerSesion();
            ServicesManager myServicesManager = mgrSession.Manager;
            // clean current selections
            myServicesManager.SelectedNames = string.Empty;
            foreach (RepeaterItem myRepeaterItem in this.dtlServices.Items)
            {
                CheckBox myCheckBox = myRepeaterItem.FindControl("chkServices") as CheckBox;
                // Only checked boxes reach AddToCurrentSelections, so here it always takes its add
                // branch.
                if (myCheckBox.Checked)
                {
                    this.AddToCurrentSelections(myCheckBox);
                }
            }            
            // Runs after the loop so the operation sees the full set of checked names.
            myServicesManager.ExecuteOperationOnSelectedServices(true);
            mgrSession.UpdateManagerState(myServicesManager);
        }
    }

    protected void btnNewFolderOk_Click(Object sender, CallbackButtonClickEventArgs e)
    {
        if (Request["newfolder"] != null)
        {
            Session["ReadFromRequest"] = false;
            ServicesManagerSesion mgrSession = new ServicesManagerSesion();
            ServicesManager myServicesManager = mgrSession.Manager;
            // The new folder name from the request is passed on unchanged.
            myServicesManager.AddFolderToServer(Request["newfolder"].ToString());
            mgrSession.UpdateManagerState(myServicesManager);
        }
    }

    #endregion

    #region Some helper methods

    /// <summary>
    /// Adds or removes one service name in the manager's selections, depending on the box's state.
    /// It takes its own manager from a new ServicesManagerSesion and writes it back before
    /// returning, so each call saves one change.
    /// </summary>
    protected void AddToCurrentSelections(CheckBox pointerSelCheckbox)
    {
        ServicesManagerSesion mgrSession = new ServicesManagerSesion();
        ServicesManager myServicesManager = mgrSession.Manager;
        if (pointerSelCheckbox.Checked)
        {
            // The service name comes from the repeater row two levels above the check box, through
            // that row's bound ServiceInformation.
            myServicesManager.AddToSelections(((ServiceInformation)((RepeaterItem)pointerSelCheckbox.Parent.Parent).DataItem).Name);
        }
        else
        {
            // A failing removal is swallowed, so unchecking a name that is not selected does not
            // stop the callback.
            try
            {
                myServicesManager.RemoveFromSelections(((ServiceInformation)((RepeaterItem)pointerSelCheckbox.Parent.Parent).DataItem).Name);
            }
            catch { }
        }
        mgrSession.UpdateManagerState(myServicesManager);
    }

    #endregion
}
