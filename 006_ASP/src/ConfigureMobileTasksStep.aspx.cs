/*
 * Runs a wizard step where the user builds the ordered task list of a mobile project, kept in the
 * ApplicationSettings object stored in Session["ApplicationSettings"] and shown in
 * treeViewAddedTasks. The tree's node order mirrors the order of the TaskSettings list. Page_Load
 * binds that session object on every request and fills the tree only on the first load. Callback
 * handlers then add, reorder, remove and edit tasks, changing both the tree and the list, and send
 * JavaScript snippets back through CallbackResults to update the browser. The apply handler writes
 * edits back and, when the request carries finishProject=true, saves the project through
 * OnFinishProject; finish and cancel both release session state and return to
 * ManageMobileApplications.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Resources;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

/// <summary>
/// Page class for this wizard step. It implements IRequiresSessionState so that Page_Load and every
/// callback handler can read and write the shared settings in Session.
/// </summary>
public class Modules_Applications_Wizard_Mobile_ConfigureMobileTasksStep : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Server controls bound from the markup by matching ID. Scripts built later embed the ClientID
    /// of textTaskName, textboxTaskDescription, labelTaskType, labelErrorMessage, divEmptyConfig
    /// and divTaskConfiguration, so those controls must render on the page for the scripts to find
    /// them.
    /// </summary>
    protected System.Web.UI.ScriptManager test;
    protected System.Web.UI.WebControls.Label labelAvailableTasks;
    protected System.Web.UI.WebControls.Label labelNewCollectTask;
    protected System.Web.UI.WebControls.Label labelNewSearchTask;
    protected System.Web.UI.WebControls.Label labelNewViewListTask;
    protected System.Web.UI.HtmlControls.HtmlGenericControl spacerDiv1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl spacerDiv2;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackButtonAddTaskApply;
    protected System.Web.UI.WebControls.Button buttonAddTaskCancel;
    protected System.Web.UI.WebControls.Panel panelAvailableTasks;
    protected AjaxControlToolkit.ModalPopupExtender modalpopAvailableTasks;
    protected System.Web.UI.WebControls.Label labelMobileStepPageDesc;
    protected System.Web.UI.WebControls.Image imageAddTask;
    protected System.Web.UI.WebControls.LinkButton linkButtonAddTask;
    protected System.Web.UI.WebControls.Image imageRemoveTask;
    protected System.Web.UI.WebControls.LinkButton linkButtonRemoveTask;
    protected System.Web.UI.UpdatePanel updatepanelAddRemoveTask;
    protected System.Web.UI.WebControls.Label labelAddedTasks;
    protected System.Web.UI.WebControls.Label labelTaskConfiguration;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus treeViewAddedTasks;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divAddedTasks;
    protected System.Web.UI.WebControls.ImageButton imageButtonNodeUp;
    protected System.Web.UI.WebControls.ImageButton imageButtonNodeDown;
    protected System.Web.UI.UpdatePanel updatepanelTasksUpDown;
    protected System.Web.UI.WebControls.Label labelNoMapLayerSelected;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divEmptyConfig;
    protected System.Web.UI.WebControls.Label labelTaskName;
    protected System.Web.UI.WebControls.TextBox textTaskName;
    protected System.Web.UI.WebControls.Label labelTaskTypeHeader;
    protected System.Web.UI.WebControls.Label labelTaskType;
    protected System.Web.UI.WebControls.Label labelTaskDescription;
    protected System.Web.UI.WebControls.TextBox textboxTaskDescription;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackButtonTaskConfigApply;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divTaskConfiguration;
    protected System.Web.UI.WebControls.Panel panelSelectedTaskConfiguration;
    protected System.Web.UI.WebControls.Label labelErrorMessage;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackMobileStepConfigurePrevious;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackMobileStepConfigureFinish;
    protected ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton callbackMobileStepConfigureCancel;
    protected System.Web.UI.HtmlControls.HtmlForm ConfigureMobileTasksStep;

    /// <summary>
    /// Gets the profile associated with the current HTTP request.
    /// </summary>
    /// <value>A <see cref="T:System.Web.Profile.DefaultProfile"/> object for the current HTTP request.</value>
    protected System.Web.Profile.DefaultProfile Profile
    {
        // Casts the request's profile to DefaultProfile, giving typed access to the current user's
        // profile.
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    /// <summary>
    /// Gets the application instance for the current HTTP request.
    /// </summary>
    /// <returns>An <see cref="T:System.Web.HttpApplication"/> object for the current HTTP request.</returns>
    protected ASP.global_asax ApplicationInstance
    {
        // Casts the running application to the site's generated global_asax type.
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Holds the object read from Session["ApplicationSettings"], so list edits made through it act
    /// on that session-held settings object and not on a separate copy. Page_Load sets it on each
    /// request.
    /// </summary>
    ApplicationSettings m_appSettings;

    /// <summary>
    /// Holds the settings stored under "ApplicationSettingsOrig". It is filled only inside
    /// OnFinishProject on the edit path, and stays null for the rest of the request otherwise.
    /// </summary>
    ApplicationSettings m_appSettingsOrig;

    #region Event Handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        // Creates and stores an empty settings object when the session has none, so the handlers
        // always have a list to work on.
        if (Session["ApplicationSettings"] == null)
        {
            Session["ApplicationSettings"] = m_appSettings = new ApplicationSettings();
        }
        else
            m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;

        // The tree is rebuilt from session only on the first request. On postbacks and callbacks
        // the handlers work on the nodes the tree already holds.
        if (!IsPostBack)
        {
            // Clears any nodes present before seeding, so each task appears once.
            if (treeViewAddedTasks.Nodes.Count > 0)
            {
                treeViewAddedTasks.Nodes.Clear();
            }
            SeedAddedTasks();
        }

        // Registers the client script returned by MobileHelper.StopPagePopup on every request
        // under the key "StopAnyPopup".
        Page.ClientScript.RegisterClientScriptBlock(GetType(), "StopAnyPopup", MobileHelper.StopPagePopup(), true);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // This expression runs in the browser when the add button fires. It sends the value of the
        // client function ReturnSelectedRow as the "selectedRow" argument, which
        // callbackButtonAddTaskApply_Click reads.
        callbackButtonAddTaskApply.CallbackArgumentsJavaScript = "'selectedRow=' + ReturnSelectedRow();";
    }

    /// <summary>
    /// Gets the title displayed for the page within the wizard frame.
    /// </summary>
    /// <returns>The page title.</returns>
    protected override string PageTitle
    {
        // Only the exact query value edit=true selects the edit header. A missing value or any
        // other value shows the configure header.
        get { return (Request["edit"] == "true") ? MobileModuleResources.EditMobileProjectsHeader : MobileModuleResources.ConfigureMobileTasksHeader; }
    }

    #endregion

    /// <summary>
    /// Repeats the session lookup so it does not depend on Page_Load having run first. It then adds
    /// one node per TaskSettings in list order; for example, a list of [Sync, Status, MapPage]
    /// gives nodes 0, 1 and 2 in the same order, which the up and down commands rely on.
    /// </summary>
    private void SeedAddedTasks()
    {
        if (Session["ApplicationSettings"] == null)
        {
            Session["ApplicationSettings"] = m_appSettings = new ApplicationSettings();
        }
        else
            m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;

        for (int i = 0; i < m_appSettings.TaskSettings.Count; i++)
        {
            treeViewAddedTasks.Nodes.Add(MobileHelper.CreateTaskNode(m_appSettings.TaskSettings[i]));
        }
    }

   

    #region TreeViewAddedTasks Events
    /// <summary>
    /// Fills the configuration panel for the selected task. The tree raises it, and the add and
    /// move handlers also call it directly after they select a new node.
    /// </summary>
    protected void treeViewAddedTasks_nodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        if (args.Node == null) return;

        if (args.Node.Data is TaskSettings)
        {
            string jsScript = string.Empty;
            TaskSettings taskSettings = args.Node.Data as TaskSettings;
            if (taskSettings == null) return;

            // The name is placed inside a single-quoted JavaScript literal, so it goes through
            // MakeStringJavascriptSafe before being embedded.
            jsScript = string.Format("document.getElementById('{0}').value = ('{1}')", textTaskName.ClientID, Utility.MakeStringJavascriptSafe(taskSettings.Name));

            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));

            jsScript = string.Format("document.getElementById('{0}').value = ('{1}')", textboxTaskDescription.ClientID, Utility.MakeStringJavascriptSafe(taskSettings.Description));
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));

            // Picks the type label from the runtime type, and the first matching branch wins. A
            // TaskSettings subtype not listed here sends no label script, so labelTaskType keeps
            // whatever text it showed before.
            if (taskSettings is SynchronizeTaskSettings)
            {
                jsScript = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelTaskType.ClientID, MobileModuleResources.DefaultSyncTaskName);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            }
            else if (taskSettings is StatusTaskSettings)
            {
                jsScript = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelTaskType.ClientID, MobileModuleResources.DefaultStatusTaskName);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            }
            else if (taskSettings is CollectTaskSettings)
            {
                jsScript = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelTaskType.ClientID, MobileModuleResources.DefaultCollectTaskName);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            }
            else if (taskSettings is SearchTaskSettings)
            {
                jsScript = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelTaskType.ClientID, MobileModuleResources.DefaultSearchTaskName);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            }
            else if (taskSettings is FeatureListTaskSettings)
            {
                jsScript = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelTaskType.ClientID, MobileModuleResources.DefaultViewListTaskName);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            }
            else if (taskSettings is MapPageTaskSettings)
            {
                jsScript = string.Format("document.getElementById('{0}').innerHTML = ('{1}')", labelTaskType.ClientID, MobileModuleResources.DefaultViewMapTaskName);
                args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            }

            // Re-renders the tree into the callback response alongside the queued scripts.
            args.Node.TreeViewPlus.Refresh();

            // Hides the "nothing selected" placeholder and shows the configuration panel, so the
            // values just set become visible.
            jsScript = string.Format("document.getElementById('{0}').style.display = 'none'", divEmptyConfig.ClientID);
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            jsScript = string.Format("document.getElementById('{0}').style.display = ''", divTaskConfiguration.ClientID);
            args.Node.TreeViewPlus.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
        }
    }
    #endregion

    /// <summary>
    /// Removes every node from the given tree and does nothing when it is null.
    /// </summary>
    private void ClearTreeViewContents(TreeViewPlus treeView)
    {
        if (treeView == null) return;

        //now clear the tree view items
        treeView.Nodes.Clear();
    }

    #region Add Remove Task
    /// <summary>
    /// Adds one task of the type chosen in the popup. It closes the popup, rejects a second task of
    /// a type already present, appends the new task to both the tree and the session list, then
    /// selects it.
    /// </summary>
    protected void callbackButtonAddTaskApply_Click(object sender, EventArgs e)
    {
        // Queues the popup-closing script first, before any early return, so the popup closes even
        // when nothing is added.
        DivertModalPopupMode(sender);

        string selectedRow = Convert.ToString(callbackButtonAddTaskApply.CallbackArguments["selectedRow"]);

        // The argument arrives as the text "undefined" when ReturnSelectedRow returned undefined
        // on the client, because JavaScript string concatenation turns undefined into that text.
        if (string.IsNullOrEmpty(selectedRow) || selectedRow == "undefined") return;
        TaskSettings taskSettings = null;

        // Each popup row ID maps to one task type. Each branch scans the existing nodes and
        // returns silently if a task of that type already exists, so at most one view-list, one
        // search and one collect task can be added.
        if (selectedRow == "trNewViewListTask")
        {
            for (int i = 0; i < treeViewAddedTasks.Nodes.Count; ++i)
            {
                //validate to see if the task is already created
                TaskSettings ts = treeViewAddedTasks.Nodes[i].Data as TaskSettings;
                if (ts == null) continue;

                if (ts is FeatureListTaskSettings)
                    return;
            }
            taskSettings = new FeatureListTaskSettings(MobileModuleResources.DefaultViewListTaskAlias);
            taskSettings.Description = MobileModuleResources.DefaultViewListTaskDescription;
        }
        else if (selectedRow == "trNewSearchTask")
        {
            for (int i = 0; i < treeViewAddedTasks.Nodes.Count; ++i)
            {
                //validate to see if the task is already created
                TaskSettings ts = treeViewAddedTasks.Nodes[i].Data as TaskSettings;
                if (ts == null) continue;

                if (ts is SearchTaskSettings)
                    return;
            }
            taskSettings = new SearchTaskSettings(MobileModuleResources.DefaultSearchTaskAlias);
            taskSettings.Description = MobileModuleResources.DefaultSearchTaskDescription;
        }
        else if (selectedRow == "trNewCollectTask")
        {
            for (int i = 0; i < treeViewAddedTasks.Nodes.Count; ++i)
            {
                //validate to see if the task is already created
                TaskSettings ts = treeViewAddedTasks.Nodes[i].Data as TaskSettings;
                if (ts == null) continue;

                if (ts is CollectTaskSettings)
                    return;
            }
            taskSettings = new CollectTaskSettings(MobileModuleResources.DefaultCollectTaskAlias);
            taskSettings.Description = MobileModuleResources.DefaultCollectTaskDescription;
        }

        // The new task goes to the end of both the tree and m_appSettings.TaskSettings, which
        // keeps the two orders matched.
        TreeViewPlusNode taskNode = MobileHelper.CreateTaskNode(taskSettings);

        treeViewAddedTasks.Nodes.Add(taskNode);

        m_appSettings.TaskSettings.Add(taskSettings);

        // Selecting the node and running the selection handler fills the configuration panel with
        // the new task's default alias and description.
        treeViewAddedTasks.SelectedNode = taskNode;
        treeViewAddedTasks_nodeSelected(treeViewAddedTasks, new TreeViewPlusNodeEventArgs(taskNode));

        treeViewAddedTasks.CallbackResults.Add(CallbackResult.CreateJavaScript(@"RemoveSelectedRow();"));

        treeViewAddedTasks.Refresh();

        // Copies the scripts queued on the tree into the button's results, so they go out with the
        // button's callback response.
        callbackButtonAddTaskApply.CallbackResults.CopyFrom(treeViewAddedTasks.CallbackResults);
    }
    #endregion

    /// <summary>
    /// Queues a client script that clears the popup row selection and closes the manager's modal
    /// popup. Senders other than a CallbackButton are ignored.
    /// </summary>
    private void DivertModalPopupMode(object sender)
    {
        if (sender == null) return;

        if (sender is CallbackButton)
        {
            CallbackButton callbackButton = (CallbackButton)sender;
            callbackButton.CallbackResults.Add(CallbackResult.CreateJavaScript(@"RemoveSelectedRow();top.ManagerApplication.StopModalPopUp();"));
        }

    }

    /// <summary>
    /// Detaches the selected node from the tree when it carries TaskSettings, then re-renders the
    /// tree.
    /// </summary>
    protected void callbackButtonRemoveTask_Click(object sender, EventArgs e)
    {
        TaskSettings taskSettings = treeViewAddedTasks.SelectedNode.Data as TaskSettings;
        if (taskSettings == null) return;

        treeViewAddedTasks.SelectedNode.Remove();

        treeViewAddedTasks.Refresh();
    }

    /// <summary>
    /// Handles the up, down and remove commands by CommandName. Each command acts on the selected
    /// node and the matching entry in the session task list.
    /// </summary>
    protected void Task_OnCommand(object sender, CommandEventArgs e)
    {
        if (e.CommandName == "TaskNodeUp")
        {
            if (treeViewAddedTasks.SelectedNode == null) return;

            TaskSettings taskSettings = treeViewAddedTasks.SelectedNode.Data as TaskSettings;
            if (taskSettings == null) return;

            if (m_appSettings == null)
                m_appSettings = (ApplicationSettings)Session["ApplicationSettings"];

            List<TaskSettings> taskSettingsCollection = m_appSettings.TaskSettings;
            if (taskSettingsCollection == null)
                taskSettingsCollection = new List<TaskSettings>();

            // Index of the selected node. For example, with nodes [A, B, C] and C selected, count
            // is 2: C is removed and a new node for it is inserted at 1, giving [A, C, B]. At
            // index 0 nothing moves.
            int count = treeViewAddedTasks.Nodes.IndexOf(treeViewAddedTasks.SelectedNode);

            if (count != 0)
            {
                treeViewAddedTasks.Nodes.Remove(treeViewAddedTasks.SelectedNode);

                // A fresh node is built for the task rather than reinserting the removed one, and
                // the selection moves to that fresh node.
                TreeViewPlusNode tvPlusNode = MobileHelper.CreateTaskNode(taskSettings);
                treeViewAddedTasks.Nodes.Insert(count - 1, tvPlusNode);

                treeViewAddedTasks.SelectedNode = tvPlusNode;

                treeViewAddedTasks_nodeSelected(treeViewAddedTasks, new TreeViewPlusNodeEventArgs(tvPlusNode));

                // Applies the same move to the session list, which stays correct only while list
                // positions equal tree positions.
                taskSettingsCollection.Remove(taskSettings);
                taskSettingsCollection.Insert(count - 1, taskSettings);

                treeViewAddedTasks.Refresh();
            }
        }

        else if (e.CommandName == "TaskNodeDown")
        {
            if (treeViewAddedTasks.SelectedNode == null) return;

            TaskSettings taskSettings = treeViewAddedTasks.SelectedNode.Data as TaskSettings;
            if (taskSettings == null) return;

            if (m_appSettings == null)
                m_appSettings = (ApplicationSettings)Session["ApplicationSettings"];

            List<TaskSettings> taskSettingsCollection = m_appSettings.TaskSettings;
            if (taskSettingsCollection == null)
                taskSettingsCollection = new List<TaskSettings>();

            int count = treeViewAddedTasks.Nodes.IndexOf(treeViewAddedTasks.SelectedNode);
            // Moves only when the node is not last. With 3 nodes, index 2 fails the test 2 < 2, so
            // the last node stays put.
            if (count < treeViewAddedTasks.Nodes.Count - 1)
            {
                treeViewAddedTasks.Nodes.Remove(treeViewAddedTasks.SelectedNode);

                TreeViewPlusNode tvPlusNode = MobileHelper.CreateTaskNode(taskSettings);
                treeViewAddedTasks.Nodes.Insert(count + 1, tvPlusNode);

                treeViewAddedTasks.SelectedNode = tvPlusNode;

                treeViewAddedTasks_nodeSelected(treeViewAddedTasks, new TreeViewPlusNodeEventArgs(tvPlusNode));

                taskSettingsCollection.Remove(taskSettings);
                taskSettingsCollection.Insert(count + 1, taskSettings);

                treeViewAddedTasks.Refresh();
            }
        }

        else if (e.CommandName == "TaskRemove")
        {
            if (treeViewAddedTasks.SelectedNode == null) return;

            TaskSettings taskSettings = treeViewAddedTasks.SelectedNode.Data as TaskSettings;
            if (taskSettings == null) return;

            // Synchronize, status and map-page tasks cannot be removed; the command silently does
            // nothing for them.
            if (taskSettings is SynchronizeTaskSettings || taskSettings is StatusTaskSettings ||
                 taskSettings is MapPageTaskSettings)
                return;

            if (m_appSettings == null)
                m_appSettings = (ApplicationSettings)Session["ApplicationSettings"];

            List<TaskSettings> taskSettingsCollection = m_appSettings.TaskSettings;

            treeViewAddedTasks.Nodes.Remove(treeViewAddedTasks.SelectedNode);

            taskSettingsCollection.Remove(taskSettings);

            // After removal, the configuration panel is hidden and the placeholder shown, since
            // the removed task's fields no longer apply.
            string jsScript = string.Format("document.getElementById('{0}').style.display = 'none'", divTaskConfiguration.ClientID);
            treeViewAddedTasks.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));
            jsScript = string.Format("document.getElementById('{0}').style.display = ''", divEmptyConfig.ClientID);
            treeViewAddedTasks.CallbackResults.Add(new CallbackResult(null, null, "javascript", jsScript));

            treeViewAddedTasks.Refresh();
        }

    }

    /// <summary>
    /// Saves the name and description typed for the selected task. It then finishes the project
    /// when the request parameter finishProject is true.
    /// </summary>
    protected void callbackButtonTaskConfigApply_Click(object sender, EventArgs e)
    {
        bool finishProject = false;

        System.Collections.Specialized.NameValueCollection collection = Page.Request.Params;
        if (collection != null)
        {
            if (!string.IsNullOrEmpty(collection["finishProject"]))
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other text
                // throws a FormatException.
                finishProject = Convert.ToBoolean(collection["finishProject"]);
            }
        }

        // With no selection there is nothing to save, but finishing the project is still allowed.
        if (treeViewAddedTasks.SelectedNode == null)
        {
            if (finishProject)
                OnFinishProject();
            return;
        }

        TaskSettings taskSettings = treeViewAddedTasks.SelectedNode.Data as TaskSettings;
        if (taskSettings == null) return;

        // The new name goes into both the settings object and the node text, so the tree shows it
        // after the Refresh at the end.
        taskSettings.Name = textTaskName.Text;
        //refresh TV with the new task name
        TreeViewPlusNode taskNode = treeViewAddedTasks.SelectedNode;
        if (taskNode != null)
        {
            taskNode.Text = textTaskName.Text;
        }

        taskSettings.Description = textboxTaskDescription.Text;

        // Finishing runs after the edits are copied in, so the saved project includes the latest
        // name and description.
        if (finishProject)
            OnFinishProject();

        treeViewAddedTasks.Refresh();
    }

    /// <summary>
    /// Goes back to the service selection step. When edit=true in the query string it does nothing;
    /// a query string without "edit" gives Convert.ToBoolean(null), which is false, so navigation
    /// happens.
    /// </summary>
    protected void callbackMobileStepConfigurePrevious_click(object sender, EventArgs e)
    {
        bool bIsEdit = false;

        if (Context.Request.QueryString.Count > 0)
        {
            bIsEdit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
            if (bIsEdit) return;
        }

        callbackMobileStepConfigurePrevious.CallbackResults.Add(CallbackResult.CreateJavaScript("window.location='SelectMobileServicesStep.aspx'"));
    }

    /// <summary>
    /// Saves the project held in session. It takes the project name and description from request
    /// parameters, runs the edit-mode update on the original settings when edit=true, initialises
    /// the working settings, and then releases session state and navigates away.
    /// </summary>
    private void OnFinishProject()
    {
        if (m_appSettings == null)
            m_appSettings = Session["ApplicationSettings"] as ApplicationSettings;
        if (m_appSettings == null) return;

        //Read the project name and project description from Task Config page
        System.Collections.Specialized.NameValueCollection collection = Page.Request.Params;
        if (collection != null)
        {
            // Only non-empty values replace the current name and description, so blank inputs keep
            // the existing text.
            if (!string.IsNullOrEmpty(collection["projectName"]))
            {
                m_appSettings.Name = collection["projectName"];
            }

            if (!string.IsNullOrEmpty(collection["projectDesc"]))
            {
                m_appSettings.Description = collection["projectDesc"];
            }
        }
        //Finish project needs to be disabled for edit project.
        bool bIsEdit = false;
        if (Context.Request.QueryString.Count > 0)
        {
            bIsEdit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
            if (bIsEdit)
            {
                //retrieve the original Application Settings from session state only if the original app settings are not populated
                if (m_appSettingsOrig == null)
                    m_appSettingsOrig = Session["ApplicationSettingsOrig"] as ApplicationSettings;

                //Invoke InitializeProject() to update
                if (m_appSettingsOrig != null)
                {
                    try
                    {
                        // Raises ProjectVersion on the working settings, then calls
                        // InitializeProject(true) on the original settings, before the working
                        // settings are initialised below.
                        m_appSettings.ProjectVersion += 1;
                        m_appSettingsOrig.InitializeProject(bIsEdit);
                    }
                    catch (Exception ex)
                    {
                        //Rollback
                        string exceptionMessage = m_appSettingsOrig.DeleteProject();
                        if (!string.IsNullOrEmpty(exceptionMessage))
                        {
                            exceptionMessage += " : " + ex.Message;
                            callbackButtonTaskConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(exceptionMessage))));
                        }
                        else
                            callbackButtonTaskConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(ex.Message))));
                        // Stops here, so the working settings are not initialised and session
                        // state stays in place after an edit-path failure.
                        return;
                    }
                }
            }
        }

        try
        {
            // Runs in both new and edit modes. Its failure path reports errors the same way as the
            // edit path above, but calls DeleteProject on the working settings.
            m_appSettings.InitializeProject(false);
        }
        catch (Exception ex)
        {
            string exceptionMessage = m_appSettings.DeleteProject();
            if (!string.IsNullOrEmpty(exceptionMessage))
            {
                exceptionMessage += " : " + ex.Message;
                callbackButtonTaskConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(exceptionMessage))));
            }
            else
                callbackButtonTaskConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$get('{0}').innerHTML = ('{1}')", labelErrorMessage.ClientID, Utility.MakeStringJavascriptSafe(ex.Message))));
            return;
        }
        //Call Release Session State
        MobileHelper.ReleaseSessionState(Page);

        //For edit ..go back to manage projects
        if (bIsEdit)
        {
            //Jump must be done through Update Panel
            ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
            // In edit mode, navigation happens only during an asynchronous postback. It calls the
            // client function ReloadCatalog with the resolved URL of the management page.
            if (scriptManager != null && scriptManager.IsInAsyncPostBack)
            {
                string manageMobileApps = Page.ResolveClientUrl("ManageMobileApplications.aspx");
                if (!string.IsNullOrEmpty(manageMobileApps))
                {
                    callbackButtonTaskConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("ReloadCatalog('{0}');", manageMobileApps)));
                }
            }
        }
        else
            callbackButtonTaskConfigApply.CallbackResults.Add(CallbackResult.CreateJavaScript(@"window.location='ManageMobileApplications.aspx'"));

    }
    /// <summary>
    /// Has no body. Saving runs through callbackButtonTaskConfigApply_Click when finishProject is
    /// true.
    /// </summary>
    protected void callbackMobileStepConfigureFinish_click(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Abandons the wizard. Session state is released before the edit check, so it is released in
    /// both modes; the method then returns to the management page through ReloadCatalog in edit
    /// mode, or through a direct location change otherwise.
    /// </summary>
    protected void callbackMobileStepConfigureCancel_click(object sender, EventArgs e)
    {
        //Call Release Session State
        MobileHelper.ReleaseSessionState(Page);
        bool bIsEdit = false;

        if (Context.Request.QueryString.Count > 0)
        {
            bIsEdit = Convert.ToBoolean(Context.Request.QueryString["edit"]);
        }
        if (bIsEdit)
        {
            //Jump must be done through Update Panel
            ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
            if (scriptManager != null && scriptManager.IsInAsyncPostBack)
            {
                string manageMobileApps = Page.ResolveClientUrl("ManageMobileApplications.aspx");
                if (!string.IsNullOrEmpty(manageMobileApps))
                {
                    callbackMobileStepConfigureCancel.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("ReloadCatalog('{0}');", manageMobileApps)));
                }
            }
        }
        else
            callbackMobileStepConfigureCancel.CallbackResults.Add(CallbackResult.CreateJavaScript(@"window.location='ManageMobileApplications.aspx'"));
    }
}
