/*
 * Builds the control tree of the service wizard page at run time: an XHTML page with the
 * SiteBuilder theme, whose form holds a script manager, thirteen hidden callback buttons, a
 * seven-tab wizard container, navigation buttons and two modal popups. FrameworkInitialize calls
 * __BuildControlTree, which calls one builder method per control. Each builder creates its
 * control, stores it in a field of the base page, sets its properties and adds its children in
 * document order. The callback buttons carry browser-side argument expressions and route their
 * Clicked events to handlers of the base page. Static fields hold a file dependency list that the
 * first constructed instance fills and every later instance reuses.
 */
namespace ASP
{
    using System;
    using System.IO;
    using System.Globalization;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using AjaxControlToolkit;
    using ESRI.ArcGIS.ADF.Connection.Local;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls;


    /// <summary>
    /// Page and request handler for the app-relative path ~/Modules/Services/ServiceWizard.aspx. It
    /// derives from Modules_Services_ServiceWizard, which has to declare every control field
    /// assigned below and every Clicked handler wired below for this class to compile. These fields
    /// include ScriptManager1, the callback buttons, the tab panels, the user controls, the labels
    /// and the panels. Changing a control ID or handler name here therefore means changing the
    /// matching member there too.
    /// </summary>
    public class modules_services_servicewizard_aspx : global::Modules_Services_ServiceWizard, System.Web.IHttpHandler {
        
        /// <summary>
        /// Static, so every instance in the application domain shares it. It starts false. The
        /// first constructor to run does the dependency setup and then sets it true, so later
        /// constructors skip that block and only set the virtual path.
        /// </summary>
        private static bool @__initialized;

        private static object @__stringResource;

        /// <summary>
        /// Holds the wrapped dependency list that the constructor builds once. It is typed as
        /// object because its only use is being handed back to AddWrappedFileDependencies.
        /// FrameworkInitialize passes this same shared object for every request, so the list is
        /// never rebuilt per page instance.
        /// </summary>
        private static object @__fileDependencies;

        /// <summary>
        /// Runs for every request that creates this page. The virtual path is per-instance state
        /// that app-relative URL resolution depends on, so it is set on every run, outside the
        /// guard. The dependency setup inside the if block runs only while __initialized is still
        /// false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public modules_services_servicewizard_aspx() {
            string[] dependencies;
            ((System.Web.UI.TemplateControl)(this)).AppRelativeVirtualPath = "~/Modules/Services/ServiceWizard.aspx";
            if ((global::ASP.modules_services_servicewizard_aspx.@__initialized == false)) {
                global::ASP.modules_services_servicewizard_aspx.@__stringResource = null; // The page's string resource (its static HTML) is lost: its fragments are left blank.
                // Sixteen slots, each filled by index below. They are the page's own markup and
                // code file, six wizard user controls in both .ascx and .ascx.cs form (twelve
                // entries), and the DataSourceDiscovery control pair. Adding or dropping a
                // dependency means changing the array size and the indices together, because a
                // slot that is never assigned stays null inside the list.
                dependencies = new string[16];
                dependencies[0] = "~/Modules/Services/Wizard/ServicePooling.ascx.cs";
                dependencies[1] = "~/Modules/Services/Wizard/ServiceCaching.ascx.cs";
                dependencies[2] = "~/Modules/Services/Wizard/ServicePooling.ascx";
                dependencies[3] = "~/Modules/Services/Wizard/ServiceParameters.ascx";
                dependencies[4] = "~/Modules/Services/Wizard/ServiceCapabilities.ascx.cs";
                dependencies[5] = "~/Modules/Services/Wizard/ServiceGeneral.ascx";
                dependencies[6] = "~/Modules/Services/Wizard/ServiceCaching.ascx";
                dependencies[7] = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx";
                dependencies[8] = "~/Modules/Services/ServiceWizard.aspx.cs";
                dependencies[9] = "~/Modules/Services/Wizard/ServiceProcesses.ascx.cs";
                dependencies[10] = "~/Modules/Services/Wizard/ServiceProcesses.ascx";
                dependencies[11] = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx.cs";
                dependencies[12] = "~/Modules/Services/Wizard/ServiceGeneral.ascx.cs";
                dependencies[13] = "~/Modules/Services/Wizard/ServiceCapabilities.ascx";
                dependencies[14] = "~/Modules/Services/ServiceWizard.aspx";
                dependencies[15] = "~/Modules/Services/Wizard/ServiceParameters.ascx.cs";
                // GetWrappedFileDependencies turns the virtual path strings into the wrapped form
                // that AddWrappedFileDependencies accepts. The result is stored once here and
                // reused by FrameworkInitialize on every instance.
                global::ASP.modules_services_servicewizard_aspx.@__fileDependencies = ((object)(this.GetWrappedFileDependencies(dependencies)));
                // Set only after __fileDependencies has been stored, so a later constructor that
                // skips the block finds the list already in place.
                @__initialized = true;
            }
        }
        
