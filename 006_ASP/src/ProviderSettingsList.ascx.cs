/*
 * Code-behind for a NAMUserControl-derived user control whose Page_Load is empty, leaving all
 * behaviour to the base class and markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class ProviderSettingsList : NAMUserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
