namespace ASP {
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using ESRI.ArcGIS.ADF.Web.Discovery;
    using ESRI.ArcGIS.ADF.Web.Display;
    using ESRI.ArcGIS.ADF.Web.DataSources;
    using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
    using ESRI.ArcGIS.ADF.Web.Authorization;
    using ESRI.ArcGIS.ADF.Web.DataSources.Geometry;
    using ESRI.ArcGIS.ADF.Web.Geometry;
    using ESRI.ArcGIS.ADF.Web.Utilities;
    using ESRI.ArcGIS.ADF.Web.Services;
    using ESRI.ArcGIS.ADF.Web.UI.WebControls;
    using ESRI.ArcGIS.ADF.WebForms;
    using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
    

    
    public class modules_security_usercontrols_enablesecurity_ascx : global::Modules_Security_UserControls_Permissionsl {

        public modules_security_usercontrols_enablesecurity_ascx() {
            this.AppRelativeVirtualPath = "~/Modules/Security/UserControls/EnableSecurity.ascx";
        }

        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();

            global::System.Web.UI.IParserAccessor parser = this;
            parser.AddParsedSubObject(BuildLaunchButton());
            parser.AddParsedSubObject(Literal("        \r\n    "));
            parser.AddParsedSubObject(BuildEnableSecurityDialog());
            parser.AddParsedSubObject(Literal("\r\n    \r\n    "));
            parser.AddParsedSubObject(BuildModalPopupExtender());
            parser.AddParsedSubObject(Literal("           \r\n    "));
        }

        private string GetResourceText(string key) {
            return global::System.Convert.ToString(this.GetGlobalResourceObject("ManagerResources", key), global::System.Globalization.CultureInfo.CurrentCulture);
        }

        private static global::System.Web.UI.LiteralControl Literal(string text) {
            return new global::System.Web.UI.LiteralControl(text);
        }

        private global::System.Web.UI.WebControls.Label BuildLabel(string id, string resourceKey) {
            global::System.Web.UI.WebControls.Label label = new global::System.Web.UI.WebControls.Label();
            label.ApplyStyleSheetSkin(this.Page);
            label.ID = id;
            label.Text = GetResourceText(resourceKey);
            return label;
        }

        private static global::System.Web.UI.HtmlControls.HtmlTableRow AddRow(global::System.Web.UI.HtmlControls.HtmlTable table, string cellStyle, params global::System.Web.UI.Control[] contents) {
            global::System.Web.UI.HtmlControls.HtmlTableRow row = new global::System.Web.UI.HtmlControls.HtmlTableRow();
            global::System.Web.UI.HtmlControls.HtmlTableCell cell = new global::System.Web.UI.HtmlControls.HtmlTableCell("td");
            if (cellStyle != null)
                cell.Attributes["style"] = cellStyle;

            global::System.Web.UI.IParserAccessor parser = cell;
            foreach (global::System.Web.UI.Control content in contents)
                parser.AddParsedSubObject(content);

            row.Cells.Add(cell);
            table.Rows.Add(row);
            return row;
        }

        private global::System.Web.UI.WebControls.Button BuildLaunchButton() {
            btnLaunchEnableSecurityModalPopup = new global::System.Web.UI.WebControls.Button();
            btnLaunchEnableSecurityModalPopup.ApplyStyleSheetSkin(this.Page);
            btnLaunchEnableSecurityModalPopup.ID = "btnLaunchEnableSecurityModalPopup";
            btnLaunchEnableSecurityModalPopup.Attributes["style"] = "display:none";
            return btnLaunchEnableSecurityModalPopup;
        }

