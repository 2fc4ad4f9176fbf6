/*
 * Builds the OGC services page's server control tree and wires it to the code-behind class it
 * derives from. The constructor fills three static fields the first time the type is constructed,
 * and later instances skip that step. FrameworkInitialize then calls __BuildControlTree, which
 * sets the theme and culture and lays out the document from literal markup plus a head and a form
 * subtree, each made by its own builder method. Builders that create named controls store them in
 * the base class's fields, so the code-behind Page_Load can read ddlServiceType. After the tree is
 * built, the stored file dependencies are attached and request validation is switched on.
 */
namespace ASP {
    using System;
    
    
    /// <summary>
    /// Gets its members and event handlers, including the ddlServiceType field and Page_Load, from
    /// the code-behind base class, and adds only tree construction and page-framework overrides.
    /// </summary>
    public class modules_applications_nonsitebuilder_ogcservices_aspx : global::Modules_Applications_NonSiteBuilder_OGCServices, System.Web.IHttpHandler {
        
        /// <summary>
        /// Static, so it is shared by every instance in the application domain; it is false only
        /// until the first constructor finishes the one-time setup below.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__stringResource;
        
        /// <summary>
        /// Holds the wrapped form of the two dependency paths; it is filled once in the constructor
        /// and handed to AddWrappedFileDependencies on every request.
        /// </summary>
        private static object @__fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public modules_applications_nonsitebuilder_ogcservices_aspx() {
            string[] dependencies;
            // Set on each instance, outside the static guard, because the virtual path belongs to
            // the page object and not to the type.
            this.AppRelativeVirtualPath = "~/Modules/Applications/NonSiteBuilder/OGCServices.aspx";
            // Only the first instance takes this branch; every later instance reuses the static
            // values it leaves behind.
            if ((global::ASP.modules_applications_nonsitebuilder_ogcservices_aspx.@__initialized == false)) {
                global::ASP.modules_applications_nonsitebuilder_ogcservices_aspx.@__stringResource = null; // the page's string resource (its static HTML) is lost: there is none to read
                // Lists two paths, the page markup and its code-behind file, so a change to either
                // one is tracked as a dependency of this page.
                dependencies = new string [2];
                dependencies[0] = "~/Modules/Applications/NonSiteBuilder/OGCServices.aspx";
                dependencies[1] = "~/Modules/Applications/NonSiteBuilder/OGCServices.aspx.cs";
                // Stores the list in the framework's wrapped form, so FrameworkInitialize can pass
                // it back unchanged on each request.
                global::ASP.modules_applications_nonsitebuilder_ogcservices_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.modules_applications_nonsitebuilder_ogcservices_aspx.@__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTitle @__BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl;
            #line 18 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
            
            #line default
            #line hidden
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line 18 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("Untitled Page"));
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlHead @__BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            #line 18 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            
            #line default
            #line hidden
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line 18 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.HtmlControls.HtmlTitle @__ctrl1 = this.@__BuildControl__control3();
            
            #line default
            #line hidden
            
            #line 18 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl1);
            
            #line default
            #line hidden
            
