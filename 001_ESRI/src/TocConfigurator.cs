using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using System.Drawing;
using Image = System.Web.UI.WebControls.Image;

/// <summary>
/// Settings panel for a Toc. Changes are raised through callbacks and exposed as events, not
/// through postback.
/// </summary>
public class TocConfigurator : ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl
{
    CheckBox useLayerSymbology;
    RadioButton rdoYesLayerSymbology;
    RadioButton rdoNoLayerSymbology;

    private ESRI.ArcGIS.ADF.Web.UI.WebControls.Toc _toc = null;

    public ESRI.ArcGIS.ADF.Web.UI.WebControls.Toc Toc
    {
        get { return _toc; }
        set { _toc = value; }
    }

    protected override void CreateChildControls()
    {
        // Clearing first means controls are never added twice when CreateChildControls runs again.
        Controls.Clear();

        //main panel
        Table tbl = new Table();
        tbl.ID = "TocConfiguratorMainPanel";
        Controls.Add(tbl);

        //title panel
        TableRow row = new TableRow();
        tbl.Rows.Add(row);
        TableCell cell = new TableCell();
        cell.ColumnSpan = 2;
        row.Cells.Add(cell);
        Label lbl = new Label();
        cell.Controls.Add(lbl);
        lbl.Text = Resources.ManagerResources.TocSettingsDescription;

        //toggle layers panel
        row = new TableRow();
        tbl.Rows.Add(row);

        cell = new TableCell();
        cell.ColumnSpan = 2;
        cell.Style[HtmlTextWriterStyle.PaddingTop] = cell.Style[HtmlTextWriterStyle.PaddingBottom] = "6px";
        row.Cells.Add(cell);
        useLayerSymbology = new CheckBox();
        // Fixed ids give stable ClientIDs, which the client script reads in GetExtenderScript.
        useLayerSymbology.ID = "chkToggleLayers";
        useLayerSymbology.Text = Resources.ManagerResources.TocToggleLayersCheckBox;
        cell.Controls.Add(useLayerSymbology);

        //swatch with legend titles panel
        row = new TableRow();
        tbl.Rows.Add(row);

        cell = new TableCell();
        cell.ColumnSpan = 2;
        row.Cells.Add(cell);
        lbl = new Label();
        cell.Controls.Add(lbl);
        lbl.Text = Resources.ManagerResources.TocSwatches;

        //radio button panel
        row = new TableRow();
        tbl.Rows.Add(row);

        //radio Yes
        cell = new TableCell();
        row.Cells.Add(cell);

        rdoYesLayerSymbology = new RadioButton();
        cell.Controls.Add(rdoYesLayerSymbology);
        // The shared GroupName makes Yes and No mutually exclusive in the browser.
        rdoYesLayerSymbology.GroupName = "LayerSymbology";
        rdoYesLayerSymbology.ID = "rdoYesLayerSymbology";
        lbl = new Label();
        cell.Controls.Add(lbl);
        lbl.Text = Resources.ManagerResources.Yes;

        //radio No
        cell = new TableCell();
        row.Cells.Add(cell);

        rdoNoLayerSymbology = new RadioButton();
        cell.Controls.Add(rdoNoLayerSymbology);
        rdoNoLayerSymbology.ID = "rdoNoLayerSymbology";
        rdoNoLayerSymbology.GroupName = "LayerSymbology";
        lbl = new Label();
        cell.Controls.Add(lbl);
        lbl.Text = Resources.ManagerResources.No;

        //icon panel
        row = new TableRow();
        tbl.Rows.Add(row);

        //Icon 1
        cell = new TableCell();
        row.Cells.Add(cell);

        Image icon = new Image();
        icon.ImageUrl = "~/Modules/Applications/images/legend.gif";
        icon.BorderColor = Color.Silver;
        icon.BorderWidth = new Unit(1);
        icon.Width = new Unit(120);
        cell.Controls.Add(icon);

        //Icon 2
        cell = new TableCell();
        row.Cells.Add(cell);
        icon = new Image();
        icon.ImageUrl = "~/Modules/Applications/images/legendNoSwatch.gif";
        icon.BorderColor = Color.Silver;
        icon.BorderWidth = new Unit(1);
        icon.Width = new Unit(120);
        cell.Controls.Add(icon);
    }

    public override string GetCallbackResult()
    {
        // The callback argument is name/value pairs. EventArg picks which handler runs, and any
        // other value is ignored.
        NameValueCollection nvc = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);

        //get the event argument
        string eventArgument = nvc["EventArg"];

