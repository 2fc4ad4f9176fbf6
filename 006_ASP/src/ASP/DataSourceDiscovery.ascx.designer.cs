namespace ASP {
    
    
    /// <summary>
    ///   Designer class for
    ///   Manager_Framework_DataSourceDiscovery
    /// </summary>
    public class framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx : global::Manager_Framework_DataSourceDiscovery {
        
        #region Private Static Fields
        
        /// <summary>
        ///   Whether we've been called before in any context.
        /// </summary>
        private static bool @__initialized;
        #endregion
        
        #region Constructors and Destructor
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx() {
            this.AppRelativeVirtualPath = "~/Framework/UserControls/DataSourceDiscovery/DataSourceDiscovery.ascx";
            if ((global::ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx.@__initialized == false)) {
                global::ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx.@__initialized = true;
            }
        }
        #endregion
        
        #region Control Fields
        
        /// <summary>
        ///   Builds the control _control3.
        /// </summary>
        /// <returns>
        ///   The built control.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.ScriptReference @____BuildControl__control3() {
            global::System.Web.UI.ScriptReference @__ctrl;
            @__ctrl = new global::System.Web.UI.ScriptReference();
            @__ctrl.Path = "~/Framework/javascript/ESRI.ADF.UI.ServicesBrowser.js";
            return @__ctrl;
        }
        
        /// <summary>
        ///   Builds the control _control4.
        /// </summary>
        /// <returns>
        ///   The built control.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.ScriptReference @____BuildControl__control4() {
            global::System.Web.UI.ScriptReference @__ctrl;
            @__ctrl = new global::System.Web.UI.ScriptReference();
            @__ctrl.Path = "~/Framework/javascript/DataSourceDiscovery.js";
            return @__ctrl;
        }
        
        /// <summary>
        ///   Builds the control _control2.
        /// </summary>
        /// <param name="__ctrl">
        ///   The __ctrl.</param>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @____BuildControl__control2(global::System.Web.UI.ScriptReferenceCollection @__ctrl) {
            global::System.Web.UI.ScriptReference @__ctrl1;
            @__ctrl1 = this.@____BuildControl__control3();
            @__ctrl.Add(@__ctrl1);
            global::System.Web.UI.ScriptReference @__ctrl2;
            @__ctrl2 = this.@____BuildControl__control4();
            @__ctrl.Add(@__ctrl2);
        }
        
        /// <summary>
        ///   Builds control ScriptManagerProxy1.
        /// </summary>
        /// <returns>
        ///   The built control.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.ScriptManagerProxy @__BuildControlScriptManagerProxy1() {
            global::System.Web.UI.ScriptManagerProxy @__ctrl;
            @__ctrl = new global::System.Web.UI.ScriptManagerProxy();
            this.ScriptManagerProxy1 = @__ctrl;
            @__ctrl.ID = "ScriptManagerProxy1";
            this.@____BuildControl__control2(@__ctrl.Scripts);
            return @__ctrl;
        }
        
        /// <summary>
        ///   Builds control DataSourceDiscoveryDialog.
        /// </summary>
        /// <returns>
        ///   The built control.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Panel @__BuildControlDataSourceDiscoveryDialog() {
            global::System.Web.UI.WebControls.Panel @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Panel();
            this.DataSourceDiscoveryDialog = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.BackColor = System.Drawing.Color.White;
            @__ctrl.ID = "DataSourceDiscoveryDialog";
            ((global::System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new global::System.Web.UI.LiteralControl("    \r\n    \r\n"));
            return @__ctrl;
        }
        
        /// <summary>
        ///   Builds control btnLaunchDatasourceModalPopup.
        /// </summary>
        /// <returns>
        ///   The built control.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::System.Web.UI.WebControls.Button @__BuildControlbtnLaunchDatasourceModalPopup() {
            global::System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Button();
            this.btnLaunchDatasourceModalPopup = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "btnLaunchDatasourceModalPopup";
            @__ctrl.EnableViewState = false;
            ((global::System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "display:none");
            return @__ctrl;
        }
        
        /// <summary>
        ///   Builds control LaunchDatasourceModalPopupExtender.
        /// </summary>
        /// <returns>
        ///   The built control.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::AjaxControlToolkit.ModalPopupExtender @__BuildControlLaunchDatasourceModalPopupExtender() {
            global::AjaxControlToolkit.ModalPopupExtender @__ctrl;
            @__ctrl = new global::AjaxControlToolkit.ModalPopupExtender();
            this.LaunchDatasourceModalPopupExtender = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "LaunchDatasourceModalPopupExtender";
            @__ctrl.EnableViewState = false;
            @__ctrl.BackgroundCssClass = "modalBackClass";
            @__ctrl.X = 20;
            @__ctrl.Y = 0;
            @__ctrl.TargetControlID = "btnLaunchDatasourceModalPopup";
            @__ctrl.PopupControlID = "DataSourceDiscoveryDialog";
            return @__ctrl;
        }
        #endregion
        
        #region Initialization
        
        /// <summary>
        ///   Builds the control tree.
        /// </summary>
        /// <param name="__ctrl">
        ///   The __ctrl.</param>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.framework_usercontrols_datasourcediscovery_datasourcediscovery_ascx @__ctrl) {
            global::System.Web.UI.ScriptManagerProxy @__ctrl1;
            @__ctrl1 = this.@__BuildControlScriptManagerProxy1();
            global::System.Web.UI.IParserAccessor @__parser = ((global::System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            @__parser.AddParsedSubObject(new global::System.Web.UI.LiteralControl("\r\n\r\n"));
            global::System.Web.UI.WebControls.Panel @__ctrl2;
            @__ctrl2 = this.@__BuildControlDataSourceDiscoveryDialog();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new global::System.Web.UI.LiteralControl("    \r\n\r\n\r\n"));
            global::System.Web.UI.WebControls.Button @__ctrl3;
            @__ctrl3 = this.@__BuildControlbtnLaunchDatasourceModalPopup();
            @__parser.AddParsedSubObject(@__ctrl3);
            @__parser.AddParsedSubObject(new global::System.Web.UI.LiteralControl("\r\n"));
            global::AjaxControlToolkit.ModalPopupExtender @__ctrl4;
            @__ctrl4 = this.@__BuildControlLaunchDatasourceModalPopupExtender();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new global::System.Web.UI.LiteralControl("                                                                                    \r\n\r\n"));
        }
        
        /// <summary>
        ///   Initializes this page.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
        }
        #endregion
    }
}
