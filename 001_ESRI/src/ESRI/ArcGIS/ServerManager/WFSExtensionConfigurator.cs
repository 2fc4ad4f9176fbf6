/*
 * Builds the HTML settings panel for a WFS server object extension and turns the posted form back
 * into extension properties. LoadConfigurator stores the incoming properties, endpoint and service
 * name, fills the controls through SetExtensionProperties, then renders
 * GenerateExtensionPropertyPanel to a string. The panel has a radio pair that chooses between
 * per-property text boxes and a custom capabilities file path, and SupportingJavaScript switches
 * which of the two divs is shown. Below that sit namespace, prefix and transaction controls.
 * SaveProperties reads the posted values by the element ids that HtmlElementIds lists and writes
 * them into a new collection, so ids must stay identical across those members.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ESRI.ArcGIS.ADF;
using System.Collections.Specialized;
using ESRI.ArcGIS.Server;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.IO;
using Resources;

namespace ESRI.ArcGIS.ServerManager
{
    class WFSExtensionConfigurator : IServerObjectExtensionConfigurator
    {
        #region Members

        /// <summary>
        /// Set in LoadConfigurator and read by GeneratePropertiesTable to prefill one text box per
        /// WFS property name.
        /// </summary>
        private NameValueCollection _props;
        private HtmlInputRadioButton rbProperties = new HtmlInputRadioButton();
        private HtmlInputRadioButton rbCapabiltiesFile = new HtmlInputRadioButton();
        private TextBox txtPathToCustomGetCapabilitiesFiles = new TextBox();
        /// <summary>
        /// Decides which radio button gets the checked attribute and which div starts hidden; stays
        /// false unless the stored CustomGetCapabilities parses to true.
        /// </summary>
        private bool isCustomGetCapabilities;

        private TextBox txtWFSNamespace = new TextBox();
        private TextBox txtWFSPrefix = new TextBox();
        private CheckBox ckboxEnableTransactions = new CheckBox();
        /// <summary>
        /// This and the service name build the default namespace and prefix in
        /// SetExtensionProperties, so they must be assigned before it runs.
        /// </summary>
        private string _servicesEndPoint;
        private string _serviceName;
        #endregion

        #region Public Methods

        /// <summary>
        /// Fields are assigned first because SetExtensionProperties reads the endpoint and service
        /// name for its defaults, and the panel reads _props while rendering; the result is the
        /// finished HTML string.
        /// </summary>
        public string LoadConfigurator(ESRI.ArcGIS.Server.IServerContext serverContext, System.Collections.Specialized.NameValueCollection ServerObjectProperties, System.Collections.Specialized.NameValueCollection ExtensionProperties, System.Collections.Specialized.NameValueCollection InfoProperties, bool isEnabled, string servicesEndPoint, string serviceName)
        {
            _props = ExtensionProperties;
            _servicesEndPoint = servicesEndPoint;
            _serviceName = serviceName;
            SetExtensionProperties(ExtensionProperties);
            return GenerateExtensionPropertyPanel();
        }

        /// <summary>
        /// Builds a new list on each get: fixed ids, then one id per WFS property name using the
        /// same "WFSExtensionConfigurator_Property_" prefix that GeneratePropertiesTable renders
        /// and SaveProperties strips.
        /// </summary>
        public List<string> HtmlElementIds
        {
            get
            {
                List<string> elmtIds = new List<string>();
                elmtIds.Add("WFSExtensionConfigurator_rbProperties");
                elmtIds.Add("WFSExtensionConfigurator_rbCapabiltiesFile");
                elmtIds.Add("txtPathToCustomGetCapabilitiesFiles");
                elmtIds.Add("WFSExtensionConfigurator_SLDFromDisk");
                elmtIds.Add("WFSExtensionConfigurator_SLDFromURL");

                elmtIds.Add("txtWFSNamespace");
                elmtIds.Add("txtWFSPrefix");
                elmtIds.Add("ckboxEnableTransactions");

                string[] propNames = global::Constants.GetWFSPropertyNames();
                foreach (string propName in propNames)
                {
                    elmtIds.Add(String.Format("WFSExtensionConfigurator_Property_{0}", propName));
                }
                return elmtIds;
            }
        }

        /// <summary>
        /// Registers a click handler on the ExtensionConfigurator object: option 0 shows the
        /// properties div and hides the file div, any other index does the reverse; the div ids
        /// must match those set in GenerateExtensionPropertyPanel.
        /// </summary>
        public string SupportingJavaScript
        {
            get
            {
                string js =
                    @"
                    ExtensionConfigurator.WFSExtensionConfigurator_RadioOption_OnClick = function(elem, optionIndex)
                    {
                        if(optionIndex == 0)
                        {
                            document.getElementById('WFSExtensionConfigurator_prop_div').style.display = '';
                            document.getElementById('WFSExtensionConfigurator_file_div').style.display = 'none';
                        }
                        else
                        {
                            document.getElementById('WFSExtensionConfigurator_prop_div').style.display = 'none';
                            document.getElementById('WFSExtensionConfigurator_file_div').style.display = '';
                        }
                    }                    
                    ";
                return js;
            }
        }

        /// <summary>
        /// Starts from empty collections, so only the keys written here are returned;
        /// InfoProperties is returned empty.
        /// </summary>
        public void SaveProperties(ESRI.ArcGIS.Server.IServerContext serverContext, System.Collections.Specialized.NameValueCollection Request, bool isEnabled, out System.Collections.Specialized.NameValueCollection ExtensionProperties, out System.Collections.Specialized.NameValueCollection InfoProperties)
        {
            ExtensionProperties = new NameValueCollection();
            InfoProperties = new NameValueCollection();

            // Matches only the exact, case-sensitive text "checked"; a missing key gives null,
            // which compares unequal, so the property is stored as an empty string rather than
            // "false".
            bool bIsCustomCapabilities = string.Compare(Request["WFSExtensionConfigurator_rbCapabiltiesFile"], "checked") == 0;
            if (bIsCustomCapabilities)
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "CustomGetCapabilities", "true", false);
            else
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "CustomGetCapabilities", string.Empty, false);

            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "PathToCustomGetCapabilitiesFiles", Request["txtPathToCustomGetCapabilitiesFiles"], true);

            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "AppSchemaURI", Request["txtWFSNamespace"], true);
            ExtensionHelper.SetExtensionProperty(ExtensionProperties, "AppSchemaPrefix", Request["txtWFSPrefix"], true);

            bool bEnableTransactions = string.Compare(Request["ckboxEnableTransactions"], "checked") == 0;
            if (bEnableTransactions)
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "EnableTransactions", "true", false);
            else
                ExtensionHelper.SetExtensionProperty(ExtensionProperties, "EnableTransactions", string.Empty, false);

            // Copies every posted key with the property prefix, removing it to get the name; for
            // example "WFSExtensionConfigurator_Property_X" is saved as "X" with its posted value.
            foreach (string key in Request.Keys)
            {
                if (key.StartsWith("WFSExtensionConfigurator_Property_"))
                {
                    string value = Request[key];
                    string propName = key.Replace("WFSExtensionConfigurator_Property_", string.Empty);
                    ExtensionHelper.SetExtensionProperty(ExtensionProperties, propName, value, true);
                }
            }            
        }
        #endregion

        #region Private Methods

        //Our ui for the wfs extension will be a html table, which will look
        //something like this
        // WMSServer Capabilities Document        |              |
        // -------------------------------        | 
        // ( ) Set Properties                     |              |//TableCell
        // ( ) Specify PathToCustomCapabilities   |              |
        //                                        |              |
        //<Label> Attribute 1                     | <Textbox>    |
        //<Label> Attribute 2                     | <Textbox>    |

        private string GenerateExtensionPropertyPanel()
        {
            // topDiv holds a scrolling div with the radio pair and both option divs, followed by a
            // second container with the namespace table; the whole tree is rendered to one string
            // at the end.
            HtmlGenericControl topDiv = new HtmlGenericControl("div");

            #region Create the first table. The one with the options to specify "Properties" or  "File on Disk"
            HtmlGenericControl mainDiv1 = new HtmlGenericControl("div");
            mainDiv1.Attributes["style"] = "width:458px; height: 285px; padding: 0px 0px 0px 0px; overflow:scroll;";
        
            // Both inputs share one name, so the browser allows only one to be selected, and
            // exactly one of them gets the checked attribute, depending on
            // isCustomGetCapabilities.
            string strChecked = isCustomGetCapabilities ? string.Empty : @"checked=""checked""";
            string strRadioButtons = string.Format(
@"<input type=""radio"" id=""WFSExtensionConfigurator_rbProperties"" name=""WFSExtensionConfigurator_rbProperties_Group"" {0} onclick=""ExtensionConfigurator.WFSExtensionConfigurator_RadioOption_OnClick(this, 0);"">{1}</input>",
                strChecked, ManagerResources.ServiceWMSOption1);

            strChecked = isCustomGetCapabilities ? @"checked=""checked""" : string.Empty;
            strRadioButtons += string.Format(
@"<input type=""radio"" id=""WFSExtensionConfigurator_rbCapabiltiesFile"" name=""WFSExtensionConfigurator_rbProperties_Group"" {0} onclick=""ExtensionConfigurator.WFSExtensionConfigurator_RadioOption_OnClick(this, 1);"">{1}</input>",
                 strChecked, ManagerResources.ServiceWMSOption2);

            LiteralControl litRadioButtons = new LiteralControl(strRadioButtons);
            mainDiv1.Controls.Add(litRadioButtons);
            mainDiv1.Controls.Add(new HtmlGenericControl("br"));
            #endregion

            #region Soecify Property section
            HtmlGenericControl divProperties = new HtmlGenericControl("div");
            HtmlGenericControl divPropertiesFile = new HtmlGenericControl("div");

            divProperties.Attributes["id"] = "WFSExtensionConfigurator_prop_div";
            // Only the div that does not match the checked radio button is hidden, so the initial
            // view agrees with the selection before any click.
            if (isCustomGetCapabilities)
                divProperties.Style[HtmlTextWriterStyle.Display] = "none";
            else
                divPropertiesFile.Style[HtmlTextWriterStyle.Display] = "none";


            //Generate a table with two columns - the first one has labels 
            //and the second one has the values as textboxes.
            divProperties.Controls.Add(GeneratePropertiesTable());
            mainDiv1.Controls.Add(divProperties);
            #endregion
            
            #region Specify the existing service section
            divPropertiesFile.Attributes["id"] = "WFSExtensionConfigurator_file_div";
            divPropertiesFile.Controls.Add(new LiteralControl("<p>"));

            Label lblText = new Label();
            lblText.Text = Resources.ManagerResources.ServiceWFSLabel1;
            divPropertiesFile.Controls.Add(lblText);

            divPropertiesFile.Controls.Add(new LiteralControl("</p>"));
            divPropertiesFile.Controls.Add(new LiteralControl("<p>"));

            lblText = new Label();
            lblText.Text = Resources.ManagerResources.ServiceWFSLabel2;
            divPropertiesFile.Controls.Add(lblText);

            divPropertiesFile.Controls.Add(new LiteralControl("</p>"));

            lblText = new Label();
            lblText.Text = Resources.ManagerResources.ServiceWMSLabel3;
            divPropertiesFile.Controls.Add(lblText);

            // This id appears in HtmlElementIds and is the key SaveProperties reads for the
            // capabilities path.
            txtPathToCustomGetCapabilitiesFiles.Attributes["id"] = "txtPathToCustomGetCapabilitiesFiles";
            txtPathToCustomGetCapabilitiesFiles.CssClass = "txtBox";
            divPropertiesFile.Controls.Add(txtPathToCustomGetCapabilitiesFiles);

            divPropertiesFile.Controls.Add(new LiteralControl("<br />"));
            lblText = new Label();
            lblText.Text = Resources.ManagerResources.ServiceWFSLabel4;
            divPropertiesFile.Controls.Add(lblText);

            mainDiv1.Controls.Add(divPropertiesFile);
            #endregion
            
            topDiv.Controls.Add(mainDiv1);

            // The parameterless HtmlGenericControl renders as a span, not a div, despite reusing
            // the mainDiv1 variable.
            mainDiv1 = new HtmlGenericControl();
            mainDiv1.Attributes["style"] = "width:445px; padding: 2px 2px 0px 2px;";
            mainDiv1.Controls.Add(GenerateNamespaceTable());
            topDiv.Controls.Add(mainDiv1);


            // Renders the control tree through an HtmlTextWriter into a StringWriter, whose text
            // becomes the return value.
            StringWriter strWriter = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(strWriter);
            topDiv.RenderControl(writer);
            string strBuilder = strWriter.ToString();
            strWriter.Close();
            return strBuilder;

        }

        /// <summary>
        /// Adds one two-column row per WFS property name, with a 200px label cell and a 250px text
        /// box cell.
        /// </summary>
        private Table GeneratePropertiesTable()
        {

            Table tbl = new Table();
            string[] propNames = global::Constants.GetWFSPropertyNames();
            foreach (string propName in propNames)
            {
                TableRow row = new TableRow();
                TableCell tc = new TableCell();
                tc.Style[HtmlTextWriterStyle.Width] = "200px";
                Label lbl = new Label();
                // Looks up the resource key "prop_" plus the property name; a null or empty result
                // falls back to the raw name.
                string strMessageKey = Resources.ManagerResources.ResourceManager.GetString(String.Format("prop_{0}", propName));
                //some property names don't have language resource strings...so use the name itself
                lbl.Text = !string.IsNullOrEmpty(strMessageKey) ? strMessageKey : propName;
                tc.Controls.Add(lbl);
                row.Cells.Add(tc);
                tc = new TableCell();
                tc.Style[HtmlTextWriterStyle.Width] = "250px";
                TextBox txt = new TextBox();
                txt.Attributes["id"] = String.Format("WFSExtensionConfigurator_Property_{0}", propName);
                txt.CssClass = "txtBox";
                // A property missing from _props yields null, which leaves the text box empty.
                txt.Text = _props[propName];
                tc.Controls.Add(txt);
                row.Cells.Add(tc);
                tbl.Rows.Add(row);
            }

            return tbl;
        }

        /// <summary>
        /// Builds three rows: namespace, prefix, and a transactions checkbox whose first cell is
        /// left empty so the checkbox lines up under the text boxes.
        /// </summary>
        private Table GenerateNamespaceTable()
        {
            Table tbl = new Table();
            //First row
            TableRow row = new TableRow();
            TableCell tc = new TableCell();
            Label lbl = new Label();
            lbl.Text = Resources.ManagerResources.WFSNamespace;
            tc.Controls.Add(lbl);
            row.Cells.Add(tc);
            tc = new TableCell();
            tc.Style[HtmlTextWriterStyle.PaddingLeft] = "5px";
            txtWFSNamespace.CssClass = "txtBox";
            txtWFSNamespace.Attributes["id"] = "txtWFSNamespace";
            tc.Controls.Add(txtWFSNamespace);
            row.Cells.Add(tc);
            tbl.Rows.Add(row);

            //Second row
            row = new TableRow();
            tc = new TableCell();
            lbl = new Label();
            lbl.Text = Resources.ManagerResources.WFSPrefix;
            tc.Controls.Add(lbl);
            row.Cells.Add(tc);
            tc = new TableCell();
            tc.Style[HtmlTextWriterStyle.PaddingLeft] = "5px";
            txtWFSPrefix.CssClass = "txtBox";
            txtWFSPrefix.Attributes["id"] = "txtWFSPrefix";
            tc.Controls.Add(txtWFSPrefix);
            row.Cells.Add(tc);
            tbl.Rows.Add(row);

            //Third row
            row = new TableRow();
            tc = new TableCell();
            row.Cells.Add(tc);
            tc = new TableCell();
            // The checkbox takes its name from ID, which must stay "ckboxEnableTransactions" to
            // match HtmlElementIds and the key SaveProperties reads.
            ckboxEnableTransactions.ID = "ckboxEnableTransactions";
            ckboxEnableTransactions.Text = Resources.ManagerResources.WFSEnableTransactions;
            tc.Controls.Add(ckboxEnableTransactions);
            row.Cells.Add(tc);
            tbl.Rows.Add(row);

            return tbl;
        }

        /// <summary>
        /// Defaults run first, so a missing or empty CustomGetCapabilities leaves the properties
        /// option selected; bool.Parse accepts "true" or "false" in any case and throws on other
        /// text.
        /// </summary>
        private void SetExtensionProperties(NameValueCollection props)
        {
            SetDefaults();

            if (!string.IsNullOrEmpty(props["CustomGetCapabilities"]))
            {
                isCustomGetCapabilities = bool.Parse(props["CustomGetCapabilities"]);
                if (isCustomGetCapabilities)
                {
                    rbCapabiltiesFile.Checked = true;
                    rbProperties.Checked = false;
                }
                else
                {
                    rbProperties.Checked = true;
                    rbCapabiltiesFile.Checked = false;
                }
            }

            txtPathToCustomGetCapabilitiesFiles.Text = props["PathToCustomGetCapabilitiesFiles"];

            // An empty namespace defaults to endpoint + service name + "/MapServer/WFSServer" with
            // no separator inserted, so an endpoint E and service "Parcels" give E +
            // "Parcels/MapServer/WFSServer".
            string ns = props["AppSchemaURI"];
            if (string.IsNullOrEmpty(ns))
                this.txtWFSNamespace.Text = _servicesEndPoint + _serviceName + "/MapServer/WFSServer";
            else
                this.txtWFSNamespace.Text = ns;

            // An empty prefix falls back to the service name itself.
            this.txtWFSPrefix.Text = string.IsNullOrEmpty(props["AppSchemaPrefix"]) ? _serviceName : props["AppSchemaPrefix"];

            // Only "true" in any case checks the box; empty, missing or any other text leaves it
            // unchecked, which matches the "true" or empty values SaveProperties writes.
            if (!string.IsNullOrEmpty(props["EnableTransactions"]) && props["EnableTransactions"].ToLower() == "true")
                ckboxEnableTransactions.Checked = true;
            else
                ckboxEnableTransactions.Checked = false;
        }

        /// <summary>
        /// Resets to the properties option so that values from an earlier load do not carry over.
        /// </summary>
        private void SetDefaults()
        {
            isCustomGetCapabilities = false;
            rbProperties.Checked = true;
            rbCapabiltiesFile.Checked = false;
        }
        #endregion

    }
}
