using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Adds a row for each web application of the list: its name, its URL, and the permissions (left out in the ArcIMS
/// manager), edit and delete commands, which call the page's client-side SiteManager with the site's ID. The columns
/// match SiteManagerHeaderFooterTemplate's header.
/// </summary>
public class SiteManagerItemTemplate : ITemplate
{
    private readonly List<Site> _sites;
    private int _ctr;
    private readonly bool isArcIMSManager = AppSettings.IsArcIMSWebManager;

    public SiteManagerItemTemplate(List<Site> sites)
    {
        _sites = sites;
        _ctr = 0;
    }

    public void InstantiateIn(Control container)
    {
        Site site = _sites[_ctr++];
        string id = HttpUtility.JavaScriptStringEncode(site.ID);
        TableRow row = new TableRow();
        row.Attributes["id"] = "SiteRow_" + site.ID;

        Label name = new Label();
        name.Text = HttpUtility.HtmlEncode(site.Name);
        name.ToolTip = site.Description;
        row.Cells.Add(Cell(name));

        HyperLink url = new HyperLink();
        url.Text = HttpUtility.HtmlEncode(site.Url);
        url.NavigateUrl = site.Url;
        url.Target = "_blank";
        row.Cells.Add(Cell(url));

        if (!isArcIMSManager)
            row.Cells.Add(Cell(Command(Resources.ManagerResources.Permissions, string.Format("SiteManager.SecureWebApplication('{0}');return false;", id))));
        row.Cells.Add(Cell(Command(Resources.ManagerResources.Edit, string.Format("SiteManager.EditWebApplication('{0}');return false;", id))));
        row.Cells.Add(Cell(Command(Resources.ManagerResources.Delete, string.Format("SiteManager.DeleteWebApplication('{0}');return false;", id))));
        container.Controls.Add(row);
    }

    private static TableCell Cell(Control content)
    {
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Controls.Add(content);
        return cell;
    }

    private static HyperLink Command(string text, string onclick)
    {
        HyperLink link = new HyperLink();
        link.Text = text;
        link.NavigateUrl = "#";
        link.Attributes["onclick"] = onclick;
        return link;
    }
}
