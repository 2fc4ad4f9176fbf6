/*
 * Builds, on every request, the server control tree for a wizard step where map layers are picked,
 * ordered, edited and previewed. FrameworkInitialize calls the tree builder, which sets the theme,
 * event validation and culture, writes the head, and then builds the form. The form is built by
 * one small builder per control, called in document order. Each builder creates a control, stores
 * it in the page's field of the same name, sets its properties and returns it, and the parent adds
 * it with AddParsedSubObject. Popups, maps and navigation find each other through ID strings, and
 * hidden CallbackButtons route script-triggered actions to server handlers. A static list of file
 * dependencies is built once by the constructor and registered on each request.
 */
namespace ASP {
    using System;
    
    
    /// <summary>
    /// modules_applications_wizard_selectlayersstep_aspx class.
    /// </summary>
    /// <remarks>
    /// Auto-generated class.
    /// </remarks>
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class modules_applications_wizard_selectlayersstep_aspx : global::Modules_Applications_Wizard_SelectLayersStep, System.Web.IHttpHandler {
        
        /// <summary>
        /// Becomes true after the first constructor stores the dependency list, and stays true for
        /// the life of the application domain. While it is false, each new instance repeats the
        /// setup block.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__stringResource;
        
        /// <summary>
        /// Holds the wrapped form of the four dependency paths. GetWrappedFileDependencies produces
        /// it once, and FrameworkInitialize passes it to AddWrappedFileDependencies on every
        /// request, so every instance registers the same list.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// Initializes a new instance of the modules_applications_wizard_selectlayersstep_aspx class.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public modules_applications_wizard_selectlayersstep_aspx() {
            // Assigned only inside the first-run block. On later constructions it stays unassigned
            // and unused.
            string[] dependencies;
            ((System.Web.UI.TemplateControl)(this)).AppRelativeVirtualPath = "~/Modules/Applications/Wizard/SelectLayersStep.aspx";
            // The first request in the application domain builds the
            // dependency list once into static fields. Later instances reuse them. There is no
            // lock, so two first requests can both run this block, but each stores the same
            // values.
            if ((global::ASP.modules_applications_wizard_selectlayersstep_aspx.@__initialized == false)) {
                global::ASP.modules_applications_wizard_selectlayersstep_aspx.@__stringResource = null; // the page's string resource (its static HTML) is lost: there is none to read
                // The array size must match the number of entries written below. Adding a fifth
                // dependency without raising the size from 4 throws IndexOutOfRangeException the
                // first time the page is constructed.
                dependencies = new string[4];
                // The page markup and its code file come first, then the user control markup and
                // its code file. Registering them as file dependencies means a change to any of
                // the four makes this compiled page out of date for the runtime.
                dependencies[0] = "~/Modules/Applications/Wizard/SelectLayersStep.aspx";
                dependencies[1] = "~/Modules/Applications/Wizard/SelectLayersStep.aspx.cs";
                // This is the user control that __BuildControldataSourceDiscovery creates further
                // down. If the form starts using another user control, that control's files belong
                // in this list too, with the array size changed to match.
                dependencies[2] = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx";
                dependencies[3] = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx.cs";
                // Wrapping happens once here and the result is cached in a static field, so each
                // request reuses it instead of converting the paths again.
                global::ASP.modules_applications_wizard_selectlayersstep_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                // Set last, after the wrapped list is stored. A constructor running at the same
                // moment that still reads false just repeats the block and stores the same values.
                global::ASP.modules_applications_wizard_selectlayersstep_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Builds the page title. Its only child is the fixed literal "Select Layers", so, unlike
        /// most captions on this page, the title does not follow the resource file or the request
        /// culture.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTitle @__BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Select Layers"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the head element, adds the title control first and then the script literal after
        /// it. The rendered head therefore shows the title before the script tag, and a control
        /// added later would appear after the script.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlHead @__BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl1 = this.@__BuildControl__control3();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            // The script path is relative to the requested URL. For
            // ~/Modules/Applications/Wizard/SelectLayersStep.aspx,
            // "../javascript/SelectLayersStep.js" resolves to
            // ~/Modules/Applications/javascript/SelectLayersStep.js. Served under a different URL,
            // it would resolve somewhere else, unlike the "~/" paths that ScriptReference resolves
            // against the application root.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    <script src=\"../javascript/SelectLayersStep.js\" type=\"text/javascript\"></scri" +
                        "pt>   \r\n"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Creates a reference to an application-relative script. The ScriptManager resolves the
        /// "~/" prefix against the application root, so the reference works from any URL depth.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.ScriptReference @__BuildControl__control5() {
            System.Web.UI.ScriptReference @__ctrl;
            @__ctrl = new System.Web.UI.ScriptReference();
            @__ctrl.Path = "~/Modules/Applications/javascript/ESRI.ADF.UI.PropertyPanel.js";
            return @__ctrl;
        }
        
        /// <summary>
        /// Second script reference. Like the first, it has only a Path, so the ScriptManager serves
        /// the file as it is.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.ScriptReference @__BuildControl__control6() {
            System.Web.UI.ScriptReference @__ctrl;
            @__ctrl = new System.Web.UI.ScriptReference();
            @__ctrl.Path = "~/Modules/Applications/javascript/DragRectangeFix.js";
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills the ScriptManager's Scripts collection: the PropertyPanel script first, then
        /// DragRectangeFix.js. The ScriptManager emits references in collection order, so swapping
        /// these two calls changes which script loads first.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControl__control4(System.Web.UI.ScriptReferenceCollection @__ctrl) {
            System.Web.UI.ScriptReference @__ctrl1 = this.@__BuildControl__control5();
            @__ctrl.Add(@__ctrl1);
            System.Web.UI.ScriptReference @__ctrl2 = this.@__BuildControl__control6();
            @__ctrl.Add(@__ctrl2);
        }
        
