/*
 * Builds the control tree of the Default page in code rather than from parsed markup.
 * FrameworkInitialize calls BuildControlTree, which wraps a head and a form in literal doctype and
 * html text. BuildForm then calls the Build* helpers in document order, and each one appends its
 * control or text block to a parent through AddParsed. Every helper that creates a named control
 * also stores it in the matching protected field of Default, so base-class code reaches the same
 * instances that render. Label and literal texts come from the ManagerResources global resources
 * through ManagerResource, and the static fields are set by the first constructor and shared by
 * later instances.
 */
namespace ASP {

    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using AjaxControlToolkit;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls;

    /// <summary>
    /// Derives from the code-behind class Default, so the builders can fill its protected control
    /// fields and wire the click event to PollSOMForStatus, which must come from that base.
    /// IHttpHandler lets the runtime hand requests for the page to an instance directly.
    /// </summary>
    public class default_aspx : global::Default, IHttpHandler {

        /// <summary>
        /// Static, so one flag covers every instance in the AppDomain. Two constructors running at
        /// the same moment on first use may both enter the block, and each would assign the same
        /// values.
        /// </summary>
        private static bool initialized;
        private static object stringResource;
        /// <summary>
        /// Dependency list built once by the constructor and registered again on each instance in
        /// FrameworkInitialize.
        /// </summary>
        private static object fileDependencies;

        public default_aspx() {
            // Set on every instance, outside the one-time block, because it is per-instance state
            // rather than shared state.
            AppRelativeVirtualPath = "~/Default.aspx";
            if (!initialized) {
                // The page's string resource (its static HTML) is not part of the site: there is none to read.
                stringResource = null;
                // Names the markup file and its code-behind file, wrapped into the form that
                // AddWrappedFileDependencies accepts later.
                fileDependencies = GetWrappedFileDependencies(new string[] { "~/Default.aspx", "~/Default.aspx.cs" });
                initialized = true;
            }
        }

        /// <summary>
        /// Goes through IParserAccessor.AddParsedSubObject, the entry point the page parser uses,
        /// rather than Controls.Add. Each parent can therefore apply its own handling of parsed
        /// children, as HtmlTitle does for its text.
        /// </summary>
        private static void AddParsed(Control parent, object child) {
            ((IParserAccessor)parent).AddParsedSubObject(child);
        }

        private static void AddText(Control parent, string text) {
            // Wraps raw markup or whitespace in a LiteralControl, which renders verbatim at its
            // place in the tree.
            AddParsed(parent, new LiteralControl(text));
        }

        /// <summary>
        /// Offset and size picked a slice of the page's string resource, which is lost: the slice of
        /// static HTML is left blank, and the controls around it still work.
        /// </summary>
        private void AddResourceText(Control parent, int offset, int size) {
            AddParsed(parent, new LiteralControl(string.Empty));
        }

        private string ManagerResource(string key) {
            // Reads the key from ManagerResources for the current culture. Convert.ToString turns
            // a null result into an empty string, so an unknown key renders blank text instead of
            // throwing.
            return Convert.ToString(GetGlobalResourceObject("ManagerResources", key), CultureInfo.CurrentCulture);
        }

        private HtmlHead BuildHead() {
            HtmlHead head = new HtmlHead("head");
            // Each builder stores the new control in its base-class field before configuring it,
            // so that field refers to the instance that is rendered.
            Head1 = head;
            head.ID = "Head1";
            HtmlTitle title = new HtmlTitle();
            AddText(title, "ArcGIS Server Manager");
            AddParsed(head, title);
            return head;
        }

        private ScriptManager BuildScriptManager() {
            ScriptManager manager = new ScriptManager();
            ScriptManager1 = manager;
            manager.ID = "ScriptManager1";
            manager.Scripts.Add(new ScriptReference { Path = "~/Framework/javascript/pngfix.js" });
            manager.Scripts.Add(new ScriptReference { Path = "~/Framework/javascript/json.js" });
            manager.Scripts.Add(new ScriptReference { Path = "~/Framework/javascript/common.js" });
            manager.Scripts.Add(new ScriptReference { Path = "~/Framework/javascript/ManagerApplication.js" });
            return manager;
        }

