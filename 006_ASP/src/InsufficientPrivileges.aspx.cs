/*
 * Shows a message taken from a global resource file named by the "resource" request value, which
 * defaults to ManagerResources, using "msgid" as the key.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class InsufficientPrivileges : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string resource = Request["resource"];
        if (string.IsNullOrEmpty(resource))
            resource = "ManagerResources";

        string messageId = Request["msgid"];
        string message = string.Empty;
        if (!string.IsNullOrEmpty(messageId))
        {
            message = HttpContext.GetGlobalResourceObject(resource, messageId) as string;
        }

        // When msgid is missing, or the lookup returns nothing or a value that is not a string,
        // the standard InsufficientPrivileges text is used.
        if (string.IsNullOrEmpty(message))
        {
            message = Resources.ManagerResources.InsufficientPrivileges;
        }

        lblMessage.Text = message;
    }
}
