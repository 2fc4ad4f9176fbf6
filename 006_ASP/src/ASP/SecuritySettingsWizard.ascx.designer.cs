namespace ASP {
    
    
    public class modules_security_wizard_securitysettingswizard_ascx: Modules_Security_Wizard_SecuritySettingsWizard {
        
        public modules_security_wizard_securitysettingswizard_ascx() {
            this.AppRelativeVirtualPath = "~/Modules/Security/Wizard/SecuritySettingsWizard.ascx";
        }
        
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            BuildControlTree();
        }
        
        private string GetManagerResource(string key) {
            return System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", key), System.Globalization.CultureInfo.CurrentCulture);
        }
        
        private void BuildControlTree() {
            this.Controls.Add(BuildLaunchUnAuthorizedDialogButton());
            this.Controls.Add(new System.Web.UI.LiteralControl("\r\n"));
            this.Controls.Add(BuildLaunchSecuritySettingsWizardButton());
            this.Controls.Add(new System.Web.UI.LiteralControl("\r\n"));
            this.Controls.Add(BuildFinishWizardButton());
            this.Controls.Add(new System.Web.UI.LiteralControl("            \r\n\r\n"));
            this.Controls.Add(BuildSecuritySettingsWizardPanel());
            this.Controls.Add(new System.Web.UI.LiteralControl("\r\n\r\n"));
            this.Controls.Add(BuildWarningDialogPanel());
            this.Controls.Add(new System.Web.UI.LiteralControl("\r\n             \r\n "));
            this.Controls.Add(BuildLaunchUnAuthorizedModalPopupExtender());
            this.Controls.Add(new System.Web.UI.LiteralControl("\r\n\r\n"));
            this.Controls.Add(BuildLaunchSecuritySettingsWizardExtender());
            this.Controls.Add(new System.Web.UI.LiteralControl("\r\n    \r\n"));
        }
        
        #region Hidden launch buttons
        
        private System.Web.UI.WebControls.Button BuildLaunchUnAuthorizedDialogButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnLaunchUnAuthorizedDialog = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnLaunchUnAuthorizedDialog";
            button.Attributes["style"] = "display:none";
            return button;
        }
        
        private System.Web.UI.WebControls.Button BuildLaunchSecuritySettingsWizardButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnLaunchSecuritySettingsWizard = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnLaunchSecuritySettingsWizard";
            button.Attributes["style"] = "display:none";
            return button;
        }
        
        private global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton BuildFinishWizardButton() {
            global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton button = new global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            btnFinishWizard = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnFinishWizard";
            button.CallbackArgumentsJavaScript = "'securityinfo='+SecurityWizard.SecurityInfoJSON";
            ((System.Web.UI.IAttributeAccessor)button).SetAttribute("style", "display:none");
            button.Clicked += new global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(FinishWizard);
            return button;
        }
        
        #endregion
        
        #region Security settings wizard
        
        private System.Web.UI.WebControls.Panel BuildSecuritySettingsWizardPanel() {
            System.Web.UI.WebControls.Panel panel = new System.Web.UI.WebControls.Panel();
            SecuritySettingsWizard = panel;
            panel.ApplyStyleSheetSkin(this.Page);
            panel.ID = "SecuritySettingsWizard";
            panel.BackColor = System.Drawing.Color.White;
            panel.Attributes["style"] = "display:none";
            panel.Width = System.Web.UI.WebControls.Unit.Pixel(550);
            panel.Height = System.Web.UI.WebControls.Unit.Pixel(542);
            panel.ScrollBars = System.Web.UI.WebControls.ScrollBars.Auto;
            panel.DefaultButton = "btnNext";
            panel.Controls.Add(new System.Web.UI.LiteralControl("                                        \r\n"));
            panel.Controls.Add(BuildSqlSettingsTable());
            panel.Controls.Add(new System.Web.UI.LiteralControl("                                       \r\n"));
            return panel;
        }
        
        private System.Web.UI.HtmlControls.HtmlTable BuildSqlSettingsTable() {
            System.Web.UI.HtmlControls.HtmlTable table = new System.Web.UI.HtmlControls.HtmlTable();
            tblSqlSettings = table;
            table.ID = "tblSqlSettings";
            table.Attributes["class"] = "dataEntryTable";
            table.CellPadding = 0;
            table.Attributes["style"] = "height:540px;border-style:solid";
            table.Rows.Add(BuildWizardHeaderRow());
            table.Rows.Add(BuildWizardPagesRow());
            table.Rows.Add(BuildWizardErrorRow());
            table.Rows.Add(BuildWizardButtonsRow());
            return table;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWizardHeaderRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            row.Attributes["class"] = "modalDialogHeaderRow";
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Controls.Add(new System.Web.UI.LiteralControl("      \r\n        <span id=\"lblHeader\" style=\"font-weight:bold\"></span>        \r\n    "));
            row.Cells.Add(cell);
            return row;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWizardPagesRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Controls.Add(new System.Web.UI.LiteralControl("   \r\n    <div id=\"page0\" style=\"height:445px;display:block;\">\r\n      "));
            cell.Controls.Add(BuildSecurityStoreType1());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    </div>\r\n    \r\n    <div id=\"page1\" style=\"height:445px;display:none;\">\r\n      "));
            cell.Controls.Add(BuildSqlSettings1());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    </div>\r\n    \r\n    <div id=\"page2\" style=\"height:445px;display:none;\">\r\n      "));
            cell.Controls.Add(BuildWindowsSettings1());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    </div>\r\n    \r\n    <div id=\"page3\" style=\"height:445px;display:none;\">\r\n      "));
            cell.Controls.Add(BuildAuthenticationSettings1());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    </div>\r\n    \r\n    <div id=\"page4\" style=\"height:445px;display:none;\">\r\n      "));
            cell.Controls.Add(BuildSMTPSettings1());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    </div>\r\n    \r\n    "));
            row.Cells.Add(cell);
            return row;
        }
        
        private modules_security_wizard_securitystoretype_ascx BuildSecurityStoreType1() {
            modules_security_wizard_securitystoretype_ascx control = new modules_security_wizard_securitystoretype_ascx();
            SecurityStoreType1 = control;
            control.InitializeAsUserControl(this.Page);
            control.ID = "SecurityStoreType1";
            return control;
        }
        
        private modules_security_wizard_securitysqlsettings_ascx BuildSqlSettings1() {
            modules_security_wizard_securitysqlsettings_ascx control = new modules_security_wizard_securitysqlsettings_ascx();
            SqlSettings1 = control;
            control.InitializeAsUserControl(this.Page);
            control.ID = "SqlSettings1";
            return control;
        }
        
        private modules_security_wizard_securitywindowssettings_ascx BuildWindowsSettings1() {
            modules_security_wizard_securitywindowssettings_ascx control = new modules_security_wizard_securitywindowssettings_ascx();
            WindowsSettings1 = control;
            control.InitializeAsUserControl(this.Page);
            control.ID = "WindowsSettings1";
            return control;
        }
        
        private modules_security_wizard_securitysettingsauthentication_ascx BuildAuthenticationSettings1() {
            modules_security_wizard_securitysettingsauthentication_ascx control = new modules_security_wizard_securitysettingsauthentication_ascx();
            AuthenticationSettings1 = control;
            control.InitializeAsUserControl(this.Page);
            control.ID = "AuthenticationSettings1";
            return control;
        }
        
        private modules_security_wizard_securitysmtpsettings_ascx BuildSMTPSettings1() {
            modules_security_wizard_securitysmtpsettings_ascx control = new modules_security_wizard_securitysmtpsettings_ascx();
            SMTPSettings1 = control;
            control.InitializeAsUserControl(this.Page);
            control.ID = "SMTPSettings1";
            return control;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWizardErrorRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n        <span id=\"wizardErrorMessage\" style=\"color:Red\"></span>\r\n    "));
            row.Cells.Add(cell);
            return row;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWizardButtonsRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Align = "right";
            cell.Attributes["style"] = "padding-right: 15px";
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n          "));
            cell.Controls.Add(BuildPreviousButton());
            cell.Controls.Add(new System.Web.UI.LiteralControl("        \r\n          "));
            cell.Controls.Add(BuildNextButton());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n          "));
            cell.Controls.Add(BuildFinishButton());
            cell.Controls.Add(new System.Web.UI.LiteralControl("          \r\n          "));
            cell.Controls.Add(BuildCancelButton());
            cell.Controls.Add(new System.Web.UI.LiteralControl("                  \r\n       "));
            row.Cells.Add(cell);
            return row;
        }
        
        private System.Web.UI.WebControls.Button BuildPreviousButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnPrevious = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnPrevious";
            button.OnClientClick = "SecurityWizard.OnWizardPrev();return false;";
            button.Attributes["style"] = "display:none";
            button.Text = GetManagerResource("ButtonBack");
            return button;
        }
        
        private System.Web.UI.WebControls.Button BuildNextButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnNext = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnNext";
            button.OnClientClick = "SecurityWizard.OnWizardNext();return false;";
            button.Text = GetManagerResource("ButtonNext");
            return button;
        }
        
        private System.Web.UI.WebControls.Button BuildFinishButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnFinish = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnFinish";
            button.OnClientClick = "SecurityWizard.OnWizardFinish();return false;";
            button.Text = GetManagerResource("Finish");
            return button;
        }
        
        private System.Web.UI.WebControls.Button BuildCancelButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnCancel = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnCancel";
            button.OnClientClick = "SecurityWizard.HideSecuritySettingsWizard();return false;";
            button.Text = GetManagerResource("Cancel");
            return button;
        }
        
        #endregion
        
        #region Warning dialog
        
        private System.Web.UI.WebControls.Panel BuildWarningDialogPanel() {
            System.Web.UI.WebControls.Panel panel = new System.Web.UI.WebControls.Panel();
            WarningDialog = panel;
            panel.ApplyStyleSheetSkin(this.Page);
            panel.ID = "WarningDialog";
            panel.BackColor = System.Drawing.Color.White;
            panel.Attributes["style"] = "display:none";
            panel.DefaultButton = "btnOk1";
            panel.Controls.Add(new System.Web.UI.LiteralControl("                      \r\n"));
            panel.Controls.Add(BuildWarningTable());
            panel.Controls.Add(new System.Web.UI.LiteralControl("\r\n"));
            return panel;
        }
        
        private System.Web.UI.HtmlControls.HtmlTable BuildWarningTable() {
            System.Web.UI.HtmlControls.HtmlTable table = new System.Web.UI.HtmlControls.HtmlTable();
            Table1 = table;
            table.ID = "Table1";
            table.CellPadding = 0;
            table.Attributes["class"] = "dataEntryTable";
            table.Attributes["style"] = "width:477px;border-style:solid";
            table.Rows.Add(BuildWarningHeaderRow());
            table.Rows.Add(BuildWarningMessageRow());
            table.Rows.Add(BuildWarningButtonsRow());
            return table;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWarningHeaderRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            row.Attributes["class"] = "modalDialogHeaderRow";
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Attributes["style"] = "width: 200px";
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    "));
            cell.Controls.Add(BuildWarningImage());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    "));
            cell.Controls.Add(BuildWarningLabel());
            cell.Controls.Add(new System.Web.UI.LiteralControl("    \r\n  "));
            row.Cells.Add(cell);
            return row;
        }
        
        private System.Web.UI.WebControls.Image BuildWarningImage() {
            System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
            Image1 = image;
            image.ApplyStyleSheetSkin(this.Page);
            image.ID = "Image1";
            image.Attributes["style"] = "vertical-align:middle;";
            image.ImageUrl = "~/Framework/images/msgwarning.gif";
            return image;
        }
        
        private System.Web.UI.WebControls.Label BuildWarningLabel() {
            System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();
            Label3 = label;
            label.ApplyStyleSheetSkin(this.Page);
            label.ID = "Label3";
            label.Font.Bold = true;
            label.Text = GetManagerResource("Warning");
            return label;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWarningMessageRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Attributes["style"] = "width: 200px";
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    "));
            cell.Controls.Add(BuildUnAuthorizedMessageLabel());
            cell.Controls.Add(new System.Web.UI.LiteralControl("    \r\n  "));
            row.Cells.Add(cell);
            return row;
        }
        
        private System.Web.UI.WebControls.Label BuildUnAuthorizedMessageLabel() {
            System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();
            Label2 = label;
            label.ApplyStyleSheetSkin(this.Page);
            label.ID = "Label2";
            label.Width = System.Web.UI.WebControls.Unit.Pixel(450);
            label.Text = GetManagerResource("SecurityUnAuthorized");
            return label;
        }
        
        private System.Web.UI.HtmlControls.HtmlTableRow BuildWarningButtonsRow() {
            System.Web.UI.HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            System.Web.UI.HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell("td");
            cell.Align = "right";
            cell.ColSpan = 2;
            cell.Attributes["style"] = "padding-right: 20px;";
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    "));
            cell.Controls.Add(BuildWarningOkButton());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n    "));
            cell.Controls.Add(BuildWarningCancelButton());
            cell.Controls.Add(new System.Web.UI.LiteralControl("\r\n  "));
            row.Cells.Add(cell);
            return row;
        }
        
        private System.Web.UI.WebControls.Button BuildWarningOkButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnOk1 = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnOk1";
            button.CssClass = "button";
            button.Text = GetManagerResource("Ok");
            return button;
        }
        
        private System.Web.UI.WebControls.Button BuildWarningCancelButton() {
            System.Web.UI.WebControls.Button button = new System.Web.UI.WebControls.Button();
            btnCancel1 = button;
            button.ApplyStyleSheetSkin(this.Page);
            button.ID = "btnCancel1";
            button.CssClass = "button";
            button.Text = GetManagerResource("Cancel");
            return button;
        }
        
        #endregion
        
        #region Modal popup extenders
        
        private global::AjaxControlToolkit.ModalPopupExtender BuildLaunchUnAuthorizedModalPopupExtender() {
            global::AjaxControlToolkit.ModalPopupExtender extender = new global::AjaxControlToolkit.ModalPopupExtender();
            LaunchUnAuthorizedModalPopupExtender = extender;
            extender.ApplyStyleSheetSkin(this.Page);
            extender.ID = "LaunchUnAuthorizedModalPopupExtender";
            extender.BackgroundCssClass = "modalBackClass";
            extender.CancelControlID = "btnCancel1";
            extender.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            extender.OkControlID = "btnOk1";
            extender.OnOkScript = "top.ManagerApplication.StopModalPopUp();";
            extender.X = 20;
            extender.Y = 30;
            extender.TargetControlID = "btnLaunchUnAuthorizedDialog";
            extender.PopupControlID = "WarningDialog";
            return extender;
        }
        
        private global::AjaxControlToolkit.ModalPopupExtender BuildLaunchSecuritySettingsWizardExtender() {
            global::AjaxControlToolkit.ModalPopupExtender extender = new global::AjaxControlToolkit.ModalPopupExtender();
            LaunchSecuritySettingsWizard = extender;
            extender.ApplyStyleSheetSkin(this.Page);
            extender.ID = "LaunchSecuritySettingsWizard";
            extender.BackgroundCssClass = "modalBackClass";
            extender.CancelControlID = "btnCancel";
            extender.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            extender.OkControlID = "btnCancel";
            extender.X = 0;
            extender.Y = 0;
            extender.TargetControlID = "btnLaunchSecuritySettingsWizard";
            extender.PopupControlID = "SecuritySettingsWizard";
            return extender;
        }
        
        #endregion
    }
}
