/*
 * Renders an empty layout for editing a list of menu links. It holds a bordered table with name
 * and URL headers, a div for the grid, an add-link anchor, and up and down arrow images beside the
 * table. The items are not rendered on the server. Instead, OnPreRender emits a startup script
 * that calls $create for the client class, passing the items as JSON, a map from the child
 * controls' server IDs to their client IDs, and localized texts. The script is registered only on
 * full page loads, not during async postbacks.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using WebControl = System.Web.UI.WebControls.WebControl;
using CompositeControl = System.Web.UI.WebControls.CompositeControl;

/// <summary>
/// A MenuLinksGrid control used for adding, modifying, and deleting custom menu links.
/// </summary>
public class MenuLinksGrid : WebControl
{
    /// <summary>
    /// Items passed to the client script; a null collection is sent as {}.
    /// </summary>
    private MenuItemCollection _MenuItems;
    /// <summary>
    /// Set by CreateChildControls and read by ControlsToClientID_JSON, so the client can find these
    /// elements by ID.
    /// </summary>
    private HtmlGenericControl gridDiv = null;
    private HyperLink addNewLink = null;
    private Image upImage = null;
    private Image downImage = null;
    /// <summary>
    /// Default width of 440 pixels. Because Width is overridden, the value goes to the main layout
    /// table rather than through the base control style.
    /// </summary>
    private Unit _width = new Unit(440);


    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        // Main Layout
        HtmlGenericControl mainDiv = new HtmlGenericControl("div");
        mainDiv.ID = "MenuLinksMainPanel";
        Controls.Add(mainDiv);

        Table mainTable = new Table();
        mainTable.ID = "MenuLinksMainLayout";
        mainTable.Width = Width;
        mainDiv.Controls.Add(mainTable);

        // order of controls matters here
        TableRow mainRow = new TableRow();
        mainTable.Rows.Add(mainRow);

        TableCell linkCell = new TableCell();
        mainRow.Cells.Add(linkCell);

        Table headerTbl = new Table();
        headerTbl.ID = "MenuLinksHeader";
        linkCell.Controls.Add(headerTbl);

        headerTbl.CellPadding = 0;
        headerTbl.BorderWidth = new Unit(0);
        headerTbl.Style[HtmlTextWriterStyle.BackgroundColor] = "white";
        headerTbl.Style[HtmlTextWriterStyle.BorderColor] = "#507CD1";
        headerTbl.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
        headerTbl.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
        headerTbl.Style["border-collapse"] = "collapse";
        
        TableHeaderRow topRow = new TableHeaderRow();
        headerTbl.Rows.Add(topRow);
        topRow.CssClass = "gridheader";

        TableHeaderCell h1 = new TableHeaderCell();
        h1.Text = Resources.ManagerResources.LinkNameText;
        // Two 210-pixel columns hold the name and URL, and a third column holds only a
        // non-breaking space.
        h1.Width = new Unit(210); 
        topRow.Cells.Add(h1);

        h1 = new TableHeaderCell();
        h1.Text = Resources.ManagerResources.LinkUrlText;
        h1.Width = new Unit(210); 
        topRow.Cells.Add(h1);

        h1 = new TableHeaderCell();
        h1.Text = "&nbsp;";
        topRow.Cells.Add(h1);


        // full row for grid
        TableRow gridRow = new TableRow();
        headerTbl.Rows.Add(gridRow);
        TableCell cell = new TableCell();
        gridRow.Cells.Add(cell);
        // Spans the three header columns so the grid div fills the full table width.
        cell.ColumnSpan = 3;
        
        // create the div for the actual grid to be stored
        gridDiv = new HtmlGenericControl("div");
        gridDiv.ID = "gridDiv";
        cell.Controls.Add(gridDiv);

        TableFooterRow bottomRow = new TableFooterRow();
        headerTbl.Rows.Add(bottomRow);
        TableCell tc = new TableCell();
        tc.ColumnSpan = 3;
        bottomRow.Cells.Add(tc);

        // Add New Link
        addNewLink = new HyperLink();
        addNewLink.Text = Resources.ManagerResources.AddNewLinkText;
        addNewLink.ID = "addNewLink";
        tc.Controls.Add(addNewLink);
     


        
        // The UP/DOWN buttons on the outside of the grid
        linkCell = new TableCell();
        mainRow.Cells.Add(linkCell);

        linkCell.VerticalAlign = VerticalAlign.Middle;
        Table upDownTbl = new Table();
        upDownTbl.ID = "MenuLinksUpDownButtons";
        linkCell.Controls.Add(upDownTbl);

        TableRow r = new TableRow();
        upDownTbl.Rows.Add(r);
        cell = new TableCell();
        r.Cells.Add(cell);

        upImage = new Image();
        cell.Controls.Add(upImage);
        upImage.ID = "upImage";
        // ResolveClientUrl turns the app-relative path into one the browser can use from the
        // current page, so Page must be set.
        upImage.ImageUrl = Page.ResolveClientUrl("~/Modules/Applications/images/up-arrow_16x16.gif");
        upImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        upImage.ToolTip = Resources.ManagerResources.MoveUp;
        cell.Controls.Add(new HtmlGenericControl("br"));
        
        downImage = new Image();
        cell.Controls.Add(downImage);
        downImage.ID = "downImage";
        downImage.ImageUrl = Page.ResolveClientUrl("~/Modules/Applications/images/down-arrow_16x16.gif");
        downImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        downImage.ToolTip = Resources.ManagerResources.MoveDown;
    }


    protected override HtmlTextWriterTag TagKey
    {
        get
        {
            return HtmlTextWriterTag.Div;
        }
    }

    // Method - OnPreRender
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);

        // GetCurrent returns null when the page has no ScriptManager, so one must be present or
        // this line throws.
        if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            RegisterScriptControl();
        }
    }


    // Method - RegisterScriptControl  
    // Expose each ASP.NET AJAX Control as object defined in javascript file
    private void RegisterScriptControl()
    {
        // Generate the JavaScript for the extender and 
        // register it as a startup script.
        StringBuilder script = new StringBuilder();
        script.AppendLine("Sys.Application.add_init(function() {");
        script.AppendLine(GetExtenderScript());
        script.AppendLine("});");

        // The key includes the control ID, so each instance with a distinct ID registers its own
        // script. Passing true wraps the script in script tags.
        ScriptManager.RegisterStartupScript(this, this.GetType(), ID + "_startup", script.ToString(), true);
    }


    #region Public Properties

    public MenuItemCollection MenuItems
    {
        get { return _MenuItems; }
        set { _MenuItems = value; }
    }

    public override Unit Width
    {
        get { return _width; }
        set { _width = value; }
    }

    #endregion


    #region Private Methods

    /// <summary>
    /// Get all properties and settings for this control serialized as a javascript object (JSON). This JSON will
    /// be fed to the ESRI.ADF.UI.MenuLinksGrid Client object as its argument.
    /// </summary>
    /// <returns></returns>
    private string GetExtenderScript()
    {
        StringBuilder sb = new StringBuilder();
        // {0} is the container's ClientID, used by $get at the end, and doubled braces produce
        // literal ones. The resource texts go between double quotes without escaping, so they must
        // not contain a quote or a backslash. Result shape:
        // $create(ESRI.ADF.UI.MenuLinksGrid,{"MenuItems":[...],"ids":{...},"newLinkText":"...",...},
        // null, null, $get('id'));
        sb.AppendFormat("$create(ESRI.ADF.UI.MenuLinksGrid,{{\"MenuItems\":{1},\"ids\":{2},\"newLinkText\":\"{3}\",\"newUrlText\":\"{4}\",\"editTooltip\":\"{5}\",\"deleteTooltip\":\"{6}\",\"saveTooltip\":\"{7}\",\"cancelTooltip\":\"{8}\"}}, null, null, $get('{0}'));",
            ClientID,
            SerializeMenuLinksToJSON(MenuItems),
            ControlsToClientID_JSON(),
            Resources.ManagerResources.NewLink,
            Resources.ManagerResources.NewURL,
            Resources.ManagerResources.Edit,
            Resources.ManagerResources.Delete,
            Resources.ManagerResources.Save,
            Resources.ManagerResources.Cancel);

        return sb.ToString();
    }

    
    /// <summary>
    /// Serializes all MenuItems into a JSON object
    /// </summary>
    /// <param name="coll"></param>
    /// <returns></returns>
    private static string SerializeMenuLinksToJSON(MenuItemCollection coll)
    {
        // Text and NavigateUrl go through JavaScriptSerializer, so quotes in them are escaped. Two
        // items give [{"Text":"A","NavigateUrl":"a.htm"},{"Text":"B","NavigateUrl":"b.htm"}], and
        // an empty collection gives [].
        StringBuilder sb = new StringBuilder();
        if (coll != null)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            sb.Append("[");
            int count = coll.Count;
            for (int i = 0; i < count; i++)
            {
                MenuItem s = coll[i];
                sb.Append("{");
                sb.AppendFormat("\"Text\":{0},", serializer.Serialize(s.Text));
                sb.AppendFormat("\"NavigateUrl\":{0}", serializer.Serialize(s.NavigateUrl));
                sb.Append("}");

                if (i != count - 1)
                    sb.Append(",");
            }

            sb.Append("]");

            return sb.ToString();
        }
        else
        {
            return "{}";
        }        
    }

    /// <summary>
    /// Creates a json string of a key/value pairs where keys are the original control ids and the 
    /// values are the client ids.
    /// </summary>
    /// <returns></returns>
    private string ControlsToClientID_JSON()
    {
        // Relies on CreateChildControls having set these fields. A null entry matches none of the
        // type tests and adds nothing.
        List<Control> ctrls = new List<Control>();
        ctrls.Add(gridDiv);
        ctrls.Add(addNewLink);
        ctrls.Add(upImage);
        ctrls.Add(downImage);

        return GetWebControlsClientIDs_JSON(ctrls);
    }


    /// <summary>
    /// Get Client IDs for a group controls/server controls to enable us to reference on the client side.
    /// </summary>
    /// <param name="ctrls"></param>
    /// <returns></returns>
    public static string GetWebControlsClientIDs_JSON(List<Control> ctrls)
    {
        
        // Four controls give {"gridDiv":"…","addNewLink":"…","upImage":"…","downImage":"…"}, with
        // server IDs as keys and ClientIDs as values. A comma is requested after every control
        // except the last.
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        int count = ctrls.Count;
        int i = 0; 
        foreach (Control ctrl in ctrls)
        {
            AddWebControlID(sb, ctrl, i != count-1);
            i++;
        }
        sb.Append("}");
        

        return sb.ToString();
    }



    private static void AddWebControlID(StringBuilder sb, Control ctrl, bool addSeperator)
    {
        // Each branch writes the same "ID":"ClientID" pair. HtmlControl and WebControl are
        // unrelated types, so a control gets at most one entry from the two checks.
        if (ctrl is WebControl)
        {
            WebControl w = ctrl as WebControl;
            sb.AppendFormat("\"{0}\":\"{1}\"", w.ID, w.ClientID);
            if (addSeperator)
                sb.Append(",");
        }
        else if (ctrl is CompositeControl)
        {
            CompositeControl w = ctrl as CompositeControl;
            sb.AppendFormat("\"{0}\":\"{1}\"", w.ID, w.ClientID);
            if (addSeperator)
                sb.Append(",");

        }

        if (ctrl is HtmlControl)
        {
            HtmlControl w = ctrl as HtmlControl;
            sb.AppendFormat("\"{0}\":\"{1}\"", w.ID, w.ClientID);
            if (addSeperator)
                sb.Append(",");

        }
    }

    #endregion

}
