/*
 * Builds, for each request, the server control tree of the application wizard's task-selection
 * step. The page holds a task tree with move, folder and configure tools, six modal dialogs,
 * hidden callback buttons that route browser actions to server handlers, and an always-refreshed
 * update panel that carries hidden dialog state. ProcessRequest hands off to the page framework,
 * which calls FrameworkInitialize. That calls __BuildControlTree, which builds the head and then
 * form1, and each container builder calls its child builders in document order. Most builders also
 * store their control in an inherited field. The dependency list lives in static fields that the
 * first constructor fills, so it is shared across requests.
 */
namespace ASP {
    using System;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// The page class that ASP.NET runs for the step. It inherits the code-behind class, which
    /// declares the control fields assigned below and the event handlers wired below, such as
    /// AvailableTasks_NodeSelected and FinishEditNode. It adds only three static fields and the
    /// methods that build the markup as live controls.
    /// </summary>
    public class modules_applications_wizard_selecttasksstep_aspx : global::Modules_Applications_Wizard_SelectTasksStep, System.Web.IHttpHandler {

        /// <summary>
        /// Static, so it is shared by every instance of the page. The first constructor run builds
        /// the dependency list. Later runs reuse them.
        /// </summary>
        private static bool __initialized;

        /// <summary>
        /// Shared by every instance of the page. The constructor sets it to null and no other
        /// member here reads it.
        /// </summary>
        private static object __stringResource;

        /// <summary>
        /// The wrapped form of the four dependency paths. The first constructor fills it, and every
        /// FrameworkInitialize passes it to AddWrappedFileDependencies. It is typed as object, so
        /// whatever GetWrappedFileDependencies returns is handed back to the framework untouched.
        /// </summary>
        private static object __fileDependencies;

        /// <summary>
        /// Runs once per request, because ASP.NET creates a new page object for every request it
        /// serves with this class.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public modules_applications_wizard_selecttasksstep_aspx() {
            string[] dependencies;
            // Set on every instance, outside the static guard, because the value is per object.
            // Resolving "~/" image URLs and relative paths depends on the page knowing its own
            // app-relative location.
            this.AppRelativeVirtualPath = "~/Modules/Applications/Wizard/SelectTasksStep.aspx";
            // Example: the first request finds the flag false and builds the list. Every later
            // instance in the same application finds it true and skips straight to the end of the
            // constructor.
            if ((global::ASP.modules_applications_wizard_selecttasksstep_aspx.__initialized == false)) {
                global::ASP.modules_applications_wizard_selecttasksstep_aspx.__stringResource = null; // the page's string resource (its static HTML) is lost: there is none to read
                // Four entries: the page markup, its code file, and the data-source discovery user
                // control's markup and code file. The user control is built into this page, so a
                // change to it must count as a change to the page as well.
                dependencies = new string[4];
                dependencies[0] = "~/Modules/Applications/Wizard/SelectTasksStep.aspx";
                dependencies[1] = "~/Modules/Applications/Wizard/SelectTasksStep.aspx.cs";
                dependencies[2] = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx";
                dependencies[3] = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx.cs";
                // The conversion runs once. The static field then keeps the result for all later
                // FrameworkInitialize calls.
                global::ASP.modules_applications_wizard_selecttasksstep_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                // The flag is raised only after the dependency field is assigned. A constructor
                // that sees true can therefore rely on the list already being stored.
                global::ASP.modules_applications_wizard_selecttasksstep_aspx.__initialized = true;
            }
        }
        
