/*
 * Builds the KML output settings panel for a map service as an HTML string, supplies the browser
 * script that switches its network-link fields on and off, and turns the posted form values back
 * into extension properties. LoadConfigurator keeps the incoming properties, copies them into
 * server-side controls through SetExtensionProperties, and then renders those controls in
 * GenerateExtensionPropertyPanel, so the fill step has to come first. SupportingJavaScript reads
 * the same stored properties, so it can only be used after LoadConfigurator has run.
 * SaveProperties works from the posted request alone, keyed by the element ids listed in
 * HtmlElementIds, and uses none of the stored state.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections.Specialized;

using ESRI.ArcGIS.Server;
using Resources;

namespace ESRI.ArcGIS.ServerManager
{
    // This class creates the KML Output Settings User Control to be added
    // to the Map Service Extension section on the Map Service Summary page
    // of the Server Manager (ServiceSummary.aspx).
    internal class KmlExtensionConfigurator : IServerObjectExtensionConfigurator
    {
        /// <summary>
        /// Extension properties passed to LoadConfigurator; SupportingJavaScript reads the saved
        /// network-link values from here, so it stays null until LoadConfigurator runs.
        /// </summary>
        NameValueCollection _props;
        private TextBox txtFeatureLimit = new TextBox();
        private TextBox txtImageSize = new TextBox();
        private TextBox txtDpi = new TextBox();
        private TextBox txtMinRefreshPeriod = new TextBox();
        private TextBox txtLinkDescription = new TextBox();
        private TextBox txtLinkName = new TextBox();
        private TextBox txtMessage = new TextBox();
        private Panel pnlUseNetworkLinkControlTag = new Panel();
        private HtmlInputCheckBox chkUseNetworkLinkControlTag = new HtmlInputCheckBox();
        /// <summary>
        /// Network-link flag parsed in SetExtensionProperties; it checks the box and decides
        /// whether the panel of link fields starts enabled.
        /// </summary>
        private bool useNetworkLinkControlTag;

        /// <summary>
        /// The hidden fields hold values the user does not edit in the visible form, but they are
        /// still posted back and saved by SaveProperties.
        /// </summary>
        private HiddenField hdnEndPointURL = new HiddenField();
        private HiddenField hdnUseDefaultSnippets = new HiddenField();
        /// <summary>
        /// SetExtensionProperties joins these two values into the endpoint URL written to
        /// hdnEndPointURL.
        /// </summary>
        private string _servicesEndPoint;
        private string _serviceName;

        // Perform any initialization needed for the extension configuration panel
        // and then generate and return the html.
        public string LoadConfigurator(
            IServerContext serverContext,
            NameValueCollection ServerObjectProperties,
            NameValueCollection ExtensionProperties,
            NameValueCollection InfoProperties,
            bool isEnabled,
            string servicesEndPoint,
            string serviceName)
        {
            // Kept for SupportingJavaScript, which is read apart from this call.
            _props = ExtensionProperties;

            _servicesEndPoint = servicesEndPoint;
            _serviceName = serviceName;
            // Must run before the panel is generated, because it fills the text boxes and sets the
            // flag that enables or disables the link panel.
            SetExtensionProperties(ExtensionProperties);
            return GenerateExtensionPropertyPanel();
        }

        // List the HTML element IDs for any HTML controls that are created in the extension HTML.
        public List<string> HtmlElementIds
        {
            get
            {
                // Each id here matches the id given to a control in GenerateExtensionPropertyPanel
                // and a key read from the request in SaveProperties, and all ten are read there.
                // Renaming one without the others loses that value on save. The panel id is not
                // listed because it carries no posted value.
                return new List<string>() {"txtFeatureLimit", "txtImageSize", "txtDpi", "txtMinRefreshPeriod",
                        "txtLinkDescription", "txtLinkName", "txtMessage",  "chkUseNetworkLinkControlTag", "hdnEndPointURL","hdnUseDefaultSnippets"};
            }
        }

        // Javascript to execute when the extension custom javascript is downloaded to 
        // the browser (SupportingJavascript property).
        public string SupportingJavaScript
        {
            get
            {
                string minRefreshPeriod, linkDescription, linkName, message;
                // A missing or empty saved value becomes an empty string, so EscapeScriptString
                // always receives a string and the script gets '' in its place.
                minRefreshPeriod = string.IsNullOrEmpty(_props["MinRefreshPeriod"])
                                     ? string.Empty
                                     : _props["MinRefreshPeriod"];
                linkDescription = string.IsNullOrEmpty(_props["LinkDescription"])
                                     ? string.Empty
                                     : _props["LinkDescription"];
                linkName = string.IsNullOrEmpty(_props["LinkName"])
                                     ? string.Empty
                                     : _props["LinkName"];
                message = string.IsNullOrEmpty(_props["Message"])
                                     ? string.Empty
                                     : _props["Message"];
                // The doubled braces are literal braces under string.Format. The function defined
                // here is the checkbox's onclick handler. Checking the box refills the four link
                // fields with the values loaded from the saved properties, not with what the user
                // typed before unchecking, and enables them. Unchecking clears and disables them.
                string script = string.Format(@"
                        ExtensionConfigurator.NetworkLinkOnChecked = function(elem)
                        {{
                            if(elem.checked)
                            {{
                                document.getElementById('txtMinRefreshPeriod').value = '{0}';
                                document.getElementById('txtLinkDescription').value = '{1}';
			                    document.getElementById('txtLinkName').value = '{2}';
                                document.getElementById('txtMessage').value = '{3}';
			                    document.getElementById('txtMinRefreshPeriod').disabled = false;
                                document.getElementById('txtLinkDescription').disabled = false;
			                    document.getElementById('txtLinkName').disabled = false;
                                document.getElementById('txtMessage').disabled = false;
                                document.getElementById('pnlUseNetworkLinkControlTag').disabled = false;
                            }}
                            else
                            {{
                                document.getElementById('txtMinRefreshPeriod').value = '';
                                document.getElementById('txtLinkDescription').value = '';
			                    document.getElementById('txtLinkName').value = '';
                                document.getElementById('txtMessage').value = '';
			                    document.getElementById('txtMinRefreshPeriod').disabled = true;
                                document.getElementById('txtLinkDescription').disabled = true;
			                    document.getElementById('txtLinkName').disabled = true;
                                document.getElementById('txtMessage').disabled = true;
                                document.getElementById('pnlUseNetworkLinkControlTag').disabled = true;
                            }}
                        }}   
                        ", EscapeScriptString(minRefreshPeriod), EscapeScriptString(linkDescription),
                         EscapeScriptString(linkName), EscapeScriptString(message));
                return script;
            }
        }

        // Escapes a value for use inside a single-quoted javascript string.
        private static string EscapeScriptString(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again: it's becomes it\'s, and a\b becomes a\\b. In the
            // opposite order, it's would become it\\'s, which ends the script string at the quote.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        // Save the state of the extension configuration panel into a set of values
        // for saving the configuration summary html and another set for saving the
        // extension configuration settings.
        public void SaveProperties(
            IServerContext serverContext,
            NameValueCollection Request,
            bool isEnabled,
            out NameValueCollection ExtensionProperties,
            out NameValueCollection InfoProperties)
        {
            // Both collections are built fresh on every call; InfoProperties is returned empty.
            ExtensionProperties = new NameValueCollection();
            InfoProperties = new NameValueCollection();

            // Request values are looked up by the element ids from HtmlElementIds.
            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "ImageSize", Request["txtImageSize"], false);
            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "FeatureLimit", Request["txtFeatureLimit"], false);
            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "Dpi", Request["txtDpi"], false);

            // The box counts as checked only when its posted value equals "checked", ignoring
            // case. A missing value does not match, so the flag is then saved as false.
            bool network = (string.Compare(Request["chkUseNetworkLinkControlTag"], "checked", true)) == 0;
            if (network)
            {
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "UseNetworkLinkControlTag", "true", false);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "MinRefreshPeriod", Request["txtMinRefreshPeriod"], false);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "LinkDescription", Request["txtLinkDescription"], true);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "LinkName", Request["txtLinkName"], true);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "Message", Request["txtMessage"], true);
            }
            else
            {
                // With the flag off, the minimum refresh period is still taken from the request,
                // while the three text link fields are saved as empty strings, matching what
                // SetExtensionProperties shows on load.
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "UseNetworkLinkControlTag", "false", false);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "MinRefreshPeriod", Request["txtMinRefreshPeriod"], false);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "LinkDescription", string.Empty, true);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "LinkName", string.Empty, true);
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "Message", string.Empty, true);
            }


            // Apply the End Point URL and the default snippets setting.
            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "EndPointURL", Request["hdnEndPointURL"], true);
            // These pass back whatever the hidden fields held when the form was posted; on load
            // SetExtensionProperties sets them to the built endpoint URL and "false".
            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "UseDefaultSnippets", Request["hdnUseDefaultSnippets"], true);

        }

        // Generate the HTML for the extension configuration panel.
        private string GenerateExtensionPropertyPanel()
        {
            HtmlGenericControl divPanel = new HtmlGenericControl("div");
            // The outer div is a fixed 458 by 364 pixel area that scrolls when its content is
            // larger.
            divPanel.Attributes["style"] = "width:458px; height:364px; padding: 0px 0px 0px 0px; overflow:scroll;";


            Label lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlabelOutputOptions;

            divPanel.Controls.Add(lbl);
            divPanel.Controls.Add(new HtmlGenericControl("hr"));


            HtmlTable tbl = new HtmlTable();
            tbl.Attributes["class"] = "dataEntryTable";
            tbl.Style[HtmlTextWriterStyle.Width] = "430px";

            // Each input row pairs a 245px label cell with a 45px cell holding the text box. The
            // text box ids are set through Attributes so that the rendered ids match the names
            // used by the client script and SaveProperties.
            HtmlTableRow row = new HtmlTableRow();
            HtmlTableCell cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel1;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtFeatureLimit.Attributes["id"] = "txtFeatureLimit";
            txtFeatureLimit.CssClass = "txtBox";
            cell.Controls.Add(txtFeatureLimit);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabelImageSize;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtImageSize.Attributes["id"] = "txtImageSize";
            txtImageSize.CssClass = "txtBox";
            cell.Controls.Add(txtImageSize);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel3;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtDpi.Attributes["id"] = "txtDpi";
            txtDpi.CssClass = "txtBox";
            cell.Controls.Add(txtDpi);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            // The checkbox row has a single cell with the box followed by its label; its onclick
            // calls the function defined in SupportingJavaScript.
            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            chkUseNetworkLinkControlTag.Attributes["id"] = "chkUseNetworkLinkControlTag";
            chkUseNetworkLinkControlTag.Attributes["onclick"] = "ExtensionConfigurator.NetworkLinkOnChecked(this);";
            cell.Controls.Add(chkUseNetworkLinkControlTag);
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel6;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);
            divPanel.Controls.Add(tbl);


            divPanel.Controls.Add(new HtmlGenericControl("hr"));


            // The second table holds the network-link fields. It sits inside
            // pnlUseNetworkLinkControlTag so the fields can be enabled or disabled together, here
            // on the server and by id from the client script.
            tbl = new HtmlTable();
            tbl.Attributes["class"] = "dataEntryTable";
            tbl.Style[HtmlTextWriterStyle.Width] = "430px";

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel7;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtMinRefreshPeriod.Attributes["id"] = "txtMinRefreshPeriod";
            txtMinRefreshPeriod.CssClass = "txtBox";
            cell.Controls.Add(txtMinRefreshPeriod);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel8;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtLinkDescription.Attributes["id"] = "txtLinkDescription";
            txtLinkDescription.CssClass = "txtBox";
            cell.Controls.Add(txtLinkDescription);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel9;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtLinkName.Attributes["id"] = "txtLinkName";
            txtLinkName.CssClass = "txtBox";
            cell.Controls.Add(txtLinkName);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);

            row = new HtmlTableRow();
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "245px";
            lbl = new Label();
            lbl.Text = ManagerResources.ServiceKmlLabel10;
            cell.Controls.Add(lbl);
            row.Cells.Add(cell);
            cell = new HtmlTableCell();
            cell.Style[HtmlTextWriterStyle.Width] = "45px";
            txtMessage.Attributes["id"] = "txtMessage";
            txtMessage.CssClass = "txtBox";
            cell.Controls.Add(txtMessage);
            row.Cells.Add(cell);
            tbl.Rows.Add(row);
            // Follows the flag parsed in SetExtensionProperties, so the link fields start disabled
            // when the saved flag is false, missing or unreadable.
            pnlUseNetworkLinkControlTag.Enabled = useNetworkLinkControlTag;
            pnlUseNetworkLinkControlTag.Controls.Add(tbl);
            pnlUseNetworkLinkControlTag.Attributes["id"] = "pnlUseNetworkLinkControlTag";
            divPanel.Controls.Add(pnlUseNetworkLinkControlTag);

            hdnEndPointURL.ID = "hdnEndPointURL";
            divPanel.Controls.Add(hdnEndPointURL);

            hdnUseDefaultSnippets.ID = "hdnUseDefaultSnippets";
            divPanel.Controls.Add(hdnUseDefaultSnippets);

            // The control tree is rendered straight into a string with an HtmlTextWriter instead
            // of being added to a page.
            StringWriter sw = new StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(sw);
            divPanel.RenderControl(hw);

            string writerString = sw.ToString();
            sw.Close();

            return writerString;
        }

        void SetExtensionProperties(NameValueCollection props)
        {
            this.txtImageSize.Text = props["ImageSize"];
            this.txtFeatureLimit.Text = props["FeatureLimit"];
            this.txtDpi.Text = props["Dpi"];

            // The flag is reset first, so a missing or unparseable value leaves it false. For
            // example, "True" parses as true, while "yes" fails and stays false.
            this.useNetworkLinkControlTag = false;
            if (!string.IsNullOrEmpty(props["UseNetworkLinkControlTag"]))
            {
                bool.TryParse(props["UseNetworkLinkControlTag"], out this.useNetworkLinkControlTag);
            }
            this.chkUseNetworkLinkControlTag.Checked = useNetworkLinkControlTag;

            // The minimum refresh period is loaded in both branches; the other three link fields
            // show saved text only when the flag is on.
            if (chkUseNetworkLinkControlTag.Checked)
            {
                this.txtMinRefreshPeriod.Text = props["MinRefreshPeriod"];
                this.txtLinkDescription.Text = props["LinkDescription"];
                this.txtLinkName.Text = props["LinkName"];
                this.txtMessage.Text = props["Message"];
            }
            else
            {
                this.txtMinRefreshPeriod.Text = props["MinRefreshPeriod"];
                this.txtLinkDescription.Text = string.Empty;
                this.txtLinkName.Text = string.Empty;
                this.txtMessage.Text = string.Empty;
            }

            // No separator is added, so the endpoint has to end with a slash. An endpoint of
            // services/ and a service named Roads give services/Roads/MapServer.
            this.hdnEndPointURL.Value = _servicesEndPoint + _serviceName + "/MapServer";
            // This always starts as "false" on load; SaveProperties stores whatever value is
            // posted back.
            this.hdnUseDefaultSnippets.Value = "false";
        }

    }
}
