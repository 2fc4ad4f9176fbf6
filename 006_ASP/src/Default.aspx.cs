/*
 * Builds the manager start page on the first full request: it runs any pending settings migration,
 * gets the modules and help topics the current user may see, turns them into accordion panes and
 * help-topic tables, and serializes both lists to JSON for the client. Several startup scripts
 * registered with ScriptManager hand configuration, server status and polling settings to the
 * client-side ManagerApplication object. The session value "CurrentPageBeingViewed", in
 * "module:page" form, chooses the open accordion pane and the selected module id. PollSOMForStatus
 * later answers client callbacks with fresh server status.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using ESRI.ArcGIS.ADF.Web.Resources;
using System.Resources;
using System.Web.Script.Serialization;

public partial class Default : System.Web.UI.Page
{
    //
    // On page load, get the modules this user can see (after doing security check)
    // and create the control tree.
    // If the records in the database were created from an earlier version,
    // perform the migration of settings before showing the application manger page
    //
    protected void Page_Load(object sender, EventArgs e)
    {
        // The whole build runs only on an initial GET; postbacks, callbacks and async postbacks
        // skip it, so panes, help tables and startup scripts are not rebuilt then.
        if (!(IsPostBack || Page.IsCallback || ScriptManager1.IsInAsyncPostBack))
        {
            MigrationStatus status = MigrationManager.GetMigrationStatus();
            // Migration runs before the modules and help topics are read, so they come from
            // migrated settings.
            if (status == MigrationStatus.MigrationRequired)
            {
                MigrationManager.PerformMigration();
            }

            // check to see if user has permissions to access the page;
            List<IManagerModule> ModulesForUser = ManagerApplication.GetModulesForUser();
            List<IHelpTopic> ApplHelpTopics = ManagerApplication.GetManagerApplicationHelpTopics();

            // The pane index is worked out from the module list alone, so it can be set before any
            // pane is added.
            SetSelectedAccordionPane(ModulesForUser);

            foreach (IManagerModule module in ModulesForUser)
            {
                AddManagerModuleInAccordionPane(module);
            }

            // serialize the list of userModules into JSON and pass on to the client.
            SerializeModuleInformationAsJSONString(ModulesForUser);
            // Both JSON fields must be filled here, before WriteOutStartupScript reads them to
            // build its script.
            SerializeApplicationHelpTopicsAsJSONString(ApplHelpTopics);

            // Passes the resolved path of blank.gif to pngFix and stores the application path as
            // the client base URL.
            System.Web.UI.ScriptManager.RegisterStartupScript(this,
                this.GetType(),
                "CallPngFix",
                string.Format("pngFix(\"{0}\");ManagerApplication.BaseURL='{1}';", Page.ResolveUrl("~/Framework/images/blank.gif"), Request.ApplicationPath),
                true);

            //
            // Load Help Topics Section
            //
            LoadHelpTopicsSection(ModulesForUser, ApplHelpTopics);

            //
            // Load Server status control
            //
            AddServerStatusControl();

            // Bind Control to data
            LogoImageUrl = AppSettings.LogoImageUrl;
            // The "f" format gives the long date with short time in the current culture.
            lblDateTime.Text = DateTime.Now.ToString("f");
            // The version label uses the ArcIMS or the Server text depending on the setting,
            // followed by the ADF version.
            AboutHelpLink.Text = String.Format("{0} {1}", (!AppSettings.IsArcIMSWebManager ? Resources.ManagerResources.ServerVersion : Resources.ManagerResources.ArcIMSVersion), Utility.GetADFVersion());

            ResourceCenterLink.Text = (!AppSettings.IsArcIMSWebManager ? Resources.ManagerResources.ServerResourceCenter : Resources.ManagerResources.ArcIMSResourceCenter);
            ResourceCenterLink.NavigateUrl = AppSettings.ResourceCenterUrl;
            ContactLink.NavigateUrl = AppSettings.ContactUsLink;

            WriteOutStartupScript();

            // information about SOM
            ISOMServerStatus somStatus = SOMStatusProviderFactory.GetSOMStatus();
            // Server info is stored whenever a status exists and is not IsOffline; a null status
            // skips this.
            if (somStatus != null && somStatus.Status != SOMServerStatusEnum.IsOffline)
            {
                SOMStatusProviderFactory.StoreServerInfoForDisconnectedSOM();
            }
        }
    }

    private void WriteOutStartupScript()
    {
        // The title comes from the global ManagerResources file, keyed by the configured resource
        // id.
        string appTitle = HttpContext.GetGlobalResourceObject("ManagerResources", AppSettings.ApplicationTitleResourceID) as string;

        // The two JSON strings are inserted unquoted so they become object literals; help
        // location, selected module id and logo URL go inside single quotes.
        string scriptText = string.Format("ManagerApplication.LoadConfiguration({1}, {2}, '{3}', '{4}', '{5}');Sys.Application.add_init(ManagerApplication.OnPageLoad);",
                                         appTitle,
                                         ModulesSerializedAsJSONString,
                                         ApplicationHelpTopicsSerializedAsJSONString,
                                         HelpFileLocation,
                                         SelectedModuleId,
                                         LogoImageUrl);

        // This script calls LoadConfiguration at once and queues OnPageLoad for Sys.Application
        // init.
        System.Web.UI.ScriptManager.RegisterStartupScript(this,
            this.GetType(),
            "startup",
            scriptText,
            true);

        (Head1.Controls[0] as HtmlTitle).Text = appTitle;
    }

    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        // A ClientSideMessageDisplay control is appended after the base child controls on every
        // request, not just the first one.
        this.Controls.Add(new ClientSideMessageDisplay());
    }

    //
    // Show Server Status control with server information as well as a poller
    //
    private void AddServerStatusControl()
    {
        // For ArcIMS the status panel is hidden and neither status nor polling script is
        // registered.
        if (AppSettings.IsArcIMSWebManager)
        {
            ServerStatusPanel.Visible = false;
            return;
        }
        string serverName = Session["ArcGISServer"] as string;
        if (!string.IsNullOrEmpty(serverName))
        {
            lblServer.Text = serverName.ToLower();
        }

        // somStatus contains server status information. Since it's loaded into session, we can re-use this object here
        // without having to execute server side code from the admin api
        ISOMServerStatus somStatus = SOMStatusProviderFactory.GetSOMStatus();

        // Only IsOnline counts as online here; a null status or any other value shows the server
        // as offline.
        bool somIsOnline = somStatus != null && somStatus.Status == SOMServerStatusEnum.IsOnline;
        string somStatusIndicator = "false";

        string somStartTime = string.Empty;
        string somCurrentStatus = Resources.ManagerResources.Offline;
        if (somIsOnline)
        {
            // The start time is shown as short date followed by short time, both in the current
            // culture.
            somStartTime = String.Format("{0} {1}", somStatus.StartTime.ToString("d"), somStatus.StartTime.ToString("t"));
            somCurrentStatus = Resources.ManagerResources.Online;
            somStatusIndicator = "true";
        }

        // Determine whether polling should be enabled or not
        string SOMStatusPollingEnabled = (AppSettings.SOMStatusPollInterval < 0) ? "false" : "true";
        // The raw interval is written even when negative; for example -1 gives
        // IsSOMStatusPollingEnabled = false and SOMStatusPollInterval = -1.
        int SOMStatusPollInterval = AppSettings.SOMStatusPollInterval;

        // Initialize the page script
        string somPollerScriptInitializations = string.Format(@"            
                            ManagerApplication.IsSOMStatusPollingEnabled = {0};                            
                            ManagerApplication.SOMStatusPollInterval = {1};", SOMStatusPollingEnabled, SOMStatusPollInterval);

        // Register the script in a page scope
        System.Web.UI.ScriptManager.RegisterStartupScript(this,
            this.GetType(),
            "SOMStatusPollerScript",
            somPollerScriptInitializations,
            true);

        // Uses its own key, so both status scripts are registered alongside the polling settings.
        string somStatusPollerScript = string.Format(@"
                            ManagerApplication.SetSOMServerStatus('{0}');
                            ManagerApplication.SetSOMStartTime('{1}');
                            ManagerApplication.IsSOMOnline = {2};                               
                                                    ", somCurrentStatus, somStartTime, somStatusIndicator);

        // Register the script in a page scope
        System.Web.UI.ScriptManager.RegisterStartupScript(this,
            this.GetType(),
            "SOMStatusStartupScript",
            somStatusPollerScript,
            true);
    }

    //
    //
    // Add module to accordion control
    //
    private void AddManagerModuleInAccordionPane(IManagerModule module)
    {
        // Each pane's ID is the module ID, so module IDs need to be unique among the user's
        // modules.
        AccordionPane accordionPane = new AccordionPane();
        accordionPane.ID = module.ID;

        // Header and content come from templates built around the module object.
        accordionPane.Header = new AccordionPaneHeaderTemplate(module);
        accordionPane.Content = new AccordionPaneContentTemplate(module);

        MenuAccordion.Panes.Add(accordionPane);
    }

    //
    // Serialize Application help topics into JSON
    //
    private void SerializeApplicationHelpTopicsAsJSONString(List<IHelpTopic> helpTopics)
    {
        JavaScriptSerializer jss = new JavaScriptSerializer();
        // The result feeds the second LoadConfiguration argument in WriteOutStartupScript.
        ApplicationHelpTopicsSerializedAsJSONString = jss.Serialize(helpTopics);
    }


    //
    // Serialize User module information into JSON
    // This JSON data is set into the ManagerApplication object.
    // The client side code can access it from this object and can process it.
    //
    private void SerializeModuleInformationAsJSONString(List<IManagerModule> ManagerModules)
    {
        JavaScriptSerializer jss = new JavaScriptSerializer();
        // The result feeds the first LoadConfiguration argument in WriteOutStartupScript.
        ModulesSerializedAsJSONString = jss.Serialize(ManagerModules);
    }

    protected string ApplicationHelpTopicsSerializedAsJSONString;
    protected string ModulesSerializedAsJSONString;

    private string _LogoImageUrl;
    protected string LogoImageUrl
    {
        get
        {
            return _LogoImageUrl;
        }
        set
        {
            _LogoImageUrl = value;
        }
    }

    protected string SelectedModuleId
    {
        get
        {
            // Falls back to "Home" when the session has no value or it has no colon; for example
            // "Services:List" gives "Services".
            string moduleId = "Home";

            string currentPageBeingViewed = Session["CurrentPageBeingViewed"] as string;
            if (!string.IsNullOrEmpty(currentPageBeingViewed))
            {
                int indexOfId = currentPageBeingViewed.IndexOf(':');
                if (indexOfId > -1)
                {
                    moduleId = currentPageBeingViewed.Substring(0, indexOfId);
                }
            }
            return moduleId;
        }
    }

    //
    //
    // private fields
    //
    private int _accordionIndex = 0;
    /// <summary>
    /// The index starts at 1 and grows by one for each module before the match; with modules A, B,
    /// C and session "B:x" it becomes 2. With no match it ends at the module count plus one, and
    /// without a usable session value it stays 0.
    /// </summary>
    private void SetSelectedAccordionPane(List<IManagerModule> userModules)
    {
        string currentPageBeingViewed = Session["CurrentPageBeingViewed"] as string;
        if (!string.IsNullOrEmpty(currentPageBeingViewed))
        {
            int indexOfId = currentPageBeingViewed.IndexOf(':');
            if (indexOfId > -1)
            {
                string ModuleName = currentPageBeingViewed.Substring(0, indexOfId);
                string PageId = currentPageBeingViewed.Substring(indexOfId + 1); // entire rest of string

                SelectedAcordionIndex = 1;
                foreach (IManagerModule module in userModules)
                {
                    // string.Compare with two arguments is case-sensitive and culture-aware.
                    if (string.Compare(module.ID, ModuleName) == 0)
                    {
                        break;
                    }
                    SelectedAcordionIndex++;
                }
            }
        }

        // Applied to the accordion before any panes are added to it.
        MenuAccordion.SelectedIndex = SelectedAcordionIndex;
    }

    private int SelectedAcordionIndex
    {
        get
        {
            return _accordionIndex;
        }
        set
        {
            _accordionIndex = value;
        }
    }

    protected string HelpFileLocation
    {
        get
        {
            return Utility.GetHelpFileLocation();
        }
    }

    private HtmlGenericControl GenerateHelpTopicsForModule(string moduleId, List<IHelpTopic> helpTopics)
    {
        HtmlGenericControl moduleContainer = new HtmlGenericControl("div");
        // Gives each container a predictable id, for example "HelpTopics_Module_Home" for the
        // application topics.
        moduleContainer.ID = string.Format("HelpTopics_Module_{0}", moduleId);

        // Create table to hold the help topics
        HtmlTable table = new HtmlTable();
        table.CellPadding = table.CellSpacing = 3;
        moduleContainer.Controls.Add(table);
        #region Construct Table and add rows and cells
        foreach (IHelpTopic helpTopic in helpTopics)
        {
            // Hidden topics get no row, so a module whose topics are all hidden shows only the
            // contents link.
            if (false == helpTopic.Visible)
            {
                continue;
            }
            HtmlTableRow tableRow = new HtmlTableRow();
            table.Rows.Add(tableRow);

            HtmlTableCell tableCell = new HtmlTableCell();
            tableRow.Cells.Add(tableCell);

            // Add Hyperlinks into the cell
            HyperLink hyperLink = new HyperLink();
            hyperLink.ToolTip = hyperLink.Text = helpTopic.DisplayText;
            // The topic URL is placed inside single quotes; returning false stops the link from
            // navigating after the topic is shown and the help panel hidden.
            hyperLink.Attributes["onclick"] = string.Format("ManagerApplication._showHelpTopic('{0}');ManagerApplication.HideHelp();return false;", helpTopic.HelpLinkUrl);



            tableCell.Controls.Add(hyperLink);
        }

        // Add 'Table of contents' help
        {
            // The table-of-contents row is always appended last and calls _showHelpTopic with no
            // argument.
            HtmlTableRow tableRow = new HtmlTableRow();
            table.Rows.Add(tableRow);

            HtmlTableCell tableCell = new HtmlTableCell();
            tableRow.Cells.Add(tableCell);

            // Add Hyperlinks into the cell
            HyperLink hyperLink = new HyperLink();
            hyperLink.ToolTip = hyperLink.Text = Resources.ManagerResources.HelpContents;

            hyperLink.Attributes["onclick"] = "ManagerApplication._showHelpTopic();";

            tableCell.Controls.Add(hyperLink);
        }
#endregion

        return moduleContainer;
    }

    private void LoadHelpTopicsSection(List<IManagerModule> modules, List<IHelpTopic> applHelpTopics)
    {
        // The "Home" section is always added from the application topics; a module gets a section
        // only when its topic list is non-null and non-empty.
        HelpTopicsSection.Controls.Add(GenerateHelpTopicsForModule("Home", applHelpTopics));

        foreach (IManagerModule module in modules)
        {
            if (module.HelpTopics != null && module.HelpTopics.Count > 0)
            {
                HelpTopicsSection.Controls.Add(GenerateHelpTopicsForModule(module.ID, module.HelpTopics));
            }
        }
    }

    //
    // Ajax callback to populate SOM status information
    //
    protected void PollSOMForStatus(object sender, EventArgs e)
    {
        // Any exception from the status lookup is swallowed, leaving som null so the client is
        // told the server is offline.
        ISOMServerStatus som = null;

        try
        {
            som = SOMStatusProviderFactory.GetSOMStatus();   
        }
        catch
        {
            //Could not connect to SOM, continue with client but show SOM as offline
        }     

        string isSOMOnline = string.Empty;
        string somStatusMessage = string.Empty;
        string somStartTime = string.Empty;

        // Unlike AddServerStatusControl, only a null status or IsOffline counts as offline here;
        // any other status is reported online.
        if (som == null || som.Status == SOMServerStatusEnum.IsOffline )
        {
            isSOMOnline = "false";
            somStatusMessage = Resources.ManagerResources.Offline;
            somStartTime = string.Empty;
        }
        else
        {
            isSOMOnline = "true";
            somStatusMessage = Resources.ManagerResources.Online;
            // Default ToString is used here, unlike the short date and time format of the initial
            // page.
            somStartTime = som.StartTime.ToString();
        }

        // The script is returned as a javascript CallbackResult added to the sender's results, so
        // this handler expects the sender to be a CallbackButton.
        string clientScript = string.Format("ManagerApplication.On_SOMStatusMessageRecieved({0},'{1}','{2}');", isSOMOnline, somStatusMessage, somStartTime);
        ((sender as CallbackButton).CallbackResults as CallbackResultCollection).Add(new CallbackResult(null, null, "javascript", clientScript));
    }
}