        /// <summary>
        /// Builds the &lt;title&gt; element, whose only child is the literal text Untitled Page.
        /// Browsers show that text as the page title unless other code changes Page.Title. Only the
        /// head builder below calls it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTitle @__BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Untitled Page"));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the server-side &lt;head&gt; element: the title first, then an empty literal. A
        /// server head control is where ASP.NET inserts a theme's stylesheet links.
        /// __BuildControlTree places it between the opening &lt;html&gt; markup and the
        /// &lt;body&gt; literal.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlHead @__BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl1 = this.@__BuildControl__control3();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            return @__ctrl;
        }

        /// <summary>
        /// Creates the single script reference the page registers. Its path is app-relative, and
        /// the ScriptManager resolves it to a client URL when it renders the script tag. Moving or
        /// renaming the .js file requires changing this path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.ScriptReference @__BuildControl__control5() {
            System.Web.UI.ScriptReference @__ctrl;
            @__ctrl = new System.Web.UI.ScriptReference();
            @__ctrl.Path = "~/Modules/Services/javascript/ESRI.ADF.UI.FileBrowser.js";
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills a collection owned by the ScriptManager instead of returning a control. The caller
        /// passes in the manager's Scripts collection, and this adds the one reference built above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control4(System.Web.UI.ScriptReferenceCollection @__ctrl) {
            System.Web.UI.ScriptReference @__ctrl1 = this.@__BuildControl__control5();
            @__ctrl.Add(@__ctrl1);
        }
        
        /// <summary>
        /// Creates ScriptManager1 and registers the file browser script on it. __BuildControlform1
        /// adds it as the first child of the form, ahead of the TabContainer and the
        /// ModalPopupExtender controls, which need an ASP.NET AJAX ScriptManager on the page.
        /// Unlike most builders here, it does not call ApplyStyleSheetSkin.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.ScriptManager @__BuildControlScriptManager1() {
            System.Web.UI.ScriptManager @__ctrl;
            @__ctrl = new System.Web.UI.ScriptManager();
            this.ScriptManager1 = @__ctrl;
            @__ctrl.ID = "ScriptManager1";
            this.@__BuildControl__control4(@__ctrl.Scripts);
            return @__ctrl;
        }
        
        /// <summary>
        /// Every hidden callback button below follows the same pattern. ApplyStyleSheetSkin runs
        /// first, so any property set afterwards overrides the skin. The base-page field is
        /// assigned and the inline style display:none keeps the button off screen.
        /// CallbackArgumentsJavaScript holds a browser-side expression whose string result travels
        /// with the callback, and Clicked is bound to a base-page handler. This button sends the
        /// current service type to ChangeServiceType.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnChangeServiceType() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnChangeServiceType = @__ctrl;
            @__ctrl.ID = "btnChangeServiceType";
            // This expression is evaluated in the browser, not on the server. If
            // ServiceWizard.CurrentServiceType holds abc, the argument string is serviceType=abc.
            // The backslash-escaped quotes are plain single quotes in the JavaScript.
            @__ctrl.CallbackArgumentsJavaScript = "\'serviceType=\'+ServiceWizard.CurrentServiceType";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ChangeServiceType);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sends three name=value pairs, joined by &amp;, to TrackRadioOptionChange. The service
        /// name comes from a function call, GetCurrentServiceName(), while the other two values are
        /// read as properties. For example, name svc, option 2 and a false flag give
        /// serviceName=svc&amp;option=2&amp;retrieveMapService=false. The expression is split
        /// across two C# string literals joined with +, which is only a C# line break inside one
        /// JavaScript expression.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnChangeServiceOption() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnChangeServiceOption = @__ctrl;
            @__ctrl.ID = "btnChangeServiceOption";
            @__ctrl.CallbackArgumentsJavaScript = "\'serviceName=\'+ServiceWizard.GetCurrentServiceName()+\'&option=\'+ServiceWizard.Cu" +
                "rrentRadioOption+\'&retrieveMapService=\'+ServiceWizard.RetrieveMapServices";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.TrackRadioOptionChange);
            return @__ctrl;
        }
        
        /// <summary>
        /// Reads the value of the browser element with id txtResource through $get, the ASP.NET
        /// AJAX shorthand for document.getElementById, and sends it as mappath to
        /// RetrieveDataFramesForMapDocument. If no element with that id exists when the expression
        /// runs, $get returns null and reading .value throws in the browser before the argument
        /// string is built.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnRetrieveMapDataFrames() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnRetrieveMapDataFrames = @__ctrl;
            @__ctrl.ID = "btnRetrieveMapDataFrames";
            @__ctrl.CallbackArgumentsJavaScript = "\'mappath=\'+$get(\'txtResource\').value";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.RetrieveDataFramesForMapDocument);
            return @__ctrl;
        }
        
        /// <summary>
        /// Uses the same argument expression as btnRetrieveMapDataFrames, so both send
        /// mappath=&lt;path&gt;. Only the handler differs: RetrieveActiveDataFrameForMapDocument.
        /// Client script picks between the two server requests by choosing which hidden button to
        /// trigger.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnRetrieveMapActiveDataFrame() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnRetrieveMapActiveDataFrame = @__ctrl;
            @__ctrl.ID = "btnRetrieveMapActiveDataFrame";
            @__ctrl.CallbackArgumentsJavaScript = "\'mappath=\'+$get(\'txtResource\').value";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.RetrieveActiveDataFrameForMapDocument);
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the widest argument string on the page. It has eight pairs, drawn from
        /// ServiceWizard, from ExtensionConfigurator and from four bare globals:
        /// g_ExtensionEnabled, g_PrevExtensionEnabled, g_RequestString and g_finish. Each bare name
        /// must be declared in page script before this callback runs, because reading an undeclared
        /// identifier raises a ReferenceError in JavaScript. The verbatim @ literal needs no quote
        /// escaping, unlike the other buttons' literals. The handler is
        /// LoadSavePropertyConfigurator.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnLoadSaveConfigurator() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnLoadSaveConfigurator = @__ctrl;
            @__ctrl.ID = "btnLoadSaveConfigurator";
            @__ctrl.CallbackArgumentsJavaScript = @"'serviceName='+ServiceWizard.ServiceName+'&serviceType='+ServiceWizard.CurrentServiceType+'&extensionTypeName='+ExtensionConfigurator.CurrentExtensionType+'&prevExt='+ExtensionConfigurator.PrevExtensionType+'&enabled='+g_ExtensionEnabled+'&prevExtEnabled='+g_PrevExtensionEnabled+'&request='+g_RequestString+'&finish='+g_finish";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.LoadSavePropertyConfigurator);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sends the single pair name=&lt;ServiceWizard.ServiceName&gt; to ValidateServiceName. The
        /// key here is name, while other buttons send the same value under serviceName or
        /// servicename.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnValidateServiceName() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnValidateServiceName = @__ctrl;
            @__ctrl.ID = "btnValidateServiceName";
            @__ctrl.CallbackArgumentsJavaScript = "\'name=\'+ServiceWizard.ServiceName";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ValidateServiceName);
            return @__ctrl;
        }
        
        /// <summary>
        /// First of three buttons that send the identical pairs resourceFileName and
        /// currentServiceType to the same ValidateResource handler. Only their IDs differ, so
        /// client script can trigger the same server check from different points in the wizard. The
        /// argument text alone does not tell the handler which of the three fired.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnValidateResourceBeforeNext() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnValidateResourceBeforeNext = @__ctrl;
            @__ctrl.ID = "btnValidateResourceBeforeNext";
            @__ctrl.CallbackArgumentsJavaScript = "\'resourceFileName=\'+$get(\'txtResource\').value+\'&currentServiceType=\'+ServiceWi" +
                "zard.CurrentServiceType";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ValidateResource);
            return @__ctrl;
        }
        
        /// <summary>
        /// Second ValidateResource trigger, with the same expression as
        /// btnValidateResourceBeforeNext. For example, with txtResource holding p and service type
        /// abc, the argument is resourceFileName=p&amp;currentServiceType=abc.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnValidateResourceBeforeFinish() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnValidateResourceBeforeFinish = @__ctrl;
            @__ctrl.ID = "btnValidateResourceBeforeFinish";
            @__ctrl.CallbackArgumentsJavaScript = "\'resourceFileName=\'+$get(\'txtResource\').value+\'&currentServiceType=\'+ServiceWi" +
                "zard.CurrentServiceType";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ValidateResource);
            return @__ctrl;
        }
        
        /// <summary>
        /// Third ValidateResource trigger, with the same arguments again. A change to that shared
        /// handler or to this expression format affects all three buttons, so the three expressions
        /// must stay in step.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnValidateResourceOnEditBeforeChangeTab() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnValidateResourceOnEditBeforeChangeTab = @__ctrl;
            @__ctrl.ID = "btnValidateResourceOnEditBeforeChangeTab";
            @__ctrl.CallbackArgumentsJavaScript = "\'resourceFileName=\'+$get(\'txtResource\').value+\'&currentServiceType=\'+ServiceWi" +
                "zard.CurrentServiceType";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.ValidateResource);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sends five pairs to FinishWizard. They are the whole service as the JSON text in
        /// g_ServiceJSON, the service type, the edit-mode flag, whether to start the service on
        /// finish, and the current folder. btnGetServiceSummary sends the same g_ServiceJSON value
        /// along with the service type, but without the other three values.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnFinishWizard() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnFinishWizard = @__ctrl;
            @__ctrl.ID = "btnFinishWizard";
            @__ctrl.CallbackArgumentsJavaScript = "\'service=\'+g_ServiceJSON+\'&serviceType=\'+ServiceWizard.CurrentServiceType+\'&isE" +
                "dit=\'+ServiceWizard.IsEditMode+\'&start=\'+ServiceWizard.StartOnFinishWizard+\'&curr" +
                "entFolder=\'+ServiceWizard.CurrentFolder";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.FinishWizard);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sends service and serviceType, the first two pairs of btnFinishWizard's arguments, to
        /// GetServiceSummary. Its inline style is written display: none with a space, which
        /// browsers treat the same as display:none.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnGetServiceSummary() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnGetServiceSummary = @__ctrl;
            @__ctrl.ID = "btnGetServiceSummary";
            @__ctrl.CallbackArgumentsJavaScript = "\'service=\'+g_ServiceJSON+\'&serviceType=\'+ServiceWizard.CurrentServiceType";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display: none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.GetServiceSummary);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sends servicename=&lt;ServiceWizard.ServiceName&gt; to GetTilingSchemeInfo. The key is
        /// all lower case, unlike serviceName on btnLoadSaveConfigurator, so a handler reading one
        /// spelling sees the other only if its lookup ignores case.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnGetTilingSchemeInfo() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnGetTilingSchemeInfo = @__ctrl;
            @__ctrl.ID = "btnGetTilingSchemeInfo";
            @__ctrl.CallbackArgumentsJavaScript = "\'servicename=\'+ServiceWizard.ServiceName";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.GetTilingSchemeInfo);
            return @__ctrl;
        }
        
        /// <summary>
        /// Sends the service name and g_NumScaleLevels to GetSuggestedScaleLevels. For example,
        /// name svc and 5 levels give servicename=svc&amp;numlevels=5. g_NumScaleLevels is a bare
        /// global and must exist in page script when the expression runs.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__BuildControlbtnGetSuggestedScaleLevels() {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl;
            @__ctrl = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.btnGetSuggestedScaleLevels = @__ctrl;
            @__ctrl.ID = "btnGetSuggestedScaleLevels";
            @__ctrl.CallbackArgumentsJavaScript = "\'servicename=\'+ServiceWizard.ServiceName+\'&numlevels=\'+g_NumScaleLevels";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Clicked += new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(this.GetSuggestedScaleLevels);
            return @__ctrl;
        }
        
        /// <summary>
        /// Header text for the General tab. TemplateControl is set to the page because the label is
        /// created inside a template callback rather than directly under the page. The text is read
        /// from the ManagerResources global resource under key General when the label is built, so
        /// it follows the culture set by InitializeCulture. Convert.ToString turns a null resource
        /// value into an empty string. The other tab header labels below repeat this shape with
        /// different keys.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControl__control7() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "General"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// BuildTemplateMethod target for the General header. The TabPanel passes in the container
        /// each time it instantiates the template, and this method adds whitespace, a fresh header
        /// label and more whitespace to it. Because every call builds a new label, no field keeps
        /// the label.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control6(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControl__control7();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Creates the General step's user control. InitializeAsUserControl is called with the page
        /// before the control is added anywhere, so the control is bound to this page from
        /// creation. The instance is stored in ServiceGeneralUC so the base page can reach it even
        /// though it lives inside the tab's content template.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private modules_services_wizard_servicegeneral_ascx @__BuildControlServiceGeneralUC() {
            modules_services_wizard_servicegeneral_ascx @__ctrl;
            @__ctrl = new global::ASP.modules_services_wizard_servicegeneral_ascx();
            @__ctrl.InitializeAsUserControl(((System.Web.UI.Control)(this)).Page);
            this.ServiceGeneralUC = @__ctrl;
            @__ctrl.ID = "ServiceGeneralUC";
            return @__ctrl;
        }
        
        /// <summary>
        /// Content template for the General tab: ServiceGeneralUC wrapped in whitespace literals.
        /// Each call builds a new user control and overwrites the ServiceGeneralUC field, so the
        /// field always points at the most recent instantiation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control8(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                      "));
            global::ASP.modules_services_wizard_servicegeneral_ascx @__ctrl1 = this.@__BuildControlServiceGeneralUC();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// General tab, the first panel added to the container and so at index 0. Its header and
        /// content are CompiledTemplateBuilder wrappers around the builder methods above, and
        /// nothing inside them is built here. ServiceGeneralUC therefore stays unset until the
        /// TabPanel instantiates its content template. OnClientClick names the browser function
        /// ServiceWizard.ClickTab for clicks on this tab's header. The other six tabs follow this
        /// shape.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlGeneral() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.General = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control6));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control8));
            @__ctrl.ID = "General";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Header label for the Parameters tab, read from resource key Parameters. It follows the
        /// same pattern as the General header and keeps no ID or field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControl__control10() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Parameters"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Header template for Parameters. The TabPanel calls it with the header container, and
        /// each call adds a newly built label.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control9(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControl__control10();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Creates ServiceParametersUC for the second step. Like the General control, it is bound
        /// to the page before it is added and is stored in a base-page field for code-behind
        /// access.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private modules_services_wizard_serviceparameters_ascx @__BuildControlServiceParametersUC() {
            modules_services_wizard_serviceparameters_ascx @__ctrl;
            @__ctrl = new global::ASP.modules_services_wizard_serviceparameters_ascx();
            @__ctrl.InitializeAsUserControl(((System.Web.UI.Control)(this)).Page);
            this.ServiceParametersUC = @__ctrl;
            @__ctrl.ID = "ServiceParametersUC";
            return @__ctrl;
        }
        
        /// <summary>
        /// Content template for Parameters. Its literals carry extra leading and trailing spaces,
        /// which change only the rendered whitespace and not the layout logic.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control11(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                      \r\n                     "));
            global::ASP.modules_services_wizard_serviceparameters_ascx @__ctrl1 = this.@__BuildControlServiceParametersUC();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("             \r\n                "));
        }
        
        /// <summary>
        /// Parameters tab, index 1. Every tab binds the same ServiceWizard.ClickTab function, so
        /// that function cannot tell tabs apart by which function is bound; it has to identify the
        /// clicked tab some other way.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlParameters() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.Parameters = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control9));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control11));
            @__ctrl.ID = "Parameters";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Header label for the Capabilities tab, read from resource key Capabilities, built the
        /// same way as the other header labels.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControl__control13() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Capabilities"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Header template for Capabilities; it adds whitespace around a new label on each
        /// instantiation.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control12(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControl__control13();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Creates the capabilities step control. Its ID and field are spelled
        /// ServiceCapabilitesUC, and any client or server code that looks it up by ID must use that
        /// exact spelling.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private modules_services_wizard_servicecapabilities_ascx @__BuildControlServiceCapabilitesUC() {
            modules_services_wizard_servicecapabilities_ascx @__ctrl;
            @__ctrl = new global::ASP.modules_services_wizard_servicecapabilities_ascx();
            @__ctrl.InitializeAsUserControl(((System.Web.UI.Control)(this)).Page);
            this.ServiceCapabilitesUC = @__ctrl;
            @__ctrl.ID = "ServiceCapabilitesUC";
            return @__ctrl;
        }
        
        /// <summary>
        /// Content template for Capabilities. Each instantiation replaces the ServiceCapabilitesUC
        /// field with a new control.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control14(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                     "));
            global::ASP.modules_services_wizard_servicecapabilities_ascx @__ctrl1 = this.@__BuildControlServiceCapabilitesUC();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Capabilities tab, index 2. Its templates are deferred like the others, so its user
        /// control exists only once the panel instantiates its content.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlCapabilities() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.Capabilities = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control12));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control14));
            @__ctrl.ID = "Capabilities";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Header label for the Pooling tab, read from resource key Pooling.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControl__control16() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Pooling"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control15(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControl__control16();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Creates ServicePoolingUC for the pooling step, bound to the page and stored in its
        /// base-page field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private modules_services_wizard_servicepooling_ascx @__BuildControlServicePoolingUC() {
            modules_services_wizard_servicepooling_ascx @__ctrl;
            @__ctrl = new global::ASP.modules_services_wizard_servicepooling_ascx();
            @__ctrl.InitializeAsUserControl(((System.Web.UI.Control)(this)).Page);
            this.ServicePoolingUC = @__ctrl;
            @__ctrl.ID = "ServicePoolingUC";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control17(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            global::ASP.modules_services_wizard_servicepooling_ascx @__ctrl1 = this.@__BuildControlServicePoolingUC();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Pooling tab, index 3.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlPooling() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.Pooling = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control15));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control17));
            @__ctrl.ID = "Pooling";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Header label for the Processes tab, read from resource key Processes.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControl__control19() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Processes"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control18(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControl__control19();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Creates ServiceProcessesUC for the process step, bound to the page and stored in its
        /// base-page field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private modules_services_wizard_serviceprocesses_ascx @__BuildControlServiceProcessesUC() {
            modules_services_wizard_serviceprocesses_ascx @__ctrl;
            @__ctrl = new global::ASP.modules_services_wizard_serviceprocesses_ascx();
            @__ctrl.InitializeAsUserControl(((System.Web.UI.Control)(this)).Page);
            this.ServiceProcessesUC = @__ctrl;
            @__ctrl.ID = "ServiceProcessesUC";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control20(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                      "));
            global::ASP.modules_services_wizard_serviceprocesses_ascx @__ctrl1 = this.@__BuildControlServiceProcessesUC();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Processes tab, index 4.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlProcesses() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.Processes = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control18));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control20));
            @__ctrl.ID = "Processes";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Caching header label. Unlike the General through Processes headers, it has an ID and is
        /// stored in the field Label50, so each header instantiation overwrites that field. Its
        /// text comes from resource key Caching.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel50() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label50 = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label50";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Caching"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control21(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel50();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Creates ServiceCachingUC for the caching step, bound to the page and stored in its
        /// base-page field.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private modules_services_wizard_servicecaching_ascx @__BuildControlServiceCachingUC() {
            modules_services_wizard_servicecaching_ascx @__ctrl;
            @__ctrl = new global::ASP.modules_services_wizard_servicecaching_ascx();
            @__ctrl.InitializeAsUserControl(((System.Web.UI.Control)(this)).Page);
            this.ServiceCachingUC = @__ctrl;
            @__ctrl.ID = "ServiceCachingUC";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control22(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            global::ASP.modules_services_wizard_servicecaching_ascx @__ctrl1 = this.@__BuildControlServiceCachingUC();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Caching tab, index 5, the last tab backed by a user control.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlCaching() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.Caching = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control21));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control22));
            @__ctrl.ID = "Caching";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Summary header label, read from resource key Summary. Like Label50, it has an ID and a
        /// field, Label1, which each header instantiation overwrites.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel1() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label1 = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label1";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Summary"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control23(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel1();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                "));
        }
        
        /// <summary>
        /// Opening line of the Summary content, read from resource key ServiceSummaryLabel2. The
        /// content template follows it with two line breaks before the summary panel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel24() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label24 = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label24";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ServiceSummaryLabel2"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Heading prompt, read from resource key GeneralPrompt, that opens the first unordered
        /// list in the summary panel. From here on the summary labels do not set TemplateControl.
        /// They are children of pnlServiceSummaryPanel, which does set it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel25() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label25 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label25";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "GeneralPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel26() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label26 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label26";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "NamePrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value slot for the service name. Its initial Text is the literal word Label, which is
        /// what renders unless other code replaces it. The same holds for every lbl value label in
        /// the summary panel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblName() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblName = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblName";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel27() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label27 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label27";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "TypePrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value slot for the service type, shown after the TypePrompt label in the same list item.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblType() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblType = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblType";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel28() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label28 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label28";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "DescriptionPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value slot for the description, shown after the DescriptionPrompt label.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblDescription() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblDescription = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblDescription";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel29() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label29 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label29";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "StartupTypePrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value slot for the startup type. It is the last item of the first summary list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblStartUpType() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblStartUpType = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblStartUpType";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel31() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label31 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label31";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ParametersPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Despite its name, this is a Panel with no children, not a Literal. It renders as an
        /// empty container between the parameters prompt and the capabilities list, and anything
        /// shown there has to be added to it as child controls.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlliteralParameters() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.literalParameters = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "literalParameters";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel30() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label30 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label30";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "CapabilitiesPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value shown after the fixed text WebEnabled: in the capabilities list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblWebEnabled() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblWebEnabled = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblWebEnabled";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblWebCapabilities() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblWebCapabilities = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblWebCapabilities";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        /// <summary>
        /// Another empty Panel, placed inside the WebCapabilities list item after
        /// lblWebCapabilities. Content shown there has to be added as child controls.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlliteralCapabilities() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.literalCapabilities = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "literalCapabilities";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel32() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label32 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label32";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "PoolingPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// First of the five pooling value labels: IsPooled, then MaxInstances, MinInstances,
        /// MaxUsageTime and MaxWaitTime, in that order in the list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblIsPooled() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblIsPooled = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblIsPooled";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblMaxInstances() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMaxInstances = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblMaxInstances";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblMinInstances() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMinInstances = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblMinInstances";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblMaxUsageTime() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMaxUsageTime = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblMaxUsageTime";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblMaxWaitTime() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblMaxWaitTime = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblMaxWaitTime";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel33() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label33 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label33";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ProcessManagementPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel34() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label34 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label34";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "IsolationLevelPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value shown after the IsolationLevelPrompt label in the process list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblIsolationLevel() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblIsolationLevel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblIsolationLevel";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel35() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label35 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label35";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RecycleIntervalPrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value shown after the RecycleIntervalPrompt label.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblRecycleInterval() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblRecycleInterval = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblRecycleInterval";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel36() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label36 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label36";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "RecycleStartTimePrompt"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Value shown after the RecycleStartTimePrompt label. It is the last item of the summary
        /// panel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControllblRecycleStartTime() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.lblRecycleStartTime = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "lblRecycleStartTime";
            @__ctrl.Text = "Label";
            return @__ctrl;
        }
        
        /// <summary>
        /// A fixed 600 by 250 pixel box with scroll bars on both axes, so a long summary scrolls
        /// inside it instead of stretching the tab. Its children are added in display order. First
        /// comes a general list (name, type, description, startup type), then the parameters prompt
        /// with literalParameters. Then come a capabilities list, a pooling list and a process
        /// list. Prompt labels take resource text, while value labels start as Label.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlpnlServiceSummaryPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.pnlServiceSummaryPanel = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "pnlServiceSummaryPanel";
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(250D, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(600D, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.ScrollBars = System.Web.UI.WebControls.ScrollBars.Both;
            @__ctrl.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
            @__ctrl.BorderWidth = new System.Web.UI.WebControls.Unit(1D, System.Web.UI.WebControls.UnitType.Pixel);
            // The border colour is given as red, green and blue bytes 80, 124 and 209. FromArgb
            // with three arguments sets alpha to 255, so the border is fully opaque.
            @__ctrl.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(124)))), ((int)(((byte)(209)))));
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                <ul style=\"padding-left:0px; list-style-type:none\">"));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel25();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControlLabel26();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl3 = this.@__BuildControllblName();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl4 = this.@__BuildControlLabel27();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl5 = this.@__BuildControllblType();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl6 = this.@__BuildControlLabel28();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl7 = this.@__BuildControllblDescription();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl8 = this.@__BuildControlLabel29();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl9 = this.@__BuildControllblStartUpType();
            @__parser.AddParsedSubObject(@__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                </ul>\r\n                                "));
            System.Web.UI.WebControls.Label @__ctrl10 = this.@__BuildControlLabel31();
            @__parser.AddParsedSubObject(@__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            System.Web.UI.WebControls.Panel @__ctrl11 = this.@__BuildControlliteralParameters();
            @__parser.AddParsedSubObject(@__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                <ul style=\"padding-left:0px; list-style-type:none\">"));
            System.Web.UI.WebControls.Label @__ctrl12 = this.@__BuildControlLabel30();
            @__parser.AddParsedSubObject(@__ctrl12);
            // The prefix WebEnabled: is fixed English text in the literal, not a resource, so it
            // stays the same for every culture. The same applies to the WebCapabilities, IsPooled,
            // MaxInstances, MinInstances, MaxUsageTime and MaxWaitTime prefixes below.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    <li style=\"padding-left:15px\">WebEnabled: "));
            System.Web.UI.WebControls.Label @__ctrl13 = this.@__BuildControllblWebEnabled();
            @__parser.AddParsedSubObject(@__ctrl13);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">WebCapabilities: "));
            System.Web.UI.WebControls.Label @__ctrl14 = this.@__BuildControllblWebCapabilities();
            @__parser.AddParsedSubObject(@__ctrl14);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                         "));
            System.Web.UI.WebControls.Panel @__ctrl15 = this.@__BuildControlliteralCapabilities();
            @__parser.AddParsedSubObject(@__ctrl15);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("                                           \r\n                                    </li>\r\n                                </ul>\r\n                                <ul style=\"padding-left:0px; list-style-type:none\">"));
            System.Web.UI.WebControls.Label @__ctrl16 = this.@__BuildControlLabel32();
            @__parser.AddParsedSubObject(@__ctrl16);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    <li style=\"padding-left:15px\">IsPooled: "));
            System.Web.UI.WebControls.Label @__ctrl17 = this.@__BuildControllblIsPooled();
            @__parser.AddParsedSubObject(@__ctrl17);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">MaxInstances: "));
            System.Web.UI.WebControls.Label @__ctrl18 = this.@__BuildControllblMaxInstances();
            @__parser.AddParsedSubObject(@__ctrl18);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">MinInstances: "));
            System.Web.UI.WebControls.Label @__ctrl19 = this.@__BuildControllblMinInstances();
            @__parser.AddParsedSubObject(@__ctrl19);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">MaxUsageTime: "));
            System.Web.UI.WebControls.Label @__ctrl20 = this.@__BuildControllblMaxUsageTime();
            @__parser.AddParsedSubObject(@__ctrl20);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">MaxWaitTime: "));
            System.Web.UI.WebControls.Label @__ctrl21 = this.@__BuildControllblMaxWaitTime();
            @__parser.AddParsedSubObject(@__ctrl21);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                </ul>\r\n                                <ul style=\"padding-left:0px; list-style-type:none\">"));
            System.Web.UI.WebControls.Label @__ctrl22 = this.@__BuildControlLabel33();
            @__parser.AddParsedSubObject(@__ctrl22);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl23 = this.@__BuildControlLabel34();
            @__parser.AddParsedSubObject(@__ctrl23);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl24 = this.@__BuildControllblIsolationLevel();
            @__parser.AddParsedSubObject(@__ctrl24);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl25 = this.@__BuildControlLabel35();
            @__parser.AddParsedSubObject(@__ctrl25);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl26 = this.@__BuildControllblRecycleInterval();
            @__parser.AddParsedSubObject(@__ctrl26);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                    <li style=\"padding-left:15px\">"));
            System.Web.UI.WebControls.Label @__ctrl27 = this.@__BuildControlLabel36();
            @__parser.AddParsedSubObject(@__ctrl27);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" "));
            System.Web.UI.WebControls.Label @__ctrl28 = this.@__BuildControllblRecycleStartTime();
            @__parser.AddParsedSubObject(@__ctrl28);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</li>\r\n                                </ul>\r\n                            "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Prompt for the start choice, read from resource key StartServiceAutomatically. It is the
        /// first label in StartOptionsPanel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel37() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label37 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label37";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "StartServiceAutomatically"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Answer text read from resource key StartServiceNo. It is added before Label3, so the No
        /// text comes before the Yes text.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel2() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label2 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label2";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "StartServiceNo"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Answer text read from resource key StartServiceYes. It is the last label in
        /// StartOptionsPanel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel3() {
            System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Label();
            this.Label3 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "Label3";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "StartServiceYes"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Holds the start-on-finish prompt and its two answer labels in the order Label37, Label2,
        /// Label3. A line break and a non-breaking space come first. The panel sets TemplateControl
        /// because it is built inside the Summary content template.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlStartOptionsPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.StartOptionsPanel = @__ctrl;
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "StartOptionsPanel";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t<br />\r\n                                &nbsp;"));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel37();
            @__parser.AddParsedSubObject(@__ctrl1);
            // The start option markup between these labels came from the lost string resource: left blank.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControlLabel2();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Label @__ctrl3 = this.@__BuildControlLabel3();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("   \r\n                                        </td>\r\n                                    </tr>  \r\n                                </table>                          \r\n                            "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Content template for the Summary tab. It is a fixed 400 pixel high div with class
        /// managerWizardStep that holds the intro label, the summary panel and the start options.
        /// Each instantiation rebuilds this whole subtree and overwrites every summary field, from
        /// Label24 through StartOptionsPanel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControl__control24(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                      <div id=\"divMgrWizardStep\" style=\"height:400px;\" class=\"managerWizardStep\">\r\n                            "));
            System.Web.UI.WebControls.Label @__ctrl1 = this.@__BuildControlLabel24();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("<br /><br />\r\n                            "));
            System.Web.UI.WebControls.Panel @__ctrl2 = this.@__BuildControlpnlServiceSummaryPanel();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            "));
            System.Web.UI.WebControls.Panel @__ctrl3 = this.@__BuildControlStartOptionsPanel();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                        </div>\r\n                "));
        }
        
        /// <summary>
        /// Summary tab, index 6, the last panel. It has no user control; its content is the summary
        /// markup built by the content template above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabPanel @__BuildControlSummary() {
            AjaxControlToolkit.TabPanel @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabPanel();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.Summary = @__ctrl;
            @__ctrl.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control23));
            @__ctrl.ContentTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control24));
            @__ctrl.ID = "Summary";
            @__ctrl.OnClientClick = "ServiceWizard.ClickTab";
            return @__ctrl;
        }
        
        /// <summary>
        /// Wizard tab container. Its seven panels are added in the order General, Parameters,
        /// Capabilities, Pooling, Processes, Caching, Summary, and that order fixes each tab's
        /// index. CssClass is set after ApplyStyleSheetSkin, so the class wizardtab_xp wins over
        /// any skin value. Reordering the builder calls below changes tab indices that client
        /// script may rely on.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.TabContainer @__BuildControlServiceWizardTabContainer() {
            AjaxControlToolkit.TabContainer @__ctrl;
            @__ctrl = new AjaxControlToolkit.TabContainer();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.CssClass = "wizardtab_xp";
            this.ServiceWizardTabContainer = @__ctrl;
            @__ctrl.ID = "ServiceWizardTabContainer";
            // Names the browser function run after the active tab changes. This is separate from
            // each panel's OnClientClick, which fires on a header click.
            @__ctrl.OnClientActiveTabChanged = "ServiceWizard.WizardTabChanged";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl1 = this.@__BuildControlGeneral();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl2 = this.@__BuildControlParameters();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl3 = this.@__BuildControlCapabilities();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl4 = this.@__BuildControlPooling();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl5 = this.@__BuildControlProcesses();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl6 = this.@__BuildControlCaching();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
            AjaxControlToolkit.TabPanel @__ctrl7 = this.@__BuildControlSummary();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("            \r\n        "));
            return @__ctrl;
        }
        
        /// <summary>
        /// The Previous button starts hidden through its inline style. Its caption is read from
        /// resource key ButtonPrevious.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnPrevious() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnPrevious = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "btnPrevious";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ButtonPrevious"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// The Next button is visible from the start, with its caption read from ButtonNext. No
        /// OnClientClick is set here, so a click submits the form as a normal postback unless
        /// client script intervenes.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnNext() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnNext = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "btnNext";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ButtonNext"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// The Finish button gets neither Text nor OnClientClick here. It renders with an empty
        /// caption unless other code sets one.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnFinish() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnFinish = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "btnFinish";
            return @__ctrl;
        }
        
        /// <summary>
        /// The Cancel button runs ServiceWizard.CancelWizard() in the browser. The trailing return
        /// false cancels the button's default submit, so a click never posts the form back.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnCancel() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnCancel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "btnCancel";
            @__ctrl.OnClientClick = "ServiceWizard.CancelWizard();return false;";
            @__ctrl.Text = global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Cancel"), global::System.Globalization.CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden button that serves only as the target of browserModalDialogExtender. Because it
        /// is not displayed, the user cannot click it to open the popup; the popup has to be opened
        /// through the extender some other way.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlbtnBrowser() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.btnBrowser = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "btnBrowser";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// White popup panel for the file browser. It starts hidden and holds only whitespace, so
        /// whatever it shows has to be added to it later. Its ID must match the extender's
        /// PopupControlID.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlbrowserPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.browserPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "browserPanel";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.BackColor = global::System.Drawing.Color.White;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        \r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Shows browserPanel as a modal popup targeted at btnBrowser. Both IDs are matched as
        /// strings, so renaming either control requires changing them here. X and Y set the popup's
        /// position to 120 and 25 pixels instead of centring it. BackgroundCssClass styles the
        /// overlay behind the popup.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlbrowserModalDialogExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.browserModalDialogExtender = @__ctrl;
            @__ctrl.ID = "browserModalDialogExtender";
            @__ctrl.X = 120;
            @__ctrl.Y = 25;
            @__ctrl.TargetControlID = "btnBrowser";
            @__ctrl.PopupControlID = "browserPanel";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden target button for the second popup, sldBrowserModalDialogExtender. It works the
        /// same way as btnBrowser.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Button @__BuildControlsldBrowserBtn() {
            System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Button();
            this.sldBrowserBtn = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "sldBrowserBtn";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        /// Second white popup panel. It starts hidden and empty, like browserPanel.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.WebControls.Panel @__BuildControlsldBrowserPanel() {
            System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Panel();
            this.sldBrowserPanel = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            @__ctrl.ID = "sldBrowserPanel";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            @__ctrl.BackColor = global::System.Drawing.Color.White;
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        \r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Second modal popup, matched to sldBrowserBtn and sldBrowserPanel by ID. It sits at X 120
        /// like the first popup but at Y 75, 50 pixels lower.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private AjaxControlToolkit.ModalPopupExtender @__BuildControlsldBrowserModalDialogExtender() {
            AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new AjaxControlToolkit.ModalPopupExtender();
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            this.sldBrowserModalDialogExtender = @__ctrl;
            @__ctrl.ID = "sldBrowserModalDialogExtender";
            @__ctrl.X = 120;
            @__ctrl.Y = 75;
            @__ctrl.TargetControlID = "sldBrowserBtn";
            @__ctrl.PopupControlID = "sldBrowserPanel";
            @__ctrl.BackgroundCssClass = "modalBackClass";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the server form, and its child order is the render order. ScriptManager1 comes
        /// first, then the thirteen hidden callback buttons, then the wizard div with the tab
        /// container and the navigation buttons. Last come the two popup groups, each a target
        /// button, a panel and the extender that links them. Every control that posts data or
        /// raises a callback sits inside this form.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlform1() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            this.form1 = @__ctrl;
            @__ctrl.ID = "form1";
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            System.Web.UI.ScriptManager @__ctrl1 = this.@__BuildControlScriptManager1();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl2 = this.@__BuildControlbtnChangeServiceType();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl3 = this.@__BuildControlbtnChangeServiceOption();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl4 = this.@__BuildControlbtnRetrieveMapDataFrames();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl5 = this.@__BuildControlbtnRetrieveMapActiveDataFrame();
            @__parser.AddParsedSubObject(@__ctrl5);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl6 = this.@__BuildControlbtnLoadSaveConfigurator();
            @__parser.AddParsedSubObject(@__ctrl6);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl7 = this.@__BuildControlbtnValidateServiceName();
            @__parser.AddParsedSubObject(@__ctrl7);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl8 = this.@__BuildControlbtnValidateResourceBeforeNext();
            @__parser.AddParsedSubObject(@__ctrl8);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl9 = this.@__BuildControlbtnValidateResourceBeforeFinish();
            @__parser.AddParsedSubObject(@__ctrl9);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl10 = this.@__BuildControlbtnValidateResourceOnEditBeforeChangeTab();
            @__parser.AddParsedSubObject(@__ctrl10);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl11 = this.@__BuildControlbtnFinishWizard();
            @__parser.AddParsedSubObject(@__ctrl11);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl12 = this.@__BuildControlbtnGetServiceSummary();
            @__parser.AddParsedSubObject(@__ctrl12);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl13 = this.@__BuildControlbtnGetTilingSchemeInfo();
            @__parser.AddParsedSubObject(@__ctrl13);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton @__ctrl14 = this.@__BuildControlbtnGetSuggestedScaleLevels();
            @__parser.AddParsedSubObject(@__ctrl14);
            // This literal opens the divServiceWizard div with its padding. The tab container and
            // the navigation buttons that follow all render inside it.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("    \r\n    \r\n    <div id=\"divServiceWizard\" style=\"padding-left:15px; padding-right: 10px\">\r\n        "));
            AjaxControlToolkit.TabContainer @__ctrl15 = this.@__BuildControlServiceWizardTabContainer();
            @__parser.AddParsedSubObject(@__ctrl15);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            System.Web.UI.WebControls.Button @__ctrl16 = this.@__BuildControlbtnPrevious();
            @__parser.AddParsedSubObject(@__ctrl16);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("        \r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl17 = this.@__BuildControlbtnNext();
            @__parser.AddParsedSubObject(@__ctrl17);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl18 = this.@__BuildControlbtnFinish();
            @__parser.AddParsedSubObject(@__ctrl18);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                    "));
            System.Web.UI.WebControls.Button @__ctrl19 = this.@__BuildControlbtnCancel();
            @__parser.AddParsedSubObject(@__ctrl19);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("        \r\n                 </td>\r\n            </tr>\r\n        </table>\r\n    </div>    \r\n    \r\n    "));
            System.Web.UI.WebControls.Button @__ctrl20 = this.@__BuildControlbtnBrowser();
            @__parser.AddParsedSubObject(@__ctrl20);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl21 = this.@__BuildControlbrowserPanel();
            @__parser.AddParsedSubObject(@__ctrl21);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl22 = this.@__BuildControlbrowserModalDialogExtender();
            @__parser.AddParsedSubObject(@__ctrl22);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n    "));
            System.Web.UI.WebControls.Button @__ctrl23 = this.@__BuildControlsldBrowserBtn();
            @__parser.AddParsedSubObject(@__ctrl23);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(" \r\n    "));
            System.Web.UI.WebControls.Panel @__ctrl24 = this.@__BuildControlsldBrowserPanel();
            @__parser.AddParsedSubObject(@__ctrl24);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n    "));
            AjaxControlToolkit.ModalPopupExtender @__ctrl25 = this.@__BuildControlsldBrowserModalDialogExtender();
            @__parser.AddParsedSubObject(@__ctrl25);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n    \r\n    \r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the whole page. The theme is set and InitializeCulture runs before any child
        /// builder. Every resource-backed label text is read when its control is built, so this
        /// order makes that text follow the request culture. The page then gets the doctype and
        /// html markup, the head, a body whose onload calls ServiceWizard.OnPageLoad(), and the
        /// form.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(modules_services_servicewizard_aspx @__ctrl) {
            // Page.Theme can only be assigned before PreInit completes. FrameworkInitialize runs
            // earlier than that, so this assignment is accepted.
            @__ctrl.Theme = "SiteBuilder";
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r\n"));
            System.Web.UI.HtmlControls.HtmlHead @__ctrl1 = this.@__BuildControl__control2();
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body onload=\"ServiceWizard.OnPageLoad();\">\r\n    "));
            System.Web.UI.HtmlControls.HtmlForm @__ctrl2 = this.@__BuildControlform1();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n</html>\r\n"));
        }
        
        /// <summary>
        /// Called by the page framework when the page is set up. The base runs first, then the
        /// control tree is built, then the shared dependency list is attached. Moving the
        /// dependency call before the tree build or dropping it would not change the rendered
        /// controls.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.modules_services_servicewizard_aspx.@__fileDependencies);
            // ValidateInput switches on ASP.NET request validation, which checks form, query
            // string and cookie values as they are read. Values that look like markup cause an
            // exception instead of reaching the handlers.
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// Returns a fixed value that identifies this page type. The page framework checks it when
        /// it loads view state, so if the value changes, view state saved under the old value no
        /// longer matches this page.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return 298996122;
        }
        
        /// <summary>
        /// IHttpHandler entry point. It passes the context straight to the base Page pipeline,
        /// which drives FrameworkInitialize and the rest of the page life cycle.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
