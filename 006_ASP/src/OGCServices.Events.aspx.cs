/*
 * Handles the OGC services page's add action and sets its title. When a postback carries the event
 * argument "AddButtonClicked", the user is redirected to the create page that matches the selected
 * service type.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Resources;

public partial class Modules_Applications_NonSiteBuilder_OGCServices : ArcGISPage
{
    #region private fields


    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            // The client raises this postback with "AddButtonClicked" as its argument; any other
            // value, or none, does nothing.
            string eventArg = Request.Params.Get("__EVENTARGUMENT");

            if (eventArg != null)
            {
                if (eventArg == "AddButtonClicked")
                {
                    try
                    {
                        // Each literal must match a value set on the dropdown items; a value that
                        // matches none of the three causes no redirect.
                        if (ddlServiceType.SelectedItem.Value == "WMSServer")
                        {
                            Response.Redirect("CreateWMSService.aspx");
                        }
                        else if (ddlServiceType.SelectedItem.Value == "WFSServer")
                        {
                            Response.Redirect("CreateWFSService.aspx");
                        }
                        else if (ddlServiceType.SelectedItem.Value == "WCSServer")
                        {
                            Response.Redirect("CreateWCSService.aspx");
                        }
                    }
                    catch(Exception ex)
                    {
                        // The message is HTML-encoded before ShowError displays it.
                        string msg = Server.HtmlEncode(ex.Message);
                        ShowError(msg);
                    }
                }
            }
        }
    }

    protected override void LoadResources()
    {
        base.LoadResources();
        // This replaces the markup's "Untitled Page" title with the WebPageTitle resource text.
        Page.Title = com.esri.samples.ccapd.Environ.GetResources().GetString("WebPageTitle");
    }

}
