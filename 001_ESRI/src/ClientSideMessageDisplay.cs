using System;
using System.Web;
using System.Web.UI;

using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Drawing;
using AjaxControlToolkit;

/// <summary>
/// This control generates a dialog to be used on the client to display messages and exception information 
/// back to the user.
/// </summary>
public class ClientSideMessageDisplay : WebControl
{
    /// <summary>
    /// Renders the outer tag as xml; the visible dialog is added to the page form, not inside this
    /// control.
    /// </summary>
    protected override HtmlTextWriterTag TagKey
    {
        get
        {
            return HtmlTextWriterTag.Xml;
        }
    }

    /// <summary>
    /// Access to the current page's ScriptManager.
    /// </summary>    
    private ScriptManager ScriptManager
    {
        get
        {
            return ScriptManager.GetCurrent(this.Page);
        }
    }


    /// <summary>
    /// CreateChildControls
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();
        // Clears any existing children so that repeated calls do not duplicate them; the panel and
        // extender are added to Page.Form, not to Controls.
        Controls.Clear();

        //Create a Panel control that will contain our message display
        Panel msgModalDisplayPanel = new Panel();

        // Add the message dialog to the form
        Page.Form.Controls.Add(msgModalDisplayPanel);

        // Make sure our message display panel is hidden
        msgModalDisplayPanel.Style[HtmlTextWriterStyle.Display] = "none";

        // ID our panel so that client script can reference it
        msgModalDisplayPanel.ID = "ClientSideMessageDisplayPanel";
        // Pressing Enter in the panel activates the OK button; the ID must match the button
        // created below.
        msgModalDisplayPanel.DefaultButton = "btnMessageOk";


        // Makes the panel look nice
        msgModalDisplayPanel.BackColor = Color.White;

        // Create a table for the contents of the panel
        Table layoutTable = new Table();
        msgModalDisplayPanel.Controls.Add(layoutTable);
        layoutTable.CellPadding = 10;
        layoutTable.Style[HtmlTextWriterStyle.Width] = "300px";

        // Create a display header
        TableRow row = new TableRow();
        layoutTable.Rows.Add(row);
        row.CssClass = "modalDialogHeaderRow";        
        row.Style[HtmlTextWriterStyle.Padding] = "5px";
        TableCell cell = new TableCell();
        row.Cells.Add(cell);

        Label label = new Label();
        cell.Controls.Add(label);
        label.Font.Bold = true;
        label.Text = Resources.ManagerResources.ErrorHeader;
        label.ID = "lblHeaderLabel";

        // Row 2 = Output Message
        row = new TableRow();
        layoutTable.Rows.Add(row);
        cell = new TableCell();
        row.Cells.Add(cell);
        GenerateInnerTable(cell);

        // Add another row of OK and Cancel buttons
        row = new TableRow();
        layoutTable.Rows.Add(row);
        cell = new TableCell();
        row.Cells.Add(cell);
        cell.HorizontalAlign = HorizontalAlign.Right;

        // The modal pop up extender needs something to use as a 
        // "click to show" so this button serves as a container for that trigger
        // functionality.
        Button btnLaunchClientSideMessageDialog = new Button();
        btnLaunchClientSideMessageDialog.ID = "btnLaunchClientSideMessageDialog";
        // This is the extender's required target but is never shown; client script opens the popup
        // instead.
        btnLaunchClientSideMessageDialog.Style[HtmlTextWriterStyle.Display] = "none";
        cell.Controls.Add(btnLaunchClientSideMessageDialog);

        // The generic Ok button
        Button btn = new Button();
        btn.ID = "btnMessageOk";
        btn.Text = Resources.ManagerResources.OKButton;
        cell.Controls.Add(btn);

        cell.Controls.Add(new LiteralControl("&nbsp;"));

        // The generic Cancel button
        Button btnCancel = new Button();
        btnCancel.ID = "btnMessageCancel";
        btnCancel.Text = Resources.ManagerResources.CancelBtn;
        cell.Controls.Add(btnCancel);

        // Create an AJAX Control Toolkit modal popup that will fake out
        // the modal behavior for our message box.
        AjaxControlToolkit.ModalPopupExtender popUpBillboard = new ModalPopupExtender();
        // These IDs are found by client script and by the extender through their IDs, so they must
        // stay the same as the IDs of the controls created above.
        popUpBillboard.ID = "ClientSideMessageDisplayPanelExtender";
        popUpBillboard.TargetControlID = "btnLaunchClientSideMessageDialog";
        popUpBillboard.PopupControlID = "ClientSideMessageDisplayPanel";
        popUpBillboard.OkControlID = "btnMessageOk";
        popUpBillboard.CancelControlID = "btnMessageCancel";
        popUpBillboard.OnOkScript = "ClientSideMessageDisplay.OnOk();";
        popUpBillboard.OnCancelScript = "ClientSideMessageDisplay.OnCancel();";
        popUpBillboard.BackgroundCssClass = "modalBackClass";
        // The popup is placed at a fixed offset from the page origin, in pixels, not centered.
        popUpBillboard.Y = 100;
        popUpBillboard.X = 75;