        private CallbackButton BuildPollButton() {
            CallbackButton button = new CallbackButton();
            btnPollSOMForStatus = button;
            // The style-sheet skin is applied first, so every property assigned after this call
            // overrides what the skin supplies.
            button.ApplyStyleSheetSkin(this);
            button.ID = "btnPollSOMForStatus";
            ((IAttributeAccessor)button).SetAttribute("style", "display:none");
            button.Clicked += new CallbackButtonClickEventHandler(PollSOMForStatus);
            return button;
        }

        private Label BuildSkinnedLabel(string id, string resourceKey) {
            Label label = new Label();
            label.ApplyStyleSheetSkin(this);
            label.ID = id;
            // A null key leaves Text unset, as for lblServer and lblDateTime.
            if (resourceKey != null) {
                label.Text = ManagerResource(resourceKey);
            }
            return label;
        }

        private Literal BuildResourceLiteral(string id, string resourceKey) {
            Literal literal = new Literal();
            // A null id leaves the literal unnamed, as for the Help heading in the help panel,
            // which has no field.
            if (id != null) {
                literal.ID = id;
            }
            literal.Text = ManagerResource(resourceKey);
            return literal;
        }

        private HtmlAnchor BuildShowHelpLink() {
            HtmlAnchor anchor = new HtmlAnchor();
            ShowHelpLink = anchor;
            anchor.ID = "ShowHelpLink";
            anchor.Attributes["class"] = "text-link light";
            anchor.HRef = "";
            // An empty href would reload the current page, so onclick returns false to cancel that
            // navigation.
            anchor.Attributes["onclick"] = "return false;";
            AddText(anchor, "\r\n                                        ");
            Literal1 = BuildResourceLiteral("Literal1", "Help");
            AddParsed(anchor, Literal1);
            AddText(anchor, "                                \r\n                                    ");
            return anchor;
        }

        private LoginStatus BuildLoginStatus() {
            LoginStatus status = new LoginStatus();
            LoginStatus = status;
            status.ApplyStyleSheetSkin(this);
            status.ID = "LoginStatus";
            status.CssClass = "text-link light";
            status.LogoutText = ManagerResource("Logout");
            return status;
        }

        /// <summary>
        /// Template method for the pane header. It runs when the pane instantiates its header, not
        /// while BuildForm runs, so Literal4 is assigned to its field only at that point.
        /// </summary>
        private void BuildHomeHeader(Control container) {
            AddResourceText(container, 64374, 418);
            Literal home = new Literal();
            Literal4 = home;
            home.TemplateControl = this;
            home.ID = "Literal4";
            home.Text = ManagerResource("Home");
            AddParsed(container, home);
            AddResourceText(container, 64792, 306);
        }

        private void BuildHomeContent(Control container) {
            // The body is just an empty hidden div, so the Home pane shows a header and no visible
            // content.
            AddText(container, "\r\n                                <div class=\"accordionContent\" style=\"display:none\"></div>\r\n                            ");
        }

        private AccordionPane BuildHomeAccordion() {
            AccordionPane pane = new AccordionPane();
            HomeAccordion = pane;
            pane.ApplyStyleSheetSkin(this);
            // Both templates wrap the methods above in CompiledTemplateBuilder. The pane builds
            // their controls when it instantiates the templates, not when this method returns.
            pane.Header = new CompiledTemplateBuilder(new BuildTemplateMethod(BuildHomeHeader));
            pane.Content = new CompiledTemplateBuilder(new BuildTemplateMethod(BuildHomeContent));
            pane.ID = "HomeAccordion";
            return pane;
        }

        private Accordion BuildMenuAccordion() {
            Accordion accordion = new Accordion();
            MenuAccordion = accordion;
            accordion.ApplyStyleSheetSkin(this);
            accordion.ID = "MenuAccordion";
            // RequireOpenedPane stops the open pane from closing, and with only the Home pane
            // here, that pane stays open. SuppressHeaderPostbacks false leaves click handlers
            // inside headers working.
            accordion.RequireOpenedPane = true;
            accordion.SuppressHeaderPostbacks = false;
            accordion.Panes.Add(BuildHomeAccordion());
            return accordion;
        }

