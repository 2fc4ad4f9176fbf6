using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Configuration;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Manager;
using Resources;

public static class PermissionStore
{
    private const string S_authorization = "system.web/authorization";

    /// <summary>
    /// Checks for the specified permission for the specified user account.
    /// </summary>
    /// <param name="principal">The name of the user account for which to check permissions</param>
    /// <param name="site">The resource's site</param>
    /// <param name="operation">The operation to check permissions for</param>
    /// <returns>True if permission is granted, otherwise False.</returns>
    public static bool CheckPermission(string principal, ISite site, string operation)
    {
        // This method has no empty-path guard, so a site without a path is checked through the
        // server manager by name.
        if (IsService(site))
        {
            // The factory result is cast with "as", so a manager that does not implement
            // IPermissionsManager gives null, and the next call then throws.
            IPermissionsManager serverManager = ServerManagerFactory.GetArcGISServerManager() as IPermissionsManager;
            return serverManager.CheckPermission(principal, site.Name, operation);
        }
        else
            return WebConfigHelper.CheckPermission(principal, site, operation);
    }

    /// <summary>
    /// Allows the specified permission for the specified user account.
    /// </summary>
    /// <param name="principal">The name of the user account for which to check permissions</param>
    /// <param name="site">The resource's site</param>
    /// <param name="operation">The operation to allow permissions for</param>
    public static void AllowPermission(string principal, ISite site, string operation)
    {
        // A site with no path is left unchanged. Without this return, IsService would send it to
        // the server manager, because it treats an empty path as a service.
        if (string.IsNullOrEmpty(site.Path))
            return;

        if (IsService(site))
        {
            IPermissionsManager serverManager = ServerManagerFactory.GetArcGISServerManager() as IPermissionsManager;
            serverManager.AllowPermission(principal, site.Name, operation);
        }
        else
            WebConfigHelper.UpdatePermissions(principal, site, AuthorizationRuleAction.Allow);
    }

    /// <summary>
    /// Denies the specified permission for the specified user account.
    /// </summary>
    /// <param name="principal">The name of the user account for which to check permissions</param>
    /// <param name="site">The resource's site</param>
    /// <param name="operation">The operation to deny permissions for</param>
    public static void DenyPermission(string principal, ISite site, string operation)
    {
        if (string.IsNullOrEmpty(site.Path))
            return;

        if (IsService(site))
        {
            IPermissionsManager serverManager = ServerManagerFactory.GetArcGISServerManager() as IPermissionsManager;
            serverManager.DenyPermission(principal, site.Name, operation);
        }
        else
            WebConfigHelper.UpdatePermissions(principal, site, AuthorizationRuleAction.Deny);
    }

    /// <summary>
    /// Gets the principals with the specified permission.
    /// </summary>
    /// <param name="site">The site.</param>
    /// <param name="operation">The operation.</param>
    /// <returns>An array of user account strings that have the specified permission</returns>
    public static string[] GetPrincipalsWithPermissionOnResource(ISite site, string operation)
    {
        // Callers must handle null here, which is different from an empty array. An empty array
        // means a web application that has no Allow rules.
        if (string.IsNullOrEmpty(site.Path))
            return null;
        else if (IsService(site))
        {
            IPermissionsManager serverManager = ServerManagerFactory.GetArcGISServerManager() as IPermissionsManager;

            return serverManager.GetPrincipalsWithPermissionOnResource(site.Name, operation);
        }
        else
            return GetPrincipals(site, operation);
    }

    /// <summary>
    /// Checks for any descendant sites with permissions that are different
    /// from the current site.
    /// </summary>
    public static bool CheckForDescendantsWithDifferentPermissions(string principal, ISite site, string operation)
    {
        if (string.IsNullOrEmpty(site.Path))
            return false;
        if (IsService(site))
        {
            IPermissionsManager serverManager = ServerManagerFactory.GetArcGISServerManager() as IPermissionsManager;

            return serverManager.CheckForDescendantsWithDifferentPermissions(principal, site.Name, operation);
        }
        else
            return WebConfigHelper.CheckForDescendantsWithDifferentPermissions(principal, site, AuthorizationRuleAction.Allow);
    }

