// The precompiled classes of the service wizard's tab controls (~/Modules/Services/Wizard/*.ascx), which the wizard page
// (ASP.modules_services_servicewizard_aspx) creates. General and Capabilities build the controls of their markup
// (006_ASP/src/Modules/Services/Wizard/ServiceGeneral.ascx, ServiceCapabilities.ascx); Caching,
// Parameters, Pooling and Processes, whose markup is lost, build the plainest form of the controls their code and the
// wizard read: inputs named after the service's members, which the wizard's client script gathers into the service JSON.
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CallbackButton = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;

namespace ASP
{
    /// <summary>Helpers of the wizard's tab controls: resource texts and labelled inputs.</summary>
    internal static class ServiceWizardStep
    {
        /// <summary>
        /// Returns a label whose text is read from the ManagerResources global resources under
        /// resourceKey and converted to a string in the current culture.
        /// </summary>
        public static Label Text(Control owner, string id, string resourceKey)
        {
            Label label = new Label();
            if (id != null)
                label.ID = id;
            // Convert.ToString turns a missing resource (null) into an empty string, so the label
            // is blank rather than failing.
            label.Text = System.Convert.ToString(System.Web.HttpContext.GetGlobalResourceObject("ManagerResources", resourceKey), System.Globalization.CultureInfo.CurrentCulture);
            return label;
        }

        /// <summary>A step's frame, a div of class managerWizardStep, with its children.</summary>
        public static HtmlGenericControl Step(string id, params Control[] children)
        {
            // Children are added in argument order, which is also their render order.
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.ID = id;
            div.Attributes["class"] = "managerWizardStep";
            foreach (Control child in children)
                div.Controls.Add(child);
            return div;
        }

        /// <summary>A text input whose client id is the name of the service member it holds.</summary>
        public static LiteralControl Input(string member, string type)
        {
            // The member name fills the label text, the for target, the id and the name, and it is
            // inserted unencoded, so it must be plain text. For example, Input("MinInstances",
            // "text") renders a label MinInstances followed by <input type="text"
            // id="MinInstances" name="MinInstances" />. Because this is literal HTML and not a
            // server control, naming containers do not prefix the id.
            return new LiteralControl(string.Format("<div><label for=\"{0}\">{0}</label> <input type=\"{1}\" id=\"{0}\" name=\"{0}\" /></div>", member, type));
        }
    }

