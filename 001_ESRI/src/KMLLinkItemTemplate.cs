using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Adds a row for each KML network link (a .kmz file of the KML folder): a check box that the client-side
/// KMLLinksUIManager reads to delete the selected links, and the link's name as a link to its file.
/// </summary>
public class KMLLinkItemTemplate : ITemplate
{
    private readonly List<string> _links;
    private readonly string _kmlPath;
    private int _ctr;

    public KMLLinkItemTemplate(List<string> links)
    {
        _links = links;
        _kmlPath = AGSInstanceUtil.GetKMLVirtualPath();
    }

    public void InstantiateIn(Control container)
    {
        string name = _links[_ctr++];
        TableRow row = new TableRow();
        TableCell cell = new TableCell();
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(30);
        CheckBox select = new CheckBox();
        select.InputAttributes["value"] = name;
        select.InputAttributes["name"] = "KMLLinkSelect";
        cell.Controls.Add(select);
        row.Cells.Add(cell);

        cell = new TableCell();
        cell.CssClass = "list-item";
        HyperLink link = new HyperLink();
        link.Text = HttpUtility.HtmlEncode(name);
        link.NavigateUrl = _kmlPath + HttpUtility.UrlPathEncode(name) + ".kmz";
        cell.Controls.Add(link);
        row.Cells.Add(cell);
        container.Controls.Add(row);
    }
}
