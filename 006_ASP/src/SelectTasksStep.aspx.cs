/*
 * Drives one wizard step where the user builds the application's task list and picks supporting
 * geocode and geoprocessing services. LoadFromModel fills the available-task tree, the
 * selected-task tree and the services tree from the application model. User actions then arrive as
 * callbacks or postbacks that change a tree, write the change back to the model and return
 * JavaScript that keeps the client-side state in step. Folders exist only as tree nodes whose
 * Value is the folder marker; the model stores them as each task's slash-separated Path. While a
 * task's configurator is open, the task and its ID are kept in the wizard's TempSettings, so
 * Page_Init can rebuild the configurator on every request until ClearDisplayedTask removes them.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.ApplicationBuilder;
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;

using ESRI.ArcGIS.ADF.Connection.AGS;

using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ServicesDirectory;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

using ESRI.ArcGIS.ADF.Web.Geodatabase;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.Rendering;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebNavigation;


using AjaxControlToolkit;


public partial class Modules_Applications_Wizard_SelectTasksStep : ApplicationBuilderWizardStepBase
{
    #region Fields

    /// <summary>
    /// TempSettings key for the TaskInfo whose configurator is open. Page_Init checks it on every
    /// request to decide whether to rebuild the configurator.
    /// </summary>
    private const string displayedTaskKey = "DisplayedTask";
    /// <summary>
    /// TempSettings key for that task's ID, which becomes the configurator control's ID. It is
    /// stored and removed together with the displayed-task key.
    /// </summary>
    private const string displayedTaskIDKey = "DisplayedTaskID";
    /// <summary>
    /// LoadFromModel puts this text in place of the other service name below in geocode node
    /// captions; node Value keeps the item's real name.
    /// </summary>
    internal static string MicrosoftBingMaps = "Bing Maps";
    internal static string MicrosoftVirtualEarth = "Microsoft Virtual Earth";
    /// <summary>
    /// Value that marks a tree node as a folder. isFolderNode, UpdateTasksFromTreeNodes and
    /// btnConfigure_Click tell folders from tasks only by this value.
    /// </summary>
    private const string _folder = "folder";

    #endregion Fields

    #region Event Handlers

    /// <summary>
    /// Runs on every request, so a configurator opened on an earlier request is re-created in the
    /// control tree early enough for its completed and canceled events to be raised on this
    /// request.
    /// </summary>
    protected void Page_Init(Object sender, EventArgs e)
    {
        // On the first request the hidden field that selects the visible dialog is reset, so no
        // dialog opens.
        if(!IsPostBack)
            visibleDialog.Value = "none";

        TaskInfo displayedTask = TempSettings[displayedTaskKey] as TaskInfo;
        // Validation is skipped here because btnConfigure_Click already validated the task's
        // resources when it first opened the configurator.
        if(displayedTask != null)
            TryLoadAndShowTaskConfigurator(displayedTask, false);
    }

    /// <summary>
    /// Event subscriptions do not survive between requests, so the data source discovery handlers
    /// are attached again each time child controls are built.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        WireUpDataSourceEvents();
    }

    protected void Page_PreRender(object sender, System.EventArgs e)
    {
        // Client attributes and script blocks are written only on full page loads; partial updates
        // and callbacks reuse the markup already on the client.
        if(ScriptManager1.IsInAsyncPostBack == false && Page.IsCallback == false)
        {
            // Each arrow and add-folder button writes its operation into the hidden field
            // 'reArrangeSelectedTaskType' and then runs the rearrange button's own onclick.
            // ReArrangeSelectedTask reads that value, and 'return false' stops the arrow button
            // from posting back itself.
            string btnReArrangeSelectedTasksClickAttribute = btnReArrangeSelectedTasks.Attributes["onclick"];
            btnUp.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveUp';{1};return false;", 
                btnReArrangeSelectedTasks.ClientID, btnReArrangeSelectedTasksClickAttribute);
            btnDown.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveDown';{1};return false;", 
                btnReArrangeSelectedTasks.ClientID, btnReArrangeSelectedTasksClickAttribute);
            btnLeft.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveLeft';{1};return false;", 
                btnReArrangeSelectedTasks.ClientID, btnReArrangeSelectedTasksClickAttribute);
            btnRight.Attributes["onclick"] = string.Format("$get('reArrangeSelectedTaskType').value = 'moveRight';{1};return false;", 
                btnReArrangeSelectedTasks.ClientID, btnReArrangeSelectedTasksClickAttribute);
            btnAddFolder.Attributes["onclick"] = string.Format(
                "$get('reArrangeSelectedTaskType').value = 'addFolder';{1};return false;", btnReArrangeSelectedTasks.ClientID, btnReArrangeSelectedTasksClickAttribute);
            // Folder removal first runs the client confirmation function ShowRemoveFolder instead
            // of calling the rearrange button directly.
            btnRemoveFolder.Attributes["onclick"] = string.Format(
                "$get('reArrangeSelectedTaskType').value = 'deleteFolder';ShowRemoveFolder();return false;");
            btnFinish.Attributes["onclick"] = FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = CancelButtonJavascript;
            txtMinCandidateScore.Attributes["onchange"] = "SetGeocodeSericeMinCandidateScore(this);";
            txtMinMatchScore.Attributes["onchange"] = "SetGeocodeSericeMinMatchScore(this);";
            ddlShowAll.Attributes["onchange"] = "SetGeocodeSericeShowAllCandidates(this);";

            // Declares a global client variable holding the localized confirmation text; it is
            // placed between single quotes without escaping.
            string ConfirmDelete = string.Format(
                @"var ConfirmDeleteHost = '{0}';  
                                                ", Resources.ManagerResources.ConfirmRemoveHost);
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "ClientIDs", ConfirmDelete, true);
        }
    }
    #endregion Event Handlers

    #region Methods

    #region Methods-Properties
    /// <summary>
    /// Hashtable held by the current wizard state. It carries the displayed task from
    /// btnConfigure_Click to later requests and to the configurator event handlers.
    /// </summary>
    private Hashtable TempSettings
    {
        get { return WizardState.Current.TempSettings; }
    }
    /// <summary>
    /// Each access calls TaskConfiguration.GetTasks again. ShowAvailableTasks reads it in both the
    /// loop condition and the loop body.
    /// </summary>
    private TaskInfo[] InstalledTasks
    {
        get { return TaskConfiguration.GetTasks(); }
    }

    #endregion Methods-Properties

    #region Methods-Helpers

    /// <summary>
    /// Rebuilds the available-task tree. Each node's Value is the task name and its Data is the
    /// task-control path; AddTaskToSelectedList reads both to find and clone the task.
    /// </summary>
    private void ShowAvailableTasks()
    {
        AvailableTasks.Nodes.Clear();
        for( int i = 0 ; i < InstalledTasks.GetLength(0) ; i++ )
        {
            TaskInfo task = InstalledTasks[i];
            TreeViewPlusNode node = CreateNewTaskNode(task.DisplayName, task.Name, task.Name, task.TaskControl, btnSelectCallbackString);
            // Replaces the double-click script that CreateNewTaskNode set from
            // btnSelectCallbackString.
            node.TextCellAttributes["ondblclick"] = "AvailableTasks_OnPicked();";
            AvailableTasks.Nodes.Add(node);
        }
    }

    /// <summary>
    /// Folder nodes carry the folder marker as Value and start expanded. Double-clicking one starts
    /// an in-place rename that ends in FinishEditNode.
    /// </summary>
    private TreeViewPlusNode CreateFolderNode(string folderText)
    {
        TreeViewPlusNode folderNode = new TreeViewPlusNode();
        folderNode.Text = folderText;
        folderNode.Value = _folder;
        folderNode.LegendExpandedImage = "./images/folder_open.gif";
        folderNode.LegendCollapsedImage = "./images/folder.gif";
        folderNode.Expanded = true;
        folderNode.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        folderNode.ShowCheckBox = false;
        folderNode.ToolTip = folderText;
        folderNode.AlwaysShowExpandCollapseButton = true;
        folderNode.TextCellAttributes["ondblclick"] = btnEditDoubleClick;

        return folderNode;
    }

    // Init as ["Item1", "Item2", "ItemN"];
    private string getJavaScriptToInitializeFolderIds()
    {
        // Returns an empty string when the tree has no folders, so callers that insert it into a
        // script only get an empty statement between semicolons.
        List<string> folderNodeIds = new List<string>();
        getFolderIdsInSelectedNodes(SelectedTasks.Nodes, ref folderNodeIds);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (folderNodeIds.Count > 0)
        {
            sb.Append("g_folderNodeIds=[");
            foreach (string folderNodeId in folderNodeIds)
            {
                sb.AppendFormat("'{0}',", folderNodeId);
            }
            // Turns the trailing comma into the closing bracket. For folder IDs n1 and n2 the
            // builder goes from "g_folderNodeIds=['n1','n2'," to "g_folderNodeIds=['n1','n2']".
            sb.Replace(',', ']', sb.Length - 1, 1);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Depth-first and pre-order: a folder's ID is added before the IDs of folders nested in it.
    /// The same list is passed down through the recursion, and a null list is replaced by a new
    /// one.
    /// </summary>
    private void getFolderIdsInSelectedNodes(TreeViewPlusNodeCollection nodes, ref List<string> folderNodeIds)
    {
        if (folderNodeIds == null)
            folderNodeIds = new List<string>();

        foreach (TreeViewPlusNode node in nodes)
        {
            if (isFolderNode(node))
                folderNodeIds.Add(node.NodeID);

            if (node.Nodes.Count > 0)
                getFolderIdsInSelectedNodes(node.Nodes, ref folderNodeIds);
        }
    }

    /// <summary>
    /// Rebuilds the selected-task tree from the model's TaskInfos in list order. Folders are
    /// created from task paths, so a folder with no task under it is not restored from the model.
    /// </summary>
    private void ShowSelectedTasks()
    {
        SelectedTasks.Nodes.Clear();
        // With no wizard state or model the tree stays empty and no startup script is registered.
        if (WizardState.Current == null || WizardState.Current.ApplicationModel == null)
            return;

        List<TaskInfo> taskInfos = WizardState.Current.ApplicationModel.WebPage.TaskInfos;
        foreach (TaskInfo task in taskInfos)
        {
            if (string.IsNullOrEmpty(task.Path))
            {
                // Normal Case
                string value = string.IsNullOrEmpty(task.Tag)
                    ? task.Name
                    : Server.HtmlEncode(task.Tag);
                TreeViewPlusNode node = CreateNewTaskNode(task.Title, value, task.Name, task.TaskControl, btnEditDoubleClick);
                // Overwrites the control path that CreateNewTaskNode stored in Data. Every
                // selected-task node must hold its TaskInfo here, because the configure, remove,
                // rename and save code read it back.
                node.Data = task;
                SelectedTasks.Nodes.Add(node);
            }
            else
            {
                // Need to create a folder.
                string[] folders = task.Path.Split('/');
                TreeViewPlusNodeCollection nodes = SelectedTasks.Nodes;
                for (int i = 0; i < folders.Length; i++)
                {
                    nodes = getFolder(nodes, folders[i]);
                }

                // Add the task
                string value = string.IsNullOrEmpty(task.Tag)
                    ? task.Name
                    : Server.HtmlEncode(task.Tag);
                TreeViewPlusNode node = CreateNewTaskNode(task.Title, value, task.Name, task.TaskControl, btnEditDoubleClick);
                node.Data = task;
                nodes.Add(node);
            }
        }

        string selectedNodeName = "";
        string showNoTasksSelectedMessage = "true";
        bool disableConfigureTaskBtn = false;
        // An empty tree passes false as the first argument of showHideNoTasksSelectedMessage and
        // leaves nothing selected.
        if (SelectedTasks.Nodes.Count == 0)
        {
            showNoTasksSelectedMessage = "false";
            SelectedTasks.SelectedNode = null;
        }
        else
        {
            SelectedTasks.SelectedNode = SelectedTasks.Nodes[0];
            selectedNodeName = SelectedTasks.SelectedNode.Text;
            // The second script argument is true when the first root node is a task and false when
            // it is a folder.
            disableConfigureTaskBtn = !isFolderNode(SelectedTasks.SelectedNode);
        }
        // The type/key pair "TasksMsg" is also used by btnConfigure_Click. ClientScript ignores a
        // second registration with the same type and key in one request.
        Page.ClientScript.RegisterStartupScript(GetType(), "TasksMsg",
            string.Format("g_selectedNodeName = \"{0}\";{1};showHideNoTasksSelectedMessage({2}, {3});{4};",
            EscapeJavaScriptString(selectedNodeName), getJavaScriptToInitializeFolderIds(), showNoTasksSelectedMessage, disableConfigureTaskBtn.ToString().ToLower(), 
            GetEnableDisableReArrangeSelectedTaskButtonsJavascript()), true);
    }

    /// <summary>
    /// Matches only folder nodes among the direct children, with a case-sensitive text comparison;
    /// a task node with the same text is skipped. When there is no match, a new folder is appended
    /// and its empty child collection is returned.
    /// </summary>
    private TreeViewPlusNodeCollection getFolder(TreeViewPlusNodeCollection nodes, string folderName)
    {
        foreach (TreeViewPlusNode node in nodes)
        {
            if (isFolderNode(node) && node.Text.Equals(folderName))
                return node.Nodes;
        }
        TreeViewPlusNode newNode = CreateFolderNode(folderName);
        nodes.Add(newNode);
        return newNode.Nodes;
    }

    /// <summary>
    /// Walks the tree depth-first and appends each task's TaskInfo in display order, so tree order
    /// becomes model order. For task T inside folder B inside root folder A, T gets Path "A/B"; a
    /// root task gets the empty path passed in by SaveTaskChangesToModel, which ShowSelectedTasks
    /// treats as root.
    /// </summary>
    private void UpdateTasksFromTreeNodes(List<TaskInfo> tasks, TreeViewPlusNodeCollection nodes, string parentPath)
    {
        foreach (TreeViewPlusNode node in nodes)
        {
            if (node.Value.Equals(_folder))
            {
                // is folder
                string curNodePath = null;
                if (string.IsNullOrEmpty(parentPath))
                {
                    curNodePath = node.Text;
                }
                else
                {
                    curNodePath = parentPath + "/" + node.Text;
                }

                UpdateTasksFromTreeNodes(tasks, node.Nodes, curNodePath);
            }
            else
            {
                // is a task
                TaskInfo existTask = node.Data as TaskInfo;
                // Every non-folder node is expected to hold a TaskInfo in Data; the title is taken
                // from the node text so renames reach the model.
                existTask.Title = node.Text;
                existTask.Path = parentPath;

                // NavigationPath Control tag is initialized only when the task is a navigation task that is hosted as a user control on a page
                // Control tag will be null if the task control is an external page like maps.aspx or the controltag is not specified.
                string nodeValue = Server.HtmlDecode(node.Value);
                string controlTag = null;
                if (nodeValue.StartsWith("<"))
                {
                    controlTag = nodeValue;
                }
                if (!string.IsNullOrEmpty(controlTag))
                {
                    // Rewrites the NavigationPath property inside the tag to the current folder
                    // path, so moving a configured task between folders keeps its tag consistent
                    // with its Path.
                    controlTag = ESRI.ArcGIS.ADF.ApplicationBuilder.ControlTagParsingUtility.SetProperty(controlTag, "NavigationPath", parentPath);
                }

                existTask.Tag = controlTag;
                tasks.Add(existTask);
            }
        }
    }

    /// <summary>
    /// Creates the task's configurator, gives it the stored ID and a task control with the task's
    /// path and title, validates it when asked, and places it in pnlTaskConfigurator. The outcome
    /// reaches the client through the hidden fields visibleDialog ("taskConfigurator", "fail" or
    /// "servicesDialog") and configuratorMessage. It needs TempSettings[displayedTaskIDKey] to be
    /// set; otherwise the failure is handled by the catch block below.
    /// </summary>
    private void TryLoadAndShowTaskConfigurator(TaskInfo t, bool validate)
    {
        IWebConfigurator configurator = t.CreateConfigurator() as IWebConfigurator;
        if (configurator != null)
        {
            List<ResourceManager> resourceManagers = null;
            try
            {
                // must set the id to be same as in the tag html
                (configurator as Control).ID = TempSettings[displayedTaskIDKey].ToString();

                // Hands the configurator the control collection built from the model's page.
                configurator.AdditionalControls = GetADFControlsCollectionFromModel();

                ITask taskControl = t.CreateTaskControl();
                taskControl.NavigationPath = t.Path;
                taskControl.Title = t.Title;

                lblTaskTitle.Text = t.Title;

                configurator.ControlToConfigure = taskControl as Control;


                string message = string.Empty;
                bool showTaskConfigurator = true;

                // Only btnConfigure_Click passes true; the rebuild in Page_Init passes false.
                if (validate)
                {
                    try
                    {
                        showTaskConfigurator = configurator.ValidateResources(out message);
                        message = !string.IsNullOrEmpty(message) ? message : string.Empty;

                        // ClearDisplayedTask sets visibleDialog to "none" and removes the
                        // TempSettings entries, so the "fail" value has to be written after it.
                        // The configurator is still added to the panel below, but
                        // showTaskConfigurator stays false and the dialog is not switched to it.
                        if (!showTaskConfigurator)
                        {
                            ClearDisplayedTask();
                            visibleDialog.Value = "fail";
                            configuratorMessage.Value = message;
                        }
                    }
                    catch (SupportingServiceRequiredException exception)
                    {
                        message = exception.Message;
                        visibleDialog.Value = "servicesDialog";
                        configuratorMessage.Value = message;
                    }
                }

                // Handlers are attached again on every rebuild, because a configurator recreated
                // in Page_Init is a new control instance.
                configurator.WebConfigurationCompleted += new WebConfigurationCompleteEventHandler(OnWebConfigurationCompleted);
                configurator.WebConfigurationCanceled += new WebConfigurationCanceledEventHandler(OnWebConfigurationCanceled);

                // Clearing the panel first keeps at most one configurator in it.
                pnlTaskConfigurator.Controls.Clear();
                Control controller = configurator as Control;
                controller.ID = "taskConfigurator";
                pnlTaskConfigurator.Controls.Add(controller);

                if (showTaskConfigurator)
                {
                    visibleDialog.Value = "taskConfigurator";
                    configuratorMessage.Value = string.Empty;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", ex.Message, System.Diagnostics.EventLogEntryType.Error);
                ClearDisplayedTask();
                visibleDialog.Value = "fail";

                configuratorMessage.Value = Resources.ManagerResources.ConfiguratorExceptionMsg + " " + ex.Message;
            }
            finally
            {
                // Since resourcemanagers are created here and are not in the viewstate, they need to be individually
                // disposed of to remove their ADF_DOTNET_GLOBAL_REFS in sqlserver tempdb holding up memory.
                if (resourceManagers != null)
                {
                    foreach (ResourceManager rm in resourceManagers)
                    {
                        rm.Dispose();
                    }
                }
            }
        }
        else
        {
            // A task that cannot create an IWebConfigurator gets the fixed no-configurator
            // message.
            visibleDialog.Value = "fail";
            configuratorMessage.Value = Resources.ManagerResources.NoConfiguratorMsg;
        }
    }

    /// <summary>
    /// Stores the configurator's design-time tag and title on the displayed task, on the selected
    /// node's TaskInfo and, out of process, on the matching model entry. It then updates the node
    /// so UpdateTasksFromTreeNodes can decode the tag later. It requires the selected node to still
    /// be the node whose configurator was opened.
    /// </summary>
    protected void OnWebConfigurationCompleted(object sender, WebConfigurationCompleteEventArgs args)
    {
        if (args == null)
            throw new ArgumentNullException("args cannot be null");

        string tag = args.DesignTimeTag;
        TaskInfo task = (TaskInfo)TempSettings[displayedTaskKey];
        task.Tag = tag;
        ITask configuredControl = (ITask)args.ConfiguredWebControl;
        if (configuredControl == null)
            throw new ApplicationException("Configured web control is null or doesnt implement ITask");

        // The TaskInfo shown in the tree is read from the currently selected node, not looked up
        // by the stored ID.
        TaskInfo staleTask = SelectedTasks.SelectedNode.Data as TaskInfo;

        // Find the first matching task info(with same name, path, title and type but a different control Tag).
        // In an out of process session state scenario the task infos in the model are not the same instances
        // as the ones stored in the tree nodes, so the matching task info in the model is updated here.
        if (Session.Mode != SessionStateMode.InProc)
        {
            foreach (TaskInfo curTask in WebSiteModel.WebPage.TaskInfos)
            {
                if (string.Compare(curTask.Name, staleTask.Name) == 0 && string.Compare(curTask.Path, staleTask.Path) == 0 &&
                    string.Compare(curTask.Title, staleTask.Title) == 0 && string.Compare(curTask.Type, staleTask.Type) == 0)
                {
                    curTask.Title = configuredControl.Title;
                    curTask.Tag = tag;
                    break;
                }
            }
        }

        // With in-process session state the TempSettings task and the node's TaskInfo can be the
        // same instance; both are assigned so either reference carries the new title and tag.
        task.Title = configuredControl.Title;
        staleTask.Tag = tag;

        ESRI.ArcGIS.ADF.XmlHelper xmlHelper = new ESRI.ArcGIS.ADF.XmlHelper();
        staleTask.Title = configuredControl.Title;
        SelectedTasks.SelectedNode.Text = configuredControl.Title;
        // The node Value holds the XML-encoded tag and the Text holds the raw title, while the
        // ToolTip gets the decoded title.
        SelectedTasks.SelectedNode.Value= xmlHelper.Encode(tag);
        SelectedTasks.SelectedNode.ToolTip = xmlHelper.Decode(configuredControl.Title);
            
        // Removing the TempSettings entries here stops Page_Init from rebuilding the configurator
        // on the next request; the script it registers also hides the configurator on full
        // postbacks.
        ClearDisplayedTask();

        HandleEventRaisedOnPartialPagePostback(sender);
    }
    /// <summary>
    /// A canceled configuration changes nothing in the tree or the model; it only closes the
    /// configurator.
    /// </summary>
    protected void OnWebConfigurationCanceled(object sender, System.EventArgs args)
    {
        ClearDisplayedTask();

        HandleEventRaisedOnPartialPagePostback(sender);
    }

    /// <summary>
    /// During an async postback or callback, adds a HideTaskConfigurator call and the selected
    /// node's refreshed output to the sender's callback results, so the client gets both in the one
    /// response the sender returns. A sender that is neither an ADF WebControl nor a
    /// CompositeControl gets nothing added.
    /// </summary>
    private void HandleEventRaisedOnPartialPagePostback(object sender)
    {
        if (!ScriptManager1.IsInAsyncPostBack && !Page.IsCallback)
        {
            // This event was raised on a non partial page postback i.e the asynchronous postback
            // has already completed and the scriptmanager is not awaiting any response. In this case
            // just sending a response to the configurator.
            return;
        }
        else
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.WebControl webControl = sender as ESRI.ArcGIS.ADF.Web.UI.WebControls.WebControl;
            if (webControl != null)
            {
                webControl.CallbackResults.Add(CallbackResult.CreateJavaScript("HideTaskConfigurator();"));
                // Refresh the selected task tree(and not the whole Tasks panel) so that the 
                // selected task node is updated with a new title.
                SelectedTasks.SelectedNode.Refresh();
                webControl.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            }
            else
            {
                ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl compositeControl = sender as ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl;
                if (compositeControl != null)
                {
                    compositeControl.CallbackResults.Add(CallbackResult.CreateJavaScript("HideTaskConfigurator();"));
                    // Refresh the selected task tree(and not the whole Tasks panel) so that the 
                    // selected task node is updated with a new title.
                    SelectedTasks.SelectedNode.Refresh();
                    compositeControl.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
                }
            }
        }
    }


    /// <summary>
    /// Adding or removing a data source only tells the client through
    /// NotifyWizardOfDataSourceChange; the model is not changed here.
    /// </summary>
    private void dataSourceDiscovery_DataSourceAdd(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    private void dataSourceDiscovery_DataSourceRemove(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    private void dataSourceDiscovery_ServicePickCancelled(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, EventArgs args)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("OnServicePickCancelled();"));
    }

    /// <summary>
    /// The picked service is handed on with the discovery control as sender, so the response script
    /// goes into that control's callback results.
    /// </summary>
    private void dataSourceDiscovery_ServicePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ResourceInfo args, string resourceName, DataSourceInfo dsInfo)
    {
        AddServiceToSelectedList(sender, args, resourceName, dsInfo);
    }

    /// <summary>
    /// Initializes the resources of the map, geocode and geoprocessing resource managers of the model.
    /// </summary>
    private void InitializeResourcesForResourceManagers()
    {
        // For each non-null map resource manager, every item is initialized before the manager's
        // CreateResources and Initialize run. The geocode and geoprocessing managers below follow
        // the same order.
        foreach (MapResourceManager mrm in WebSiteModel.WebPage.MapResourceManagers)
        {
            if (mrm != null)
            {
                foreach (MapResourceItem mri in mrm.ResourceItems)
                {
                    mri.InitializeResource();
                }
                mrm.CreateResources();
                mrm.Initialize();
            }
        }

        // do the same for geocode resources and gprd
        GeocodeResourceManager gcrmgr = WebSiteModel.WebPage.GeocodeResourceManager;
        if (gcrmgr != null)
        {
            foreach (GeocodeResourceItem gcri in gcrmgr.ResourceItems)
            {
                gcri.InitializeResource();
            }
            gcrmgr.CreateResources();
            gcrmgr.Initialize();
        }

        // do the same for geocode resources and gprd
        GeoprocessingResourceManager gprm = WebSiteModel.WebPage.GeoprocessingResourceManager;
        if (gprm != null)
        {
            foreach (GeoprocessingResourceItem gpri in gprm.ResourceItems)
            {
                gpri.InitializeResource();
            }
            gprm.CreateResources();
            gprm.Initialize();
        }
    }


    #endregion Methods-Helpers

    #endregion Methods

    #region Events

    protected void AvailableTasks_NodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlus treeView = sender as TreeViewPlus;
        // Only tells the client that an available task was clicked; nothing changes on the server.
        treeView.CallbackResults.Add(new CallbackResult(null, null, "javascript", "AvailableTasks_OnClick();"));
    }

    protected void SelectedTasks_NodeClicked(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlus treeView = sender as TreeViewPlus;
        // SelectedNode already points at the clicked node. The client gets its escaped text and a
        // fresh enable/disable state for the rearrange buttons.
        string selectedNodeText = (SelectedTasks.SelectedNode != null) ? SelectedTasks.SelectedNode.Text : "";
        treeView.CallbackResults.Add(CallbackResult.CreateJavaScript(
            string.Format("g_selectedNodeName = \"{0}\";{1};", EscapeJavaScriptString(selectedNodeText), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
    }

    /// <summary>
    /// Builds a call to the client function EnableDisableReArrangeSelectedTaskButtons with five
    /// flags: up, down, left, right and delete-folder. For a task that is the second of three
    /// children of root folder F, with a folder among the later siblings, up is true (index 1 &gt;
    /// 0), down is true (1 &lt; 2), left is true (F is a folder), right is true and delete-folder
    /// is false. With nothing selected all five are false.
    /// </summary>
    private string GetEnableDisableReArrangeSelectedTaskButtonsJavascript()
    {
        string enableMoveUp = "false";
        string enableMoveDown = "false";
        string enableMoveLeft = "false";
        string enableMoveRight = "false";
        string enableDeleteFolder = "false";
        if (SelectedTasks.SelectedNode != null)
        {
            int index = GetIndexOfNode(SelectedTasks.SelectedNode);
            if (index > 0)
            {
                enableMoveUp = "true";
            }
            TreeViewPlusNodeCollection parentNodes = GetParentNodeCollection(SelectedTasks.SelectedNode);
            // GetParentNodeCollection returns SelectedTasks.Nodes for a root node, so root nodes
            // also get their position here and can move down; -1 appears only when the node is not
            // found in that collection.
            if (index > -1 /* not a top level node in the tree*/ && index < parentNodes.Count - 1)
            {
                enableMoveDown = "true";
            }
            // Left is offered when any ancestor is a folder; the node itself is not counted even
            // when it is a folder.
            if (FindNearestParentFolder(SelectedTasks.SelectedNode, false) != null)
            {
                enableMoveLeft = "true";
            }
            if (FindNearestFolderSiblingAfter(SelectedTasks.SelectedNode) != null)
            {
                enableMoveRight = "true";
            }
            if (isFolderNode(SelectedTasks.SelectedNode))
            {
                enableDeleteFolder = "true";
            }
        }
        string js = string.Format("EnableDisableReArrangeSelectedTaskButtons({0},{1},{2},{3},{4})", enableMoveUp, enableMoveDown, enableMoveLeft, enableMoveRight, enableDeleteFolder);
        return js;
    }

    /// <summary>
    /// Builds a task node and chooses its icon. With no control path the icon is
    /// Tasks/{taskName}.gif in the module's image folder. A control under the user-control
    /// destination uses a .gif beside the control inside the target website, and any other control
    /// path uses a .gif beside that path. Each candidate is used only if the file exists on disk;
    /// otherwise the default icon stays. Data is set to the control path; selected-task callers
    /// replace it with a TaskInfo.
    /// </summary>
    private TreeViewPlusNode CreateNewTaskNode(string text, string value, string taskName, string taskControlRelativePath, string dblClickAction)
    {
        TreeViewPlusNode node = new TreeViewPlusNode();
        node.Text = text;
        node.Value = value;
        node.ToolTip = text;
        node.Data = taskControlRelativePath;
        node.ShowCheckBox = false;

        string folderImagePath = "../images/Tasks/customTask.gif";  // api default image
        string iconPhysicalPath = string.Empty;     // task icon
        if (!string.IsNullOrEmpty(taskControlRelativePath))
        {
            // It is a custom managed Task                    
            // The host page can have a co-located image file
            string iconUrlRelativePath = VirtualPathUtility.Combine(VirtualPathUtility.GetDirectory(taskControlRelativePath),
                                string.Format("{0}.gif", System.IO.Path.GetFileNameWithoutExtension(taskControlRelativePath)));

            // check if its a user control task inside a web site project and the website still exists, as it could have been deleted from under us
            if (taskControlRelativePath.StartsWith(AppSettings.UserControlTasksDestinationPath) && !(string.IsNullOrEmpty(WizardState.Current.ApplicationModel.Website.Name) || string.IsNullOrEmpty(WizardState.Current.ApplicationModel.WebsitePhysicalPath)))
            {
                // Resolves the icon against the target website's root and then makes it relative
                // to the page being requested, which is the form the tree uses for image URLs.
                string iconPath = VirtualPathUtility.MakeRelative(Request.Path, VirtualPathUtility.ToAbsolute(iconUrlRelativePath, "\\" + WizardState.Current.ApplicationModel.Website.Name));
                if (!string.IsNullOrEmpty(iconPath))
                {
                    if (File.Exists(Server.MapPath(iconPath)))
                    {
                        folderImagePath = iconPath;
                    }
                }
            }
            else
            {
                // external page case 
                iconPhysicalPath = iconUrlRelativePath;
            }
        }
        else
        {
            // a managed OOTB task , so no deployment copy of icon
            iconPhysicalPath = string.Format("~/Modules/Applications/images/Tasks/{0}.gif", taskName);
        }

        // Only an icon that exists on disk replaces the default, and it is first made relative to
        // the current page.
        if (!string.IsNullOrEmpty(iconPhysicalPath))
        {
            if (File.Exists(Server.MapPath(iconPhysicalPath)))
            {
                // transform to a path relative to current page
                folderImagePath = VirtualPathUtility.MakeRelative(Request.Path, iconPhysicalPath);
            }
        }
        node.LegendExpandedImage = folderImagePath;
        node.LegendCollapsedImage = folderImagePath;
        node.AlwaysShowExpandCollapseButton = false;
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        node.TextCellAttributes["ondblclick"] = dblClickAction;
        node.TextCellStyleAttributes["padding"] = "4px 0px 3px 0px";

        return node;
    }

    /// <summary>
    /// Returns the closest folder above a node. With includeSelfInParentSearch true, a folder node
    /// returns itself, which AddTaskToSelectedList uses to add a task inside a selected folder. A
    /// node at the root returns null, and isFolderNode returns false for null, so the first check
    /// works for a null node.
    /// </summary>
    private TreeViewPlusNode FindNearestParentFolder(TreeViewPlusNode node, bool includeSelfInParentSearch)
    {
        if (isFolderNode(node) && includeSelfInParentSearch)
        {
            return node;
        }
        if (node == null)
        {
            return null;
        }

        TreeViewPlusNode parent = node.Parent as TreeViewPlusNode;
        if (parent == null)
        {
            return null;
        }
        if (isFolderNode(parent))
        {
            return parent;
        }
        else
        {
            return FindNearestParentFolder(parent, false);
        }
    }

    /// <summary>
    /// Clones the installed task chosen in the available tree, gives it a new 32-character hex ID
    /// (a GUID without dashes) and the displayed name as title. It places the clone inside the
    /// nearest folder of the current selection (the selection itself if it is a folder) or at the
    /// root, and sets its Path from the folder chain. It then selects the new node, queues the copy
    /// of any custom control files and appends the task to the model.
    /// </summary>
    protected void AddTaskToSelectedList(object sender, EventArgs args)
    {
        TreeViewPlusNode curSelectedNode = AvailableTasks.SelectedNode;
        if (curSelectedNode != null)
        {
            string curSelectedNodeValue = string.Empty;
            if (curSelectedNode.Data is string)
            {
                curSelectedNodeValue = (string)curSelectedNode.Data;
            }
            // The available node's Value is the task name and its Data is the task-control path,
            // which together identify the installed task.
            TaskInfo task = TaskConfiguration.FindTask(curSelectedNode.Value, curSelectedNodeValue).Clone();
            task.ID = Guid.NewGuid().ToString().Replace("-", "");
            task.Title = curSelectedNode.Text;

            TreeViewPlusNode node = CreateNewTaskNode(curSelectedNode.Text, curSelectedNode.Value, task.Name, task.TaskControl, btnEditDoubleClick);
            TreeViewPlusNode selectedNode = SelectedTasks.SelectedNode;
            if (selectedNode == null)
            {
                // sorry no node was selected to do any parent - child stuff, so a simple add is the only option here
                SelectedTasks.Nodes.Add(node);
            }
            else
            {
                TreeViewPlusNode nearestParentFolder = FindNearestParentFolder(selectedNode, true);
                if (nearestParentFolder == null)
                {
                    SelectedTasks.Nodes.Add(node);
                }
                else
                {
                    nearestParentFolder.Expanded = true;
                    nearestParentFolder.Nodes.Add(node);
                    // Collects folder texts from the target folder up to the root, child first,
                    // and then reverses them. For root folder A containing folder B, the builder
                    // holds "B/A", the split gives "B" and "A", and the reversed path is "A/B".
                    // The walk stops when Parent is no longer a tree node, which is the tree
                    // itself.
                    StringBuilder nodePathStringBuilder = new StringBuilder();
                    ITreeViewPlusNodeContainer curNode = nearestParentFolder;
                    while (curNode != null && curNode is TreeViewPlusNode)
                    {
                        if (nodePathStringBuilder.Length > 0)
                        {
                            nodePathStringBuilder.Append("/");
                        }
                        nodePathStringBuilder.AppendFormat("{0}", (curNode as TreeViewPlusNode).Text);
                        curNode = (curNode as TreeViewPlusNode).Parent;
                    }
                    string nodePath = nodePathStringBuilder.ToString();
                    char[] splitChar = { '/' };
                    // RemoveEmptyEntries drops empty segments, so a folder with empty text adds
                    // nothing to the path.
                    string[] folders = nodePath.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                    StringBuilder reversedFolderPath = new StringBuilder();
                    if (folders != null)
                    {
                        int length = folders.Length;
                        for (int i = length - 1; i >= 0; --i)
                        {
                            string folder = folders[i];
                            if (reversedFolderPath.Length > 0)
                            {
                                reversedFolderPath.Append("/");
                            }
                            reversedFolderPath.Append(folder);
                        }
                    }
                    task.Path = reversedFolderPath.ToString();
                }
            }

            // store the info about this task in the node.
            node.Data = task;

            SelectedTasks.SelectedNode = node;
            SelectedTasks.Refresh();

            // Custom controls are not copied now. A directory-copy action is added to the model's
            // Upload actions and runs when those actions are carried out.
            if (!string.IsNullOrEmpty(task.TaskControl))
            {
                // copy the task ascx file to target destination
                string destRelativePath = task.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath);
                TaskControlDirectoryCopyDelete dirCopy = new TaskControlDirectoryCopyDelete();
                dirCopy.SetDirectoryCopy(HttpContext.Current.Server.MapPath(task.TaskControl), destRelativePath);
                WebSiteModel.Actions.Add(dirCopy, ActionCategory.Upload);

            }
            // The same TaskInfo instance goes into the model and into node.Data, so in-process
            // edits through the node also reach the model.
            WebSiteModel.WebPage.TaskInfos.Add(task);

            // Update the JavaScript to get the latest Task Nodes Count and currently selected node for the 
            // DeleteTask JavaScript. Configure Task JavaScript is not updates since the currently selected node 
            // has not changed.
            string selectedNodeName = SelectedTasks.SelectedNode.Text;
            // The tree's refresh output is passed through the add button's results, because the
            // button started this callback and only its results reach the client.
            btnAddTask.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            btnAddTask.CallbackResults.Add(CallbackResult.CreateJavaScript(
                    string.Format("g_tasksNodeCnt = {0};g_selectedNodeName = \"{1}\";{2}", SelectedTasks.Nodes.Count, 
                    EscapeJavaScriptString(selectedNodeName), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
            // Both arguments are true because the tree now holds at least one task.
            btnAddTask.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format(
                "showHideNoTasksSelectedMessage(true, true);")));
        }
    }

    /// <summary>
    /// Removes the selected task node and its model entry, then selects the first root node.
    /// Folders are ignored here; DeleteFolder removes them. The removed node's TaskInfo is still
    /// read after the node has left the tree.
    /// </summary>
    protected void RemoveSelectedTaskNode(object sender, EventArgs args)
    {
        TreeViewPlusNode curSelectedNode = SelectedTasks.SelectedNode;
        if (curSelectedNode != null && !isFolderNode(curSelectedNode))
        {
            GetParentNodeCollection(curSelectedNode).Remove(curSelectedNode);
            bool enableConfiguredTaskBtn = false;
            if (SelectedTasks.Nodes.Count > 0)
            {
                SelectedTasks.SelectedNode = SelectedTasks.Nodes[0];
                enableConfiguredTaskBtn = !isFolderNode(SelectedTasks.SelectedNode);
            }

            SelectedTasks.Refresh();
            TaskInfo nodeToRemoveTaskInfo = curSelectedNode.Data as TaskInfo;
            if (nodeToRemoveTaskInfo != null)
            {
                // Don't assume that the TaskInfo in the selected node is the same instance as the one in the model.
                if (Session.Mode == SessionStateMode.InProc)
                {
                    // find the node in model tasklist to remove
                    foreach (TaskInfo curTask in WebSiteModel.WebPage.TaskInfos)
                    {
                        if (nodeToRemoveTaskInfo.ID == curTask.ID)
                        {
                            WebSiteModel.WebPage.TaskInfos.Remove(nodeToRemoveTaskInfo);
                            break;
                        }
                    }
                }
                else
                {
                    // Out of process, the first model entry with the same name, path, title and
                    // type is removed by position, because the node holds a separate copy.
                    int index = 0;
                    foreach (TaskInfo curTask in WebSiteModel.WebPage.TaskInfos)
                    {
                        if (string.Compare(curTask.Name, nodeToRemoveTaskInfo.Name) == 0 && string.Compare(curTask.Path, nodeToRemoveTaskInfo.Path) == 0 &&
                            string.Compare(curTask.Title, nodeToRemoveTaskInfo.Title) == 0 && string.Compare(curTask.Type, nodeToRemoveTaskInfo.Type) == 0)
                        {
                            WebSiteModel.WebPage.TaskInfos.RemoveAt(index);
                            break;
                        }
                        index += 1;
                    }
                }
                // The control directory is queued for deletion only when no remaining task uses
                // it. The task has already been removed from the model, so it does not count as a
                // user of its own control.
                if (!string.IsNullOrEmpty(nodeToRemoveTaskInfo.TaskControl))
                {
                    // Delete the task ascx file if its not reused by other tasks in the application
                    string destRelativePath = nodeToRemoveTaskInfo.GenerateTaskControlRelativePath(AppSettings.UserControlTasksDestinationPath);
                    // If the task control exists in the destination directory and is not used by any other tasks in the application delete it.
                    if (!string.IsNullOrEmpty(destRelativePath) && !WebSiteModel.WebPage.IsTaskControlInUse(destRelativePath))
                    {
                        TaskControlDirectoryCopyDelete dirDelete = new TaskControlDirectoryCopyDelete();
                        dirDelete.SerDirectoryDelete(destRelativePath, true);
                        WebSiteModel.Actions.Add(dirDelete, ActionCategory.Upload);
                    }
                }
            }

            btnDeleteTask.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);

            string selectedNodeText = (SelectedTasks.SelectedNode != null) ? SelectedTasks.SelectedNode.Text : "";
            btnDeleteTask.CallbackResults.Add(CallbackResult.CreateJavaScript(
            string.Format("g_tasksNodeCnt = {0};g_selectedNodeName = \"{1}\";", SelectedTasks.Nodes.Count, EscapeJavaScriptString(selectedNodeText))));
            // The first argument is false only when the tree is now empty; the second is true when
            // the newly selected root node is a task.
            if (SelectedTasks.Nodes.Count == 0)
            {
                btnDeleteTask.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format(
                    "showHideNoTasksSelectedMessage(false,{0});{1}", enableConfiguredTaskBtn.ToString().ToLower(), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
            }
            else
            {
                btnDeleteTask.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format(
                    "showHideNoTasksSelectedMessage(true,{0});{1}", enableConfiguredTaskBtn.ToString().ToLower(), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
            }
        }
    }

    /// <summary>
    /// Turns a picked service into a resource item and adds it to the page's manager, which creates
    /// the live resource, and to the model's manager. Items are appended to both lists, so item i
    /// in one matches item i in the other, which the removal and settings code rely on. Any type
    /// other than Geocode is handled as geoprocessing; WireUpDataSourceEvents limits the picker to
    /// those two types. A node is added even when the item failed to initialize.
    /// </summary>
    protected void AddServiceToSelectedList(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ResourceInfo rsInfo, string resourceName, DataSourceInfo dsInfo)
    {
        // The duplicate check matches type and ResourceDefinition, and only against nodes whose
        // Data is a ResourceInfo.
        bool sameNodeExists = IsNodeInCurrentNodes(rsInfo);
        if (!sameNodeExists)
        {
            string errMsg = string.Empty;
            IDataSourceDefiner dsDef = ESRI.ArcGIS.ADF.Web.UI.WebControls.DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Definer.ToString(), out errMsg);

            GISResourceItem rsItem = ESRI.ArcGIS.ADF.Web.UI.WebControls.DataSourceDiscovery.ToResourceItem(dsDef, dsInfo, rsInfo, resourceName);

            bool hasError = false;
            string errorMessage = string.Empty;
            TreeViewPlusNode newNode = null;
            if (rsInfo.Type == ResourceType.Geocode)
            {
                GeocodeResourceItem geocodeItem = rsItem as GeocodeResourceItem;
                GeocodeResourceManager.ResourceItems.Add(geocodeItem);
                GeocodeResourceManager.CreateResource(geocodeItem);
                // save the resource to the model.
                WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.Add(geocodeItem);

                hasError = geocodeItem.FailedToInitialize;
                if (hasError)
                    errorMessage = geocodeItem.InitializationFailure.Message;

                string iconPath = "../../../Framework/images/ServiceTypes/GeocodeServer.gif";
                
                newNode = CreateNewNode(resourceName, geocodeItem, rsItem.Name, iconPath);

            }
            else
            {
                GeoprocessingResourceItem gpItem = rsItem as GeoprocessingResourceItem;
                GeoprocessingResourceManager.ResourceItems.Add(gpItem);
                GeoprocessingResourceManager.CreateResource(gpItem);
                // save the resource to the model.
                WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.Add(gpItem);

                hasError = gpItem.FailedToInitialize;
                if (hasError)
                    errorMessage = gpItem.InitializationFailure.Message;

                string iconPath = "../../../Framework/images/ServiceTypes/GPServer.gif";

                newNode = CreateNewNode(resourceName, gpItem, rsItem.Name, iconPath);
            }

            SelectedServicesTree.Nodes.Add(newNode);
            SelectedServicesTree.Refresh();
            
            // combine the init status of the resource item with the result of adding an item to the UI to make one result.
            sender.CallbackResults.CopyFrom(SelectedServicesTree.CallbackResults);
            // closes the picker window in success and error case and passes the error message in case of failure.
            string js = string.Format("OnServicePicked('{0}','{1}');", !hasError ? "false" : "true", EscapeJavaScriptString(errorMessage));
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(js));
        }
    }

    /// <summary>
    /// The index is checked against the model's list but is also used on the page's manager, so
    /// both lists must hold the same items in the same order. The page's item is disposed before it
    /// is removed from both lists.
    /// </summary>
    private void RemoveGeocodeResourceFromModel(int index)
    {
        if (index >= 0 && index < WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.Count)
        {
            GeocodeResourceItem resourceItem = GeocodeResourceManager.ResourceItems[index];
            resourceItem.DisposeResource();
            GeocodeResourceManager.ResourceItems.RemoveAt(index);
            WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.RemoveAt(index);
        }
    }
    private void RemoveGeoprocessingResourceFromModel(int index)
    {
        if (index >= 0 && index < WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.Count)
        {
            GeoprocessingResourceItem resourceItem = GeoprocessingResourceManager.ResourceItems[index];
            resourceItem.DisposeResource();
            GeoprocessingResourceManager.ResourceItems.RemoveAt(index);
            WebSiteModel.WebPage.GeoprocessingResourceManager.ResourceItems.RemoveAt(index);
        }
    }

    /// <summary>
    /// Removes the selected service node, clears the tags of tasks that depend on that service so
    /// they must be configured again, and removes the matching item from both managers. The sender
    /// must be a CallbackButton, which receives the tree's refresh output.
    /// </summary>
    protected void RemoveSelectedServiceNode(object sender, EventArgs args)
    {
        TreeViewPlusNode node = SelectedServicesTree.SelectedNode;
        CallbackButton btn = sender as CallbackButton;
        if (node != null)
        {
            int index = SelectedServicesTree.Nodes.IndexOf(node);
            if (index < 0 || index >= SelectedServicesTree.Nodes.Count)
                return;

            SelectedServicesTree.Nodes.RemoveAt(index);
            SelectedServicesTree.Refresh();

            btn.CallbackResults.CopyFrom(SelectedServicesTree.CallbackResults);
            if (node.Data is GeocodeResourceItem)
            {
                // clear the configuration of tasks that depend on the removed service.
                foreach (TaskInfo tInfo in WizardState.Current.ApplicationModel.WebPage.TaskInfos)
                {
                    // Tasks without a tag have no configuration to clear and are skipped in the
                    // geocode branch.
                    if (string.IsNullOrEmpty(tInfo.Tag))
                        continue;

                    ITask task = tInfo.CreateTaskControl();
                    // A dependency matches when its manager type is the geocode manager and its
                    // item name equals the removed node's text.
                    List<GISResourceItemDependency> depes = task.GetGISResourceItemDependencies();
                    bool itemFound = false;
                    foreach (GISResourceItemDependency dep in depes)
                    {
                        if (dep.ManagerType.Equals(typeof(GeocodeResourceManager)) && node.Text.Equals(dep.ItemName))
                        {
                            itemFound = true;
                            break;
                        }
                    }
                    if (itemFound)
                    {
                        tInfo.Tag = null;
                    }
                }

                // delete the corrosponding Geocode Resource Item from Model.
                // count the number of geocode resource items upto matching index.
                int geocodeResourceNodeIndex = 0;
                // The nodes before the removed position are unchanged by RemoveAt. For nodes [G1,
                // P1, G2], removing G2 at index 2 counts one geocode node before it, which gives 1
                // if the lookup below finds nothing.
                for (int i = 0; i < index; i++)
                {
                    if (SelectedServicesTree.Nodes[i].Data is GeocodeResourceItem)
                        geocodeResourceNodeIndex++;                        
                }
                // Items without a node (failed to initialize) shift positions, so the node's own
                // item is looked up in the model first.
                int modelGeocodeIndex = WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.IndexOf((GeocodeResourceItem)node.Data);
                if (modelGeocodeIndex >= 0)
                    geocodeResourceNodeIndex = modelGeocodeIndex;

                RemoveGeocodeResourceFromModel(geocodeResourceNodeIndex);
            }
            else
            {
                if (node.Data is GeoprocessingResourceItem)
                {
                    // clear the configuration of tasks that depend on the removed service.
                    foreach (TaskInfo tInfo in WizardState.Current.ApplicationModel.WebPage.TaskInfos)
                    {
                        // Unlike the geocode branch, a task control is created for every task,
                        // including tasks that have no tag.
                        ITask task = tInfo.CreateTaskControl();
                        List<GISResourceItemDependency> depes = task.GetGISResourceItemDependencies();
                        bool itemFound = false;
                        foreach (GISResourceItemDependency dep in depes)
                        {
                            if (dep.ManagerType.Equals(typeof(GeoprocessingResourceManager)) && node.Text.Equals(dep.ItemName))
                            {
                                itemFound = true;
                                break;
                            }
                        }
                        if (itemFound)
                        {
                            tInfo.Tag = null;
                        }
                    }

                    // delete the corrosponding Geoprocessing Resource Item from Model.
                    // count the number of geoprocessing resource items upto matching index.
                    int geoPrcesssingResourceNodeIndex = 0;
                    // Counts the geoprocessing nodes before the removed one to get the item's
                    // position in the geoprocessing lists; for nodes [P1, G1, P2], removing P2
                    // gives 1.
                    for (int i = 0; i < index; i++)
                    {
                        if (SelectedServicesTree.Nodes[i].Data is GeoprocessingResourceItem)
                            geoPrcesssingResourceNodeIndex++;
                    }

                    RemoveGeoprocessingResourceFromModel(geoPrcesssingResourceNodeIndex);
                }
            }
        }
    }

    #endregion Events

    /// <summary>
    /// Opens the configurator for the selected task. Any previously stored displayed task is
    /// dropped first, and then the new task and its ID are stored so Page_Init can rebuild the
    /// configurator on later requests. Folder nodes and an empty tree open nothing.
    /// </summary>
    protected void btnConfigure_Click(object sender, System.EventArgs e)
    {
        TempSettings.Remove(displayedTaskKey);
        TempSettings.Remove(displayedTaskIDKey);

        TreeViewPlusNode node = SelectedTasks.SelectedNode;
        if (SelectedTasks.Nodes.Count > 0 && node != null && !node.Value.Equals(_folder))
        {
            // build the task path. Folders + Task
            string path = node.Text;
            string labelText = string.Empty;

            TreeViewPlusNode n = node.Parent as TreeViewPlusNode;
            while (n != null)
            {
                if(string.IsNullOrEmpty(labelText))
                {
                    labelText = n.Text;
                }
                else
                {
                    labelText = n.Text + "/" + labelText;
                }

                n = n.Parent as TreeViewPlusNode;
            }

            TaskInfo info = node.Data as TaskInfo;
            TaskInfo displayedTask = info;
            // A task node without a TaskInfo in Data opens nothing.
            if (displayedTask != null)
            {
                TempSettings[displayedTaskKey] = displayedTask;
                TempSettings[displayedTaskIDKey] = displayedTask.ID;
                TryLoadAndShowTaskConfigurator(displayedTask, true);
            }
        }
        // Register client script to refresh the title more.
        string showNoTasksSelectedMessage = "true";
        // An empty tree passes false as the first argument; the second is always true here.
        if (SelectedTasks.Nodes.Count == 0)
        {
            showNoTasksSelectedMessage = "false";
        }
        ((Page)Page).ClientScript.RegisterStartupScript(GetType(), "TasksMsg",
                    string.Format("showHideNoTasksSelectedMessage({0}, true);", 
                    showNoTasksSelectedMessage), true);
    }

    /// <summary>
    /// Completes an in-place rename sent by the client as "editNodeValue". The client's "__amp__"
    /// is turned back into '&amp;' and the result is XML-encoded into the node text, while the
    /// tooltip gets the decoded form. A renamed folder rebuilds the whole model list so nested task
    /// paths and tags follow the new name; a renamed task only updates its title.
    /// </summary>
    protected void FinishEditNode(object sender, EventArgs args)
    {
        CallbackButton btn = sender as CallbackButton;

        string editString = btn.CallbackArguments["editNodeValue"];
        ESRI.ArcGIS.ADF.XmlHelper xmlHelper = new ESRI.ArcGIS.ADF.XmlHelper();

        if (!string.IsNullOrEmpty(editString))
        {
            // For input "A __amp__ B" the text becomes "A & B" before it is XML-encoded.
            editString = editString.Replace("__amp__", "&");
            editString = xmlHelper.Encode(editString);
        }

        TreeViewPlusNode node = SelectedTasks.SelectedNode;
        if (node != null)
        {
            // The old title is kept because the out-of-process match below has to find the model
            // entry by the title it had before the rename.
            string oldValue = node.Text;
            node.Text = editString;
            node.ToolTip = xmlHelper.Decode(editString);

            TaskInfo selectedTaskInfo = node.Data as TaskInfo;
            if (selectedTaskInfo == null)
            {
                // A folder was renamed, so the paths of the tasks in the model are rebuilt from the tree.
                SaveTaskChangesToModel();

            }
            else
            {
                // With an out of process session state the task info in the model is not the same instance
                // as the one in the SelectedNode.Data. So update the first matching task info(with same name,
                // path, title and type) in the model with the new task title.
                if (Session.Mode != SessionStateMode.InProc)
                {
                    foreach (TaskInfo currentTask in WebSiteModel.WebPage.TaskInfos)
                    {
                        if (string.Compare(currentTask.Name, selectedTaskInfo.Name) == 0 && string.Compare(currentTask.Path, selectedTaskInfo.Path) == 0 &&
                            string.Compare(currentTask.Title, oldValue) == 0 && string.Compare(currentTask.Type, selectedTaskInfo.Type) == 0)
                        {
                            currentTask.Title = editString;
                            break;
                        }
                    }
                }
                // Update the selectedTaskInfo to include an updated title.
                selectedTaskInfo.Title = editString;
            }

            // Only the renamed node is refreshed, and its output goes back through the button that
            // started the callback.
            node.Refresh();

            // copy the js output from treeview to the callback button.
            btn.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("g_selectedNodeName = \"{0}\";", EscapeJavaScriptString(editString))));
        }
    }
    #region Additional functions

    private static string EscapeJavaScriptString(string value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                case '\\': sb.Append("\\\\"); break;
                case '"': sb.Append("\\\""); break;
                case '\'': sb.Append("\\'"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '<': sb.Append("\\u003c"); break;
                case '>': sb.Append("\\u003e"); break;
                default:
                    if (c < ' ' || c == '\u2028' || c == '\u2029')
                        sb.AppendFormat("\\u{0:x4}", (int)c);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// A node is a folder exactly when its Value equals the folder marker; a null node is not a
    /// folder.
    /// </summary>
    private bool isFolderNode(TreeViewPlusNode node)
    {
        if (node != null)
            return (node.Value.CompareTo(_folder) == 0);
        else
            return false;
    }

    /// <summary>
    /// Builds a services-tree node. Data holds the resource item, which later type checks use to
    /// tell geocode nodes from geoprocessing nodes, and Value holds the item name.
    /// </summary>
    private TreeViewPlusNode CreateNewNode(string text, object data, string dataSourceInfo, string iconUrl)
    {
        TreeViewPlusNode newNode = new TreeViewPlusNode(text);
        newNode.ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        newNode.ShowCheckBox = false;
        newNode.Data = data;
        newNode.ToolTip = text;
        newNode.Value = dataSourceInfo;
        newNode.LegendCollapsedImage = newNode.LegendExpandedImage = iconUrl;
        return newNode;
    }

    private bool IsNodeInCurrentNodes(ResourceInfo newNodeInfo) // dataSourceInfo and text is the unique key.
    {
        // need to check agains resource info.
        foreach (TreeViewPlusNode node in SelectedServicesTree.Nodes)
        {
            ResourceInfo ri = node.Data as ResourceInfo;
            if (ri != null)
            {
                if (newNodeInfo.Type == ri.Type && newNodeInfo.ResourceDefinition == ri.ResourceDefinition)
                    return true;
            } 
        }
        return false;
    }

    /// <summary>
    /// Position of a node among its siblings, with root nodes measured in SelectedTasks.Nodes, or
    /// -1 when it is not found. The lookup compares references, not text.
    /// </summary>
    private int GetIndexOfNode(TreeViewPlusNode node)
    {
        int index = FindNodeIndexInNodeCollection(node, GetParentNodeCollection(node));
        return index;
    }
    
    private int FindNodeIndexInNodeCollection(TreeViewPlusNode node, TreeViewPlusNodeCollection parentNodes)
    {
        int cnt = parentNodes.Count;
        for (int i = 0; i < cnt; i++)
        {
            TreeViewPlusNode currentNode = parentNodes[i] as TreeViewPlusNode;
            if (node == currentNode) 
            {
                return i;   // found the index of the match
            }
        }
        return -1;  // didnt find the index since its null or never existed in this collection
    }

    /// <summary>
    /// Lets the move, delete and add code treat root nodes and folder children the same way; null
    /// and top-level nodes both map to the tree's root collection.
    /// </summary>
    private TreeViewPlusNodeCollection GetParentNodeCollection(TreeViewPlusNode node)
    {
        if (node == null)
        {
            return SelectedTasks.Nodes;
        }
        TreeViewPlusNode parent = node.Parent as TreeViewPlusNode;
        if (parent == null)
        {
            return SelectedTasks.Nodes;
        }
        else
        {
            return parent.Nodes;
        }
    }

    /// <summary>
    /// Removing both TempSettings keys stops Page_Init from rebuilding the configurator. The script
    /// is registered through ScriptManager so it also runs after a partial postback, and it resyncs
    /// the selected name, folder IDs and button states before hiding the configurator.
    /// </summary>
    private void ClearDisplayedTask()
    {
        TempSettings.Remove(displayedTaskKey);
        TempSettings.Remove(displayedTaskIDKey);

        visibleDialog.Value = "none";

        string selectedNodeText = (SelectedTasks.SelectedNode != null) ? SelectedTasks.SelectedNode.Text : "";
        ScriptManager.RegisterStartupScript(Page, ((Page)Page).GetType(), "HideTaskConfigurator",
           string.Format("g_selectedNodeName = \"{0}\";{1};{2};HideTaskConfigurator();", EscapeJavaScriptString(selectedNodeText), getJavaScriptToInitializeFolderIds(), GetEnableDisableReArrangeSelectedTaskButtonsJavascript()), true);
    }

    /// <summary>
    /// Replaces the model's task list with a new list built from the tree, so after any
    /// rearrangement the model's order, paths and tags match the tree.
    /// </summary>
    private void SaveTaskChangesToModel()
    {
        List<TaskInfo> tasks = new List<TaskInfo>();
        UpdateTasksFromTreeNodes(tasks, SelectedTasks.Nodes, string.Empty);
        WizardState.Current.ApplicationModel.WebPage.TaskInfos = tasks;
    }

    /// <summary>
    /// Walks up from a node to the nearest ancestor whose Data is a DataSourceInfo.
    /// </summary>
    private DataSourceInfo getDataSourceInfo(TreeViewPlusNode resourceNode)
    {
        TreeViewPlusNode parentNode = resourceNode.Parent as TreeViewPlusNode;

        return ((parentNode != null) && (parentNode.Data is DataSourceInfo)) ? (parentNode.Data as DataSourceInfo) : getDataSourceInfo(parentNode); 
    }

    private void WireUpDataSourceEvents()
    {
        dataSourceDiscovery.DataSourceAdd += dataSourceDiscovery_DataSourceAdd;
        dataSourceDiscovery.DataSourceRemove += dataSourceDiscovery_DataSourceRemove;
        dataSourceDiscovery.ServicePicked += dataSourceDiscovery_ServicePicked;
        dataSourceDiscovery.ServicePickCancelled += dataSourceDiscovery_ServicePickCancelled;
        // Limits discovery to geocode and geoprocessing services, the only two types
        // AddServiceToSelectedList handles.
        dataSourceDiscovery.ResourceTypes = new ResourceType[] { ResourceType.Geocode, ResourceType.Geoprocessing };

    }

    private ControlCollection GetADFControlsCollectionFromModel()
    {
        ControlCollection ccBlank = new ControlCollection(new Page());

        ADFWebPage page = WizardState.Current.ApplicationModel.WebPage;
        
        // Returns the collection built from the model's page; the blank collection above is not
        // returned.
        ControlCollection cc = page.GetADFControlsCollection();
        
        return cc;
    }

    protected void ValidateTaskConfigurations(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string message = null;
        CallbackResult clientResponse = null;
        if (WebSiteModel.AreTaskConfigurationsValid(out message))
        {
            clientResponse = CallbackResult.CreateJavaScript("TaskValidator.OnValidationSuccess();");
        }
        else
        {
            // The validation message is made safe for JavaScript before it goes inside single
            // quotes in the failure call.
            message = Utility.MakeStringJavascriptSafe(message);
            clientResponse = CallbackResult.CreateJavaScript(string.Format("TaskValidator.OnValidationFailure(document, '{0}');", message));
        }
        btn.CallbackResults.Add(clientResponse);
    }

    /// <summary>
    /// Swaps a node with its previous sibling: at index 2 it is removed and inserted at 1. It is
    /// then selected again so the selection follows the moved node. Index 0 and nodes not found do
    /// nothing.
    /// </summary>
    private void MoveNodeUp(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null)
        {
            return;
        }
        int index = GetIndexOfNode(selectedNode);
        if (index > 0)
        {
            TreeViewPlusNodeCollection parentNodes = GetParentNodeCollection(selectedNode);
            // Swap selectedNode with existing node in index - 1
            parentNodes.RemoveAt(index);
            parentNodes.Insert(index - 1, selectedNode);
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    /// <summary>
    /// Removing first shortens the list, so inserting at index + 1 places the node after its former
    /// next sibling. For [a, b, c], moving a gives [b, c] and then [b, a, c]. The last sibling does
    /// not move.
    /// </summary>
    private void MoveNodeDown(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null)
        {
            return;
        }
        
        int index = GetIndexOfNode(selectedNode);
        TreeViewPlusNodeCollection parentNodes = GetParentNodeCollection(selectedNode);
        if (index > -1 /* not a top level node in the tree*/ && index < parentNodes.Count - 1)
        {
            // Swap selectedNode with existing node in index + 1
            parentNodes.RemoveAt(index);
            parentNodes.Insert(index + 1, selectedNode);
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    /// <summary>
    /// Moves a node out of its nearest folder ancestor and puts it just after that folder among the
    /// folder's own siblings. For root [F, X] with F holding t, t is removed and inserted at 1,
    /// giving [F, t, X]. Nodes with no folder ancestor stay put.
    /// </summary>
    private void MoveNodeLeft(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null)
        {
            return;
        }
        TreeViewPlusNode nearestParentFolder = FindNearestParentFolder(selectedNode, false);
        if (nearestParentFolder != null)
        {
            // remove from current parent, and siblings
            int selectedNodeIndex = GetIndexOfNode(selectedNode);
            TreeViewPlusNodeCollection selectedNodeParentSiblings = GetParentNodeCollection(selectedNode);

            int parentNodeIndex = GetIndexOfNode(nearestParentFolder);
            TreeViewPlusNodeCollection parentNodeParentSiblings = GetParentNodeCollection(nearestParentFolder);

            selectedNodeParentSiblings.Remove(selectedNode);
            if (parentNodeParentSiblings.Count == parentNodeIndex) //if the parent node is the last node
            {
                // put as the last child of new parent
                parentNodeParentSiblings.Add(selectedNode);
            }
            else
            {
                // When the folder is the last sibling, parentNodeIndex + 1 equals Count and Insert
                // appends at the end.
                parentNodeParentSiblings.Insert(parentNodeIndex + 1, selectedNode);
            }
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    /// <summary>
    /// Makes the node the last child of the first folder that follows it among its siblings and
    /// expands that folder so the node stays visible. Nothing happens when no later sibling is a
    /// folder.
    /// </summary>
    private void MoveNodeRight(TreeViewPlusNode selectedNode)
    {
        if (selectedNode == null)
        {
            return;
        }
        TreeViewPlusNode nextFolderSibling = FindNearestFolderSiblingAfter(selectedNode);
        if (nextFolderSibling != null)
        {
            TreeViewPlusNodeCollection selectedNodeSiblings = GetParentNodeCollection(selectedNode);
            selectedNodeSiblings.Remove(selectedNode);
            nextFolderSibling.Nodes.Add(selectedNode);
            nextFolderSibling.Expanded = true;
            SelectedTasks.SelectedNode = selectedNode;
        }
    }

    /// <summary>
    /// Scans only the siblings after the node; when the node's index is -1 the scan starts at the
    /// first sibling.
    /// </summary>
    private TreeViewPlusNode FindNearestFolderSiblingAfter(TreeViewPlusNode selectedNode)
    {
        int index = GetIndexOfNode(selectedNode);
        TreeViewPlusNodeCollection siblings = GetParentNodeCollection(selectedNode);
        // find the first folder sibling after the selected node
        for (int i = index + 1; i < siblings.Count; i++)
        {
            if (isFolderNode(siblings[i]))
            {
                return (siblings[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Adds a collapsed folder with the localized default name and selects it. A selected folder
    /// gets the new folder as a child and is expanded. For a selected task the folder is appended
    /// next to the task's nearest folder ancestor, or at the root when there is none. An empty tree
    /// passes null and also ends at the root.
    /// </summary>
    private void AddFolder(TreeViewPlusNode selectedNode)
    {
        TreeViewPlusNode parentNode = null;
        TreeViewPlusNode newNode = CreateFolderNode(Resources.ManagerResources.NewFolder);
        newNode.Expanded = false;

        if (isFolderNode(selectedNode))
        {
            parentNode = selectedNode;
            parentNode.Nodes.Add(newNode);
            parentNode.Expanded = true;
        }
        else
        {
            // is a task, search for parent
            parentNode = FindNearestParentFolder(selectedNode, false);
            TreeViewPlusNodeCollection siblings = GetParentNodeCollection(parentNode);
            siblings.Add(newNode);
        }
        SelectedTasks.SelectedNode = newNode;
    }

    /// <summary>
    /// Removes a folder together with everything under it; the caller's SaveTaskChangesToModel then
    /// drops the contained tasks from the model. The selection moves to the previous sibling, else
    /// to the new first sibling. When the root becomes empty, the selection is set to null.
    /// </summary>
    private void DeleteFolder(TreeViewPlusNode selectedNode)
    {
        if (selectedNode != null && isFolderNode(selectedNode))
        {
            TreeViewPlusNodeCollection siblings = GetParentNodeCollection(selectedNode);
            int selectedNodeIndex = GetIndexOfNode(selectedNode);
            siblings.Remove(selectedNode);
            // For siblings [a, F, b], deleting F at index 1 selects a; deleting a folder at index
            // 0 selects the sibling that moved into position 0.
            if (selectedNodeIndex > 0)
            {
                SelectedTasks.SelectedNode = siblings[selectedNodeIndex - 1];
            }
            else if (selectedNodeIndex == 0 && siblings.Count > 0)
            {
                SelectedTasks.SelectedNode = siblings[0];
            }
            else if (SelectedTasks.Nodes.Count == 0)
            {
                SelectedTasks.SelectedNode = null;
            }
        }
    }

    /// <summary>
    /// Carries out the move, add-folder or delete-folder operation named in the callback argument.
    /// It then refreshes the tree, writes the arrangement to the model and sends the new selection
    /// and button states. It also runs on an empty tree with nothing selected, so a folder can be
    /// added to an empty tree.
    /// </summary>
    protected void ReArrangeSelectedTask(object sender, EventArgs e)
    {
        bool isTreeEmpty = IsTreeEmpty();
        TreeViewPlusNode selectedNode = isTreeEmpty ? null : SelectedTasks.SelectedNode;
        if (selectedNode != null || isTreeEmpty)
        {
            CallbackButton btn = sender as CallbackButton;
            string reArrangeString = btn.CallbackArguments["reArrangeSelectedTaskType"];
            switch (reArrangeString)
            {
                case "moveUp":
                    MoveNodeUp(SelectedTasks.SelectedNode);
                    break;
                case "moveDown":
                    MoveNodeDown(SelectedTasks.SelectedNode);
                    break;
                case "moveLeft":
                    MoveNodeLeft(SelectedTasks.SelectedNode);
                    break;
                case "moveRight":
                    MoveNodeRight(SelectedTasks.SelectedNode);
                    break;
                case "addFolder":
                    AddFolder(selectedNode);
                    // AddFolder has already selected the new folder, so its NodeID is the one
                    // reported.
                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("folderNodeAdded('{0}');", SelectedTasks.SelectedNode.NodeID)));
                    break;
                case "deleteFolder":
                    // The ID is reported before DeleteFolder runs, because DeleteFolder changes
                    // SelectedNode to another node.
                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("folderNodeRemoved('{0}');", SelectedTasks.SelectedNode.NodeID)));
                    DeleteFolder(SelectedTasks.SelectedNode);

                    break;
            }

            SelectedTasks.Refresh();

            // Persist the new arrangement of the tasks to the model.
            SaveTaskChangesToModel();

            btn.CallbackResults.CopyFrom(SelectedTasks.CallbackResults);
            string showNoTasksSelectedMessage = "true";
            if (SelectedTasks.Nodes.Count == 0)
            {
                showNoTasksSelectedMessage = "false";
            }
            // True when the resulting selection is a task, false for a folder or no selection.
            bool disableConfigureTaskBtn = (SelectedTasks.SelectedNode != null) && !isFolderNode(SelectedTasks.SelectedNode);
            string selectedNodeText = (SelectedTasks.SelectedNode != null) ? SelectedTasks.SelectedNode.Text : "";
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format(
                    "g_selectedNodeName = \"{0}\";showHideNoTasksSelectedMessage({1}, {2});{3};", 
                    EscapeJavaScriptString(selectedNodeText), showNoTasksSelectedMessage, 
                    disableConfigureTaskBtn.ToString().ToLower(), GetEnableDisableReArrangeSelectedTaskButtonsJavascript())));
        }
    }

    /// <summary>
    /// True only when no root folder has children and the model holds no tasks; root-level tasks
    /// are detected through the model count. A tree holding only an empty folder, with no tasks in
    /// the model, counts as empty.
    /// </summary>
    private bool IsTreeEmpty()
    {
        bool isEmpty = true;
        foreach (TreeViewPlusNode child in SelectedTasks.Nodes)
        {
            if (isFolderNode(child) && child.Nodes.Count > 0)
            {
                isEmpty = false;
                break;
            }
        }
        return isEmpty && WebSiteModel.WebPage.TaskInfos.Count == 0;
    }

    #endregion Additional functions
    #region Properties
    #region Properties JavaScript context
    /// <summary>
    /// Client script that starts an in-place edit and passes the hidden finish button's client ID,
    /// so the edited text ends up in FinishEditNode.
    /// </summary>
    private string btnEditDoubleClick
    {
        get
        {
            string editString = string.Format("StartEdit(this,'{0}');", btnEditPreviewNodeFinishCallback.ClientID);
            return editString;
        }
    }
    /// <summary>
    /// Client script that triggers the add-task button's click, which runs AddTaskToSelectedList on
    /// the server.
    /// </summary>
    private string btnSelectCallbackString
    {
        get
        {
            string clickString = string.Format("document.getElementById('{0}').onclick();", btnAddTask.ClientID);
            return clickString;
        }
    }
    #endregion Properties JavaScript context

    #region Properties WebSiteModel
    private ADFWebApplication WebSiteModel
    {
        // The same application model that other members reach through
        // WizardState.Current.ApplicationModel.
        get { return WizardState.Current.ApplicationModel; }
    }
    #endregion Properties WebSiteModel

    #endregion Properties

    #region ApplicationBuidlerWizardStepBase Overrides
    public override string WizardStepID { get { return "SelectTasksStep"; } }

    /// <summary>
    /// Fills the available-task and selected-task trees and, in edit mode, initializes every map
    /// resource item. Map failures are logged, not thrown. It then rebuilds the page's geocode and
    /// geoprocessing managers from the model's items in model order and adds a services node only
    /// for items that initialized.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {
        ShowAvailableTasks();
        ShowSelectedTasks();

        if (WizardState.Current.WizardMode == WizardMode.Edit)
        {
            // On an Edit, we should force load all of the map resources so that they get initialized.
            foreach (MapResourceManager mrm in model.WebPage.MapResourceManagers)
            {
                if (mrm != null)
                {
                    foreach (MapResourceItem mri in mrm.ResourceItems)
                    {
                        try
                        {
                            mri.InitializeResource();

                            // A failed map item is logged with its failure message and stack
                            // trace, and loading continues.
                            if (mri.FailedToInitialize)
                            {
                                string msg = "MapResource failed to initialize" + Environment.NewLine + mri.InitializationFailure.Message + Environment.NewLine + mri.InitializationFailure.StackTrace;
                                Console.WriteLine(msg);
                                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", msg);
                            }
                        }
                        catch (Exception ex)
                        {
                            string msg = "MapResource failed to initialize" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace;
                            Console.WriteLine(msg);
                            System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", msg);
                        }
                    }
                }
            }
        }

        int gcRmcItemsCount = model.WebPage.GeocodeResourceManager.ResourceItems.Count;
        int gpRmItemsCount = model.WebPage.GeoprocessingResourceManager.ResourceItems.Count;
        SelectedServicesTree.Nodes.Clear();
        // The page's manager is cleared and refilled in model order, so item i in the page's list
        // matches item i in the model's list.
        GeocodeResourceManager.ResourceItems.Clear();
        for (int i = 0; i < gcRmcItemsCount; i++)
        {
            var gci = model.WebPage.GeocodeResourceManager.ResourceItems[i];
            try
            {
                GeocodeResourceManager.ResourceItems.Add(gci);
                GeocodeResourceManager.CreateResource(gci);
                gci.InitializeResource(); // + Create esri proxy
                // Items that fail to initialize stay in the managers but get no node. Service
                // removal looks up the node's item in the model to find its index.
                if (!gci.FailedToInitialize)
                {
                    string nodeText = gci.Name;
                    // Only the displayed text changes; the node's Value and the item keep the
                    // original name.
                    if (nodeText.Contains(MicrosoftVirtualEarth))
                    {
                        nodeText = nodeText.Replace(MicrosoftVirtualEarth, MicrosoftBingMaps);
                    }
                    TreeViewPlusNode node = CreateNewNode(nodeText, gci, gci.Name, "../../../Framework/images/ServiceTypes/GeocodeServer.gif");
                    SelectedServicesTree.Nodes.Add(node);
                }
                else
                {
                    Console.WriteLine("Geocode Resource failed to init" + gci.Name);
                    System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", "Geocode Resource failed to init");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Geocode Resource failed to init" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", "Failed to init resource" + ex.Message + Environment.NewLine + ex.StackTrace, System.Diagnostics.EventLogEntryType.Warning);
            }
        }
        GeoprocessingResourceManager.ResourceItems.Clear();
        for (int i = 0; i < gpRmItemsCount; i++)
        {
            var gpi = model.WebPage.GeoprocessingResourceManager.ResourceItems[i];
            try
            {
                GeoprocessingResourceManager.ResourceItems.Add(gpi);
                GeoprocessingResourceManager.CreateResource(gpi);
                gpi.InitializeResource(); // + Create esri proxy
                if (!gpi.FailedToInitialize)
                {
                    TreeViewPlusNode node = CreateNewNode(gpi.Name, gpi, gpi.Name, "../../../Framework/images/ServiceTypes/GPServer.gif");
                    SelectedServicesTree.Nodes.Add(node);
                }
                else
                {
                    Console.WriteLine("GP Resource failed to init" + gpi.Name);
                    System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", "GP Resource failed to init");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("GP Resource failed to init" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", "Failed to init resource" + ex.Message + Environment.NewLine + ex.StackTrace, System.Diagnostics.EventLogEntryType.Warning);
            }
        }
    }
    #endregion
    
    #region Local Geocode/Geoprocessing Resource Configuration
    /// <summary>
    /// For a geocode node, sends the item's score settings to the client; selecting any other node
    /// hides those settings. A negative score is sent as an empty field. The first argument is true
    /// only when both scores are negative and ShowAllCandidates is false. For MinCandidateScore -1
    /// and MinMatchScore 80 the call gets false, '', '80'.
    /// </summary>
    protected void SupportingServiceSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlus tree = sender as TreeViewPlus;
        if (tree != null)
        {
            TreeViewPlusNode node = tree.SelectedNode;
            if (node != null)
            {
                // Check whether its a geocode/geoprocessing node
                if (node.Data is GeocodeResourceItem)
                {
                    GeocodeResourceItem resourceItem = (GeocodeResourceItem)node.Data;
                    bool minScoresSpecified = false;
                    if (!((resourceItem.MinCandidateScore >= 0) || (resourceItem.MinMatchScore >= 0) || resourceItem.ShowAllCandidates))
                    {
                        minScoresSpecified = true;
                    }
                    string minScoreSettingsSpecified = minScoresSpecified == false ? "false" : "true";
                    string showAllSettingSpecified = !resourceItem.ShowAllCandidates ? "false" : "true";
                    string minCandidateScoreValue = resourceItem.MinCandidateScore < 0 ? "" : resourceItem.MinCandidateScore.ToString();
                    string minMatchScoreValue = resourceItem.MinMatchScore < 0 ? "" : resourceItem.MinMatchScore.ToString();

                    string js = string.Format("ShowGeocodeServiceDetails({0}, '{1}', '{2}', {3});",
                        minScoreSettingsSpecified, minCandidateScoreValue, minMatchScoreValue, showAllSettingSpecified);

                    tree.CallbackResults.Add(CallbackResult.CreateJavaScript(js));
                }
                else
                {                    
                    // For any other type of node, hide the panel that shows 
                    // the geocode service settings UI.
                    tree.CallbackResults.Add(CallbackResult.CreateJavaScript("HideGeocodeServiceDetails();"));
                }
            }
        }
    }

    /// <summary>
    /// Accepts whole numbers from 0 to 100: "abc" or an empty value gives the invalid-input alert,
    /// "101" gives the range alert. A valid value is stored on the selected geocode item. When
    /// nothing is saved but no exception occurred, for example with no geocode node selected, no
    /// alert is shown.
    /// </summary>
    protected void SetGeocodeServiceMinCandidateScore(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string minCandidateScore = btn.CallbackArguments["minCandidateScore"];
        int value = -1;
        if (string.IsNullOrEmpty(minCandidateScore) || !int.TryParse(minCandidateScore, out value))
        {
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                string.Format("alert('{0}');",Resources.ManagerResources.GeocodeServiceMinCandidateScoreInvalidInput)));
        }
        else if (!(value >= 0 && value <= 100))
        {
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                string.Format("alert('{0}');", 
                    (Resources.ManagerResources.GeocodeServiceMinMatchScoreOutOfRange + ": " + Resources.ManagerResources.GeocodeServiceMinCandidateScoreRange))));            
        }
        else
        {
            string errorMsg;
            if(!SetGeocodeServiceProperties(minCandidateScore, null, null, false, out errorMsg))
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                        string.Format("alert('{0}');",Resources.ManagerResources.GeocodeServiceMinCandidateSaveFailed)));
                }
            }
        }
    }

    /// <summary>
    /// Same checks as the candidate score: a number from 0 to 100, or an alert, and a save error is
    /// reported only when an exception occurred.
    /// </summary>
    protected void SetGeocodeServiceMinMatchScore(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string minMatchScore = btn.CallbackArguments["minMatchScore"];
        int value = -1;
        if (string.IsNullOrEmpty(minMatchScore) || !int.TryParse(minMatchScore, out value))
        {
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                string.Format("alert('{0}');", Resources.ManagerResources.GeocodeServiceMinMatchScoreInvalidInput)));
        }
        else if (!(value >= 0 && value <= 100))
        {
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                string.Format("alert('{0}');", (Resources.ManagerResources.GeocodeServiceMinMatchScoreOutOfRange + ": " + Resources.ManagerResources.GeocodeServiceMinMatchScoreRange))));
        }
        else
        {
            string errorMsg;
            if (!SetGeocodeServiceProperties(null, minMatchScore, null, false, out errorMsg))
            {
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                        string.Format("alert('{0}');", Resources.ManagerResources.GeocodeServiceMinMatchScoreSaveFailed)));
                }
            }
        }
    }

    protected void SetGeocodeServiceShowAllCandidates(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string showAllCandidates= btn.CallbackArguments["showAllCandidates"];
        if (string.IsNullOrEmpty(showAllCandidates))
        {
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                string.Format("alert('{0}');", Resources.ManagerResources.GeocodeServiceShowAllCandidatesInvalidInput)));
        }
        else
        {
            bool value = false;
            // bool.TryParse accepts only "true" or "false" in any letter case, with surrounding
            // whitespace allowed.
            if (!bool.TryParse(showAllCandidates, out value))
            {
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                    string.Format("alert('{0}');", Resources.ManagerResources.GeocodeServiceShowAllCandidatesOutOfRange)));
            }
            else
            {
                string errorMsg;
                if(!SetGeocodeServiceProperties(null, null, showAllCandidates, false, out errorMsg))
                {
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                            string.Format("alert('{0}');", Resources.ManagerResources.GeocodeServiceShowAllCandidatesSaveFailed)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets both scores back to -1 and ShowAllCandidates to false; -1 is the value
    /// SupportingServiceSelected shows as an empty field.
    /// </summary>
    protected void ResetGeocodeServiceProperties(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string errorMsg;
        if (!SetGeocodeServiceProperties(null, null, null, true, out errorMsg))
        {
            if (!string.IsNullOrEmpty(errorMsg))
            {
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(
                    string.Format("alert('{0}');", Resources.ManagerResources.GeocodeServiceSettingsResetFailed)));
            }
        }
    }

    /// <summary>
    /// Applies non-empty arguments to the selected geocode item and leaves null or empty ones
    /// unchanged; reset sets the scores to -1 and ShowAllCandidates to false. The item's index is
    /// taken from the model's list and the same index is written in both the page's and the model's
    /// lists. It returns false with an empty message when no geocode node is selected or the item
    /// is not in the model, and false with the exception's message when setting or parsing throws.
    /// </summary>
    private bool SetGeocodeServiceProperties(string minCandidateScore, string minMatchScore, 
        string showAllCandidates, bool reset, out string errorMsg)
    {        
        try
        {            
            errorMsg = string.Empty;
            TreeViewPlusNode node = SelectedServicesTree.SelectedNode; 
            int index = -1;
            if (node != null && node.Data is GeocodeResourceItem)
            {
                GeocodeResourceItem resourceItem = (GeocodeResourceItem)node.Data;
                index = WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems.IndexOf(resourceItem);
                if (index < 0 || index >= GeocodeResourceManager.ResourceItems.Count)
                {
                    return false;
                }
                if (reset)
                {
                    resourceItem.MinCandidateScore = -1;
                    resourceItem.MinMatchScore = -1;
                    resourceItem.ShowAllCandidates = false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(minCandidateScore))
                    {
                        resourceItem.MinCandidateScore = Int32.Parse(minCandidateScore);
                    }
                    if (!string.IsNullOrEmpty(minMatchScore))
                    {
                        resourceItem.MinMatchScore = Int32.Parse(minMatchScore);
                    }
                    if (!string.IsNullOrEmpty(showAllCandidates))
                    {
                        resourceItem.ShowAllCandidates = bool.Parse(showAllCandidates);
                    }
                }
                GeocodeResourceManager.ResourceItems[index] = resourceItem;
                WebSiteModel.WebPage.GeocodeResourceManager.ResourceItems[index] = resourceItem;
                return true;
            }
        }
        catch (Exception ex)
        {
            errorMsg = ex.Message;
        }
        return false;
    }

    #endregion ResourceManager Local Resource Configuration

    /// <summary>
    /// Page method callable from client script; it reports whether the current wizard state has
    /// local ArcGIS data sources and does not read its argument.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool HasLocalArcGISConnections(string randomNumber)
    {
        return WizardState.Current.HasArcGISLocalDatasources();        
    }
}