        private Panel BuildServerStatusPanel() {
            Panel panel = new Panel();
            ServerStatusPanel = panel;
            panel.ApplyStyleSheetSkin(this);
            // Keep this ID. BuildStatusExtender finds the panel through the string
            // ServerStatusPanel, not through a reference.
            panel.ID = "ServerStatusPanel";
            panel.CssClass = "nav-panel-div";
            AddText(panel, "                        \r\n        <div class=\"nonAccordionHeader\" id=\"AccordionHeader_ServerStatus\">\r\n            <table style=\"width:100%\">  \r\n                <tr>\r\n                    <td>\r\n                        ");
            Literal2 = BuildResourceLiteral("Literal2", "ServerStatusUCTitle");
            AddParsed(panel, Literal2);
            AddResourceText(panel, 65098, 608);
            Label2 = BuildSkinnedLabel("Label2", "NamePrompt");
            AddParsed(panel, Label2);
            AddText(panel, "</td>\r\n                        <td class=\"left-nav\" style=\"cursor: default\">\r\n                            ");
            lblServer = BuildSkinnedLabel("lblServer", null);
            AddParsed(panel, lblServer);
            AddText(panel, "\r\n                        </td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td class=\"left-nav\" style=\"cursor: default\">\r\n                            ");
            Label1 = BuildSkinnedLabel("Label1", "StatusPrompt");
            AddParsed(panel, Label1);
            AddResourceText(panel, 65706, 423);
            Label4 = BuildSkinnedLabel("Label4", "StartedPrompt");
            AddParsed(panel, Label4);
            AddResourceText(panel, 66129, 368);
            Label5 = BuildSkinnedLabel("Label5", "MessagesPrompt");
            AddParsed(panel, Label5);
            // The View Log link calls into ManagerApplication.js, which BuildScriptManager
            // registers. It returns false so its empty href never navigates.
            AddText(panel, "</td>\r\n                        <td class=\"left-nav\">\r\n                            <a id=\"ViewLogLink\" href=\"\" onclick=\"javascript:ManagerApplication.LoadPageForMenuItem('GISServer','ViewLogFiles', true);return false;\">\r\n                                ");
            Literal5 = BuildResourceLiteral("Literal5", "ServerStatusView");
            AddParsed(panel, Literal5);
            AddText(panel, "\r\n                             </a>            \r\n                        </td>\r\n                    </tr>\r\n                </table>\r\n            </div>                    \r\n        ");
            return panel;
        }

        private AlwaysVisibleControlExtender BuildStatusExtender() {
            AlwaysVisibleControlExtender extender = new AlwaysVisibleControlExtender();
            AlwaysVisibleControlExtender1 = extender;
            extender.ApplyStyleSheetSkin(this);
            extender.ID = "AlwaysVisibleControlExtender1";
            extender.HorizontalSide = HorizontalSide.Left;
            extender.VerticalSide = VerticalSide.Bottom;
            // Pins the panel to the bottom-left of the browser window, 10 pixels up from the
            // bottom edge. View state is off, so these values come from this code on each request.
            extender.VerticalOffset = 10;
            extender.TargetControlID = "ServerStatusPanel";
            extender.EnableViewState = false;
            return extender;
        }

        private HyperLink BuildBlankTargetLink(string id) {
            HyperLink link = new HyperLink();
            link.ApplyStyleSheetSkin(this);
            link.ID = id;
            // Opens the link in a new window or tab. No NavigateUrl is set here.
            link.Target = "_blank";
            return link;
        }

        private Button BuildCancelHelp() {
            Button button = new Button();
            CancelHelp = button;
            button.ApplyStyleSheetSkin(this);
            button.ID = "CancelHelp";
            // The client click returns false and UseSubmitBehavior is off, so this button never
            // posts back. It works only as the popup's CancelControlID.
            button.OnClientClick = "return false;";
            button.UseSubmitBehavior = false;
            button.Text = ManagerResource("Close");
            return button;
        }

