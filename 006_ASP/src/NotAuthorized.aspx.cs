/*
 * Code-behind for a page that adds no behaviour of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
public partial class NotAuthorized : System.Web.UI.Page
{
    /// <summary>
    /// The load handler does no work.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
