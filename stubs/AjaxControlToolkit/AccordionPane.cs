// Stand-in for the toolkit's AccordionPane: a header template and a content template, each instantiated in its own
// container when the pane builds its children.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true), PersistChildren(false)]
    public class AccordionPane : WebControl, INamingContainer
    {
        private readonly Panel header = new Panel();
        private readonly Panel content = new Panel();

        public AccordionPane()
            : base(HtmlTextWriterTag.Div)
        {
        }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate Header { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate Content { get; set; }

        public Control HeaderContainer
        {
            get { EnsureChildControls(); return header; }
        }

        public Control ContentContainer
        {
            get { EnsureChildControls(); return content; }
        }

        /// <summary>Set by the accordion: whether this pane's content shows.</summary>
        internal bool Open { get; set; }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            header.ID = "header";
            content.ID = "content";
            if (Header != null)
                Header.InstantiateIn(header);
            if (Content != null)
                Content.InstantiateIn(content);
            Controls.Add(header);
            Controls.Add(content);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Accordion accordion = Parent as Accordion;
            if (accordion != null)
            {
                header.CssClass = accordion.HeaderCssClass;
                content.CssClass = accordion.ContentCssClass;
            }
            // The accordion sets Open as it renders, so a pane shows or hides only on the server
            // here, whereas the toolkit's panes also open and close in the browser.
            content.Style[HtmlTextWriterStyle.Display] = Open ? "block" : "none";
            base.Render(writer);
        }
    }
}
