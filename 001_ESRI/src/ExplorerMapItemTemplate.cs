/*
 * Builds one HTML table row per Explorer map for a templated control. Each row holds a selection
 * checkbox, the map name with its description as tooltip, and a link to the map's .nmf file under
 * the Explorer virtual path. The template keeps a cursor into the map list, so each InstantiateIn
 * call renders the next map in list order.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Manager;

/// <summary>
/// Adds a row where each Explorer map is displayed in a row
/// </summary>
public class ExplorerMapItemTemplate : ITemplate 
{
    private List<E2Map> _explorerMaps;
    private int _ctr;
    private string _explorerPath;

    /// <summary>
    /// The Explorer path is read once here, so every row built by this instance uses the path as it
    /// stood at construction.
    /// </summary>
    public ExplorerMapItemTemplate(List<E2Map> explorerMaps)
    {
        _explorerMaps = explorerMaps;
        _ctr = 0;
        _explorerPath = AGSInstanceUtil.GetExplorerVirtualPath();
    }

    public void InstantiateIn(Control container) 
    {
        TableRow dataRow = new TableRow();
        // Once calls outnumber maps this throws ArgumentOutOfRangeException, so the caller must
        // instantiate at most one row per list entry.
        E2Map map = _explorerMaps[_ctr];

        // Select -------------------------------------
        TableCell cell = new TableCell();
        CheckBox cbSelect = new CheckBox();
        cell.Controls.Add(cbSelect);
        cell.CssClass = "list-item";
        cell.Width = Unit.Pixel(30);
        dataRow.Cells.Add(cell);

        // Map Name -------------------------------------
        cell = new TableCell();
        cell.CssClass = "list-item";
        Label lblMap = new Label();        
        lblMap.Text = map.Name;
        cell.Controls.Add(lblMap);
        cell.Width = Unit.Pixel(200);
        cell.ToolTip = map.Description;
        dataRow.Cells.Add(cell);

        // Path -------------------------------------
        cell = new TableCell();
        cell.CssClass = "list-item";
        HyperLink a = new HyperLink();       
        // No separator is inserted, so a path of "/Explorer/" and map "Parcels" give
        // "/Explorer/Maps/Parcels.nmf".
        string url = string.Format("{0}Maps/{1}.nmf", _explorerPath, map.Name);
        a.NavigateUrl = url;
        a.Text = url;
        a.ToolTip = url;
        a.Target = "new";
        cell.Width = Unit.Pixel(500);
        cell.Controls.Add(a);
        dataRow.Cells.Add(cell);
       
        //Add Row --------------------------------------
        container.Controls.Add(dataRow);
    
        // Advancing the cursor after the row is added makes the next call render the next map.
        _ctr += 1;
    }
}
