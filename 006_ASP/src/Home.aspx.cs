/*
 * Builds the home page for the signed-in user and may send them back to the page they last viewed.
 * Page_Load first asks the server manager whether a server-object-manager connection exists and
 * whether any machines are registered. It then gathers home-page links from the user's modules,
 * filters them by those two results, and switches between the normal panel and the no-host panel.
 * The session key CurrentPageBeingViewed holds either "Home" or "module:menuItem"; it drives a
 * redirect unless the request carries userclick. Last, it queues a warning popup when there is no
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public class ManagerHome : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected ScriptManager ScriptManager1;
    protected Label Label1;
    protected Label lblNoSomConnection;
    protected Button btnWarningOk;
    protected Panel NotConnectedToSOMDialog;
    protected Button btnLaunchNotConnectedToSOMDialog;
    protected AjaxControlToolkit.ModalPopupExtender LaunchNotConnectedToSOMDialog;
    protected Repeater HomePageLinksRepeater;
    protected HtmlGenericControl pnlNormal;
    protected Label Label5;
    protected Label Label6;
    protected HyperLink HyperLink10;
    protected HtmlGenericControl pnlNoHost;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        bool somConnected = true;
        bool hasMachines = true;
        try
        {
            // Both flags start true, so a null manager or any exception other than the two checked
            // below leaves every link eligible.
            IArcGISServerManager serverManager = ESRI.ArcGIS.ADF.Manager.ServerManagerFactory.GetArcGISServerManager();
            if (serverManager != null)
            {
                IServerInfo serverInfo = serverManager.GetServerInfo(false, false, true);
                // An empty Machines array means no host machines, which hides every link and shows
                // the no-host panel.
                hasMachines = serverInfo.Machines.Length != 0;
            }
        }
        catch (Exception ex)
        {
            if (ex is ESRI.ArcGIS.ServerManager.NoSOMConnectionException)
                somConnected = false;
            else if (ex is ESRI.ArcGIS.ServerManager.SOMVersionMismatchException)
                somConnected = false;
        }

        List<IManagerModule> modules = ManagerApplication.GetModulesForUser();
        List<IHomePageLink> links = new List<IHomePageLink>();
        foreach (IManagerModule module in modules)
        {
            foreach (IHomePageLink link in module.HomePageLinks)
            {
                // Links needing the connection are dropped when it is missing, and all links are
                // dropped when no machines exist.
                if ((somConnected || !link.SOMDependent) && hasMachines)
                    links.Add(link);
            }
        }
        // Order comes from the links' own comparison, not from module order.
        links.Sort();
        HomePageLinksRepeater.DataSource = links;
        HomePageLinksRepeater.DataBind();

        if (hasMachines)
        {
            pnlNoHost.Visible = false;
            pnlNormal.Visible = true;
        }
        else
        {
            pnlNoHost.Visible = true;
            pnlNormal.Visible = false;
        }

        string titleScript = string.Format("if(top.ManagerApplication) top.ManagerApplication.SetPageTitle('{0}');", Resources.ManagerResources.DefaultWelcome);
        Page.ClientScript.RegisterStartupScript(GetType(), "SetPageTitle", titleScript, true);

        string currentPage = Session["CurrentPageBeingViewed"] as string;
        // A request with userclick always resets the remembered page to Home, so a deliberate
        // visit is never redirected away.
        if (string.IsNullOrEmpty(currentPage) || isUserClick)
        {
            Session["CurrentPageBeingViewed"] = "Home";
        }
        else if (currentPage.CompareTo("Home") != 0)
        {
            // For "Mod:Item" this yields moduleId "Mod" and menuItemId "Item".
            int separator = currentPage.IndexOf(':');
            string moduleId = currentPage.Substring(0, separator);
            string menuItemId = currentPage.Substring(separator + 1);
            string url = null;
            List<IManagerModule> userModules = ManagerApplication.GetModulesForUser();
            bool found = false;
            foreach (IManagerModule module in userModules)
            {
                if (string.Compare(module.ID, moduleId) == 0)
                {
                    // If the module matches but no menu item does, url stays as the module folder
                    // ("~/path/") and the redirect still goes there.
                    url = "~" + module.PathFromRoot + "/";
                    foreach (IManagerMenuItem menuItem in module.MenuItems)
                    {
                        if (string.Compare(menuItemId, menuItem.ID) == 0)
                        {
                            url = url + menuItem.PageToLoad;
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
            }
            if (!string.IsNullOrEmpty(url))
                Response.Redirect(url);
        }

        // The warning is skipped on user clicks so a deliberate return to Home does not show it
        // again.
        if (!somConnected && !isUserClick)
        {
            string warningScript = "Sys.Application.add_load(function(){{top.ManagerApplication.StartModalPopUp();$find('LaunchNotConnectedToSOMDialog').show();}});";
            ScriptManager.RegisterStartupScript(this, GetType(), "warningDialog", warningScript, true);
        }
    }

    private bool isUserClick
    {
        // Request[] also looks in form fields, cookies and server variables, so userclick from any
        // of these counts.
        get { return Request["userclick"] != null; }
    }

    protected string HomePageUrl
    {
        get { return Page.ResolveClientUrl("~/Default.aspx"); }
    }
}
