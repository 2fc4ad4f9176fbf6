// Stand-in for the toolkit's TabPanel: one tab of a TabContainer, a header and a content, each instantiated from its
// template when the panel is initialised (so that the controls of the templates are there for the page's events).
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true), PersistChildren(false)]
    public class TabPanel : WebControl, INamingContainer
    {
        private readonly Panel header = new Panel();
        private readonly Panel content = new Panel();

        public TabPanel()
            : base(HtmlTextWriterTag.Div)
        {
        }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate HeaderTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        public string HeaderText { get; set; }
        public string OnClientClick { get; set; }

        /// <summary>Set by the container: whether this panel's content shows.</summary>
        internal bool Active { get; set; }

        protected override void OnInit(System.EventArgs e)
        {
            header.ID = "header";
            content.ID = "content";
            if (HeaderTemplate != null)
                HeaderTemplate.InstantiateIn(header);
            else if (HeaderText != null)
                header.Controls.Add(new LiteralControl(HeaderText));
            if (ContentTemplate != null)
                ContentTemplate.InstantiateIn(content);
            Controls.Add(header);
            Controls.Add(content);
            base.OnInit(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            content.Style[HtmlTextWriterStyle.Display] = Active ? "block" : "none";
            base.Render(writer);
        }
    }
}