    /// <summary>
    /// Parses a web application site's directory web.config and returns
    /// the array of principals that an authorization rule has been set for and has
    /// a value of Allow
    /// </summary>
    private static string[] GetPrincipals(ISite site, string operation)
    {
        // The operation argument does not affect this lookup. Every Allow rule for the
        // application's directory is returned.
        List<AuthorizationRule> rules = WebConfigHelper.GetRulesForWebApplication(site);
        List<string> principals = new List<string>();

        foreach (AuthorizationRule rule in rules)
        {
            // Only Allow rules are gathered, and any Deny rules are skipped. A principal that is
            // both allowed and denied is still listed. Roles and users go into one list, and
            // duplicates are kept.
            if (rule.Action != AuthorizationRuleAction.Allow)
                continue;

            foreach (string r in rule.Roles)
            {
                principals.Add(r);
            }
                
            foreach (string u in rule.Users)
            {
                // A "*" entry stands for all users in a web.config authorization rule. It is left
                // out so that only named accounts and roles are listed.
                if(u != "*")
                    principals.Add(u);
            }
        }

        string[] retPrincipals = new string[principals.Count];
        principals.CopyTo(retPrincipals);

        return retPrincipals;
    }

    /// <summary>
    /// A site with an empty Path counts as a service, so every such site goes to the ArcGIS Server
    /// manager. Any other path counts as a service when it contains the services virtual path,
    /// compared case-insensitively.
    /// </summary>
    private static bool IsService(ISite site)
    {
        string s = AGSInstanceUtil.GetServicesVirtualPath().ToLower();

        if (string.IsNullOrEmpty(site.Path))
            return true;
        else
            return site.Path.ToLower().Contains(s) || site.Path.ToLower() == s;
    }
}
/// <summary>
/// Defines the header and footer of the grid control used in the list of explorer maps.
/// </summary>
public class ExplorerMapHeaderFooterTemplate : System.Web.UI.ITemplate
{
    // Maintains whether we have maps to display.
    private bool _hasMaps;
    private int _PageNumber;
    private int _PageCount;
    private int _PageSize;
    private int _TotalItems;
    private bool _isHeader;

    /// <summary>
    /// Default constructor for explorer map header template.
    /// </summary>
    public ExplorerMapHeaderFooterTemplate(bool hasMaps, int pageNum, int pageCount, int pageSize, int totalItems, bool isHeader)
    {
        _hasMaps = hasMaps;
        _PageNumber = pageNum;
        _PageCount = pageCount;
        _PageSize = pageSize;
        _TotalItems = totalItems;
        _isHeader = isHeader;
    }

    /// <summary>
    /// Creates the controls inside the grid based on the header and footer value.
    /// </summary>
    /// <param name="container">The controls used in the grid control.</param>
    public void InstantiateIn(System.Web.UI.Control container)
    {
        //The value of _isHeader determines whether the row is found in the header or footer.

        if (_isHeader)
        {
            //Create the appropriate header row based on the value of _hasMaps.
            if (_hasMaps)
            {
                // In the header, the pager row is added before the column header row, so paging
                // appears above the column titles. In the footer, only the pager row is added.
                container.Controls.Add(CreatePagerRow());
                container.Controls.Add(CreateHeaderRow());
            }
            else
            {
                // When there are no maps, only the message row is shown, with no pager and no
                // column headers.
                container.Controls.Add(CreateNoMapsRow());
            }
        }
        else
        {
            if (_hasMaps)
            {
                container.Controls.Add(CreatePagerRow());
            }
        }
    }

    /// <summary>
    /// Creates a row that contains a label control and a break that is inserted into
    /// the explorer map grid's header section. The control is created when there are
    /// no explorer maps in the database.
    /// </summary>
    /// <returns>A row containing the control that indicates with the user that no explorer maps are in the database.</returns>
    private System.Web.UI.WebControls.TableRow CreateNoMapsRow()
    {
        //Create the table row and instantiate its look and feel.
        System.Web.UI.WebControls.TableHeaderRow row = new System.Web.UI.WebControls.TableHeaderRow();
        System.Web.UI.WebControls.TableHeaderCell headerCell = new System.Web.UI.WebControls.TableHeaderCell();

        headerCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;

        //Create the table cell in the header - a break and a label control are inserted under the row.
        System.Web.UI.HtmlControls.HtmlGenericControl div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
        div.Attributes["style"] = "font-weight:bold; color:Red";

        System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();
        label.Text = ManagerResources.ExplorerMapLabel1;
        div.Controls.Add(label);
        div.Controls.Add(new System.Web.UI.LiteralControl("<br />"));


        headerCell.Controls.Add(div);

        //Add the cell to the row and send it back to the grid for display to the user.
        row.Cells.Add(headerCell);

        return row;
    }