        /// <summary>
        /// Builds the ScriptManager and stores it in ScriptManager1. It is built as the first child
        /// of the form because the ModalPopupExtenders and the AJAX client calls in the markup need
        /// a ScriptManager that appears before them on the page.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.ScriptManager @__BuildControlScriptManager1() {
            System.Web.UI.ScriptManager @__ctrl;
            @__ctrl = new System.Web.UI.ScriptManager();
            this.ScriptManager1 = @__ctrl;
            @__ctrl.ID = "ScriptManager1";
            // AsyncPostBackTimeout is measured in seconds. 95000 lets an asynchronous postback run
            // about 26.4 hours (95000 / 3600) before the client-side request times out.
            @__ctrl.AsyncPostBackTimeout = 95000;
            // Lets client script call the page's static methods marked as web methods, through the
            // PageMethods proxy that the ScriptManager renders.
            @__ctrl.EnablePageMethods = true;
            // Scripts is filled only after ID and the other properties are set. The order does not
            // matter to the collection, because __BuildControl__control4 only adds to it.
            this.@__BuildControl__control4(@__ctrl.Scripts);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the data-source discovery user control. It is stored in the dataSourceDiscovery
        /// field so the page code can read it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__BuildControldataSourceDiscovery() {
            framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__ctrl;
            @__ctrl = new framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx();
            this.dataSourceDiscovery = @__ctrl;
            // InitializeAsUserControl attaches the user control to this page before any property
            // is set. The ID and the settings below are therefore applied to a control that
            // already knows its page.
            @__ctrl.InitializeAsUserControl(this.Page);
            @__ctrl.ID = "dataSourceDiscovery";
            // These two flags belong to the user control. This page turns off the ArcGISServerOnly
            // restriction and turns on Include_OGC_WMS_DataSources, and what they filter is
            // decided inside that control.
            @__ctrl.ArcGISServerOnly = false;
            @__ctrl.Include_OGC_WMS_DataSources = true;
            // Convert.ToString on a null object returns an empty string. If the "AddLayers" key is
            // missing, the title becomes empty instead of throwing. Every caption on this page
            // that is read the same way behaves alike when its key is missing.
            @__ctrl.TitleText = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AddLayers"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the first of three launcher buttons hidden with display:none. This one is the
        /// TargetControlID of LaunchCoOrdinateSystemWarning, so clicking it from script opens the
        /// coordinate-system warning popup. No server Click handler is attached to it here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchCoOrdinateSystemWarning() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchCoOrdinateSystemWarning = @__ctrl;
            // ApplyStyleSheetSkin runs before the ID and the inline style are set, so values
            // assigned afterwards replace anything a stylesheet-theme skin supplied. Skins from
            // the "SiteBuilder" theme are applied later in the page lifecycle and take precedence
            // over these values.
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnLaunchCoOrdinateSystemWarning";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden launcher that is the TargetControlID of ConfirmDeleteLayerPopupExtender. Clicking
        /// it from script opens the delete confirmation dialog.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchConfirmDeleteLayer() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchConfirmDeleteLayer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnLaunchConfirmDeleteLayer";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden launcher that is the TargetControlID of CantRemoveSubLayerPopupExtender. Clicking
        /// it from script shows the message that a sublayer cannot be removed.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchNoRemoveSubLayerMsg() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchNoRemoveSubLayerMsg = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnLaunchNoRemoveSubLayerMsg";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Heading label of the coordinate-system warning. It gets no ID and is not stored in a
        /// field, so server code can reach it only through the panel's Controls collection, and the
        /// framework assigns its client ID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControl__control7() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Warning"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Body text of the coordinate-system warning, read from the
        /// "CoOrdinateSystemChangeWarning" resource. Like the heading, it has no ID and no field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControl__control8() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CoOrdinateSystemChangeWarning"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// OK button of the coordinate-system warning. LaunchCoOrdinateSystemWarning names it as
        /// OkControlID, so a click closes that popup and runs its OnOkScript. Its width is 75 px,
        /// the same as the other dialog buttons.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnWarningOk() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnWarningOk = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnWarningOk";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "OK"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Panel shown by LaunchCoOrdinateSystemWarning. The inline display:none keeps it hidden
        /// until the extender shows it, and EnableViewState is off, so nothing inside it is saved
        /// across postbacks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlCoOrdinateSystemChangedWarningPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.CoOrdinateSystemChangedWarningPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "CoOrdinateSystemChangedWarningPanel";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.EnableViewState = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The panel's content is a table whose rows are opened and closed by the literals
            // around the three child controls. Inserting a control means splitting the matching
            // literal, or the table markup breaks.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"CoOrdinateWarningLayout\" cellpadding=\"10\">\r\n            <tr" +
                        ">\r\n                <td class=\"modalDialogHeaderRow\"> \r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControl__control7();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                 <td>\r\n                    <table>  \r\n                        <tr>\r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControl__control8();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </td>\r\n                        </tr>\r\n                    </table>\r\n                 </td>\r\n            </tr>        \r\n            <tr>\r\n                <td align=\"right\">                                \r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl3 = this.@__BuildControlbtnWarningOk();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                                                        \r\n                </td>\r\n            </tr> \r\n        </table>\r\n   "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the extender that turns the warning panel into a modal popup. TargetControlID,
        /// PopupControlID and OkControlID are plain ID strings, so renaming
        /// btnLaunchCoOrdinateSystemWarning, CoOrdinateSystemChangedWarningPanel or btnWarningOk
        /// breaks the link. No X or Y is set, so the popup uses the extender's default placement.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlLaunchCoOrdinateSystemWarning() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.LaunchCoOrdinateSystemWarning = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LaunchCoOrdinateSystemWarning";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnWarningOk";
            // OnOkScript runs in this frame but calls ManagerApplication on the top window. The
            // script expects the page to be loaded inside a window where top.ManagerApplication
            // exists. If it is not, the OK click raises a script error after the popup closes.
            @__ctrl.OnOkScript = "top.ManagerApplication.StopModalPopUp();";
            @__ctrl.TargetControlID = "btnLaunchCoOrdinateSystemWarning";
            @__ctrl.PopupControlID = "CoOrdinateSystemChangedWarningPanel";
            return @__ctrl;
        }
        
        /// <summary>
        /// Heading of the can't-remove-sublayer dialog, read from the "RemoveLayer" resource. The
        /// delete confirmation heading reads the same key, so changing that resource changes both
        /// dialogs.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblNoSubLayerHeader() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblNoSubLayerHeader = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblNoSubLayerHeader";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RemoveLayer"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Message text of the can't-remove-sublayer dialog, from the "NoRemoveSubLayer" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblNoRemoveLayer() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblNoRemoveLayer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblNoRemoveLayer";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "NoRemoveSubLayer"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// OK button of the can't-remove-sublayer dialog. CantRemoveSubLayerPopupExtender names it
        /// as OkControlID, so its click closes that popup.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnNoRemoveLayerOK() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnNoRemoveLayerOK = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnNoRemoveLayerOK";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Ok"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Panel shown by CantRemoveSubLayerPopupExtender. It holds a header label, a message label
        /// and an OK button in a three-row table, starts hidden and keeps no view state.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlNoRemoveSublayer() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.NoRemoveSublayer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "NoRemoveSublayer";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("Style", "display: none");
            @__ctrl.EnableViewState = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"NoRemoveSublayerLayout\" cellpadding=\"10\">\r\n            <tr>\r\n                <td class=\"modalDialogHeaderRow\" >\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControllblNoSubLayerHeader();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td" +
                        ">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControllblNoRemoveLayer();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td " +
                        "align=\"right\">\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl3 = this.@__BuildControlbtnNoRemoveLayerOK();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Extender for the can't-remove-sublayer message. It links the hidden launcher
        /// btnLaunchNoRemoveSubLayerMsg, the NoRemoveSublayer panel and the btnNoRemoveLayerOK
        /// button by ID. It has no cancel control, so OK is the only button that closes it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlCantRemoveSubLayerPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.CantRemoveSubLayerPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "CantRemoveSubLayerPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnNoRemoveLayerOK";
            @__ctrl.OnOkScript = "top.ManagerApplication.StopModalPopUp();";
            @__ctrl.PopupControlID = "NoRemoveSublayer";
            @__ctrl.TargetControlID = "btnLaunchNoRemoveSubLayerMsg";
            // X = 50 and Y = 60 place the popup at those pixel coordinates instead of the
            // extender's default position. The delete confirmation uses the same pair, so the two
            // dialogs open at one spot.
            @__ctrl.X = 50;
            @__ctrl.Y = 60;
            return @__ctrl;
        }
        
        /// <summary>
        /// Heading of the delete confirmation dialog, from the same "RemoveLayer" key as
        /// lblNoSubLayerHeader.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblRemoveLayerHeader() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblRemoveLayerHeader = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblRemoveLayerHeader";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RemoveLayer"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Question text of the delete confirmation, from the "RemoveLayerAsk" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblConfirmDeleteLayer() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblConfirmDeleteLayer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblConfirmDeleteLayer";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RemoveLayerAsk"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Yes button of the delete confirmation. ConfirmDeleteLayerPopupExtender names it as
        /// OkControlID, so its click runs doRemoveLayer().
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnRemoveLayerOK() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnRemoveLayerOK = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnRemoveLayerOK";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Yes"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// No button of the delete confirmation. It is the extender's CancelControlID, so its click
        /// closes the dialog and runs the cancel script.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnRemoveLayerCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnRemoveLayerCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnRemoveLayerCancel";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(75, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "No"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Panel for the delete confirmation, built like the other dialog panels. Its table is
        /// fixed at 291 px wide, and the two buttons are separated by a single &amp;nbsp; literal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlConfirmDeleteLayer() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.ConfirmDeleteLayer = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ConfirmDeleteLayer";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.EnableViewState = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        <table id=\"ConfirmDeleteLayout\"  cellpadding=\"10\" style=\"width: 291px" +
                        "\">\r\n            <tr>\r\n                <td class=\"modalDialogHeaderRow\">\r\n       " +
                        "             "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControllblRemoveLayerHeader();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td" +
                        ">\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControllblConfirmDeleteLayer();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td " +
                        "align=\"right\">\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl3 = this.@__BuildControlbtnRemoveLayerOK();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("&nbsp;\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl4 = this.@__BuildControlbtnRemoveLayerCancel();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n        </table>\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Extender for the delete confirmation. It is the only one of the three message popups
        /// with both OK and Cancel controls. OK runs doRemoveLayer() from this page's script, and
        /// Cancel runs top.ManagerApplication.StopModalPopUp().
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlConfirmDeleteLayerPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.ConfirmDeleteLayerPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "ConfirmDeleteLayerPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.OkControlID = "btnRemoveLayerOK";
            @__ctrl.X = 50;
            @__ctrl.Y = 60;
            @__ctrl.TargetControlID = "btnLaunchConfirmDeleteLayer";
            @__ctrl.PopupControlID = "ConfirmDeleteLayer";
            @__ctrl.CancelControlID = "btnRemoveLayerCancel";
            @__ctrl.OnOkScript = "doRemoveLayer()";
            @__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the navigation control. Map = "Map2" binds it by ID to the map built in
        /// __BuildControlMap2, so renaming the map's ID means changing this string as well. The
        /// control box is 52 by 52 px, with its Size property set to 44.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.Navigation @__BuildControlNavigation1() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.Navigation @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.Navigation();
            this.Navigation1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Navigation1";
            @__ctrl.Map = "Map2";
            @__ctrl.DisplayImageUrl = "~/Modules/Applications/images/directional_arrows_N.gif";
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(52, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(52, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Size = 44;
            return @__ctrl;
        }
        
        /// <summary>
        /// Top zoom-slider image inside the preview panel. No server event is wired to it here; its
        /// inline style only sets a pointer cursor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Image @__BuildControlimgZoomSliderTop() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.imgZoomSliderTop = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "imgZoomSliderTop";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/slider_top.gif";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "cursor:pointer");
            return @__ctrl;
        }
        
        /// <summary>
        /// Bottom zoom-slider image, built the same way as the top one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Image @__BuildControlimgZoomSliderBottom() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.imgZoomSliderBottom = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "imgZoomSliderBottom";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/slider_bottom.gif";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "cursor:pointer");
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the preview map, 600 by 350 px with a 1 px silver border. MapResourceManager =
        /// "MapResourceManager1" is an ID reference. The manager is built after the map in the same
        /// panel, and the link works by name, not by build order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.Map @__BuildControlMap2() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.Map @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.Map();
            this.Map2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Map2";
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.MapResourceManager = "MapResourceManager1";
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(350, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(600, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.BorderColor = System.Drawing.Color.Silver;
            // Mouse-wheel zooming is turned on and the built-in progress bar is turned off. The
            // page shows its own lblRefreshingMap label and a progress image instead.
            @__ctrl.ScrollWheelZoom = true;
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.EnableProgressBar = false;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the resource manager that Map2 points to by ID. No map resources are declared on
        /// it here, so the map has nothing to draw until resources are added to the manager.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager @__BuildControlMapResourceManager1() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager();
            this.MapResourceManager1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "MapResourceManager1";
            return @__ctrl;
        }
        
        /// <summary>
        /// Caption for the lower-left extent coordinates, from the "LowerLeftExtent" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel4() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label4 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label4";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "LowerLeftExtent"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Read-only, borderless box for the lower-left X value. Because ReadOnly is true, the
        /// server ignores the posted value on postback, so text that script writes into this box
        /// does not reach the Text property.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox @__BuildControltxtLeftX() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtLeftX = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "txtLeftX";
            @__ctrl.ReadOnly = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "border:0px solid white;color: Black;");
            return @__ctrl;
        }
        
        /// <summary>
        /// Lower-left Y box, read-only and borderless like txtLeftX. Its posted value is ignored by
        /// the server in the same way.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox @__BuildControltxtLeftY() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtLeftY = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "txtLeftY";
            @__ctrl.ReadOnly = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "border:0px solid white;color: Black;");
            return @__ctrl;
        }
        
        /// <summary>
        /// Visible CallbackButton that raises ResetMapExtent through a client callback instead of a
        /// full postback. It is 75 px wide and styled with the "button" CSS class.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnResetMapExtent() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnResetMapExtent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnResetMapExtent";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width:75px");
            @__ctrl.CssClass = "button";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ResetExtent"), global::System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ResetMapExtent);
            return @__ctrl;
        }
        
        /// <summary>
        /// Caption for the upper-right extent coordinates, from the "UpperRightExtent" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel5() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label5 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label5";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "UpperRightExtent"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Upper-right X box, read-only and borderless like the lower-left pair.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox @__BuildControltxtRightX() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtRightX = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "txtRightX";
            @__ctrl.ReadOnly = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "border:0px solid white;color: Black;");
            return @__ctrl;
        }
        
        /// <summary>
        /// Upper-right Y box, the fourth of the read-only coordinate displays.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.TextBox @__BuildControltxtRightY() {
            System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.TextBox();
            this.txtRightY = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "txtRightY";
            @__ctrl.ReadOnly = true;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "border:0px solid white;color: Black;");
            return @__ctrl;
        }
        
        /// <summary>
        /// Bold status label whose text and tooltip both come from the "RefreshingMap" resource, so
        /// one resource change updates both.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblRefreshingMap() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblRefreshingMap = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblRefreshingMap";
            @__ctrl.Font.Bold = true;
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RefreshingMap"), global::System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.ToolTip = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RefreshingMap"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// OK button of the preview dialog. Its client script calls SetMapExtent() and then returns
        /// false, so the browser never submits the form from this button.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnSetMapExtent() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnSetMapExtent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnSetMapExtent";
            // Because the script returns false, no server Click event can fire. Any work after
            // SetMapExtent() has to be started from script.
            @__ctrl.OnClientClick = "SetMapExtent();return false;";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width:75px");
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "OK"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Cancel button of the preview dialog, captioned from the "Cancel" resource.
        /// LaunchMapPreviewModalPopupExtender uses it as CancelControlID, and MapPreviewPanel uses
        /// it as DefaultButton.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnClose() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnClose = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnClose";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width:75px");
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Cancel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the hidden map preview dialog. Its children are the navigation control, the two
        /// slider images, the map, the resource manager, the extent labels and boxes, the reset
        /// button, the status label, and the OK and Cancel buttons, added in that order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlMapPreviewPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.MapPreviewPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "MapPreviewPanel";
            @__ctrl.BackColor = System.Drawing.Color.White;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            // DefaultButton makes Enter pressed inside the panel act as a click on btnClose.
            // Typing Enter in the dialog therefore cancels it instead of applying the extent.
            @__ctrl.DefaultButton = "btnClose";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // The static markup around the child controls came from the lost string resource: blank here.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.Navigation @__ctrl1 = this.@__BuildControlNavigation1();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Image @__ctrl2 = this.@__BuildControlimgZoomSliderTop();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Image @__ctrl3 = this.@__BuildControlimgZoomSliderBottom();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.Map @__ctrl4 = this.@__BuildControlMap2();
            @__parser.AddParsedSubObject(@__ctrl4);
            // This literal closes the div that wraps the map, so the resource manager after it is
            // rendered outside that div.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                      \r\n                    </div>\r\n                    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceManager @__ctrl5 = this.@__BuildControlMapResourceManager1();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl6 = this.@__BuildControlLabel4();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                                                                \r\n                            </td> \r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.TextBox @__ctrl7 = this.@__BuildControltxtLeftX();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                \r\n                            </td>   \r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.TextBox @__ctrl8 = this.@__BuildControltxtLeftY();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                \r\n                            </td>\r\n                            <td rowspan=\"2\" valign=\"middle\" align=\"right\">\r\n                                "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl9 = this.@__BuildControlbtnResetMapExtent();
            @__parser.AddParsedSubObject(@__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n                            </td>\r\n                        </tr>\r\n                        <tr id=\"RightCoOrdinateRow\">\r\n                            <td>\r\n                               "));
            System.Web.UI.WebControls.Label @__ctrl10 = this.@__BuildControlLabel5();
            @__parser.AddParsedSubObject(@__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.TextBox @__ctrl11 = this.@__BuildControltxtRightX();
            @__parser.AddParsedSubObject(@__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                \r\n                            </td>\r\n                            <td>\r\n                                "));
            System.Web.UI.WebControls.TextBox @__ctrl12 = this.@__BuildControltxtRightY();
            @__parser.AddParsedSubObject(@__ctrl12);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl13 = this.@__BuildControllblRefreshingMap();
            @__parser.AddParsedSubObject(@__ctrl13);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button @__ctrl14 = this.@__BuildControlbtnSetMapExtent();
            @__parser.AddParsedSubObject(@__ctrl14);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                                                        \r\n                                "));
            System.Web.UI.WebControls.Button @__ctrl15 = this.@__BuildControlbtnClose();
            @__parser.AddParsedSubObject(@__ctrl15);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                             \r\n                            </td>\r\n                        </tr>    \r\n                    </table>\r\n                     \r\n                 </td>\r\n            </tr>         \r\n        </table>\r\n     "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Extender for the preview dialog. The hidden btnLaunchMapDialog, built near the end of
        /// the form, opens it. btnClose cancels it and runs StopModalPopUp on the top window. There
        /// is no OK control, so btnSetMapExtent's own script handles that path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlLaunchMapPreviewModalPopupExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            this.LaunchMapPreviewModalPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LaunchMapPreviewModalPopupExtender";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.CancelControlID = "btnClose";
            @__ctrl.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            // X = 20 and Y = 10 place the large preview popup near the top-left corner. The
            // smaller message popups sit at 50 and 60.
            @__ctrl.X = 20;
            @__ctrl.Y = 10;
            @__ctrl.TargetControlID = "btnLaunchMapDialog";
            @__ctrl.PopupControlID = "MapPreviewPanel";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the first of eight CallbackButtons hidden with display:none, which script
        /// triggers to reach server handlers without a full postback. This one raises
        /// MoveLayerNodeUp.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnUpCallback() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnUpCallback = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnUpCallback";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.MoveLayerNodeUp);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton whose Clicked event is wired to MoveLayerNodeDown.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnDownCallback() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnDownCallback = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnDownCallback";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.MoveLayerNodeDown);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton whose Clicked event is wired to RemoveSelectedServiceNode.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnDelete() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnDelete = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnDelete";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.RemoveSelectedServiceNode);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton for SetPrimaryMapResourceLayer. It sends one argument taken from
        /// the page's script state.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSetPrimaryMapResource() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSetPrimaryMapResource = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnSetPrimaryMapResource";
            // The expression is evaluated in the browser when the callback fires. If
            // g_primaryMapResource holds "Roads", the argument string sent is
            // "primarymapresource=Roads".
            @__ctrl.CallbackArgumentsJavaScript = "\'primarymapresource=\'+g_primaryMapResource";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SetPrimaryMapResourceLayer);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton for SetMapCustomExtent. It sends the four extent corners, read
        /// from script globals.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSetMapCustomExtent() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSetMapCustomExtent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnSetMapCustomExtent";
            // Builds a query-style argument at callback time. With g_minX=1, g_minY=2, g_maxX=3
            // and g_maxY=4, it sends "minXString=1&minYString=2&maxXString=3&maxYString=4". The
            // values are appended with no encoding.
            @__ctrl.CallbackArgumentsJavaScript = "\'minXString=\'+g_minX+\'&minYString=\'+g_minY+\'&maxXString=\'+g_maxX+\'&maxYString=" +
                "\'+g_maxY";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SetMapCustomExtent);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton for ClearMapExtent. It sends no custom arguments.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnClearMapExtent() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnClearMapExtent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnClearMapExtent";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ClearMapExtent);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton for SaveLayerFormatBeforeFinish. It carries the layer format as
        /// JSON text.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnSaveLayerFormatBeforeFinish() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnSaveLayerFormatBeforeFinish = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnSaveLayerFormatBeforeFinish";
            // The whole content of g_layerFormatJSON is appended after "layerFormatAsJSON=" when
            // the callback fires. For example, {"a":1} becomes layerFormatAsJSON={"a":1}.
            @__ctrl.CallbackArgumentsJavaScript = "\'layerFormatAsJSON=\'+g_layerFormatJSON";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.SaveLayerFormatBeforeFinish);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden CallbackButton for DisplayPreviewMap. It sends no custom arguments.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnDisplayPreviewMap() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            this.btnDisplayPreviewMap = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            @__ctrl.ID = "btnDisplayPreviewMap";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.DisplayPreviewMap);
            return @__ctrl;
        }
        
        /// <summary>
        /// Introductory text for the step, from the "SelectMapServicesDescription" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel1() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label1";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "SelectMapServicesDescription"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Icon shown next to the add link. It is a plain image with no event.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Image @__BuildControlImage1() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Image1";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/LayerAdd.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// The add link's client script opens the data-source discovery dialog and returns false.
        /// The LinkButton therefore never posts back, and no server Click handler is wired.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.LinkButton @__BuildControlLinkButton1() {
            System.Web.UI.WebControls.LinkButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.LinkButton();
            this.LinkButton1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LinkButton1";
            // Removing the trailing "return false;" would let the LinkButton run its postback
            // after the dialog opens.
            @__ctrl.OnClientClick = "showDataSourceDiscoveryModalDialog();return false;";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "AddMapService"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Icon shown next to the remove link.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Image @__BuildControlImage9() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.Image9 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Image9";
            @__ctrl.ImageUrl = "~/Modules/Applications/images/LayerRemove.gif";
            return @__ctrl;
        }
        
        /// <summary>
        /// The remove link posts back only when doRemoveMapService() returns true. No server Click
        /// handler is wired here, so such a postback raises no click event through this page's
        /// wiring.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.LinkButton @__BuildControlLinkButton2() {
            System.Web.UI.WebControls.LinkButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.LinkButton();
            this.LinkButton2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LinkButton2";
            @__ctrl.OnClientClick = "return doRemoveMapService();";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RemoveMapService"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Caption above the list of current services, from the "CurrentServicesPrompt" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblCurrent() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblCurrent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblCurrent";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CurrentServicesPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Silver-colored text telling the user the application has no layers, from the
        /// "NoLayersInApplication" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel6() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label6 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label6";
            @__ctrl.ForeColor = System.Drawing.Color.Silver;
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "NoLayersInApplication"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the empty-list message box, 208 by 322 px, the same size as
        /// SelectedMapServicesTree. The tree sits in the div SelectedServicesSection, which is
        /// rendered with display:none, so this message shows first and swapping the two keeps the
        /// layout.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlGenericControl @__BuildControlNoLayersSelectedMsg() {
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            this.NoLayersSelectedMsg = @__ctrl;
            @__ctrl.ID = "NoLayersSelectedMsg";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "border: 1px solid Silver; height:322px; width: 208px");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                        "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel6();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the tree of selected map services, 208 by 322 px with auto overflow. NodeSelected
        /// goes to MapServiceSelected and NodeExpanded goes to MapServiceExpanded.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__BuildControlSelectedMapServicesTree() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus();
            this.SelectedMapServicesTree = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.UseDefaultWebResources = true;
            // With view state off, the tree's nodes are not restored on postback. They must be
            // rebuilt on each request before the node events can find them.
            @__ctrl.EnableViewState = false;
            @__ctrl.ID = "SelectedMapServicesTree";
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(322, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(208, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.BorderColor = System.Drawing.Color.Silver;
            @__ctrl.BackColor = System.Drawing.Color.White;
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.ForeColor = System.Drawing.Color.Black;
            @__ctrl.Font.Names = new string[] {
                    "Verdana"};
            @__ctrl.Font.Size = new System.Web.UI.WebControls.FontUnit(new System.Web.UI.WebControls.Unit(8, System.Web.UI.WebControls.UnitType.Point));
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "overflow:auto");
            @__ctrl.NodeSelected += new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeSelectedEventHandler(this.MapServiceSelected);
            @__ctrl.NodeExpanded += new ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlusNodeExpandedEventHandler(this.MapServiceExpanded);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the up-arrow image button. Its tooltip and alternate text both come from
        /// "MoveUpButton". No server Click handler or client script is wired here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ImageButton @__BuildControlbtnUp() {
            System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.ImageButton();
            this.btnUp = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnUp";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(128)), ((int)(128)), ((int)(255)));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/up-arrow_16x16.gif";
            @__ctrl.BackColor = System.Drawing.Color.Transparent;
            @__ctrl.BorderColor = System.Drawing.Color.Transparent;
            @__ctrl.ToolTip = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MoveUpButton"), global::System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MoveUpButton"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the down-arrow image button, matching btnUp except for its image and its
        /// "MoveDownButton" texts.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ImageButton @__BuildControlbtnDown() {
            System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.ImageButton();
            this.btnDown = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnDown";
            @__ctrl.ForeColor = System.Drawing.Color.FromArgb(((int)(128)), ((int)(128)), ((int)(255)));
            @__ctrl.ImageUrl = "~/Modules/Applications/images/down-arrow_16x16.gif";
            @__ctrl.BackColor = System.Drawing.Color.Transparent;
            @__ctrl.BorderColor = System.Drawing.Color.Transparent;
            @__ctrl.ToolTip = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MoveDownButton"), global::System.Globalization.CultureInfo.CurrentCulture);
            @__ctrl.AlternateText = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MoveDownButton"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Heading above the properties area, from the "MapServiceProperties" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblProperties() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblProperties = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblProperties";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MapServiceProperties"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Empty, auto-scrolling editor panel with view state off. Any child controls added to it
        /// later are not saved across postbacks and must be added again on each request.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlMapServicePropertiesEditor() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.MapServicePropertiesEditor = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "MapServicePropertiesEditor";
            @__ctrl.EnableViewState = false;
            @__ctrl.ScrollBars = System.Web.UI.WebControls.ScrollBars.Auto;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            \r\n                                        "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the layer format editor with a 284 px editor area. Its ApplyChanges event goes to
        /// LayerDefinitionApplyChanges.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.LayerFormatEditor @__BuildControlLayerFormatEditor() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.LayerFormatEditor @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.LayerFormatEditor();
            this.LayerFormatEditor = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LayerFormatEditor";
            @__ctrl.EditorHeight = new System.Web.UI.WebControls.Unit(284, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.ApplyChanges += new ESRI.ArcGIS.ADF.Web.UI.WebControls.LayerFormatEditor.ApplyChangesEventHandler(this.LayerDefinitionApplyChanges);
            return @__ctrl;
        }
        
        /// <summary>
        /// Container for the layer format editor, with view state off. It only wraps
        /// LayerFormatEditor between two whitespace literals.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlLayerDefinitionEditorPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.LayerDefinitionEditorPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LayerDefinitionEditorPanel";
            @__ctrl.EnableViewState = false;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.LayerFormatEditor @__ctrl1 = this.@__BuildControlLayerFormatEditor();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                        "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Message text for layers that have no editable properties, from the
        /// "NoPropertiesForLayer" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel7() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label7 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label7";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "NoPropertiesForLayer"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Panel holding the no-properties message. It starts hidden with display:none and keeps no
        /// view state.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlNoPropertiesForLayerPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.NoPropertiesForLayerPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "NoPropertiesForLayerPanel";
            @__ctrl.EnableViewState = false;
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                            "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel7();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                        "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Bordered 505 by 322 px scroll area that holds three alternative panels in order: the
        /// service properties editor, the layer format editor and the no-properties message. Its
        /// height matches the 322 px of the tree beside it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Panel @__BuildControlLayerProperties() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.LayerProperties = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LayerProperties";
            @__ctrl.BorderColor = System.Drawing.Color.Silver;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(505, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(322, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.ScrollBars = System.Web.UI.WebControls.ScrollBars.Auto;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                        \r\n                                        "));
            System.Web.UI.WebControls.Panel @__ctrl1 = this.@__BuildControlMapServicePropertiesEditor();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                        "));
            System.Web.UI.WebControls.Panel @__ctrl2 = this.@__BuildControlLayerDefinitionEditorPanel();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                        "));
            System.Web.UI.WebControls.Panel @__ctrl3 = this.@__BuildControlNoPropertiesForLayerPanel();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Heading for the map display settings, from the "MapDisplayProperties" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel2() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label2";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MapDisplayProperties"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Caption for the primary map resource list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblPrimaryMapResourcePrompt() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblPrimaryMapResourcePrompt = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblPrimaryMapResourcePrompt";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "PrimaryMapResourcePrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the primary map resource drop-down, 250 px wide. It has no items and no
        /// AutoPostBack here, so choosing an entry does not post back by itself.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.DropDownList @__BuildControllstPrimaryMapResources() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            this.lstPrimaryMapResources = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lstPrimaryMapResources";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width:250px");
            return @__ctrl;
        }
        
        /// <summary>
        /// Caption for the extent choice, from the "MapExtentPrompt" resource.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel3() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label3";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "MapExtentPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sharing GroupName "mapExtent" with rdoUseCustomExtent makes the two radio buttons one
        /// group, so checking one unchecks the other. Neither is checked at build time.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RadioButton @__BuildControlrdoUseDefaultExtent() {
            System.Web.UI.WebControls.RadioButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RadioButton();
            this.rdoUseDefaultExtent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "rdoUseDefaultExtent";
            @__ctrl.GroupName = "mapExtent";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "UseDefaultExtent"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Second member of the "mapExtent" radio group.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.RadioButton @__BuildControlrdoUseCustomExtent() {
            System.Web.UI.WebControls.RadioButton @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.RadioButton();
            this.rdoUseCustomExtent = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "rdoUseCustomExtent";
            @__ctrl.GroupName = "mapExtent";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "UseCustomExtent"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// The Define button starts disabled, so it cannot be clicked until something enables it.
        /// It has no client script or server handler of its own here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnInitialExtentMapLaunch() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnInitialExtentMapLaunch = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnInitialExtentMapLaunch";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width:100px");
            @__ctrl.Enabled = false;
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Define"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden TargetControlID of LaunchMapPreviewModalPopupExtender. It is placed after the
        /// extender in the tree, which works because the extender finds it by ID rather than by
        /// position.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnLaunchMapDialog() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnLaunchMapDialog = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnLaunchMapDialog";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// The preview button posts back only when doShowPreview() returns true.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnPreviewMapDisplay() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnPreviewMapDisplay = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnPreviewMapDisplay";
            @__ctrl.OnClientClick = "return doShowPreview();";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width:100px");
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "PreviewMap"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Progress image that starts hidden with display:none and has a 3 px top margin.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Image @__BuildControlimgMapPreviewProgress() {
            System.Web.UI.WebControls.Image @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Image();
            this.imgMapPreviewProgress = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "imgMapPreviewProgress";
            @__ctrl.ImageUrl = "~/Framework/images/progressBar.gif";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none; margin-top:3px;");
            return @__ctrl;
        }
        
        /// <summary>
        /// The Previous button first checks top.ManagerApplication.IsDisplayingModalPopup and does
        /// nothing while a popup is open. Otherwise it asks parent.ApplicationBuilderWizard to step
        /// back from 'SelectLayersStep'. Both paths return false, so the button never posts back.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnPrevious() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnPrevious = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnPrevious";
            // The page must run inside a frame whose parent defines ApplicationBuilderWizard and
            // whose top window defines ManagerApplication. Without them, this script fails before
            // it can navigate.
            @__ctrl.OnClientClick = "if(top.ManagerApplication.IsDisplayingModalPopup)return false;parent.ApplicationBui" +
                "lderWizard.PreviousWizardStep(\'SelectLayersStep\');return false;";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "PreviousButton"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// The Next button only calls ValidateMapResources() and returns false. Moving on is left
        /// to script, and no postback happens.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnNext() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnNext = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnNext";
            @__ctrl.OnClientClick = "ValidateMapResources();return false;";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "NextButton"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// The Finish button has no client script or server Click handler wired here. It is a plain
        /// submit button that posts the form back.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnFinish() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnFinish = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnFinish";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Finish"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// The Cancel button, like Finish, has nothing wired here and posts the form back when
        /// clicked.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnCancel";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CancelBtn"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the form. The ScriptManager and the data-source discovery control come first,
        /// then the three hidden launchers, the three dialog panels each followed by its extender,
        /// the preview panel and its extender, the eight hidden CallbackButtons, and finally the
        /// visible layout, whose table markup lives in the literals between controls.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlform1() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.form1 = @__ctrl;
            @__ctrl.ID = "form1";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            // The ScriptManager is added first so that it comes before every ModalPopupExtender
            // and AJAX-enabled control in the form.
            System.Web.UI.ScriptManager @__ctrl1 = this.@__BuildControlScriptManager1();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("       \r\n    "));
            // The user control is built right after the ScriptManager, so any AJAX pieces inside
            // it also find the manager already on the page.
            framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__ctrl2 = this.@__BuildControldataSourceDiscovery();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n   "));
            System.Web.UI.WebControls.Button @__ctrl3 = this.@__BuildControlbtnLaunchCoOrdinateSystemWarning();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n   "));
            System.Web.UI.WebControls.Button @__ctrl4 = this.@__BuildControlbtnLaunchConfirmDeleteLayer();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n   "));
            System.Web.UI.WebControls.Button @__ctrl5 = this.@__BuildControlbtnLaunchNoRemoveSubLayerMsg();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n   \r\n   "));
            System.Web.UI.WebControls.Panel @__ctrl6 = this.@__BuildControlCoOrdinateSystemChangedWarningPanel();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n   "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl7 = this.@__BuildControlLaunchCoOrdinateSystemWarning();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("     \r\n            \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl8 = this.@__BuildControlNoRemoveSublayer();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl9 = this.@__BuildControlCantRemoveSubLayerPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl10 = this.@__BuildControlConfirmDeleteLayer();
            @__parser.AddParsedSubObject(@__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl11 = this.@__BuildControlConfirmDeleteLayerPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl12 = this.@__BuildControlMapPreviewPanel();
            @__parser.AddParsedSubObject(@__ctrl12);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n     "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl13 = this.@__BuildControlLaunchMapPreviewModalPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl13);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            // The CallbackButtons are added before the visible layout. Script can trigger them,
            // but they render as hidden elements that take up no space.
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl14 = this.@__BuildControlbtnUpCallback();
            @__parser.AddParsedSubObject(@__ctrl14);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl15 = this.@__BuildControlbtnDownCallback();
            @__parser.AddParsedSubObject(@__ctrl15);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl16 = this.@__BuildControlbtnDelete();
            @__parser.AddParsedSubObject(@__ctrl16);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                                             \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl17 = this.@__BuildControlbtnSetPrimaryMapResource();
            @__parser.AddParsedSubObject(@__ctrl17);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl18 = this.@__BuildControlbtnSetMapCustomExtent();
            @__parser.AddParsedSubObject(@__ctrl18);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("        \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl19 = this.@__BuildControlbtnClearMapExtent();
            @__parser.AddParsedSubObject(@__ctrl19);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl20 = this.@__BuildControlbtnSaveLayerFormatBeforeFinish();
            @__parser.AddParsedSubObject(@__ctrl20);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl21 = this.@__BuildControlbtnDisplayPreviewMap();
            @__parser.AddParsedSubObject(@__ctrl21);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl22 = this.@__BuildControlLabel1();
            @__parser.AddParsedSubObject(@__ctrl22);
            // The literals from here onward carry the table rows and divs of the visible layout.
            // Each control lands in the cell opened by the literal before it, so reordering
            // builder calls moves controls between cells.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                </td>\r\n            </tr>\r\n            <tr>\r\n                <td valign=\"top\">                      \r\n                    <div id=\"AddRemoveLayersControls\">\r\n                        "));
            System.Web.UI.WebControls.Image @__ctrl23 = this.@__BuildControlImage1();
            @__parser.AddParsedSubObject(@__ctrl23);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.LinkButton @__ctrl24 = this.@__BuildControlLinkButton1();
            @__parser.AddParsedSubObject(@__ctrl24);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" |\r\n                        "));
            System.Web.UI.WebControls.Image @__ctrl25 = this.@__BuildControlImage9();
            @__parser.AddParsedSubObject(@__ctrl25);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.LinkButton @__ctrl26 = this.@__BuildControlLinkButton2();
            @__parser.AddParsedSubObject(@__ctrl26);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl27 = this.@__BuildControllblCurrent();
            @__parser.AddParsedSubObject(@__ctrl27);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    <br />\r\n                                    "));
            System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl28 = this.@__BuildControlNoLayersSelectedMsg();
            @__parser.AddParsedSubObject(@__ctrl28);
            // This literal opens SelectedServicesSection with display:none, so the tree, the arrow
            // buttons and the properties area start hidden while NoLayersSelectedMsg is shown.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    <div id=\"SelectedServicesSection\" style=\"display:none\">\r\n                                        "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.TreeViewPlus @__ctrl29 = this.@__BuildControlSelectedMapServicesTree();
            @__parser.AddParsedSubObject(@__ctrl29);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.ImageButton @__ctrl30 = this.@__BuildControlbtnUp();
            @__parser.AddParsedSubObject(@__ctrl30);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                           <br /><br />                                                                    \r\n                                           "));
            System.Web.UI.WebControls.ImageButton @__ctrl31 = this.@__BuildControlbtnDown();
            @__parser.AddParsedSubObject(@__ctrl31);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl32 = this.@__BuildControllblProperties();
            @__parser.AddParsedSubObject(@__ctrl32);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                     \r\n                                     <br />\r\n                                     "));
            System.Web.UI.WebControls.Panel @__ctrl33 = this.@__BuildControlLayerProperties();
            @__parser.AddParsedSubObject(@__ctrl33);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl34 = this.@__BuildControlLabel2();
            @__parser.AddParsedSubObject(@__ctrl34);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl35 = this.@__BuildControllblPrimaryMapResourcePrompt();
            @__parser.AddParsedSubObject(@__ctrl35);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.DropDownList @__ctrl36 = this.@__BuildControllstPrimaryMapResources();
            @__parser.AddParsedSubObject(@__ctrl36);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl37 = this.@__BuildControlLabel3();
            @__parser.AddParsedSubObject(@__ctrl37);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                        \r\n                                                            </td>\r\n                                                            <td>\r\n                                                                "));
            System.Web.UI.WebControls.RadioButton @__ctrl38 = this.@__BuildControlrdoUseDefaultExtent();
            @__parser.AddParsedSubObject(@__ctrl38);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                                                "));
            System.Web.UI.WebControls.RadioButton @__ctrl39 = this.@__BuildControlrdoUseCustomExtent();
            @__parser.AddParsedSubObject(@__ctrl39);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                                            </td>\r\n                                                            <td>\r\n                                                                "));
            System.Web.UI.WebControls.Button @__ctrl40 = this.@__BuildControlbtnInitialExtentMapLaunch();
            @__parser.AddParsedSubObject(@__ctrl40);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button @__ctrl41 = this.@__BuildControlbtnLaunchMapDialog();
            @__parser.AddParsedSubObject(@__ctrl41);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                                                                                                    \r\n                                                            "));
            System.Web.UI.WebControls.Button @__ctrl42 = this.@__BuildControlbtnPreviewMapDisplay();
            @__parser.AddParsedSubObject(@__ctrl42);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Image @__ctrl43 = this.@__BuildControlimgMapPreviewProgress();
            @__parser.AddParsedSubObject(@__ctrl43);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button @__ctrl44 = this.@__BuildControlbtnPrevious();
            @__parser.AddParsedSubObject(@__ctrl44);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.Button @__ctrl45 = this.@__BuildControlbtnNext();
            @__parser.AddParsedSubObject(@__ctrl45);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                    \r\n                        "));
            System.Web.UI.WebControls.Button @__ctrl46 = this.@__BuildControlbtnFinish();
            @__parser.AddParsedSubObject(@__ctrl46);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        "));
            System.Web.UI.WebControls.Button @__ctrl47 = this.@__BuildControlbtnCancel();
            @__parser.AddParsedSubObject(@__ctrl47);
            // Closes the layout table and the outer div opened in the markup. The form ends right
            // after this literal.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    " +
                        "</div>   \r\n                </td>\r\n            </tr>\r\n        </" +
                        "table>\r\n     </div>\r\n    \r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the page itself. It sets page-wide switches, calls InitializeCulture, writes the
        /// doctype and html opening, then the head, the body opening and the form, in that order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(global::ASP.modules_applications_wizard_selectlayersstep_aspx @__ctrl) {
            // Turns off ASP.NET event validation for this page. Posted and callback values are
            // accepted even if they do not match what the controls rendered, so script-driven
            // changes such as new tree nodes or list items do not raise validation errors.
            @__ctrl.EnableEventValidation = false;
            // Setting Theme is allowed only up to the PreInit stage. It works here because
            // FrameworkInitialize runs before that stage ends, and moving the assignment into a
            // later event handler would throw InvalidOperationException.
            @__ctrl.Theme = "SiteBuilder";
            // InitializeCulture runs before any child builder, so the GetGlobalResourceObject
            // calls in the builders read captions in the culture that this call sets.
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www" +
                        ".w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n\r\n<html xmlns=\"http://www.w3.or" +
                        "g/1999/xhtml\" >\r\n"));
            System.Web.UI.HtmlControls.HtmlHead @__ctrl1 = this.@__BuildControl__control2();
            @__parser.AddParsedSubObject(@__ctrl1);
            // The body's onload first calls CheckForDataSourcesChanged(document). It then uses
            // $get, from the ASP.NET AJAX client library that the ScriptManager loads, to turn off
            // browser autocomplete on form1.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body onload=\"CheckForDataSourcesCh" +
                        "anged(document);$get(\'form1\').setAttribute(\'autocomplete\', \'off\');\">\r\n    "));
            // The form is built last, after the head, so every field assigned by the form's
            // builders is set by the time FrameworkInitialize returns.
            System.Web.UI.HtmlControls.HtmlForm @__ctrl2 = this.@__BuildControlform1();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
        }
        
        /// <summary>
        /// Runs once per page instance before the lifecycle events. Control fields are therefore
        /// set before Init, and event handlers can use them.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // The base setup runs first, then the tree, then the file dependencies.
            base.FrameworkInitialize();
            // the string resource is lost (see above): there is no pointer to set.
            this.@__BuildControlTree(this);
            // The constructor runs before FrameworkInitialize, so the static list has already been
            // built by the time this line reads it, even on the very first request.
            this.AddWrappedFileDependencies(global::ASP.modules_applications_wizard_selectlayersstep_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Returns the same constant for every instance and every request. It does not depend on
        /// the page's state.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return 2026946371;
        }
        
        /// <summary>
        /// Passes the request straight to the Page implementation. Implementing IHttpHandler on
        /// this class lets the runtime give requests for the .aspx path directly to it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
