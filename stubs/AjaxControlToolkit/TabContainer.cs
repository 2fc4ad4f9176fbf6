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

        /// <summary>The tab shown first (the browser behaviour that switches tabs is not part of the stand-in).</summary>
        public int ActiveTabIndex { get; set; }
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

        /// <summary>The tab's text, when it has no header template.</summary>
        public string HeaderText { get; set; }

        protected override void CreateChildControls()
        {
            if (HeaderTemplate != null)
                HeaderTemplate.InstantiateIn(this);
            else if (HeaderText != null)
                Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(HeaderText)));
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
