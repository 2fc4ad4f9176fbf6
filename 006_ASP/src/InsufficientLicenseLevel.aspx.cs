/*
 * Shows the request's "message" value in a label, HTML-encoded; when that value is missing or
 * empty, the label is not changed.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls.Common;

public partial class InsufficientLicenseLevel : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        bool isError = string.IsNullOrEmpty(Request["message"]);
        if (!isError)
        {
            lblMessage.Text = HttpUtility.HtmlEncode(Request["message"]);
        }
    }
}