        private Panel BuildHelpTopicsPanel() {
            Panel panel = new Panel();
            HelpTopicsPanel = panel;
            panel.ApplyStyleSheetSkin(this);
            panel.ID = "HelpTopicsPanel";
            panel.BackColor = Color.White;
            // display:none keeps the dialog hidden until HelpTopicsPopup shows it, and the white
            // BackColor makes it opaque over the popup's background.
            panel.Attributes["style"] = "display:none;";
            panel.EnableViewState = false;
            AddText(panel, "\r\n            <table style=\"width: 335px\">\r\n                    <tr>\r\n                        <td class=\"modalDialogHeaderRow\">\r\n                            ");
            AddParsed(panel, BuildResourceLiteral(null, "Help"));
            AddText(panel, "\r\n                        </td>\r\n                    </tr>    \r\n                    <tr>\r\n\t\t\t\t\t\t<td style=\"padding-left:3px; padding-top: 4px;\">\t\t\r\n\t\t\t\t\t\t\t");
            Literal3 = BuildResourceLiteral("Literal3", "HelpTopics");
            AddParsed(panel, Literal3);
            AddText(panel, "\r\n\t\t\t\t\t\t</td>\r\n                    </tr>               \r\n                    <tr>\r\n                        <td style=\"padding-left:20px\">        \t\t\t\t\t\t\t\r\n\t\t\t\t\t\t\t");
            // Nothing is added to this placeholder here. Controls placed in HelpTopicsSection at
            // run time render between the topics heading and the online-resources heading.
            PlaceHolder topics = new PlaceHolder();
            HelpTopicsSection = topics;
            topics.ID = "HelpTopicsSection";
            AddParsed(panel, topics);
            AddResourceText(panel, 66497, 440);
            Literal6 = BuildResourceLiteral("Literal6", "OnlineResources");
            AddParsed(panel, Literal6);
            AddText(panel, "\t                           \r\n\t\t\t\t\t\t</td>\r\n                    </tr>\r\n                    <tr>\r\n\t\t\t\t\t\t<td style=\"padding-left:20px\">        \t\t\t\t\t\t\t\r\n\t\t\t\t\t\t\t<table cellpadding=\"3\" cellspacing=\"3\">\r\n\t\t\t\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t\t\t\t<td>\r\n\t\t\t\t\t\t\t\t\t\t");
            ResourceCenterLink = BuildBlankTargetLink("ResourceCenterLink");
            AddParsed(panel, ResourceCenterLink);
            AddText(panel, "\t\r\n\t\t\t\t\t\t\t\t\t</td>\r\n\t\t\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t\t\t<tr>\r\n\t\t\t\t\t\t\t\t\t<td>\r\n\t\t\t\t\t\t\t\t\t\t");
            ContactLink = BuildBlankTargetLink("ContactLink");
            ContactLink.Text = ManagerResource("ContactESRI");
            AddParsed(panel, ContactLink);
            AddResourceText(panel, 66937, 567);
            Literal about = new Literal();
            AboutHelpLink = about;
            about.ID = "AboutHelpLink";
            about.Text = "About";
            AddParsed(panel, about);
            AddText(panel, "\r\n\t\t\t\t\t\t\t\t\t</td>\r\n\t\t\t\t\t\t\t\t\t<td align=\"right\">\r\n\t\t\t\t\t\t\t\t\t\t");
            AddParsed(panel, BuildCancelHelp());
            AddText(panel, "\r\n\t\t\t\t\t\t\t\t\t</td>\r\n\t\t\t\t\t\t\t\t</tr>\r\n\t\t\t\t\t\t\t</table>                            \r\n                        </td>\r\n                    </tr>                    \r\n                </table>\r\n        ");
            return panel;
        }

        private Button BuildDummyButton() {
            Button button = new Button();
            dummyBtnForExtender = button;
            button.ApplyStyleSheetSkin(this);
            button.ID = "dummyBtnForExtender";
            // Rendered but hidden, the button gives HelpTopicsPopup a target control, and no user
            // can click it.
            button.Attributes["style"] = "display:none";
            return button;
        }