            #line 18 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Loads OGCServicesUIManager.js relative to this page's folder; both the body onload
            // handler and the dropdown's onchange handler call into the object that script
            // defines, so they need it loaded first.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    <script type=\"text/javascript\" src=\"javascript/OGCServicesUIManager.js\"></" +
                        "script>\r\n"));
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.ScriptManager @__BuildControlScriptManager1() {
            System.Web.UI.ScriptManager @__ctrl;
            #line 21 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.ScriptManager();
            
            #line default
            #line hidden
            #line 21 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Puts the new control in the base class field so code-behind can reach it by name;
            // each builder that creates a named control does the same before returning it.
            this.ScriptManager1 = @__ctrl;
            
            #line default
            #line hidden
            #line 21 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "ScriptManager1";
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblOGCDescription() {
            System.Web.UI.WebControls.Label @__ctrl;
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.Label();
            
            #line default
            #line hidden
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.lblOGCDescription = @__ctrl;
            
            #line default
            #line hidden
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // The stylesheet skin is applied before Text is assigned, so the resource text set
            // below takes the place of any Text a skin supplies.
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            
            #line default
            #line hidden
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "lblOGCDescription";
            
            #line default
            #line hidden
            
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Convert.ToString returns an empty string when the resource lookup yields null, so a
            // missing key leaves the label blank and does not throw here.
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "OGCHeaderText"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControllblShow() {
            System.Web.UI.WebControls.Label @__ctrl;
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.Label();
            
            #line default
            #line hidden
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.lblShow = @__ctrl;
            
            #line default
            #line hidden
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            
            #line default
            #line hidden
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "lblShow";
            
            #line default
            #line hidden
            
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "ShowPrompt"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ListItem @__BuildControl__control5() {
            System.Web.UI.WebControls.ListItem @__ctrl;
            #line 71 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.ListItem();
            
            #line default
            #line hidden
            
            #line 71 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // The code-behind Page_Load compares the selected value against this exact string to
            // choose CreateWMSService.aspx, so the two must stay identical.
            @__ctrl.Value = "WMSServer";
            
            #line default
            #line hidden
            
            #line 71 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "WMSOption"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ListItem @__BuildControl__control6() {
            System.Web.UI.WebControls.ListItem @__ctrl;
            #line 72 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.ListItem();
            
            #line default
            #line hidden
            
            #line 72 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Matched by the code-behind against the literal "WFSServer" to redirect to
            // CreateWFSService.aspx.
            @__ctrl.Value = "WFSServer";
            
            #line default
            #line hidden
            
            #line 72 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "WFSOption"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.ListItem @__BuildControl__control7() {
            System.Web.UI.WebControls.ListItem @__ctrl;
            #line 73 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.ListItem();
            
            #line default
            #line hidden
            
            #line 73 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Matched by the code-behind against the literal "WCSServer" to redirect to
            // CreateWCSService.aspx.
            @__ctrl.Value = "WCSServer";
            
            #line default
            #line hidden
            
            #line 73 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "WCSOption"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControl__control4(System.Web.UI.WebControls.ListItemCollection @__ctrl) {
            #line 70 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            System.Web.UI.WebControls.ListItem @__ctrl1 = this.@__BuildControl__control5();
            
            #line default
            #line hidden
            
            #line 70 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Add(@__ctrl1);
            
            #line default
            #line hidden
            #line 72 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            System.Web.UI.WebControls.ListItem @__ctrl2 = this.@__BuildControl__control6();
            
            #line default
            #line hidden
            
            #line 72 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Add(@__ctrl2);
            
            #line default
            #line hidden
            #line 73 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            System.Web.UI.WebControls.ListItem @__ctrl3 = this.@__BuildControl__control7();
            
            #line default
            #line hidden
            
            #line 73 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Add(@__ctrl3);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.DropDownList @__BuildControlddlServiceType() {
            System.Web.UI.WebControls.DropDownList @__ctrl;
            #line 68 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.DropDownList();
            
            #line default
            #line hidden
            #line 68 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.ddlServiceType = @__ctrl;
            
            #line default
            #line hidden
            #line 68 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            
            #line default
            #line hidden
            #line 68 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "ddlServiceType";
            
            #line default
            #line hidden
            #line 69 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("onchange", "OGCServicesUIManager.OnCapabilityTypeChange(this);");
            
            #line default
            #line hidden
            #line 70 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Fills the dropdown's own Items collection in place instead of building a separate
            // list, so the three entries belong to this control from creation on.
            this.@__BuildControl__control4(@__ctrl.Items);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel1() {
            System.Web.UI.WebControls.Label @__ctrl;
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.Label();
            
            #line default
            #line hidden
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.Label1 = @__ctrl;
            
            #line default
            #line hidden
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            
            #line default
            #line hidden
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "Label1";
            
            #line default
            #line hidden
            
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "OGCColumn1"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel2() {
            System.Web.UI.WebControls.Label @__ctrl;
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.Label();
            
            #line default
            #line hidden
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.Label2 = @__ctrl;
            
            #line default
            #line hidden
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            
            #line default
            #line hidden
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "Label2";
            
            #line default
            #line hidden
            
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "Folder"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Label @__BuildControlLabel3() {
            System.Web.UI.WebControls.Label @__ctrl;
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.WebControls.Label();
            
            #line default
            #line hidden
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.Label3 = @__ctrl;
            
            #line default
            #line hidden
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ApplyStyleSheetSkin(((System.Web.UI.Page)(this)));
            
            #line default
            #line hidden
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "Label3";
            
            #line default
            #line hidden
            
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.Text = System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", "URL"), System.Globalization.CultureInfo.CurrentCulture);
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlform1() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            #line 54 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();
            
            #line default
            #line hidden
            #line 54 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            this.form1 = @__ctrl;
            
            #line default
            #line hidden
            #line 54 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__ctrl.ID = "form1";
            
            #line default
            #line hidden
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line 55 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            
            #line default
            #line hidden
            #line 56 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // The ScriptManager is the form's first server child, ahead of every other control the
            // form holds.
            global::System.Web.UI.ScriptManager @__ctrl1 = this.@__BuildControlScriptManager1();
            
            #line default
            #line hidden
            
            #line 56 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl1);
            
            #line default
            #line hidden
            
            #line 56 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Adds an empty literal at this position among the form's children; each empty literal
            // below likewise holds a place in the child order without writing any markup.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.WebControls.Label @__ctrl2 = this.@__BuildControllblOGCDescription();
            
            #line default
            #line hidden
            
            #line 57 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl2);
            
            #line default
            #line hidden
            
            #line 59 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.WebControls.Label @__ctrl3 = this.@__BuildControllblShow();
            
            #line default
            #line hidden
            
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl3);
            
            #line default
            #line hidden
            
            #line 65 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t\t\t\t\t\t\t\t\t"));
            
            #line default
            #line hidden
            #line 68 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.WebControls.DropDownList @__ctrl4 = this.@__BuildControlddlServiceType();
            
            #line default
            #line hidden
            
            #line 68 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl4);
            
            #line default
            #line hidden
            
            #line 74 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.WebControls.Label @__ctrl5 = this.@__BuildControlLabel1();
            
            #line default
            #line hidden
            
            #line 82 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl5);
            
            #line default
            #line hidden
            
            #line 81 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Closes the table cell holding Label1 and opens a 150px header cell, so Label2 is
            // rendered in the second column; the literal after Label2 opens a 450px cell for
            // Label3.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n\t\t\t\t\t\t\t\t\t\t\t\t<td style=\"width:150px;\" class=\"list-header\">"));
            
            #line default
            #line hidden
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.WebControls.Label @__ctrl6 = this.@__BuildControlLabel2();
            
            #line default
            #line hidden
            
            #line 100 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl6);
            
            #line default
            #line hidden
            
            #line 98 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("</td>\r\n\t\t\t\t\t\t\t\t\t\t\t\t<td style=\"width:450px;\" class=\"list-header\">"));
            
            #line default
            #line hidden
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.WebControls.Label @__ctrl7 = this.@__BuildControlLabel3();
            
            #line default
            #line hidden
            
            #line 110 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl7);
            
            #line default
            #line hidden
            
            #line 108 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(string.Empty));
            
            #line default
            #line hidden
            return @__ctrl;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(global::ASP.modules_applications_nonsitebuilder_ogcservices_aspx @__ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            
            #line 1 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            ((System.Web.UI.Page)@__ctrl).Theme = "SiteBuilder";
            
            #line default
            #line hidden
            
            #line 1 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Runs before any label or list item reads a resource, so every
            // GetGlobalResourceObject call below uses the culture chosen here.
            this.InitializeCulture();
            
            #line default
            #line hidden
            #line 1 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n\r\n"));
            
            #line default
            #line hidden
            #line 4 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r\n"));
            
            #line default
            #line hidden
            #line 16 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.HtmlControls.HtmlHead @__ctrl1 = this.@__BuildControl__control2();
            
            #line default
            #line hidden
            
            #line 16 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl1);
            
            #line default
            #line hidden
            
            #line 22 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // Opens the body with an onload handler that calls OGCServicesUIManager.OnPageLoad,
            // which relies on the script tag added in the head.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body onload=\"OGCServicesUIManager.OnPageLoad();\">\r\n    "));
            
            #line default
            #line hidden
            #line 54 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            global::System.Web.UI.HtmlControls.HtmlForm @__ctrl2 = this.@__BuildControlform1();
            
            #line default
            #line hidden
            
            #line 54 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            @__parser.AddParsedSubObject(@__ctrl2);
            
            #line default
            #line hidden
            
            #line 158 "/arcgis server/manager/modules/applications/nonsitebuilder/OGCServices.aspx"
            // In Firefox only, moves focus to the dropdown. $get('ddlServiceType') finds it
            // because the dropdown's closest naming container is the page, so its client ID is the
            // same as its server ID.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n<script type=\"text/javascript\" language=\"javascript\">    \r\n        " +
                        "if(Sys.Browser.agent == Sys.Browser.Firefox) // \r\n            $get(\'ddlSer" +
                        "viceType\').focus();\r\n </script>\r\n</html>\r\n"));
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // the string resource is lost (see above): there is no pointer to set.
            this.@__BuildControlTree(this);
            // Passes the list stored by the first constructor to the framework, so every request
            // registers the same two files.
            this.AddWrappedFileDependencies(global::ASP.modules_applications_nonsitebuilder_ogcservices_aspx.@__fileDependencies);
            // Turns on request validation for this request; form, query string and cookie values
            // are checked when they are first read, not at this point.
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -2014870093;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