        Page.Form.Controls.Add(popUpBillboard);
 
    }

    private void GenerateInnerTable(TableCell cell)
    {
        Table innerDisplayTable = new Table();
        cell.Controls.Add(innerDisplayTable);

        // Add the actual message to the display
        TableRow messageTextRow = new TableRow();
        innerDisplayTable.Rows.Add(messageTextRow);
        TableCell messageTextCell = new TableCell();
        messageTextRow.Cells.Add(messageTextCell);

        Label lblMessageText = new Label();
        messageTextCell.Controls.Add(lblMessageText);
        lblMessageText.Font.Bold = true;
        lblMessageText.ForeColor = Color.Red;
        lblMessageText.ID = "lblMessageText";
        lblMessageText.Text = "Error Message";

        // The next row is to toggle message detail display.
        TableRow betweenRow = new TableRow();
        betweenRow.ID = "ShowDetailedMessageRow";
        // Added through Controls, not Rows; client script finds these rows by ID to toggle the
        // details.
        innerDisplayTable.Controls.Add(betweenRow);
        TableCell betweenText = new TableCell();
        betweenRow.Cells.Add(betweenText);

        HyperLink btnToggleDetails = new HyperLink();
        btnToggleDetails.ID = "ToggleDetailsText";
        btnToggleDetails.Text = Resources.ManagerResources.ShowErrorDetails;
        btnToggleDetails.Attributes["onclick"] = "ClientSideMessageDisplay.ToggleMessageDetails();";
        betweenText.Controls.Add(btnToggleDetails);

        // Finally, add a detailed message display row with a vertical scroll bar
        // for access to more details.
        TableRow detailedMessageRow = new TableRow();
        detailedMessageRow.ID = "DetailedMessageRow";
        innerDisplayTable.Controls.Add(detailedMessageRow);
        TableCell detailedMessageCell = new TableCell();
        detailedMessageRow.Cells.Add(detailedMessageCell);

        // Add the detailes panel to the dialog
        Panel detailsPanel = new Panel();
        detailsPanel.ID = "MessageDetailsPanel";
        // Hidden at first; ToggleMessageDetails shows it.
        detailsPanel.Style[HtmlTextWriterStyle.Display] = "none";
        detailsPanel.ScrollBars = ScrollBars.Auto;
        detailsPanel.Width = new Unit(300);
        detailedMessageCell.Controls.Add(detailsPanel);
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);

        // Register the client script for the message display.
        ScriptManager.RegisterClientScriptInclude(
             this, GetType(), "ClientSideMessageDisplay", Page.ResolveClientUrl("~/Framework/javascript/ClientSideMessageDisplay.js"));

        // When we are in an UpdatePanel context, register a data item for this control.
        if (ScriptManager != null && ScriptManager.IsInAsyncPostBack)
        {
             // Non null, but empty dictionary appears to be sufficient
             ScriptManager.RegisterDataItem(this, "{}", true);
        }

        // Load-time display to messages on the client have to be non UpdatePanel based as there is no
        // deterministic way to launch the client side display code on the server. As such we query for 
        // server side data and construct the client side script needed to display it here.
        if (!Page.IsPostBack && ScriptManager != null && !ScriptManager.IsInAsyncPostBack)
        {
            string enableDetailedMessagesOnClient = 
                AppSettings.EnableDetailedMessagesOnClient ? "true" : "false";
            // Firefox requires the root path for the window.open call to our debug window
            string DebugWindowUrl = HttpContext.Current.Request.ApplicationPath + "/DebugConsole.aspx";
            // The resource strings are placed inside single-quoted JavaScript literals without
            // escaping, so an apostrophe in a translation breaks the script. Doubled braces
            // produce literal braces in the output.
            string controlStartupScript = string.Format(
                @"ClientSideMessageDisplay.EnableDetailedMessages = {0};
                                                ClientSideMessageDisplay.ServerSideMessage = '{1}';
                                                ClientSideMessageDisplay.ClientSideMessage = '{2}';
                                                ClientSideMessageDisplay.ShowDetailsText = '{3}';
                                                ClientSideMessageDisplay.HideDetailsText = '{4}';
                                                Sys.Debug._appendTrace = ClientSideMessageDisplay.TraceMessage;
                                                ClientSideMessageDisplay.DebugWindowUrl = '{5}';
                                                Sys.Application.add_init(function(){{
                                                $addHandler(window, ""resize"", resetSize);
                                                $addHandler(window, ""load"", resetSize); }});
                                                ",
                enableDetailedMessagesOnClient,
                Resources.ManagerResources.ServerSideException,
                Resources.ManagerResources.ClientSideException, 
                Resources.ManagerResources.ShowErrorDetails, 
                Resources.ManagerResources.HideErrorDetails,
                DebugWindowUrl);

            ScriptManager.RegisterStartupScript(this, GetType(), "controlStartupScript", controlStartupScript, true);            
        }
    }
}
