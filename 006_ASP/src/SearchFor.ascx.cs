/*
 * Search bar user control with a text box and Find and Find All buttons that run client-side
 * search script instead of posting back. Enabled and Visible store their state and push it to the
 * child controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Modules_Security_UserControls_SearchFor : System.Web.UI.UserControl
{
    private bool m_enabled = true;
    private bool m_visible = true;

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // The handlers are attached only on full requests; callbacks and partial async postbacks
        // skip this step.
        if (Page.IsCallback ||
            System.Web.UI.ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
            return;

        // Find passes the text box's client ID to search and returns false, so the button never
        // submits the form. Find All calls search(null).
        btnFind.OnClientClick = String.Format("search('{0}');return false;", tbSearchString.ClientID);
        btnFindAll.Attributes["onclick"] = "search(null);return false;";
        tbSearchString.Attributes["onkeypress"] =
            String.Format("return onEnter(event, '{0}');", tbSearchString.ClientID);
    }

    public bool Enabled
    {
        get { return m_enabled; }
        set
        {
            m_enabled = value;
            UpdateControls(value);            
        }
    }

    /// <summary>
    /// Setting this toggles the action bar table, both buttons and the text box, not the control
    /// itself.
    /// </summary>
    public bool Visible
    {
        get { return m_visible; }

        set
        {
            m_visible = value;
            ShowControls(value);
        }
    }

    private void UpdateControls(bool enabled)
    {
        btnFind.Enabled = enabled;
        btnFindAll.Enabled = enabled;
        tbSearchString.Enabled = enabled;
    }

    private void ShowControls(bool visible)
    {
        tblActionBar.Visible = visible;
        btnFind.Visible = visible;
        btnFindAll.Visible = visible;
        tbSearchString.Visible = visible;
    }
}
