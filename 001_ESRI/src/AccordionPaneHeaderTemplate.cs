using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

/// <summary>
/// The header of a module's pane in the manager's menu: the module's name in the user's language.
/// </summary>
public class AccordionPaneHeaderTemplate : ITemplate
{
    private readonly IManagerModule _module;

    public AccordionPaneHeaderTemplate(IManagerModule module)
    {
        _module = module;
    }

    public void InstantiateIn(Control container)
    {
        HtmlGenericControl header = new HtmlGenericControl("div");
        header.Attributes["class"] = "accordionHeader";
        header.ID = "AccordionHeader_" + _module.ID;
        string text = HttpContext.GetGlobalResourceObject("ManagerResources", _module.HeaderResourceID) as string;
        header.InnerText = text ?? _module.HeaderResourceID;
        container.Controls.Add(header);
    }
}
