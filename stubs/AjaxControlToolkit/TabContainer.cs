// Stand-in for the toolkit's TabContainer: tab panels, of which the active one shows. Rendered plainly: a header
// row of the panels' headers, then each panel's content, hidden unless it is the active panel.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(false), PersistChildren(true)]
    public class TabContainer : WebControl, INamingContainer
    {
        public TabContainer()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public int ActiveTabIndex { get; set; }
        public string OnClientActiveTabChanged { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            int index = 0;
            foreach (Control control in Controls)
            {
                TabPanel panel = control as TabPanel;
                if (panel != null && panel.Visible)
                    panel.Active = index++ == ActiveTabIndex;
            }
            base.Render(writer);
        }
    }
}