        switch (eventArgument)
        {
            //show layer checkboxes changed
            case "allowLayersToggling":
                // Convert.ToBoolean throws on text other than "True" or "False", but a missing
                // value gives false.
                bool showLayerCheckboxes = Convert.ToBoolean(nvc["ShowLayerCheckBoxes"]);
                if (onShowLayerCheckboxesChanged != null)
                    onShowLayerCheckboxesChanged(this, showLayerCheckboxes);

                break;
            case "tocTypeChanged":
                // Enum.Parse throws if TocType is missing or is not a TocType name.
                TocType tocType = (TocType)Enum.Parse(typeof(TocType), nvc["TocType"]);
                if (onTocTypeChanged != null)
                    onTocTypeChanged(this, tocType);
                break;
            default:
                break;
        }

        return base.GetCallbackResult();
    }

    protected override System.Web.UI.HtmlTextWriterTag TagKey
    {
        get { return System.Web.UI.HtmlTextWriterTag.Div; }
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        // The panel is rendered hidden. Client script is expected to show it.
        writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
        writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        //If we are in an async postback the script was already emitted during the first OnLoad.
        //Additionally, because we are reusing a script block ID it will cause an exception trying to "re"register a script block
        if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            RegisterScriptControl();
        }
    }

    //This registration makes use of the startup event for the ToC we are extending
    //because the extender is using ClientStateFieldID, which is set in the ToC's LoadClientState method
    //it would not be valid to set these values in the extender's LoadClientState method or any method that
    //would have been called prior to the completion of the ToC's LoadClientState method.
    private void RegisterScriptControl()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Sys.Application.add_init(function() {");
        sb.AppendLine(GetExtenderScript());
        sb.AppendLine("});");
        // The key is built from ID, so two instances with the same ID would register only one
        // script.
        ScriptManager.RegisterStartupScript(this, GetType(), this.ID + "_startup", sb.ToString(), true);
    }

    //The following method creates a JavaScript variable based off the passed control's instance variables so that
    //they can be serialized to the client. This method also creates an extender for the ToC control.
    private string GetExtenderScript()
    {
        StringBuilder sb = new StringBuilder();
        // Placeholder {0} is the host element, and braces are doubled to emit the JSON literal.
        // defaultTocRepresentation is the state of a freshly made Toc, so the client can compare
        // against defaults.
        sb.AppendFormat("$create(ESRI.ADF.UI.TocConfigurator,{{\"callbackFunctionString\":\"{1}\",\"useLayerSymbologyID\":\"{2}\",\"rdoYesLayerSymbologyID\":\"{3}\",\"rdoNoLayerSymbologyID\":\"{4}\",\"tocInstance\":{5},\"defaultTocRepresentation\":{6}}}, null, null, $get('{0}'));",
            ClientID, CallbackFunctionString, useLayerSymbology.ClientID, rdoYesLayerSymbology.ClientID, rdoNoLayerSymbology.ClientID, 
                TocToJSON(Toc), TocToJSON(null));

        return sb.ToString();
    }

    /// <summary>
    /// Serialize a toc properties of interest to the client as JavasScript object
    /// </summary>
    /// <param name="toc"></param>
    /// <returns></returns>
    private string TocToJSON(Toc toc)
    {
        if (toc == null)
            toc = new Toc();

        StringBuilder sb = new StringBuilder();
        JavaScriptSerializer ser = new JavaScriptSerializer();

        sb.Append("{");

        string temp = ser.Serialize(toc.ShowLayerCheckBoxes);
        sb.AppendFormat("\"ShowLayerCheckBoxes\":{0},", temp);

        // JavaScriptSerializer writes an enum as its number, so the client receives the numeric
        // TocType value.
        temp = ser.Serialize(toc.TocType);           
        sb.AppendFormat("\"TocType\":{0}", temp);

        sb.Append("}");

        return sb.ToString();
    }

    #region events

    //Declare the delegates
    public delegate void OnShowLayerCheckboxesChanged(object sender, bool showLayerCheckboxes);
    public delegate void OnTocTypeChanged(object sender, TocType tocType);

    // Declare the events.
    public event OnTocTypeChanged TocTypeChanged
    {
        add
        {
            onTocTypeChanged += value;
        }
        remove { onTocTypeChanged -= value; }
    }

    public event OnShowLayerCheckboxesChanged ShowLayerCheckboxesChanged
    {
        add
        {
            onShowLayerCheckboxesChanged += value;
        }
        remove { onShowLayerCheckboxesChanged -= value; }
    }

    private OnTocTypeChanged onTocTypeChanged;
    private OnShowLayerCheckboxesChanged onShowLayerCheckboxesChanged;
    #endregion

}