        /// <summary>
        /// Builds the &lt;title&gt; element. Its text is the fixed literal "Select Tasks" rather
        /// than a ManagerResources lookup like the rest of the page, so it does not change with the
        /// request culture.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTitle @__BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The text is added as a child LiteralControl, which HtmlTitle renders between its
            // title tags.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Select Tasks"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the server-side &lt;head&gt;. A runat-server head is what lets the page Theme add
        /// its stylesheet links and lets HtmlTitle render. The title is added first, followed by
        /// the include of the step's JavaScript file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlHead @__BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            // The string argument is the tag name, so the element renders as <head>.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control3();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            // The src is relative to the page URL. For
            // ~/Modules/Applications/Wizard/SelectTasksStep.aspx it resolves to
            // ~/Modules/Applications/javascript/SelectTasksStep.js. Moving the page to another
            // folder would break this include.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    <script type=\"text/javascript\" src=\"../javascript/SelectTasksStep.js" +
                        "\"></script>       \r\n"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the ScriptManager that the modal popup extenders, the UpdatePanel and the
        /// page-method proxies depend on. It must come before any of those in the control tree,
        /// which is why the form builder adds it first.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.ScriptManager @__BuildControlScriptManager1() {
            System.Web.UI.ScriptManager @__ctrl;
            @__ctrl = new System.Web.UI.ScriptManager();
            // The inherited field is assigned as soon as the control exists, before any property
            // is set, the same pattern every field-backed builder here follows.
            this.ScriptManager1 = @__ctrl;
            @__ctrl.ID = "ScriptManager1";
            // The ScriptManager measures this in seconds. 7500 seconds is just over two hours, so
            // a slow asynchronous postback on this page is allowed to run that long before the
            // client gives up.
            @__ctrl.AsyncPostBackTimeout = 7500;
            // Exposes the code-behind's static web methods to the browser through the PageMethods
            // proxy that the ScriptManager emits.
            @__ctrl.EnablePageMethods = true;
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds a button that is never shown. It exists only as the TargetControlID of
        /// TaskPanelPopupExtender, so triggering it from script opens the task configuration
        /// dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchTaskPanelPopup() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchTaskPanelPopup = @__ctrl;
            // Called before any property is assigned, so the values set afterwards in this method
            // take precedence over any style-sheet skin for Button.
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnLaunchTaskPanelPopup";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden launcher for the available-tasks dialog. LaunchAvailableTasksModalPopupExtender
        /// names this ID as its target, so renaming it requires changing the extender's
        /// TargetControlID too.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchAvailableTasksPanel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchAvailableTasksPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnLaunchAvailableTasksPanel";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden launcher that ConfirmDeleteTaskPopupExtender targets. Triggering it opens the
        /// remove-task confirmation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchConfirmDelete() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchConfirmDelete = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnLaunchConfirmDelete";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden launcher that ConfirmDeleteFolderPopupExtender targets. Triggering it opens the
        /// remove-folder confirmation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchConfirmDeleteFolder() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchConfirmDeleteFolder = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnLaunchConfirmDeleteFolder";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the header label of the task configuration dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblTaskTitle() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblTaskTitle = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblTaskTitle";
            // GetGlobalResourceObject looks the key up in ManagerResources for the culture that
            // InitializeCulture set earlier in the build. If the key is absent it returns null,
            // and Convert.ToString turns null into an empty string, so a missing entry shows as
            // blank text rather than throwing.
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "TaskConfigurationPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the white body panel inside the task configuration dialog. As built, it holds
        /// nothing but a whitespace literal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlpnlTaskConfigurator() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.pnlTaskConfigurator = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "pnlTaskConfigurator";
            @__ctrl.BackColor = System.Drawing.Color.White;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The only child is the whitespace between the panel's tags in the markup.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the task configuration dialog: a two-row table with lblTaskTitle in the header
        /// row and pnlTaskConfigurator below it. TaskPanelPopupExtender shows and hides the whole
        /// panel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControltaskConfigurationPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.taskConfigurationPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "taskConfigurationPanel";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none;background-color: White");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"taskConfigurationLayout\" cellpadding=\"10\">\r\n            <tr" +
                        ">\r\n                <td class=\"modalDialogHeaderRow\">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1;
            // The title label is built and attached between the literal fragments that open and
            // close its header cell, so the order of these calls sets where it renders.
            @__ctrl1 = this.@__BuildControllblTaskTitle();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                " +
                        "<td>\r\n                    "));
            System.Web.UI.WebControls.Panel @__ctrl2;
            // The configurator panel goes into the second row's cell, after the header row closes.
            @__ctrl2 = this.@__BuildControlpnlTaskConfigurator();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>                \r" +
                        "\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wires the task configuration dialog to its hidden launcher. No OkControlID or
        /// CancelControlID is set, so no button inside the dialog closes it through this extender.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlTaskPanelPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.TaskPanelPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "TaskPanelPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            // The target and popup IDs are looked up among the page's controls. Both must match
            // the IDs set in their builders exactly.
            @__ctrl.TargetControlID = "btnLaunchTaskPanelPopup";
            // X and Y are given explicitly as 0, which places the dialog at the top-left corner
            // instead of the extender's own default position.
            @__ctrl.X = 0;
            @__ctrl.Y = 0;
            @__ctrl.PopupControlID = "taskConfigurationPanel";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the data-source discovery user control and configures it. Its code lives in its
        /// own .ascx and code file, which is why both appear in the constructor's dependency list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__BuildControldataSourceDiscovery() {
            framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__ctrl;
            @__ctrl = new framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx();
            this.dataSourceDiscovery = @__ctrl;
            // A user control created in code has to be attached to the page this way before use,
            // so it runs its own initialization and can build its child controls.
            @__ctrl.InitializeAsUserControl(this.Page);
            @__ctrl.ID = "dataSourceDiscovery";
            // Both are typed properties of the user control, and both are set to false here.
            @__ctrl.Include_OGC_WMS_DataSources = false;
            @__ctrl.ArcGISServerOnly = false;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("ExplorerWidth", "241px");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("ExplorerHeight", "238px");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("ServiceDetailsWidth", "350px");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("ServiceDetailsHeight", "275px");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("DoubleClickJavascript", "document.getElementById(\'btnAddSelectedService\').onclick();");
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the prompt label at the top of the available-tasks dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblTasksPrompt() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblTasksPrompt = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblTasksPrompt";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "SelectTasksLabel4"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the tree of tasks the user can pick from, shown inside AvailableTasksPanel.
        /// Selecting a node raises NodeSelected on the server, which is handled by
        /// AvailableTasks_NodeSelected.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__BuildControlAvailableTasks() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus();
            this.AvailableTasks = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "AvailableTasks";
            @__ctrl.BackColor = System.Drawing.Color.White;
            @__ctrl.Font.Names = new string[] {
                    "Verdana"};
            // An 8-point Verdana font, the same as the other two trees on the page.
            @__ctrl.Font.Size = new System.Web.UI.WebControls.FontUnit(new System.Web.UI.WebControls.Unit(8, System.Web.UI.WebControls.UnitType.Point));
            @__ctrl.ForeColor = System.Drawing.Color.Black;
            // 238 by 241 pixels. Combined with the overflow attribute below, the tree scrolls
            // inside that box instead of growing the dialog.
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(238, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(241, System.Web.UI.WebControls.UnitType.Pixel);
            // RGB 224,224,224 is the same light gray as the #e0e0e0 border on NoTasksSelectedMsg,
            // so the boxes look alike.
            @__ctrl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            // With view state off, the tree's nodes are not restored on postback. It holds only
            // what the build and any later page code put into it during that request.
            @__ctrl.EnableViewState = false;
            // Tells the TreeViewPlus to take its images and scripts from the library's built-in
            // web resources.
            @__ctrl.UseDefaultWebResources = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "overflow: auto");
            // The handler is attached during the build, before view state and postback data are
            // processed, so a node selection that arrives on the request can raise it.
            @__ctrl.NodeSelected += new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeSelectedEventHandler(this.AvailableTasks_NodeSelected);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the OK button of the available-tasks dialog. Its click is intercepted by
        /// LaunchAvailableTasksModalPopupExtender through OkControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnAvailableTasksOk() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnAvailableTasksOk = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnAvailableTasksOk";
            // Every dialog button on the page uses the same 75-pixel width, so the buttons line
            // up.
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Ok"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Cancel button of the available-tasks dialog, referenced by the extender's
        /// CancelControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnAvailableTasksCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnAvailableTasksCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnAvailableTasksCancel";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Cancel"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the available-tasks dialog: a prompt label, the AvailableTasks tree, and the OK
        /// and Cancel buttons, laid out in a table.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlAvailableTasksPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.AvailableTasksPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "AvailableTasksPanel";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            // Pressing Enter inside the panel clicks btnAvailableTasksOk. The value has to match
            // that button's ID.
            @__ctrl.DefaultButton = "btnAvailableTasksOk";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // Opens the layout table and the header cell that will hold lblTasksPrompt.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"AvailableTasksLayout\" cellpadding=\"10\">\r\n            <tr" +
                        ">\r\n                <td class=\"modalDialogHeaderRow\">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1;
            // The prompt label is attached here, before the tree, which sets its order in the
            // rendered dialog.
            @__ctrl1 = this.@__BuildControllblTasksPrompt();
            @__parser.AddParsedSubObject(@__ctrl1);
            // This markup text came from the page's lost string resource: blank here.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl2;
            // The tree is built and attached at this point. Its own builder also wires the
            // NodeSelected handler.
            @__ctrl2 = this.@__BuildControlAvailableTasks();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button @__ctrl3;
            // OK is attached first and Cancel after a non-breaking space, so the two buttons
            // render side by side with a gap between them.
            @__ctrl3 = this.@__BuildControlbtnAvailableTasksOk();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("&nbsp;\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl4;
            @__ctrl4 = this.@__BuildControlbtnAvailableTasksCancel();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wires the available-tasks dialog. OK runs AvailableTasks_OnPicked() and Cancel runs
        /// top.ManagerApplication.StopModalPopUp(). Both close the popup, and the page never posts
        /// back on its own for these buttons.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlLaunchAvailableTasksModalPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.LaunchAvailableTasksModalPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "LaunchAvailableTasksModalPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            // Naming the Cancel button here makes the extender close the popup and run
            // OnCancelScript on click, instead of letting the button post back.
            @__ctrl.CancelControlID = "btnAvailableTasksCancel";
            // The script runs in the topmost window through top, so it reaches ManagerApplication
            // even when this page sits inside a frame.
            @__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            @__ctrl.OkControlID = "btnAvailableTasksOk";
            // Runs after OK closes the dialog. The picked task has to be read by that function
            // rather than by a postback.
            @__ctrl.OnOkScript = "AvailableTasks_OnPicked();";
            // Placed at 20,30 pixels, offset from the corner rather than at 0,0 like the task
            // configuration dialog.
            @__ctrl.X = 20;
            @__ctrl.Y = 30;
            @__ctrl.TargetControlID = "btnLaunchAvailableTasksPanel";
            @__ctrl.PopupControlID = "AvailableTasksPanel";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the header label of the supporting-services dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblContents() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblContents = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblContents";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "SelectedServices"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the icon that sits beside the Add link in the supporting-services dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlImage1() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Image1";
            // The "~" prefix is resolved from the application root when the page renders, so the
            // URL is independent of this page's folder.
            @__ctrl.ImageUrl = "~/Modules/Applications/images/add-supp-service.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Add link of the supporting-services dialog. Only its ID and localized text
        /// are set, so any behaviour comes from client script looking it up by ID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.HyperLink @__BuildControlcmdAddService() {
            System.Web.UI.WebControls.HyperLink @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.HyperLink();
            this.cmdAddService = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cmdAddService";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Add"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the icon beside the Delete link in the supporting-services dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlImage9() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image9 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Image9";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/remove-supp-service.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Delete link of the supporting-services dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.LinkButton @__BuildControlcmdDeleteService() {
            System.Web.UI.WebControls.LinkButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.LinkButton();
            this.cmdDeleteService = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cmdDeleteService";
            // DeleteSelectedSupportingService() runs, and the return false that follows it cancels
            // the LinkButton's postback every time, so this link never reaches the server by
            // itself.
            @__ctrl.OnClientClick = "DeleteSelectedSupportingService();return false;";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Delete"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the tree that lists the selected supporting services. Node selection is handled
        /// on the server by SupportingServiceSelected.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__BuildControlSelectedServicesTree() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus();
            this.SelectedServicesTree = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "SelectedServicesTree";
            @__ctrl.BackColor = System.Drawing.Color.White;
            @__ctrl.Font.Names = new string[] {
                    "Verdana"};
            @__ctrl.Font.Size = new System.Web.UI.WebControls.FontUnit(new System.Web.UI.WebControls.Unit(8, System.Web.UI.WebControls.UnitType.Point));
            @__ctrl.ForeColor = System.Drawing.Color.Black;
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(240, System.Web.UI.WebControls.UnitType.Pixel);
            // The width is 99% of its container rather than a fixed pixel size like the two other
            // trees, so it follows the width of the ServicesPanel fieldset around it.
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(99, System.Web.UI.WebControls.UnitType.Percentage);
            // No border of its own; the fieldset drawn by ServicesPanel frames it instead.
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
            // Unlike the two other trees, EnableViewState is left at its default here, so this
            // tree's state is carried across postbacks in view state.
            @__ctrl.UseDefaultWebResources = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "overflow: auto;");
            // Hooked up during the build, which is what lets a selection posted back from this
            // tree reach SupportingServiceSelected.
            @__ctrl.NodeSelected += new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeSelectedEventHandler(this.SupportingServiceSelected);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the left-hand "Services" group of the supporting-services dialog: a div that
        /// wraps SelectedServicesTree.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlServicesPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ServicesPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ServicesPanel";
            // Height is 100% of the containing cell and width is a fixed 320 pixels. With the
            // 340-pixel settings panel beside it, the two take 660 of the 720 pixels of the dialog
            // table.
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(320, System.Web.UI.WebControls.UnitType.Pixel);
            // Opts this panel out of the page Theme, so SiteBuilder skins do not restyle the group
            // box.
            @__ctrl.EnableTheming = false;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "margin: 5px 5px 5px 5px");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                   <div id=\"ServicesList\" style=\"margin: 5px 5px 5px 5px;\">\r" +
                        "\n                   "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl1;
            @__ctrl1 = this.@__BuildControlSelectedServicesTree();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                   </div>\r\n                "));
            // With GroupingText set, the Panel renders as a fieldset whose legend shows this
            // localized text. It is assigned after the children are added, which does not change
            // the order they render in.
            @__ctrl.GroupingText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Services"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label for the option that keeps the geocode service's default settings.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel8() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label8 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label8";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "UseGeocodeServiceDefaultSettings"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label for the option that sets custom geocode settings. It sits beside the
        /// plain-HTML rbGeocodeCustomSettings radio.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel9() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label9 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label9";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "SetGeocodeServiceCustomSettings"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label of the minimum candidate score field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblMinCandidateScore() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMinCandidateScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblMinCandidateScore";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "GeocodeServiceMinCandidateScoreLabelText"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the minimum candidate score text box. The hidden
        /// btnSetGeocodeServiceMinCandidateScore callback sends its value to the server through the
        /// script variable g_minCandidateScore, not through this control.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.TextBox @__BuildControltxtMinCandidateScore() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtMinCandidateScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtMinCandidateScore";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(60, System.Web.UI.WebControls.UnitType.Pixel);
            // The disabled look comes only from this CSS class. Enabled keeps its default, so the
            // box stays editable and posts its value unless script changes that.
            @__ctrl.CssClass = "disabledTxtBox";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label showing the allowed range for the minimum candidate score. The text
        /// comes from resources and is not checked against the value here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel6() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label6 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label6";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "GeocodeServiceMinCandidateScoreRange"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label of the minimum match score field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblMinMatchScore() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMinMatchScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblMinMatchScore";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "GeocodeServiceMinMatchScoreLabelText"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the minimum match score text box. The matching hidden callback button sends the
        /// value through the script variable g_minMatchScore.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.TextBox @__BuildControltxtMinMatchScore() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtMinMatchScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "txtMinMatchScore";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(60, System.Web.UI.WebControls.UnitType.Pixel);
            // Same disabled-looking CSS class as the candidate score box, again without disabling
            // the control itself.
            @__ctrl.CssClass = "disabledTxtBox";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label showing the allowed range for the minimum match score.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel7() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label7 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label7";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "GeocodeServiceMinMatchScoreRange"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label of the show-all-candidates choice.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblShowAll() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblShowAll = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblShowAll";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "GeocodeServiceShowAllCandidateLabelText"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the first option of ddlShowAll. Only Text is set, and a ListItem with no Value
        /// reports its Text as its value, so the option's value is the localized FalseString.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.ListItem @__BuildControl__control5() {
            System.Web.UI.WebControls.ListItem @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.ListItem();
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "FalseString"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the second option of ddlShowAll, whose value is likewise its localized text,
        /// TrueString.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.ListItem @__BuildControl__control6() {
            System.Web.UI.WebControls.ListItem @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.ListItem();
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "TrueString"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills the drop-down's item collection in a fixed order: FalseString first, TrueString
        /// second. With nothing selected, the browser shows the first item, so the list starts on
        /// the false option.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control4(System.Web.UI.WebControls.ListItemCollection @__ctrl) {
            System.Web.UI.WebControls.ListItem @__ctrl1;
            @__ctrl1 = this.@__BuildControl__control5();
            @__ctrl.Add(@__ctrl1);
            System.Web.UI.WebControls.ListItem @__ctrl2;
            @__ctrl2 = this.@__BuildControl__control6();
            @__ctrl.Add(@__ctrl2);
        }
        
        /// <summary>
        /// Builds the show-all-candidates drop-down. Its client value is read by the
        /// btnSetGeocodeServiceShowAllScore callback through $get('ddlShowAll').
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.DropDownList @__BuildControlddlShowAll() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.ddlShowAll = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ddlShowAll";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(64, System.Web.UI.WebControls.UnitType.Pixel);
            // The items are added straight into the control's own Items collection, so the list is
            // complete before the control joins the tree.
            this.@__BuildControl__control4(@__ctrl.Items);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label for the case where there are no service settings. It sits at the end of
        /// the settings panel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel10() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label10 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label10";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "NoServiceSettings"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the right-hand "Service Settings" group of the supporting-services dialog. It
        /// holds the two default or custom labels, the plain radio input, the two score rows with
        /// their range labels, the show-all row and the no-settings label.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlServiceSettingsPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ServiceSettingsPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ServiceSettingsPanel";
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(340, System.Web.UI.WebControls.UnitType.Pixel);
            // Opts the group out of the page Theme, the same as ServicesPanel.
            @__ctrl.EnableTheming = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // An empty literal, so the first child rendered is Label8.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControlLabel8();
            @__parser.AddParsedSubObject(@__ctrl1);
            // The radio is plain HTML, not a server control, so the server sees no object for it.
            // Its onclick calls DisableDefaultGeocodeSettings(false), and its name GeocodeSettings
            // groups it with any other radio of that name.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br>\r\n                                <input type=\"radio\"  name=\"GeocodeSettings\" i" +
                        "d=\"rbGeocodeCustomSettings\" onclick=\"DisableDefaultGeocodeSettings(false);\"/>\r\n" +
                        "                                "));
            System.Web.UI.WebControls.Label @__ctrl2;
            @__ctrl2 = this.@__BuildControlLabel9();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl3;
            // The candidate score row: label, text box and range label, each closed and opened by
            // the cell fragments between them.
            @__ctrl3 = this.@__BuildControllblMinCandidateScore();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.TextBox @__ctrl4;
            @__ctrl4 = this.@__BuildControltxtMinCandidateScore();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                         \r\n                            </td>\r\n                            <td>\r\n" +
                        "                                "));
            System.Web.UI.WebControls.Label @__ctrl5;
            @__ctrl5 = this.@__BuildControlLabel6();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            </tr>   \r\n      " +
                        "                      <tr> \r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.Label @__ctrl6;
            // The match score row follows the same label, text box and range pattern as the row
            // above.
            @__ctrl6 = this.@__BuildControllblMinMatchScore();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td>\r\n           " +
                        "                     "));
            System.Web.UI.WebControls.TextBox @__ctrl7;
            @__ctrl7 = this.@__BuildControltxtMinMatchScore();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                           \r\n                            </td>\r\n                 " +
                        "           <td>\r\n                                "));
            System.Web.UI.WebControls.Label @__ctrl8;
            @__ctrl8 = this.@__BuildControlLabel7();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            </tr>\r\n                 " +
                        "           <tr>\r\n                            <td>     \r\n                           " +
                        "     "));
            System.Web.UI.WebControls.Label @__ctrl9;
            // The last row pairs lblShowAll with the ddlShowAll drop-down.
            @__ctrl9 = this.@__BuildControllblShowAll();
            @__parser.AddParsedSubObject(@__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td>\r\n       " +
                        "                         "));
            System.Web.UI.WebControls.DropDownList @__ctrl10;
            @__ctrl10 = this.@__BuildControlddlShowAll();
            @__parser.AddParsedSubObject(@__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl11;
            // Label10 is attached after the drop-down, followed by the closing div fragments.
            @__ctrl11 = this.@__BuildControlLabel10();
            @__parser.AddParsedSubObject(@__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br>\r\n                        </div>\r\n                      </div>\r\n       " +
                        "            "));
            // Set after the children are added, as in ServicesPanel. It renders the panel as a
            // fieldset with this localized legend.
            @__ctrl.GroupingText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "ServiceSettings"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the OK button of the supporting-services dialog. It is the dialog's only button
        /// that SelectedServicesModalPopup wires.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnSelectedTasksOk() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnSelectedTasksOk = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnSelectedTasksOk";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Ok"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the supporting-services dialog: a header row with the Add and Delete links, then
        /// ServicesPanel and ServiceSettingsPanel side by side, then a right-aligned OK button.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlSelectedTasksPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.SelectedTasksPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "SelectedTasksPanel";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none;");
            @__ctrl.BackColor = System.Drawing.Color.White;
            // Pressing Enter inside the dialog clicks btnSelectedTasksOk, which the extender turns
            // into its OK action.
            @__ctrl.DefaultButton = "btnSelectedTasksOk";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The 720-pixel table fixes the dialog's width. The two side panels inside it are 320
            // and 340 pixels wide.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                        \r\n        <table id=" +
                        "\"SelectedTasksPanelContainer\" width=\"720px\" cellpadding=\"10\">\r\n            <t" +
                        "r class=\"modalDialogHeaderRow\">\r\n                <td colspan=\"2\">\r\n             " +
                        "       "));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControllblContents();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Image @__ctrl2;
            @__ctrl2 = this.@__BuildControlImage1();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            System.Web.UI.WebControls.HyperLink @__ctrl3;
            @__ctrl3 = this.@__BuildControlcmdAddService();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                            <td> | " +
                        "</td>\r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.Image @__ctrl4;
            @__ctrl4 = this.@__BuildControlImage9();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            System.Web.UI.WebControls.LinkButton @__ctrl5;
            @__ctrl5 = this.@__BuildControlcmdDeleteService();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Panel @__ctrl6;
            // ServicesPanel is attached before ServiceSettingsPanel, and the literal between them
            // closes one cell and opens the next, which places them left and right.
            @__ctrl6 = this.@__BuildControlServicesPanel();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n                <td style=\"padding-left:1px\">\r\n   " +
                        "                 "));
            System.Web.UI.WebControls.Panel @__ctrl7;
            @__ctrl7 = this.@__BuildControlServiceSettingsPanel();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>                        \r\n            </tr>        \r\n   " +
                        "         <tr>\r\n                <td colspan=\"2\" align=\"right\" style=\"padding-righ" +
                        "t:20px\">\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl8;
            // The OK button sits in a row of its own that spans both columns and is aligned to the
            // right.
            @__ctrl8 = this.@__BuildControlbtnSelectedTasksOk();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                        \r\n                </td>\r\n   " +
                        "         </tr>               \r\n        </table>              \r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wires the supporting-services dialog to its launcher, the hidden btnShowSelectedServices
        /// link in the main area. OK runs HideSupportingServicesPanel(). No CancelControlID is set,
        /// so OK is the only button the extender wires.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlSelectedServicesModalPopup() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.SelectedServicesModalPopup = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "SelectedServicesModalPopup";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnSelectedTasksOk";
            // Runs after the OK button closes the popup. Any tidy-up after the dialog closes has
            // to live in that function.
            @__ctrl.OnOkScript = "HideSupportingServicesPanel();";
            @__ctrl.X = 20;
            @__ctrl.Y = 30;
            // Unlike the other dialogs, the target is a HyperLink rather than a Button.
            @__ctrl.TargetControlID = "btnShowSelectedServices";
            @__ctrl.PopupControlID = "SelectedTasksPanel";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the header label of the remove-task confirmation. It reuses the RemoveTask
        /// resource key that also labels LinkButton2.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblRemoveTaskHeader() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblRemoveTaskHeader = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblRemoveTaskHeader";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "RemoveTask"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the question text of the remove-task confirmation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblConfirmDeleteTask() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblConfirmDeleteTask = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblConfirmDeleteTask";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "RemoveTaskAsk"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Yes button of the remove-task confirmation, referenced by the extender's
        /// OkControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnRemoveTaskOK() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnRemoveTaskOK = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnRemoveTaskOK";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Yes"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the No button of the remove-task confirmation, referenced by the extender's
        /// CancelControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnRemoveTaskCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnRemoveTaskCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnRemoveTaskCancel";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "No"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the remove-task confirmation panel: a header, a question and Yes or No buttons in
        /// a three-row table.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlConfirmDeleteTask() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ConfirmDeleteTask = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ConfirmDeleteTask";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"ConfirmDeleteTaskLayout\" cellpadding=\"10\">\r\n            <" +
                        "tr>\r\n                <td class=\"modalDialogHeaderRow\">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControllblRemoveTaskHeader();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n          " +
                        "      <td>\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl2;
            @__ctrl2 = this.@__BuildControllblConfirmDeleteTask();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n " +
                        "               <td align=\"right\">\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl3;
            @__ctrl3 = this.@__BuildControlbtnRemoveTaskOK();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("&nbsp;\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl4;
            @__ctrl4 = this.@__BuildControlbtnRemoveTaskCancel();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wires the remove-task confirmation. Yes runs doRemoveTask() and No runs
        /// top.ManagerApplication.StopModalPopUp(). The removal itself starts in that client
        /// function, not in a server click handler on btnRemoveTaskOK.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlConfirmDeleteTaskPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.ConfirmDeleteTaskPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ConfirmDeleteTaskPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnRemoveTaskOK";
            // Placed at 50,60 pixels, further in than the 20,30 used by the available-tasks and
            // services dialogs.
            @__ctrl.X = 50;
            @__ctrl.Y = 60;
            @__ctrl.TargetControlID = "btnLaunchConfirmDelete";
            @__ctrl.PopupControlID = "ConfirmDeleteTask";
            @__ctrl.CancelControlID = "btnRemoveTaskCancel";
            @__ctrl.OnOkScript = "doRemoveTask()";
            @__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the header label of the remove-folder confirmation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblRemoveFolderHeader() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblRemoveFolderHeader = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblRemoveFolderHeader";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "RemoveFolder"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the question text of the remove-folder confirmation. It uses the general
        /// ConfirmDelete key rather than a folder-specific one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblConfirmDeleteFolder() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblConfirmDeleteFolder = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblConfirmDeleteFolder";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "ConfirmDelete"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Yes button of the remove-folder confirmation, referenced by the extender's
        /// OkControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnRemoveFolderOK() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnRemoveFolderOK = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnRemoveFolderOK";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Yes"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the No button of the remove-folder confirmation, referenced by the extender's
        /// CancelControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnRemoveFolderCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnRemoveFolderCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnRemoveFolderCancel";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "No"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the remove-folder confirmation panel. Its layout matches the remove-task panel,
        /// except that the table carries no id.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlConfirmDeleteFolder() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ConfirmDeleteFolder = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ConfirmDeleteFolder";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table cellpadding=\"10\">\r\n            <tr>\r\n                <td c" +
                        "lass=\"modalDialogHeaderRow\">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControllblRemoveFolderHeader();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n    " +
                        "            <td>\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl2;
            @__ctrl2 = this.@__BuildControllblConfirmDeleteFolder();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n " +
                        "               <td align=\"right\">\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl3;
            @__ctrl3 = this.@__BuildControlbtnRemoveFolderOK();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("&nbsp;\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl4;
            @__ctrl4 = this.@__BuildControlbtnRemoveFolderCancel();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wires the remove-folder confirmation to its hidden launcher. Yes runs doRemoveFolder()
        /// and No runs top.ManagerApplication.StopModalPopUp().
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlConfirmDeleteFolderPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.ConfirmDeleteFolderPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ConfirmDeleteFolderPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnRemoveFolderOK";
            @__ctrl.X = 50;
            @__ctrl.Y = 60;
            @__ctrl.TargetControlID = "btnLaunchConfirmDeleteFolder";
            @__ctrl.PopupControlID = "ConfirmDeleteFolder";
            @__ctrl.CancelControlID = "btnRemoveFolderCancel";
            @__ctrl.OnOkScript = "doRemoveFolder()";
            @__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the header label of the invalid-task-configurations dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel3() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label3";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "InvalidTaskConfigurationHeader"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the message shown above the list of invalid tasks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel4() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label4 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label4";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "InvalidTaskMessage"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the follow-up message below the list, which asks the user to correct the tasks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel5() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label5 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label5";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "InvalidTaskMessageCorrect"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the single OK button of the invalid-task-configurations dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnInvalidTasksOk() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnInvalidTasksOk = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnInvalidTasksOk";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Ok"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the invalid-task-configurations dialog. Between the two messages is an empty div
        /// with the fixed id InvalidTasksMessages. As built it is empty, so the list of problems
        /// has to be written into it by script.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlInvalidTaskConfigurationsPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.InvalidTaskConfigurationsPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "InvalidTaskConfigurationsPanel";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table cellpadding=\"10\">\r\n            <tr>\r\n                <td c" +
                        "lass=\"modalDialogHeaderRow\">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControlLabel3();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n\t\t\t\t" +
                        "<td>\r\n\t\t\t\t\t<table>\r\n\t\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t\t<td>\r\n\t\t\t\t\t\t\t" +
                        "\t"));
            System.Web.UI.WebControls.Label @__ctrl2;
            @__ctrl2 = this.@__BuildControlLabel4();
            @__parser.AddParsedSubObject(@__ctrl2);
            // The div has no runat attribute, so it is plain markup and the server cannot reach it
            // as a control.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t</td>\r\n\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t<tr>\r\n\t\t" +
                        "\t\t\t\t\t<td>\r\n\t\t\t\t\t\t\t\t<div id=\"InvalidTasksMessages\"></div>                " +
                        "    \r\n\t\t\t\t\t\t\t</td>\r\n\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t\t<td>\r\n" +
                        "\t\t\t\t\t\t\t\t"));
            System.Web.UI.WebControls.Label @__ctrl3;
            @__ctrl3 = this.@__BuildControlLabel5();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t</td>\r\n\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t</table>\r\n\t\t\t\t</td>\r\n  " +
                        "          </tr>            \r\n            <tr>\r\n                <td align=\"righ" +
                        "t\">\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl4;
            @__ctrl4 = this.@__BuildControlbtnInvalidTasksOk();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Wires the invalid-task-configurations dialog to btnLaunchInvalidTaskConfigurationsPanel.
        /// It has only an OK control, which runs top.ManagerApplication.StopModalPopUp().
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlInvalidTaskConfigurationsPanelExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.InvalidTaskConfigurationsPanelExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "InvalidTaskConfigurationsPanelExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnInvalidTasksOk";
            @__ctrl.X = 50;
            @__ctrl.Y = 60;
            @__ctrl.TargetControlID = "btnLaunchInvalidTaskConfigurationsPanel";
            @__ctrl.PopupControlID = "InvalidTaskConfigurationsPanel";
            @__ctrl.OnOkScript = "top.ManagerApplication.StopModalPopUp();";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds a hidden callback button whose Clicked event runs
        /// SetGeocodeServiceMinCandidateScore on the server. Triggering it from script gives the
        /// browser a way to call that handler without a full postback.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSetGeocodeServiceMinCandidateScore() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSetGeocodeServiceMinCandidateScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnSetGeocodeServiceMinCandidateScore";
            // The string is client JavaScript evaluated to form the callback argument. Example: if
            // g_minCandidateScore holds 60, the argument becomes minCandidateScore=60.
            @__ctrl.CallbackArgumentsJavaScript = "\'minCandidateScore=\'+g_minCandidateScore";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            // Attached during the build, so the handler is in place when the callback request is
            // processed.
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SetGeocodeServiceMinCandidateScore);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button that sends the minimum match score to
        /// SetGeocodeServiceMinMatchScore.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSetGeocodeServiceMinMatchScore() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSetGeocodeServiceMinMatchScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnSetGeocodeServiceMinMatchScore";
            // Example: with g_minMatchScore set to 80, the expression yields minMatchScore=80. The
            // variable is read when the callback fires, not when the page loads.
            @__ctrl.CallbackArgumentsJavaScript = "\'minMatchScore=\'+g_minMatchScore";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SetGeocodeServiceMinMatchScore);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button that sends the show-all choice to
        /// SetGeocodeServiceShowAllCandidates.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSetGeocodeServiceShowAllScore() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSetGeocodeServiceShowAllScore = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnSetGeocodeServiceShowAllScore";
            // Reads the drop-down's current value in the browser. Because ddlShowAll is not inside
            // any naming container, its client id equals its server ID. The argument is
            // showAllCandidates= followed by the selected option's localized text.
            @__ctrl.CallbackArgumentsJavaScript = "\'showAllCandidates=\'+$get(\'ddlShowAll\').value";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SetGeocodeServiceShowAllCandidates);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button that runs ResetGeocodeServiceProperties. No
        /// CallbackArgumentsJavaScript is set, so no argument expression is sent.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnResetGeocodeServiceSettings() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnResetGeocodeServiceSettings = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnResetGeocodeServiceSettings";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ResetGeocodeServiceProperties);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button whose Clicked event runs AddTaskToSelectedList on the server.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnAddTask() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnAddTask = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnAddTask";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.AddTaskToSelectedList);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button whose Clicked event runs RemoveSelectedTaskNode on the server.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnDeleteTask() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnDeleteTask = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnDeleteTask";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.RemoveSelectedTaskNode);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button whose Clicked event runs RemoveSelectedServiceNode on the server.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnRemoveSelectedService() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnRemoveSelectedService = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnRemoveSelectedService";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.RemoveSelectedServiceNode);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden launcher for the invalid-task-configurations dialog.
        /// InvalidTaskConfigurationsPanelExtender targets this ID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchInvalidTaskConfigurationsPanel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchInvalidTaskConfigurationsPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnLaunchInvalidTaskConfigurationsPanel";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden callback button whose Clicked event runs ValidateTaskConfigurations on the
        /// server. It sends no argument expression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnValidateTaskConfigurations() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnValidateTaskConfigurations = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnValidateTaskConfigurations";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ValidateTaskConfigurations);
            return @__ctrl;
        }
        
        /// <summary>
        /// Places a GeocodeResourceManager on the page. Only its ID is set, so any resources it
        /// manages are not added in this build.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.GeocodeResourceManager @__BuildControlGeocodeResourceManager() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.GeocodeResourceManager @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.GeocodeResourceManager();
            this.GeocodeResourceManager = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "GeocodeResourceManager";
            return @__ctrl;
        }
        
        /// <summary>
        /// Places a GeoprocessingResourceManager on the page. As with the geocode manager, only the
        /// ID is set.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.GeoprocessingResourceManager @__BuildControlGeoprocessingResourceManager() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.GeoprocessingResourceManager @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.GeoprocessingResourceManager();
            this.GeoprocessingResourceManager = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "GeoprocessingResourceManager";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the heading label of the main task setup area.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel1() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label1";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "SelectTasksLabel3"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the icon beside the Add Task link.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlImage2() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Image2";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/add-task.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Add Task link of the main area.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.LinkButton @__BuildControlLinkButton1() {
            System.Web.UI.WebControls.LinkButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.LinkButton();
            this.LinkButton1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "LinkButton1";
            // ShowAvailableTasksPanel() runs, and return false cancels the LinkButton's postback,
            // so the link only drives client-side behaviour.
            @__ctrl.OnClientClick = "ShowAvailableTasksPanel();return false;";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "AddTask"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the icon beside the Remove Task link.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlImage3() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Image3";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/remove-task.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Remove Task link of the main area.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.LinkButton @__BuildControlLinkButton2() {
            System.Web.UI.WebControls.LinkButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.LinkButton();
            this.LinkButton2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "LinkButton2";
            // The return value of DeleteSelectedTask() decides the outcome: false cancels the
            // postback, while a truthy value lets the LinkButton post back.
            @__ctrl.OnClientClick = "return DeleteSelectedTask();";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "RemoveTask"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the icon beside the Supporting Services link.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlImage4() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image4 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Image4";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/supporting-service.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Supporting Services link. Its click runs ShowSupportingServicesPanel() and
        /// then cancels the postback with return false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.LinkButton @__BuildControlLinkButton3() {
            System.Web.UI.WebControls.LinkButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.LinkButton();
            this.LinkButton3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "LinkButton3";
            @__ctrl.OnClientClick = "ShowSupportingServicesPanel();return false;";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "SupportingServices"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden link that SelectedServicesModalPopup targets. It is never visible, so
        /// the services dialog opens only when script triggers this element.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.HyperLink @__BuildControlbtnShowSelectedServices() {
            System.Web.UI.WebControls.HyperLink @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.HyperLink();
            this.btnShowSelectedServices = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnShowSelectedServices";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the gray message shown when the application has no tasks. At 236 pixels wide, it
        /// fits within the 241-pixel box that contains it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel2() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label2";
            @__ctrl.ForeColor = System.Drawing.Color.Silver;
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(236, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "NoTasksInApplication"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the no-tasks message box. It is nearly the same size as SelectedTasksSection, 287
        /// by 241 pixels with a light gray border, so the two can take turns in the same space. It
        /// starts hidden through display:none in its style attribute.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlGenericControl @__BuildControlNoTasksSelectedMsg() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.NoTasksSelectedMsg = @__ctrl;
            @__ctrl.ID = "NoTasksSelectedMsg";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none;height:287px; width:241px; border-right: #e0e0e0 1px solid; border-t" +
                    "op: #e0e0e0 1px solid; border-left: #e0e0e0 1px solid; border-bottom: #e0e0e0 1p" +
                    "x solid;");
            // The label is placed between two whitespace literals, the indentation around it in
            // the markup.
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                                "));
            System.Web.UI.WebControls.Label @__ctrl1;
            @__ctrl1 = this.@__BuildControlLabel2();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the main tree of selected tasks. NodeClicked runs SelectedTasks_NodeClicked on
        /// the server. The arrow, folder and configure controls below it act on this tree.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__BuildControlSelectedTasks() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus();
            this.SelectedTasks = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "SelectedTasks";
            @__ctrl.BackColor = System.Drawing.Color.White;
            @__ctrl.Font.Names = new string[] {
                    "Verdana"};
            @__ctrl.Font.Size = new System.Web.UI.WebControls.FontUnit(new System.Web.UI.WebControls.Unit(8, System.Web.UI.WebControls.UnitType.Point));
            @__ctrl.ForeColor = System.Drawing.Color.Black;
            // 288 by 241 pixels, the same size as the SelectedTasksSection div around it.
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(288, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(241, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            // With view state off, the selected-task nodes are not restored from the page's hidden
            // state on postback.
            @__ctrl.EnableViewState = false;
            @__ctrl.UseDefaultWebResources = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "overflow: auto");
            // This tree wires NodeClicked, whereas the two other trees wire NodeSelected.
            @__ctrl.NodeClicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeClickedEventHandler(this.SelectedTasks_NodeClicked);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden callback button that completes an inline node edit by running
        /// FinishEditNode on the server.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnEditPreviewNodeFinishCallback() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnEditPreviewNodeFinishCallback = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnEditPreviewNodeFinishCallback";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            // Example: if g_EditCellValue holds Search, the argument sent is editNodeValue=Search.
            // The value is read when the callback fires.
            @__ctrl.CallbackArgumentsJavaScript = "\'editNodeValue=\' + g_EditCellValue";
            // Empty text, so the button would show no caption even if it were made visible.
            @__ctrl.Text = "";
            @__ctrl.CssClass = "button";
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.FinishEditNode);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the visible Configure button. Its client click runs doConfigureTask() and then
        /// returns false, so this button itself never posts back.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnConfigure() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnConfigure = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnConfigure";
            @__ctrl.OnClientClick = "doConfigureTask();return false;";
            @__ctrl.CssClass = "button";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "border-top-style: solid; border-right-style: solid; border-left-style: solid; " +
                    "border-bottom-style: solid;");
            // The solid 1-pixel border is set both by these properties and by the inline
            // border-style attribute, so the button gets the border from both.
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "ConfigureButton"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the progress-bar image that sits beside the Configure button.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlimgProgressBarConfigure() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.imgProgressBarConfigure = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "imgProgressBarConfigure";
            @__ctrl.ImageUrl = "~/Framework/images/progressBar.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden second Configure button. This is the one with a server Click handler,
        /// btnConfigure_Click, so a full postback that configures a task has to come through it
        /// rather than through btnConfigure.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnConfigure2() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnConfigure2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnConfigure2";
            @__ctrl.CssClass = "button";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display: none");
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "ConfigureButton"), System.Globalization.CultureInfo.CurrentCulture);
            // Attached during the build so the handler fires for a postback raised by this button.
            @__ctrl.Click += new System.EventHandler(this.btnConfigure_Click);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the label reserved for configure errors. It starts with empty text and the
        /// error-msg class.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblConfigureMsg() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblConfigureMsg = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblConfigureMsg";
            @__ctrl.Text = "";
            @__ctrl.CssClass = "error-msg";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden callback button that runs ReArrangeSelectedTask to move a node in the
        /// selected-tasks tree.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnReArrangeSelectedTasks() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnReArrangeSelectedTasks = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnReArrangeSelectedTasks";
            // The argument comes from the element with id reArrangeSelectedTaskType. Example: if
            // its value is X, the argument is reArrangeSelectedTaskType=X. The handler has to
            // interpret that value.
            @__ctrl.CallbackArgumentsJavaScript = "\'reArrangeSelectedTaskType=\'+$get(\'reArrangeSelectedTaskType\').value;";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ReArrangeSelectedTask);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Move Up image. It is a plain Image with the clickableImage class and no
        /// server event, so any click handling is client-side.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlbtnUp() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.btnUp = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnUp";
            // ForeColor is set the same way on all six tool images.
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/up-arrow_16x16.gif";
            @__ctrl.CssClass = "clickableImage";
            // The tooltip and the alternate text use the same resource key, so both show the same
            // localized string.
            @__ctrl.ToolTip = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveUp"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveUp"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Move Down image, following the same pattern as Move Up.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlbtnDown() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.btnDown = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnDown";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/down-arrow_16x16.gif";
            @__ctrl.CssClass = "clickableImage";
            @__ctrl.ToolTip = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveDown"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveDown"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Move Left image, following the same pattern.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlbtnLeft() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.btnLeft = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnLeft";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/left-arrow_16x16.gif";
            @__ctrl.CssClass = "clickableImage";
            @__ctrl.ToolTip = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveLeft"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveLeft"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Move Right image, following the same pattern.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlbtnRight() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.btnRight = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnRight";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/right-arrow_16x16.gif";
            @__ctrl.CssClass = "clickableImage";
            @__ctrl.ToolTip = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveRight"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "MoveRight"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Add Folder image. Its tooltip and alternate text come from the AddFolder key.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlbtnAddFolder() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.btnAddFolder = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnAddFolder";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/add-folder_16x16.gif";
            @__ctrl.CssClass = "clickableImage";
            @__ctrl.ToolTip = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "AddFolder"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "AddFolder"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Delete Folder image. Its tooltip and alternate text come from the
        /// DeleteFolder key.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Image @__BuildControlbtnRemoveFolder() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.btnRemoveFolder = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnRemoveFolder";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/delete-folder_16x16.gif";
            @__ctrl.CssClass = "clickableImage";
            @__ctrl.ToolTip = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "DeleteFolder"), System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "DeleteFolder"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Previous button, which moves the wizard back one step entirely on the client.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnPrevious() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnPrevious = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnPrevious";
            // The page runs inside a frame whose parent holds ApplicationBuilderWizard. The call
            // passes this step's name, SelectTasksStep, and return false stops the postback.
            @__ctrl.OnClientClick = "parent.ApplicationBuilderWizard.PreviousWizardStep(\'SelectTasksStep\');return fals" +
                "e;";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "PreviousButton"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Next button. Its click runs client-side validation and then cancels the
        /// postback.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnNext() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnNext = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnNext";
            // TaskValidator.ValidateTaskConfigurations() runs in the browser. On the server,
            // validation is reached through the hidden btnValidateTaskConfigurations callback,
            // whose results use the invalid-task-configurations dialog.
            @__ctrl.OnClientClick = "TaskValidator.ValidateTaskConfigurations();return false;";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "NextButton"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Finish button. Only its ID and localized text are set here, so a click
        /// submits form1 as an ordinary Button postback.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnFinish() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnFinish = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnFinish";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "Finish"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the Cancel button. As with Finish, only the ID and text are set, so a click is a
        /// plain form submit.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnCancel";
            @__ctrl.Text = System.Convert.ToString(GetGlobalResourceObject("ManagerResources", "CancelBtn"), System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden field that records which dialog is open. It lives inside
        /// ExecuteJavascriptPanel, so a value the server sets reaches the browser on every partial
        /// update.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.HiddenField @__BuildControlvisibleDialog() {
            System.Web.UI.WebControls.HiddenField @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.HiddenField();
            this.visibleDialog = @__ctrl;
            // Binds the field to this page as its template control, which is needed because the
            // field is created inside a template.
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "visibleDialog";
            @__ctrl.EnableViewState = true;
            // Starts at "none", the first of the values listed in the markup comment next to the
            // field.
            @__ctrl.Value = "none";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden field that carries a message from the configurator. It starts empty
        /// and, like visibleDialog, is refreshed with ExecuteJavascriptPanel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.HiddenField @__BuildControlconfiguratorMessage() {
            System.Web.UI.WebControls.HiddenField @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.HiddenField();
            this.configuratorMessage = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "configuratorMessage";
            @__ctrl.EnableViewState = true;
            @__ctrl.Value = "";
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills the UpdatePanel's content template. The template runs when the panel instantiates
        /// it, not when form1 is built, so visibleDialog and configuratorMessage are assigned only
        /// at that point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control7(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The HTML comments in these literals are sent to the browser as part of the page.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            <!-- This hidden variable keeps track of which modal dialog is " +
                        "visible .. possible values none|taskConfigurator|servicesDialog|fail -->\r\n      " +
                        "      "));
            System.Web.UI.WebControls.HiddenField @__ctrl1;
            @__ctrl1 = this.@__BuildControlvisibleDialog();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                             \r\n     " +
                        "       <!-- Task configurator message -->\r\n            "));
            System.Web.UI.WebControls.HiddenField @__ctrl2;
            @__ctrl2 = this.@__BuildControlconfiguratorMessage();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        "));
        }
        
        /// <summary>
        /// Builds the update panel that holds the two hidden state fields.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.UpdatePanel @__BuildControlExecuteJavascriptPanel() {
            System.Web.UI.UpdatePanel @__ctrl;
            @__ctrl = new System.Web.UI.UpdatePanel();
            this.ExecuteJavascriptPanel = @__ctrl;
            // The template is compiled into a delegate to __BuildControl__control7. The panel
            // calls it to create its content, instead of receiving ready-made children.
            @__ctrl.ContentTemplate = new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControl__control7));
            @__ctrl.ID = "ExecuteJavascriptPanel";
            // With Always, the panel's content is sent back on every asynchronous postback, not
            // only on its own triggers, so both hidden fields are re-sent each time.
            @__ctrl.UpdateMode = System.Web.UI.UpdatePanelUpdateMode.Always;
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds form1 and everything inside it, in rendering order: the ScriptManager first, then
        /// the hidden launchers, then each dialog followed by its extender, then the hidden
        /// callback buttons and resource managers, then the main task setup area, and the update
        /// panel last.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlform1() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.form1 = @__ctrl;
            @__ctrl.ID = "form1";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.ScriptManager @__ctrl1;
            // The ScriptManager is the first child, ahead of every extender and the UpdatePanel
            // that require it.
            @__ctrl1 = this.@__BuildControlScriptManager1();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("   \r\n    "));
            System.Web.UI.WebControls.Button @__ctrl2;
            // The four hidden launcher buttons come before the dialogs whose extenders point at
            // them.
            @__ctrl2 = this.@__BuildControlbtnLaunchTaskPanelPopup();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.WebControls.Button @__ctrl3;
            @__ctrl3 = this.@__BuildControlbtnLaunchAvailableTasksPanel();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.WebControls.Button @__ctrl4;
            @__ctrl4 = this.@__BuildControlbtnLaunchConfirmDelete();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" \r\n    "));
            System.Web.UI.WebControls.Button @__ctrl5;
            @__ctrl5 = this.@__BuildControlbtnLaunchConfirmDeleteFolder();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("         \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl6;
            // Each dialog panel is added just before its ModalPopupExtender. The extender finds
            // the panel and its launcher by ID, so adjacency is only a layout convention.
            @__ctrl6 = this.@__BuildControltaskConfigurationPanel();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("  \r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl7;
            @__ctrl7 = this.@__BuildControlTaskPanelPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                 \r\n           \r\n    "));
            framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__ctrl8;
            // The discovery user control is placed directly in the form, between the task
            // configuration dialog and the available-tasks dialog.
            @__ctrl8 = this.@__BuildControldataSourceDiscovery();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl9;
            @__ctrl9 = this.@__BuildControlAvailableTasksPanel();
            @__parser.AddParsedSubObject(@__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl10;
            @__ctrl10 = this.@__BuildControlLaunchAvailableTasksModalPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n     \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl11;
            @__ctrl11 = this.@__BuildControlSelectedTasksPanel();
            @__parser.AddParsedSubObject(@__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl12;
            @__ctrl12 = this.@__BuildControlSelectedServicesModalPopup();
            @__parser.AddParsedSubObject(@__ctrl12);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl13;
            @__ctrl13 = this.@__BuildControlConfirmDeleteTask();
            @__parser.AddParsedSubObject(@__ctrl13);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl14;
            @__ctrl14 = this.@__BuildControlConfirmDeleteTaskPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl14);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("     \r\n\r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl15;
            @__ctrl15 = this.@__BuildControlConfirmDeleteFolder();
            @__parser.AddParsedSubObject(@__ctrl15);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl16;
            @__ctrl16 = this.@__BuildControlConfirmDeleteFolderPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl16);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("     \r\n    \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl17;
            @__ctrl17 = this.@__BuildControlInvalidTaskConfigurationsPanel();
            @__parser.AddParsedSubObject(@__ctrl17);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl18;
            @__ctrl18 = this.@__BuildControlInvalidTaskConfigurationsPanelExtender();
            @__parser.AddParsedSubObject(@__ctrl18);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("       \r\n    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl19;
            // The hidden callback buttons sit together after the last dialog. They are invisible,
            // so their position affects only the order of the markup.
            @__ctrl19 = this.@__BuildControlbtnSetGeocodeServiceMinCandidateScore();
            @__parser.AddParsedSubObject(@__ctrl19);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl20;
            @__ctrl20 = this.@__BuildControlbtnSetGeocodeServiceMinMatchScore();
            @__parser.AddParsedSubObject(@__ctrl20);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl21;
            @__ctrl21 = this.@__BuildControlbtnSetGeocodeServiceShowAllScore();
            @__parser.AddParsedSubObject(@__ctrl21);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl22;
            @__ctrl22 = this.@__BuildControlbtnResetGeocodeServiceSettings();
            @__parser.AddParsedSubObject(@__ctrl22);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl23;
            @__ctrl23 = this.@__BuildControlbtnAddTask();
            @__parser.AddParsedSubObject(@__ctrl23);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl24;
            @__ctrl24 = this.@__BuildControlbtnDeleteTask();
            @__parser.AddParsedSubObject(@__ctrl24);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                         \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl25;
            @__ctrl25 = this.@__BuildControlbtnRemoveSelectedService();
            @__parser.AddParsedSubObject(@__ctrl25);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.WebControls.Button @__ctrl26;
            @__ctrl26 = this.@__BuildControlbtnLaunchInvalidTaskConfigurationsPanel();
            @__parser.AddParsedSubObject(@__ctrl26);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl27;
            @__ctrl27 = this.@__BuildControlbtnValidateTaskConfigurations();
            @__parser.AddParsedSubObject(@__ctrl27);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.GeocodeResourceManager @__ctrl28;
            // Both resource managers are added with only their IDs, before the visible task area
            // begins.
            @__ctrl28 = this.@__BuildControlGeocodeResourceManager();
            @__parser.AddParsedSubObject(@__ctrl28);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.GeoprocessingResourceManager @__ctrl29;
            @__ctrl29 = this.@__BuildControlGeoprocessingResourceManager();
            @__parser.AddParsedSubObject(@__ctrl29);
            // Opens the TaskSetupPanel div and its layout table, which hold the visible part of
            // the wizard step.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    <div id=\"TaskSetupPanel\" class=\"applicationBuilderWizardStep\">        \r\n        <table id=\"TaskSetupPanelLayout\" class=\"applicationBuilderWizardStepBody\">        \r\n            <tr>\r\n                <td style=\"width: 726px\">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl30;
            // The heading label is followed by the Add Task, Remove Task and Supporting Services
            // icon and link pairs, separated by vertical bars.
            @__ctrl30 = this.@__BuildControlLabel1();
            @__parser.AddParsedSubObject(@__ctrl30);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Image @__ctrl31;
            @__ctrl31 = this.@__BuildControlImage2();
            @__parser.AddParsedSubObject(@__ctrl31);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            System.Web.UI.WebControls.LinkButton @__ctrl32;
            @__ctrl32 = this.@__BuildControlLinkButton1();
            @__parser.AddParsedSubObject(@__ctrl32);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" |                                    \r\n                                "));
            System.Web.UI.WebControls.Image @__ctrl33;
            @__ctrl33 = this.@__BuildControlImage3();
            @__parser.AddParsedSubObject(@__ctrl33);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            System.Web.UI.WebControls.LinkButton @__ctrl34;
            @__ctrl34 = this.@__BuildControlLinkButton2();
            @__parser.AddParsedSubObject(@__ctrl34);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" |                                                                        \r\n                                "));
            System.Web.UI.WebControls.Image @__ctrl35;
            @__ctrl35 = this.@__BuildControlImage4();
            @__parser.AddParsedSubObject(@__ctrl35);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            System.Web.UI.WebControls.LinkButton @__ctrl36;
            @__ctrl36 = this.@__BuildControlLinkButton3();
            @__parser.AddParsedSubObject(@__ctrl36);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                    \r\n                                "));
            System.Web.UI.WebControls.HyperLink @__ctrl37;
            // The hidden services launcher link is placed here in the main area, next to the
            // Supporting Services link.
            @__ctrl37 = this.@__BuildControlbtnShowSelectedServices();
            @__parser.AddParsedSubObject(@__ctrl37);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl38;
            // The no-tasks message is added before the SelectedTasksSection div, so the two boxes
            // sit in the same column.
            @__ctrl38 = this.@__BuildControlNoTasksSelectedMsg();
            @__parser.AddParsedSubObject(@__ctrl38);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            <div id=\"SelectedTasksSection\" style=\"height:288px; width:241px;\">\r\n                                                "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl39;
            // The selected-tasks tree goes inside the SelectedTasksSection div that the preceding
            // literal opens.
            @__ctrl39 = this.@__BuildControlSelectedTasks();
            @__parser.AddParsedSubObject(@__ctrl39);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl40;
            // The edit-finish callback button follows the tree, hidden, inside the same section.
            @__ctrl40 = this.@__BuildControlbtnEditPreviewNodeFinishCallback();
            @__parser.AddParsedSubObject(@__ctrl40);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                                                                                                                                                                                           \r\n"));
            System.Web.UI.WebControls.Button @__ctrl41;
            // The visible Configure button comes first, then its progress bar, then the hidden
            // postback twin, then the error label.
            @__ctrl41 = this.@__BuildControlbtnConfigure();
            @__parser.AddParsedSubObject(@__ctrl41);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                                "));
            System.Web.UI.WebControls.Image @__ctrl42;
            @__ctrl42 = this.@__BuildControlimgProgressBarConfigure();
            @__parser.AddParsedSubObject(@__ctrl42);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                                <br />\r\n                                                "));
            System.Web.UI.WebControls.Button @__ctrl43;
            @__ctrl43 = this.@__BuildControlbtnConfigure2();
            @__parser.AddParsedSubObject(@__ctrl43);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                                "));
            System.Web.UI.WebControls.Label @__ctrl44;
            @__ctrl44 = this.@__BuildControllblConfigureMsg();
            @__parser.AddParsedSubObject(@__ctrl44);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl45;
            // The rearrange callback button is placed just before the arrow images that operate on
            // the same tree.
            @__ctrl45 = this.@__BuildControlbtnReArrangeSelectedTasks();
            @__parser.AddParsedSubObject(@__ctrl45);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            System.Web.UI.WebControls.Image @__ctrl46;
            // Up and Down share a line, Left and Right share the next, and the two folder images
            // follow, each pair ended by a <br />.
            @__ctrl46 = this.@__BuildControlbtnUp();
            @__parser.AddParsedSubObject(@__ctrl46);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            System.Web.UI.WebControls.Image @__ctrl47;
            @__ctrl47 = this.@__BuildControlbtnDown();
            @__parser.AddParsedSubObject(@__ctrl47);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br />\r\n                                            "));
            System.Web.UI.WebControls.Image @__ctrl48;
            @__ctrl48 = this.@__BuildControlbtnLeft();
            @__parser.AddParsedSubObject(@__ctrl48);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            System.Web.UI.WebControls.Image @__ctrl49;
            @__ctrl49 = this.@__BuildControlbtnRight();
            @__parser.AddParsedSubObject(@__ctrl49);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br />\r\n                                            "));
            System.Web.UI.WebControls.Image @__ctrl50;
            @__ctrl50 = this.@__BuildControlbtnAddFolder();
            @__parser.AddParsedSubObject(@__ctrl50);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            System.Web.UI.WebControls.Image @__ctrl51;
            @__ctrl51 = this.@__BuildControlbtnRemoveFolder();
            @__parser.AddParsedSubObject(@__ctrl51);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button @__ctrl52;
            // The wizard navigation buttons appear in the order Previous, Next, Finish, Cancel.
            @__ctrl52 = this.@__BuildControlbtnPrevious();
            @__parser.AddParsedSubObject(@__ctrl52);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.Button @__ctrl53;
            @__ctrl53 = this.@__BuildControlbtnNext();
            @__parser.AddParsedSubObject(@__ctrl53);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.Button @__ctrl54;
            @__ctrl54 = this.@__BuildControlbtnFinish();
            @__parser.AddParsedSubObject(@__ctrl54);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.Button @__ctrl55;
            @__ctrl55 = this.@__BuildControlbtnCancel();
            @__parser.AddParsedSubObject(@__ctrl55);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    </div>        \r\n                </td>\r\n            </tr>\r\n        </table> \r\n    </div>       \r\n    \r\n    "));
            System.Web.UI.UpdatePanel @__ctrl56;
            // The update panel is the last control in the form, after the task area's closing
            // markup.
            @__ctrl56 = this.@__BuildControlExecuteJavascriptPanel();
            @__parser.AddParsedSubObject(@__ctrl56);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("      \r\n    \r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the whole page tree. It sets page options, fixes the culture, then adds the
        /// doctype and html literals, the head, the body opening, form1, and the closing body with
        /// a trailing script.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.modules_applications_wizard_selecttasksstep_aspx @__ctrl) {
            // Turns off event validation for this page. Posted values and callback arguments are
            // accepted even if they were not registered at render time.
            @__ctrl.EnableEventValidation = false;
            // Applies the SiteBuilder theme. It has to be set here, before the page's PreInit
            // stage ends, and the server-side head from __BuildControl__control2 is what lets its
            // stylesheets render.
            @__ctrl.Theme = "SiteBuilder";
            // Called before any builder below runs, so every GetGlobalResourceObject lookup
            // resolves in the culture this sets.
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The page starts with an XHTML 1.0 Transitional doctype and the XHTML namespace on
            // the html element.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http" +
                        "://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n\r\n<html xmlns=\"http://w" +
                        "ww.w3.org/1999/xhtml\" >\r\n"));
            System.Web.UI.HtmlControls.HtmlHead @__ctrl1;
            // The head is built and added before the body, in document order.
            @__ctrl1 = this.@__BuildControl__control2();
            @__parser.AddParsedSubObject(@__ctrl1);
            // On load, the body calls CheckForDataSourcesChanged(document) and then sets
            // autocomplete="off" on form1 in script, so the browser does not refill its fields
            // from history.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    <body onload=\"CheckForDataSourcesChanged(document);$get(\'form1\').setA" +
                        "ttribute(\'autocomplete\', \'off\');\">\r\n    "));
            System.Web.UI.HtmlControls.HtmlForm @__ctrl2;
            // The form and everything in it is built here as a single subtree.
            @__ctrl2 = this.@__BuildControlform1();
            @__parser.AddParsedSubObject(@__ctrl2);
            // This script follows the body, so btnNext already exists when it runs. It gives
            // btnNext focus only when Sys.Browser reports Firefox.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>    \r\n    <script language=\"javascript\" type=\"text/javas" +
                        "cript\">\r\n        if (Sys.Browser.agent == Sys.Browser.Firefox) // \r\n      " +
                        "      $get(\'btnNext\').focus();\r\n    </script>\r\n</html>\r\n"));
        }
        
        /// <summary>
        /// Called by the page framework at the start of processing. It builds the control tree and
        /// then registers the dependency files.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // The base setup runs first, before the tree is built.
            base.FrameworkInitialize();
            // the string resource is lost (see above): there is no pointer to set.
            this.@__BuildControlTree(this);
            // Uses the static list from the constructor, so every instance registers the same four
            // dependency paths.
            base.AddWrappedFileDependencies(global::ASP.modules_applications_wizard_selecttasksstep_aspx.__fileDependencies);
        }
        
        /// <summary>
        /// Returns a fixed constant for this page type. The value does not depend on the instance
        /// or the request.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return -141175823;
        }
        
        /// <summary>
        /// Handles a request by passing it straight to the Page pipeline. That pipeline calls
        /// FrameworkInitialize and runs the page life cycle.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