        private ModalPopupExtender BuildHelpTopicsPopup() {
            ModalPopupExtender popup = new ModalPopupExtender();
            HelpTopicsPopup = popup;
            popup.ApplyStyleSheetSkin(this);
            popup.ID = "HelpTopicsPopup";
            popup.BackgroundCssClass = "modalBackClass";
            // CancelControlID, PopupControlID and TargetControlID are plain ID strings resolved at
            // run time. Renaming CancelHelp, HelpTopicsPanel or dummyBtnForExtender without
            // updating them here breaks the popup. OnCancelScript calls a ManagerApplication
            // function from the scripts BuildScriptManager registers.
            popup.CancelControlID = "CancelHelp";
            popup.OnCancelScript = "ManagerApplication._restoreSelectElementsForIE();return false;";
            popup.PopupControlID = "HelpTopicsPanel";
            popup.TargetControlID = "dummyBtnForExtender";
            return popup;
        }

        /// <summary>
        /// Children are appended in document order, so text blocks and controls interleave exactly
        /// as they render. The ScriptManager goes first because the toolkit extenders and the
        /// callback button added later need one on the page.
        /// </summary>
        private HtmlForm BuildForm() {
            HtmlForm form = new HtmlForm();
            form1 = form;
            form.ID = "form1";
            form.Attributes["style"] = "height:100%";
            AddText(form, "\r\n    ");
            AddParsed(form, BuildScriptManager());
            AddText(form, "     \r\n     ");
            AddParsed(form, BuildPollButton());
            AddResourceText(form, 67504, 320);
            Label3 = BuildSkinnedLabel("Label3", "LoggedInAs");
            AddParsed(form, Label3);
            AddText(form, "\r\n                                    ");
            LoginName loginName = new LoginName();
            LoginName1 = loginName;
            loginName.ApplyStyleSheetSkin(this);
            loginName.ID = "LoginName1";
            AddParsed(form, loginName);
            AddText(form, "\r\n                                    -\r\n                                    ");
            lblDateTime = BuildSkinnedLabel("lblDateTime", null);
            lblDateTime.Text = "";
            AddParsed(form, lblDateTime);
            AddResourceText(form, 67824, 304);
            AddParsed(form, BuildShowHelpLink());
            AddText(form, "                            \r\n                                    |\r\n                                    ");
            AddParsed(form, BuildLoginStatus());
            AddResourceText(form, 68128, 603);
            AddParsed(form, BuildMenuAccordion());
            AddResourceText(form, 68731, 972);
            AddParsed(form, BuildServerStatusPanel());
            AddText(form, "                    \r\n        \r\n        ");
            // Added after ServerStatusPanel, the control it targets by ID.
            AddParsed(form, BuildStatusExtender());
            AddResourceText(form, 69703, 387);
            AddParsed(form, BuildHelpTopicsPanel());
            AddText(form, "        \r\n        \r\n        ");
            AddParsed(form, BuildDummyButton());
            AddText(form, "\r\n        ");
            AddParsed(form, BuildHelpTopicsPopup());
            AddText(form, "                                                  \r\n        \r\n        \r\n        \r\n    ");
            return form;
        }

        private void BuildControlTree(default_aspx page) {
            // The theme is set before any control is added, because a page theme can only be
            // assigned early in the lifecycle. InitializeCulture runs before any ManagerResource
            // lookup, so the Build* methods read resources in the culture it settles.
            page.Theme = "SiteBuilder";
            InitializeCulture();
            AddText(page, "\r\n\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            AddParsed(page, BuildHead());
            AddText(page, "\r\n<body>\r\n    ");
            AddParsed(page, BuildForm());
            AddText(page, "\r\n</body>\r\n</html>\r\n");
        }

        protected override void FrameworkInitialize() {
            // The base setup runs first, then the whole tree is built, then the dependencies are
            // registered. ValidateInput comes last and marks the request collections for
            // validation, which then happens when they are read later in the lifecycle.
            base.FrameworkInitialize();
            // The page's string resource is lost (see AddResourceText), so there is no pointer to set.
            BuildControlTree(this);
            AddWrappedFileDependencies(fileDependencies);
            Request.ValidateInput();
        }

        public override int GetTypeHashCode() {
            // Returns a fixed constant that the runtime uses as this page type's hash, including
            // when checking posted view state. Changing it can make view state posted to the old
            // value fail.
            return 80653220;
        }

        public override void ProcessRequest(HttpContext context) {
            // Forwards to Page.ProcessRequest, which runs the full page lifecycle, including
            // FrameworkInitialize and so the tree building above.
            base.ProcessRequest(context);
        }
    }
}
