// Stand-in for the toolkit's TabContainer and TabPanel: tab panels, each with a header template (the tab) and a
// content template, rendered plainly one after the other; switching tabs is the toolkit's browser behaviour, which
// the stand-in does not have.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(typeof(TabPanel)), PersistChildren(true)]
    public class TabContainer : WebControl, INamingContainer
    {
        public TabContainer() : base(HtmlTextWriterTag.Div) { }

        /// <summary>The browser function called when another tab is chosen.</summary>
        public string OnClientActiveTabChanged { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class TabPanel : WebControl, INamingContainer
    {
        public TabPanel() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate HeaderTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        /// <summary>The browser function called when the tab is clicked.</summary>
        public string OnClientClick { get; set; }

        protected override void CreateChildControls()
        {
            if (HeaderTemplate != null)
                HeaderTemplate.InstantiateIn(this);
            if (ContentTemplate != null)
                ContentTemplate.InstantiateIn(this);
        }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }
    }
}