    /// <summary>
    /// General tab: builds its heading label, the prompt labels and the service type drop-down
    /// inside the divServiceGeneral frame, and sets the two fields that its code-behind base class
    /// uses.
    /// </summary>
    public class modules_services_wizard_servicegeneral_ascx : global::Services_UserControls_ServiceGeneral
    {
        public modules_services_wizard_servicegeneral_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Services/Wizard/ServiceGeneral.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // These are assigned to the base class's fields before they are added to the tree, so
            // the base class works on the controls that are rendered.
            ServiceGeneralLabel = ServiceWizardStep.Text(this, "ServiceGeneralLabel", "ServiceGeneralLabel1");
            ddlServiceType = new DropDownList();
            ddlServiceType.ID = "ddlServiceType";
            Controls.Add(ServiceWizardStep.Step("divServiceGeneral", ServiceGeneralLabel,
                ServiceWizardStep.Text(this, "Label2", "NamePrompt"), ServiceWizardStep.Text(this, "Label3", "TypePrompt"), ddlServiceType,
                ServiceWizardStep.Text(this, "Label4", "DescriptionPrompt"), ServiceWizardStep.Text(this, null, "RestartOnStartup")));
        }
    }

    public class modules_services_wizard_servicecapabilities_ascx : global::Services_UserControls_ServiceCapabilities
    {
        public modules_services_wizard_servicecapabilities_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Services/Wizard/ServiceCapabilities.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Capabilities tab: resource labels, two fixed English notices and an empty div with
            // client id ExtensionPropertyPage, all inside divServiceCapabilities.
            Controls.Add(ServiceWizardStep.Step("divServiceCapabilities",
                ServiceWizardStep.Text(this, "Label38", "ServiceCapabilitiesLabel2"),
                ServiceWizardStep.Text(this, "lblUrl", "URLPropmt"),
                new LiteralControl("Capabilities displayed here are those of the default service type (Map Server)."),
                ServiceWizardStep.Text(this, "lblOperationsAllowed", "OperationsAllowedPrompt"),
                new LiteralControl("Use Tasks and feature access capabilities are not available for a Map Server."),
                new LiteralControl("<div id=\"ExtensionPropertyPage\"></div>")));
        }
    }

    /// <summary>
    /// Parameters tab: a resource text box, inputs for the data frame and the output and virtual
    /// output directories, and the data-frame button, which is exposed as a public field.
    /// </summary>
    public class modules_services_wizard_serviceparameters_ascx : UserControl
    {
        /// <summary>The button that asks for another data frame of the map document; the wizard enables it again when the
        /// document's data frames are back.</summary>
        public HtmlInputButton ChangeDataFrameButton;

        public modules_services_wizard_serviceparameters_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Services/Wizard/ServiceParameters.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Created and stored before it is added to the tree, so the public field refers to the
            // rendered button.
            ChangeDataFrameButton = new HtmlInputButton();
            ChangeDataFrameButton.ID = "btnChangeDataFrame";
            ChangeDataFrameButton.Value = "...";
            // txtResource is written out by hand, so it has no label of its own and does not go
            // through Input.
            Controls.Add(ServiceWizardStep.Step("divServiceParameters",
                ServiceWizardStep.Text(this, null, "ResourcePrompt"), new LiteralControl("<input type=\"text\" id=\"txtResource\" name=\"txtResource\" />"),
                ServiceWizardStep.Input("DataFrame", "text"), ChangeDataFrameButton,
                ServiceWizardStep.Input("OutputDir", "text"), ServiceWizardStep.Input("VirtualOutputDir", "text")));
        }
    }

    public class modules_services_wizard_servicepooling_ascx : UserControl
    {
        public modules_services_wizard_servicepooling_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Services/Wizard/ServicePooling.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Pooling tab: IsPooled is a checkbox, and the instance counts and timeouts are text
            // inputs, in this order.
            Controls.Add(ServiceWizardStep.Step("divServicePooling", ServiceWizardStep.Text(this, null, "PoolingPrompt"),
                ServiceWizardStep.Input("IsPooled", "checkbox"), ServiceWizardStep.Input("MinInstances", "text"),
                ServiceWizardStep.Input("MaxInstances", "text"), ServiceWizardStep.Input("WaitTimeout", "text"),
                ServiceWizardStep.Input("UsageTimeout", "text")));
        }
    }

    public class modules_services_wizard_serviceprocesses_ascx : UserControl
    {
        public modules_services_wizard_serviceprocesses_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Services/Wizard/ServiceProcesses.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Processes tab: isolation level, instances per container, recycle interval and
            // recycle start time, each a text input, with prompts taken from the resources.
            Controls.Add(ServiceWizardStep.Step("divServiceProcesses", ServiceWizardStep.Text(this, null, "ProcessManagementPrompt"),
                ServiceWizardStep.Text(this, null, "IsolationLevelPrompt"), ServiceWizardStep.Input("IsolationLevel", "text"),
                ServiceWizardStep.Input("InstancesPerContainer", "text"),
                ServiceWizardStep.Text(this, null, "RecycleIntervalPrompt"), ServiceWizardStep.Input("RecycleInterval", "text"),
                ServiceWizardStep.Text(this, null, "RecycleStartTimePrompt"), ServiceWizardStep.Input("RecycleStartTime", "text")));
        }
    }

    /// <summary>
    /// Caching tab: creates each control that its code-behind base class declares, wires their
    /// events to handlers of that base class, and adds them all to the divServiceCaching frame.
    /// </summary>
    public class modules_services_wizard_servicecaching_ascx : global::Modules_Services_Wizard_ServiceCaching
    {
        public modules_services_wizard_servicecaching_ascx()
        {
            AppRelativeVirtualPath = "~/Modules/Services/Wizard/ServiceCaching.ascx";
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            btnCheckProjectionForWellKnownTilingScheme = new CallbackButton();
            btnCheckProjectionForWellKnownTilingScheme.ID = "btnCheckProjectionForWellKnownTilingScheme";
            // Evaluated in the browser when the callback fires. For example, with ServiceName
            // "Map" and a scheme type S, the argument is "serviceName=Map&schemeType=S". The
            // button itself is hidden with display:none.
            btnCheckProjectionForWellKnownTilingScheme.CallbackArgumentsJavaScript = "'serviceName='+ServiceWizard.ServiceName+'&schemeType='+g_WellKnownTilingSchemeType";
            btnCheckProjectionForWellKnownTilingScheme.Style[HtmlTextWriterStyle.Display] = "none";
            btnCheckProjectionForWellKnownTilingScheme.Clicked += CheckProjectionForWellKnownTilingScheme;
            lstTilingSchemeOptions = new ListBox();
            lstTilingSchemeOptions.ID = "lstTilingSchemeOptions";
            // Built by Button, so each caption is the button's own id.
            btnSuggestScaleValues = Button("btnSuggestScaleValues");
            btnShowSuggestPanel = Button("btnShowSuggestPanel");
            btnLaunchTilingSchemeWindow = Button("btnLaunchTilingSchemeWindow");
            btnAdvancedOptionsLaunchWindow = Button("btnAdvancedOptionsLaunchWindow");
            btnDeleteScaleValue = Button("btnDeleteScaleValue");
            TilingSchemeXmlFileDialog = new Panel();
            TilingSchemeXmlFileDialog.ID = "TilingSchemeXmlFileDialog";
            TilingSchemeXmlFileDialog.Style[HtmlTextWriterStyle.Display] = "none";
            shareBrowserModalExtender = new AjaxControlToolkit.ModalPopupExtender();
            shareBrowserModalExtender.ID = "shareBrowserModalExtender";
            // The extender finds its target and popup by these IDs, so they must match the ids
            // given to the launch button and the dialog panel. Both controls sit in the same frame
            // as the extender.
            shareBrowserModalExtender.TargetControlID = "btnLaunchTilingSchemeWindow";
            shareBrowserModalExtender.PopupControlID = "TilingSchemeXmlFileDialog";
            shareBrowserModalExtender.BackgroundCssClass = "modalBackClass";
            dataSourceDiscovery = new framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx();
            // A user control created with new is initialized against the page here, before its ID
            // and its ServicePicked handler are set.
            dataSourceDiscovery.InitializeAsUserControl(Page);
            dataSourceDiscovery.ID = "dataSourceDiscovery";
            dataSourceDiscovery.ServicePicked += dataSourceDiscovery_ServicePicked;
            // The children render in this order: the callback button and the list, then the
            // buttons, the hidden dialog panel, the extender and the discovery control.
            Controls.Add(ServiceWizardStep.Step("divServiceCaching", ServiceWizardStep.Text(this, null, "Caching"),
                btnCheckProjectionForWellKnownTilingScheme, lstTilingSchemeOptions, btnShowSuggestPanel, btnSuggestScaleValues,
                btnDeleteScaleValue, btnAdvancedOptionsLaunchWindow, btnLaunchTilingSchemeWindow, TilingSchemeXmlFileDialog,
                shareBrowserModalExtender, dataSourceDiscovery));
        }

        /// <summary>
        /// Makes a plain input button whose ID and caption are both id.
        /// </summary>
        private static HtmlInputButton Button(string id)
        {
            HtmlInputButton button = new HtmlInputButton();
            button.ID = id;
            button.Value = id;
            return button;
        }
    }
}
