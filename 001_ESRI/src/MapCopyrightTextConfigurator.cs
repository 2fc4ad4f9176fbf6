using System;
using System.Collections.Specialized;
using System.Text;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;


/// <summary>
/// This control can be used to configure the label text, and copyright text of a MapCopyrightText control.
/// </summary>
public class MapCopyrightTextConfigurator : ESRI.ArcGIS.ADF.Web.UI.WebControls.WebControl
{
    #region Private Members

    /// <summary>
    /// Created in CreateChildControls and null until then.
    /// </summary>
    System.Web.UI.WebControls.TextBox txtLabelText = null;
    System.Web.UI.WebControls.TextBox txtDescriptionText = null;
    /// <summary>
    /// The control whose current text is sent to the client as the starting values. It may be null,
    /// and then a new default instance is serialized in its place.
    /// </summary>
    ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText _mapCopyrightText = null;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the control that the MapCopyrightTextConfigurator will configure
    /// </summary>
    public ESRI.ArcGIS.ADF.Web.UI.WebControls.MapCopyrightText MapCopyrightText
    {
        get { return _mapCopyrightText; }
        set { _mapCopyrightText = value; }
    }

    #endregion

    #region Public Events

    public delegate void OnLabelTextChanged(object sender, string text);
    /// <summary>
    /// The custom accessors keep handlers in the private delegate fields below, which
    /// GetCallbackResult invokes.
    /// </summary>
    public event OnLabelTextChanged LabelTextChanged
    {
        add { onLabelTextChanged += value; }
        remove { onLabelTextChanged -= value; }
    }

    public delegate void OnDescriptionTextChanged(object sender, string text);
    public event OnDescriptionTextChanged DescriptionTextChanged
    {
        add { onDescriptionTextChanged += value; }
        remove { onDescriptionTextChanged -= value; }
    }

    #endregion

    #region Private Events

    /// <summary>
    /// Null while no handler is attached; GetCallbackResult checks for null before raising.
    /// </summary>
    OnLabelTextChanged onLabelTextChanged;
    OnDescriptionTextChanged onDescriptionTextChanged;

    #endregion

    #region Protected Methods

    protected override void CreateChildControls()
    {
        // Clearing first keeps a repeated call from adding a second copy of the table.
        Controls.Clear();

        //Configurator
        System.Web.UI.WebControls.Table pnlMapCopyrightTextConfigurator = new System.Web.UI.WebControls.Table();
        pnlMapCopyrightTextConfigurator.ID = "MapCopyrightTextConfiguratorPanel";
        Controls.Add(pnlMapCopyrightTextConfigurator);

        System.Web.UI.WebControls.TableRow headerRow = new System.Web.UI.WebControls.TableRow();
        pnlMapCopyrightTextConfigurator.Rows.Add(headerRow);

        System.Web.UI.WebControls.TableCell headerCell = new System.Web.UI.WebControls.TableCell();
        headerRow.Cells.Add(headerCell);

        headerCell.Style[System.Web.UI.HtmlTextWriterStyle.PaddingBottom] = "6px";
        // The header cell spans both columns above the prompt and text box rows.
        headerCell.ColumnSpan = 2;
        System.Web.UI.WebControls.Label lblDescription = new System.Web.UI.WebControls.Label();
        headerCell.Controls.Add(lblDescription);
        lblDescription.Text = Resources.ManagerResources.MapCopyrightTextDescription;
        
        System.Web.UI.WebControls.TableRow LabelTextHost = new System.Web.UI.WebControls.TableRow();
        pnlMapCopyrightTextConfigurator.Rows.Add(LabelTextHost);
        //edit label text
        System.Web.UI.WebControls.TableCell LabelCell = new System.Web.UI.WebControls.TableCell();
        LabelTextHost.Cells.Add(LabelCell);
        System.Web.UI.WebControls.Label lblLT = new System.Web.UI.WebControls.Label();
        LabelCell.Controls.Add(lblLT);
        lblLT.Text = Resources.ManagerResources.LabelTextPrompt;

        System.Web.UI.WebControls.TableCell EditLabelTextCell = new System.Web.UI.WebControls.TableCell();
        LabelTextHost.Cells.Add(EditLabelTextCell);
        txtLabelText = new System.Web.UI.WebControls.TextBox();
        txtLabelText.ID = "txtLabelText";
        EditLabelTextCell.Controls.Add(txtLabelText);
        txtLabelText.Width = new System.Web.UI.WebControls.Unit(200);

        System.Web.UI.WebControls.TableRow DescriptionTextHost = new System.Web.UI.WebControls.TableRow();
        pnlMapCopyrightTextConfigurator.Rows.Add(DescriptionTextHost);

        //edit Description text
        System.Web.UI.WebControls.TableCell DescriptionCell = new System.Web.UI.WebControls.TableCell();
        DescriptionTextHost.Cells.Add(DescriptionCell);
        System.Web.UI.WebControls.Label lblDT = new System.Web.UI.WebControls.Label();
        DescriptionCell.Controls.Add(lblDT);
        lblDT.Text = Resources.ManagerResources.DescriptionPrompt;

        System.Web.UI.WebControls.TableCell EditDescriptionTextCell = new System.Web.UI.WebControls.TableCell();
        DescriptionTextHost.Cells.Add(EditDescriptionTextCell);
        txtDescriptionText = new System.Web.UI.WebControls.TextBox(); 
        // The description box is multi-line, 55px tall and 200px wide, and keeps no view state.
        txtDescriptionText.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
        txtDescriptionText.Height = new System.Web.UI.WebControls.Unit(55);
        txtDescriptionText.ID = "txtDescription";

        EditDescriptionTextCell.Controls.Add(txtDescriptionText);
        txtDescriptionText.EnableViewState = false;
        txtDescriptionText.Width = new System.Web.UI.WebControls.Unit(200);
    }

    protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        // The control renders hidden with a white background; nothing in this class makes it
        // visible.
        writer.AddStyleAttribute(System.Web.UI.HtmlTextWriterStyle.Display, "none");
        writer.AddStyleAttribute(System.Web.UI.HtmlTextWriterStyle.BackgroundColor, "white");
    }

    protected override System.Web.UI.HtmlTextWriterTag TagKey
    {
        get { return System.Web.UI.HtmlTextWriterTag.Div; }
    }        

    /// <summary>
    /// This method will build and send the script down to the client
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        // The script is registered only on full page loads and not during async postbacks, so the
        // client component is created once per page load. The page needs a ScriptManager for
        // GetCurrent to return one.
        if (!System.Web.UI.ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
            RegisterScriptControl();
    }

    #endregion

    #region Private Methods
    private void RegisterScriptControl()
    {
        // Build a StringBuilder to contain the dynamically generated script to
        // be sent down to the client
        StringBuilder sb = new StringBuilder();

        // Create the script to bind to the Sys.Application's init event,
        // and add the script to the StringBuilder
        sb.AppendLine("Sys.Application.add_init(function() {");
        // Add the script providing the extender behavior
        sb.AppendLine(GetExtenderScript());
        sb.AppendLine("});"); // End init event handler

        // The key built from the control's ID keeps each instance's startup script separate; the
        // final true wraps the script in script tags.
        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), this.ID + "_startup", sb.ToString(), true);
    }

    private string GetExtenderScript()
    {
        // Build a StringBuilder to contain the dynamically generated script to
        // be sent down to the client
        StringBuilder sb = new StringBuilder();

        // Create the script to create an extender behavior and attach it to the
        // DOM element containing this control.
        sb.AppendFormat(@"$create(ESRI.ADF.UI.MapCopyrightTextConfigurator,{{""callbackFunctionString"":""{1}"",""txtLabelTextID"":""{2}"",""txtDescriptionTextID"":""{3}"",""mapCopyrightInstance"":{4},""mapCopyrightDefaultRepresentation"":{5}}}, null, null, $get('{0}'));",
                this.ClientID,
                this.CallbackFunctionString,
                txtLabelText.ClientID,
                txtDescriptionText.ClientID,
                MapCopyrightToJSON(this.MapCopyrightText),
                MapCopyrightToJSON(null));
        return sb.ToString();
    }

    public override string GetCallbackResult()
    {
        // The callback argument is parsed into name-value pairs: EventArg selects the event to
        // raise and text carries the new value.
        NameValueCollection parsedClientStateString = CallbackUtility.ParseStringIntoNameValueCollection(_callbackArg);
        string eventArg = parsedClientStateString["EventArg"];
       
        string labelText;
        string descriptionText;
        // Any other EventArg raises nothing and only returns the callback results.
        switch (eventArg)
        {
            case ("labelTextChanged"):
                labelText = parsedClientStateString["text"];
                // The token __amp__ is turned back into an ampersand, so "A __amp__ B" becomes "A
                // & B" before handlers see it.
                labelText = labelText.Replace("__amp__", "&");
                if (onLabelTextChanged != null) onLabelTextChanged(this, labelText); break;
            case ("descriptionTextChanged" ):
                descriptionText = parsedClientStateString["text"];
                descriptionText = descriptionText.Replace("__amp__", "&");
                if (onDescriptionTextChanged != null) onDescriptionTextChanged(this, descriptionText); break;
        }
        return CallbackResults.ToString();
    }

    private string MapCopyrightToJSON(MapCopyrightText mct)
    {
        // A null control is replaced with a new one, which supplies the default representation.
        if (mct == null) mct = new MapCopyrightText();
        StringBuilder sb = new StringBuilder();
        System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
        sb.Append("{");
        string text = string.IsNullOrEmpty(mct.Text)?Resources.ManagerResources.Copyright:mct.Text;
        string val = ser.Serialize(text);
        sb.AppendFormat("\"Text\":{0},", val);
        val = ser.Serialize(mct.CopyrightText);
        sb.AppendFormat("\"CopyrightText\":{0}", val);
        sb.Append("}");
        return sb.ToString();
    }

    #endregion
}
