/*
 * Fills Label2 with an error message from the request context or a resource keyed by msgid, then
 * sets the parent frame's page title by script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class NotConnected : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string errMsg = (string)Context.Items["errMsg"];
        if (!string.IsNullOrEmpty(errMsg))
        {
            Label2.Text = errMsg;
        }

        // A msgid value overrides any context message, since it is applied second.
        string id = Request["msgid"];
        if (!string.IsNullOrEmpty(id))
        {
            Label2.Text = (string)HttpContext.GetGlobalResourceObject("ManagerResources", id);
        }

        // The guard skips the call when the top window lacks ManagerApplication.
        string pageTitle = string.Format("if(top.ManagerApplication) top.ManagerApplication.SetPageTitle('{0}');", Resources.ManagerResources.NoSOMConnection);
        Page.ClientScript.RegisterStartupScript(this.GetType(), "PageTitle", pageTitle, true);
    }
}