    /// <summary>
    /// Creates the grid that is inserted into the header section of the grid that displays explorer maps in the
    /// database.
    /// </summary>
    /// <returns>A table row containing the header for grid that displays a list of explorer maps.</returns>
    private System.Web.UI.WebControls.TableRow CreateHeaderRow()
    {
        //Create the table row and instantiate its look and fee.
        System.Web.UI.WebControls.TableHeaderRow row = new System.Web.UI.WebControls.TableHeaderRow();

        //Create header columns for the grid.
        //
        //Column 1 - an icon per map.
        System.Web.UI.WebControls.TableHeaderCell headerCell = new System.Web.UI.WebControls.TableHeaderCell();
        headerCell.CssClass = "list-header";
        headerCell.Width = 30;
        headerCell.Text = string.Empty;

        row.Cells.Add(headerCell);

        //Column 2 - map's name.
        headerCell = new System.Web.UI.WebControls.TableHeaderCell();
        headerCell.CssClass = "list-header";
        headerCell.Width = 200;
        headerCell.Text = ManagerResources.Name;
        row.Cells.Add(headerCell);

        //Column 3 - map's url.
        headerCell = new System.Web.UI.WebControls.TableHeaderCell();
        headerCell.CssClass = "list-header";
        headerCell.Text = ManagerResources.URL;
        headerCell.Width = 500;
        row.Cells.Add(headerCell);

        return row;
    }

    /// <summary>
    /// Constructs the pager row.
    /// </summary>
    private System.Web.UI.WebControls.TableRow CreatePagerRow()
    {
        System.Web.UI.WebControls.TableRow row = new System.Web.UI.WebControls.TableRow();
        row.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
        System.Web.UI.WebControls.TableCell pagerCell = new System.Web.UI.WebControls.TableCell();
        // The span of 3 matches the three columns built in CreateHeaderRow: icon, name and URL.
        // Adding a column needs this value changed too.
        pagerCell.ColumnSpan = 3;

        // Add previous button.
        System.Web.UI.WebControls.HyperLink prevButton = new System.Web.UI.WebControls.HyperLink();
        // The arrows are HTML-encoded so that "<<" and ">>" are not read as markup.
        prevButton.Text = HttpUtility.HtmlEncode("<<");

        if(_PageNumber == 0)
        {
            // A disabled HyperLink has no onclick set, so clicking it does nothing. The default
            // cursor makes it look inactive.
            prevButton.Enabled = false;
            prevButton.Attributes["style"] = "cursor:default";
        }
        else
        {
            // The client-side handler returns false so the link does not navigate. Paging is then
            // handled entirely by ExplorerMapsUIManager.GoToPage.
            prevButton.Attributes["onclick"] = string.Format("ExplorerMapsUIManager.GoToPage({0});return false;", _PageNumber - 1);
            prevButton.Attributes["style"] = "cursor:pointer";
        }
        pagerCell.Controls.Add(prevButton);

        System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();

        // Example: page 2 with a page size of 10 shows items 21 to 30, and with 25 items in total
        // lastItem is clipped to 25. Page numbers start at zero.
        int firstItem = _PageNumber * _PageSize + 1;
        int lastItem = firstItem + _PageSize - 1;

        // Clipping applies only to the end of the range. If _PageNumber runs past the data,
        // firstItem can exceed the total and the label reads, for example, "31 - 25 of 25".
        lastItem = (lastItem > _TotalItems) ? _TotalItems : lastItem;

        label.Text = string.Format("{0} - {1} of {2}", firstItem, lastItem, _TotalItems);
        
        pagerCell.Controls.Add(label);

        // Add next button.
        System.Web.UI.WebControls.HyperLink nextButton = new System.Web.UI.WebControls.HyperLink();
        nextButton.Text = HttpUtility.HtmlEncode(">>");

        // With a page count of zero or one, page 0 is already the last page, so Next stays
        // disabled. This also covers an empty list, where _PageCount - 1 is -1.
        if(_PageNumber >= _PageCount - 1)
        {
           nextButton.Enabled = false;
           nextButton.Attributes["style"] = "cursor:default";
        }
        else
        {
            nextButton.Attributes["onclick"] = string.Format("ExplorerMapsUIManager.GoToPage({0});return false;", _PageNumber + 1);
            nextButton.Attributes["style"] = "cursor:pointer";
        }
        pagerCell.Controls.Add(nextButton);
        row.Cells.Add(pagerCell);
        
        
        return row;
    }

}
