using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

/// <summary>
/// The content of a module's pane in the manager's menu: a link for each menu item that is shown,
/// sub-items nested under their item; a link loads the item's page in the manager's frame.
/// </summary>
public class AccordionPaneContentTemplate : ITemplate
{
    private readonly IManagerModule _module;

    public AccordionPaneContentTemplate(IManagerModule module)
    {
        _module = module;
    }

    public void InstantiateIn(Control container)
    {
        HtmlGenericControl content = new HtmlGenericControl("div");
        content.Attributes["class"] = "accordionContent";
        content.Controls.Add(MenuList(_module.MenuItems));
        container.Controls.Add(content);
    }

    private Control MenuList(List<IManagerMenuItem> items)
    {
        HtmlGenericControl list = new HtmlGenericControl("ul");
        if (items == null)
            return list;
        foreach (IManagerMenuItem item in items)
        {
            if (!item.Display)
                continue;
            HtmlGenericControl entry = new HtmlGenericControl("li");
            HtmlAnchor link = new HtmlAnchor();
            link.ID = string.Format("MenuItem_{0}_{1}", _module.ID, item.ID);
            link.HRef = "#";
            link.Attributes["class"] = "left-nav";
            link.Attributes["onclick"] = string.Format("ManagerApplication.LoadPageForMenuItem('{0}','{1}');return false;", _module.ID, item.ID);
            string text = HttpContext.GetGlobalResourceObject("ManagerResources", item.ResourceID) as string;
            link.InnerText = text ?? item.ResourceID;
            entry.Controls.Add(link);
            if (item.SubMenuItems != null && item.SubMenuItems.Count > 0)
                entry.Controls.Add(MenuList(item.SubMenuItems));
            list.Controls.Add(entry);
        }
        return list;
    }
}
