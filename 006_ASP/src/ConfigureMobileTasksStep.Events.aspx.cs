using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

using MobileModuleObjectNameSpace;

public partial class Modules_Applications_Wizard_Mobile_ConfigureMobileTasksStep : System.Web.UI.Page
{
  #region "Global Variables"
  /// <summary>
  /// Instance field, so it belongs to the current request of this page only. It is assigned
  /// from the current session options on every load.
  /// </summary>
  MobileApplicationOptions tempMobileAppOptions;
  #endregion

  #region "Event Handlers"

  #region "Page Events"

  protected void Page_Load(object sender, EventArgs e)
  {
    //Check if same configuration to maintain the state of Mobile Appliaction Option
    if (Session["MobileAppOptions"] != null)
    {
      // The second null test on MobileAppOptions repeats the outer check. If
      // CurrentEditMobileApplication is null, the stored options are kept as they are.
      if (Session["CurrentEditMobileApplication"] != null && Session["MobileAppOptions"] != null)
      {
        // When the edited application now points at a different map service, the tasks already
        // added belong to the old service. So the path is copied over and the task list is
        // emptied.
        if (!String.Equals(((MobileApplication)Session["CurrentEditMobileApplication"]).MapServicePath, (((MobileApplicationOptions)Session["MobileAppOptions"]).MapServicePath)))
        {
          ((MobileApplicationOptions)Session["MobileAppOptions"]).MapServicePath = ((MobileApplication)Session["CurrentEditMobileApplication"]).MapServicePath;

          Session["MobileAppOptions"] = ((MobileApplicationOptions)Session["MobileAppOptions"]);

          if (((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks != null)
          {
            ((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks.Clear();

            Session["MobileAppOptions"] = ((MobileApplicationOptions)Session["MobileAppOptions"]);
          }

          tempMobileAppOptions = ((MobileApplicationOptions)Session["MobileAppOptions"]);
        }
      }
    }// End if session
    else
    {
      // First visit in this session: the options start from the edited application's own Options
      // and its task list is emptied. This line throws if CurrentEditMobileApplication is not in
      // session.
      Session["MobileAppOptions"] = ((MobileApplication)Session["CurrentEditMobileApplication"]).Options;

      if (((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks != null)
      {
        ((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks.Clear();

        Session["MobileAppOptions"] = ((MobileApplicationOptions)Session["MobileAppOptions"]);
      }

      tempMobileAppOptions = ((MobileApplicationOptions)Session["MobileAppOptions"]);
    }

    tempMobileAppOptions = ((MobileApplicationOptions)Session["MobileAppOptions"]);

    // Step properties are loaded only on the first request; callbacks and postbacks keep the
    // current page state.
    if (!IsPostBack)
    {
      LoadStepProperty();
    }
  }
  #endregion

  #region "Callback Button Click Events"

  /// <summary>
  /// Event triggered when user presses the "Apply" button on the configure selected task panel.
  /// Validates the selected task and properties. Repopulates the page with the local values. 
  /// Calls <see cref="ValidateUserInput"/> and <see cref="SaveValuesToTempMobileApplicationProperties"/> methods.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  protected void callbackButtonTaskConfigApply_Click(object sender, CallbackClickEventArgs e)
  {
    List<string> currentSelectedNodeNames = new List<string>();

    currentSelectedNodeNames = (List<string>)Session["treeViewTaskSelectedNodeNames"];
    // Apply works only when exactly one tree node is selected. Zero or several selected nodes only
    // set the error label.
    if (currentSelectedNodeNames != null && currentSelectedNodeNames.Count == 1)
    {
      ErrorMessage taskConfigErrors = ValidateUserInput();

      // A non-null ErrorMessage means validation failed, so nothing is saved and the panel is not
      // repopulated.
      if (taskConfigErrors == null)
      {
        SaveValuesToTempMobileApplicationProperties();
        PopulateSelectedTaskPanel(currentSelectedNodeNames.Count);
        // Sets the button's ReturnValue to "false" once the save has run.
        callbackButtonTaskConfigApply.ReturnValue = "false";
      }
    }
    else
      labelErrorMessage.Text = "HEY Save the Unselectd Node";

    // These panels are refreshed on every Apply, even when nothing was saved, so the error text
    // and the panel states reach the client.
    panelSelectedTaskConfiguration.Update();
    labelErrorMessage.Update();
    panelAvailableTasks.Update();
  }


  /// <summary>
  /// Event triggered when user chooses to add a new task and presses the "Apply" button on the Add Task panel.
  /// Creates the pre-defined collect, search or view list task without calling a web service.           
  /// Calls <see cref="PopulateTaskTreeviewNodeDefaults"/> method.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  protected void callbackButtonAddTaskApply_Click(object sender, CallbackClickEventArgs e)
  {

    #region "Non WebService Calls"

    if (Session["currentTaskSelected"] != null)
    {
      WizardData wData = new WizardData();

      // The template name chosen in the Add Task popup picks which task type is created. An
      // unknown name adds nothing.
      if (String.Equals((string)Session["currentTaskSelected"], "ESRIMobileFramework_CollectTask_Template"))
      {
        Session["CollectTask"] = new MobileTaskCollectTask();
        // The new task is kept in session under its type key and appended to the session task list
        // before its tree node is built from it.
        Session["TaskProperties"] = wData.GetTaskPropertiesNoWebService((MobileTask)Session["CollectTask"]);
        ((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks.Add((MobileTask)Session["CollectTask"]);

        PopulateTaskTreeviewNodeDefaults(((MobileTask)Session["CollectTask"]));
      }

      if (String.Equals((string)Session["currentTaskSelected"], "ESRIMobileFramework_SearchTask_Template"))
      {
        Session["SearchTask"] = new MobileTaskSearchTask();
        Session["TaskProperties"] = wData.GetTaskPropertiesNoWebService((MobileTask)Session["SearchTask"]);
        ((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks.Add((MobileTask)Session["SearchTask"]);

        PopulateTaskTreeviewNodeDefaults(((MobileTask)Session["SearchTask"]));
      }

      if (String.Equals((string)Session["currentTaskSelected"], "ESRIMobileFramework_ViewListTask_Template"))
      {
        Session["ViewListTask"] = new MobileTaskViewListTask();
        Session["TaskProperties"] = wData.GetTaskPropertiesNoWebService((MobileTask)Session["ViewListTask"]);
        ((MobileApplicationOptions)Session["MobileAppOptions"]).Tasks.Add((MobileTask)Session["ViewListTask"]);

        PopulateTaskTreeviewNodeDefaults(((MobileTask)Session["ViewListTask"]));
      }
    }

    #endregion

    updatepanelAddRemoveTask.Update();
    updatepanelTasksUpDown.Update();
    panelTasksButtons.Update();
  }
  #endregion

  #region "TreeView Event Handlers"

  /// <summary>
  /// Event that is executed when we select a node in the treeview. It gets the task that belongs to the selected node
  /// and, if one is found, populates the configuration panel for it and shows the configuration section
  /// according to the number of selected nodes.
  /// </summary>
  /// <param name="sender"></param>
  protected void treeViewAddedTasks_nodeSelected(Object sender)
  {
    #region "Normal Processing - only one node is selected"

    #region "Populate the Mobile Properties panel and display DIV"

    List<string> selectedNodeNames = new List<string>();
    TreeViewPlus mobileTaskTreeView = (TreeViewPlus)sender;

    // The selected tree node is looked up in the task list of this session's options.
    MobileTask selectedMobileTask = (MobileTask)SiteUtil.getNodeToConfigure(mobileTaskTreeView, tempMobileAppOptions.Tasks);

    if (selectedMobileTask != null)
    {
      PopulateSelectedTaskPanel(1);
      panelSelectedTaskConfiguration.Update();

      selectedNodeNames = (List<string>)Session["treeViewTaskSelectedNodeNames"];
      // The configuration section shown depends on how many nodes are selected in session. This
      // throws if that session list is missing.
      ShowConfigDiv(selectedNodeNames.Count);
    }
    #endregion
    #endregion
  }
  #endregion
  #endregion
}
