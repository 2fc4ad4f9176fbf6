using System;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Resources;
using Resources;

/// <summary>
/// A hidden help panel that a client-side ToolbarConfigurator component shows on hover.
/// </summary>
public class ToolbarConfigurator : WebControl
{
    #region Overrides

    protected override void CreateChildControls()
    {
        // Clear out the Child Controls collection so
        // we start from scratch
        Controls.Clear();

        // Add in a table so we can easily add content
        // to the panel
        Table table = new Table();
        Controls.Add(table);

        TableRow row = new TableRow();
        table.Rows.Add(row);

        TableCell cell = new TableCell();
        row.Cells.Add(cell);
        cell.Style[HtmlTextWriterStyle.PaddingBottom] = "6px";

        Label l = new Label();
        cell.Controls.Add(l);
        l.Text = Resources.ManagerResources.ToolbarDescription;
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);

        // turn display off initially since we'll use an expender to
        // display this when the end-user hovers over the associated question mark image
        writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");

        // white background for the tool tip
        writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");

    }

    protected override HtmlTextWriterTag TagKey
    {
        get { return HtmlTextWriterTag.Div; }
    }

    #endregion

    #region Overrides

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);

        // Register the extender control and associated javascript if this
        // is not an async postback.
        if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            RegisterScriptControl();
        }
    }

    #endregion

    #region Methods

    private void RegisterScriptControl()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Sys.Application.add_init(function() {");
        sb.AppendLine(GetExtenderScript());
        sb.AppendLine("});");

        // The key includes the control ID, so several instances each register their own startup
        // script.
        ScriptManager.RegisterStartupScript(this, this.GetType(), this.ID + "_startup", sb.ToString(), true);
    }

    private string GetExtenderScript()
    {
        StringBuilder sb = new StringBuilder();
        // The doubled braces produce "{}" in the output, an empty properties object.
        sb.AppendFormat("$create(ESRI.ADF.UI.ToolbarConfigurator,{{}}, null, null, $get('{0}'));", ClientID);

        return sb.ToString();
    }

    #endregion

}