        private global::System.Web.UI.HtmlControls.HtmlTable BuildTable() {
            Table1 = new global::System.Web.UI.HtmlControls.HtmlTable();
            Table1.ID = "Table1";
            Table1.CellPadding = 0;
            Table1.Attributes["class"] = "dataEntryTable";
            Table1.Attributes["style"] = "width:477px;border-style:solid";

            // header
            Label3 = BuildLabel("Label3", "SecurityEnable");
            Label3.Font.Bold = true;
            global::System.Web.UI.HtmlControls.HtmlTableRow headerRow = AddRow(Table1, "width: 200px",
                Literal("            \r\n            "), Label3, Literal("    \r\n          "));
            headerRow.Attributes["class"] = "modalDialogHeaderRow";

            // title
            Label7 = BuildLabel("Label7", "SecurityEnableTitle");
            Label7.Font.Bold = true;
            AddRow(Table1, null, Label7, Literal("<br />"));

            // messages
            Label2 = BuildLabel("Label2", "SecurityEnableMsg1");
            Label2.Width = global::System.Web.UI.WebControls.Unit.Pixel(450);
            AddRow(Table1, "width: 200px", Literal("\r\n            "), Label2, Literal("<br />   \r\n          "));

            Label1 = BuildLabel("Label1", "SecurityEnableMsg2");
            Label1.Width = global::System.Web.UI.WebControls.Unit.Pixel(450);
            AddRow(Table1, "width: 200px", Literal("\r\n            "), Label1, Literal("<br />\r\n          "));

            Label4 = BuildLabel("Label4", "SecurityEnableMsg3");
            Label4.Width = global::System.Web.UI.WebControls.Unit.Pixel(450);
            AddRow(Table1, "width: 200px", Literal("\r\n            "), Label4, Literal("<br />    \r\n          "));

            // buttons
            btnOk = new global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton();
            btnOk.ApplyStyleSheetSkin(this.Page);
            btnOk.ID = "btnOk";
            btnOk.CssClass = "button";
            btnOk.Width = global::System.Web.UI.WebControls.Unit.Pixel(175);
            btnOk.CallbackArgumentsJavaScript = "";
            btnOk.Text = GetResourceText("SecurityEnable");
            btnOk.Clicked += new global::ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler(EnableSecurity);

            btnCancel = new global::System.Web.UI.WebControls.Button();
            btnCancel.ApplyStyleSheetSkin(this.Page);
            btnCancel.ID = "btnCancel";
            btnCancel.CssClass = "button";
            btnCancel.Text = GetResourceText("Cancel");

            global::System.Web.UI.HtmlControls.HtmlTableRow buttonRow = AddRow(Table1, "padding-right: 20px;",
                Literal("\r\n            "), btnOk,
                Literal("                                                                      \r\n            "), btnCancel,
                Literal("\r\n          "));
            buttonRow.Cells[0].Align = "right";
            buttonRow.Cells[0].ColSpan = 2;

            return Table1;
        }

        private global::System.Web.UI.WebControls.Panel BuildEnableSecurityDialog() {
            EnableSecurityDialog = new global::System.Web.UI.WebControls.Panel();
            EnableSecurityDialog.ApplyStyleSheetSkin(this.Page);
            EnableSecurityDialog.ID = "EnableSecurityDialog";
            EnableSecurityDialog.BackColor = global::System.Drawing.Color.White;
            EnableSecurityDialog.Attributes["style"] = "display:none";
            EnableSecurityDialog.DefaultButton = "btnCancel";

            global::System.Web.UI.IParserAccessor parser = EnableSecurityDialog;
            parser.AddParsedSubObject(Literal("                      \r\n        "));
            parser.AddParsedSubObject(BuildTable());
            parser.AddParsedSubObject(Literal("\r\n     "));
            return EnableSecurityDialog;
        }

        private global::AjaxControlToolkit.ModalPopupExtender BuildModalPopupExtender() {
            LaunchEnableSecurityModalPopupExtender = new global::AjaxControlToolkit.ModalPopupExtender();
            LaunchEnableSecurityModalPopupExtender.ApplyStyleSheetSkin(this.Page);
            LaunchEnableSecurityModalPopupExtender.ID = "LaunchEnableSecurityModalPopupExtender";
            LaunchEnableSecurityModalPopupExtender.BackgroundCssClass = "modalBackClass";
            LaunchEnableSecurityModalPopupExtender.CancelControlID = "btnCancel";
            LaunchEnableSecurityModalPopupExtender.OnCancelScript = "top.ManagerApplication.StopModalPopUp();";
            LaunchEnableSecurityModalPopupExtender.OkControlID = "btnOK";
            LaunchEnableSecurityModalPopupExtender.OnOkScript = "";
            LaunchEnableSecurityModalPopupExtender.X = 20;
            LaunchEnableSecurityModalPopupExtender.Y = 30;
            LaunchEnableSecurityModalPopupExtender.TargetControlID = "btnLaunchEnableSecurityModalPopup";
            LaunchEnableSecurityModalPopupExtender.PopupControlID = "EnableSecurityDialog";
            return LaunchEnableSecurityModalPopupExtender;
        }
    }
}
