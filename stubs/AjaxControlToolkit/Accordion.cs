// Stand-in for the toolkit's Accordion: panes of a header and a content each, of which the selected one is open.
// Rendered plainly: every header, and each content hidden unless its pane is the selected one.
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true), PersistChildren(false)]
    public class Accordion : WebControl
    {
        private readonly AccordionPaneCollection panes;

        public Accordion()
            : base(HtmlTextWriterTag.Div)
        {
            panes = new AccordionPaneCollection(this);
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AccordionPaneCollection Panes
        {
            get { return panes; }
        }

        public int SelectedIndex { get; set; }
        public bool RequireOpenedPane { get; set; }
        public bool SuppressHeaderPostbacks { get; set; }
        public string HeaderCssClass { get; set; }
        public string ContentCssClass { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            for (int i = 0; i < panes.Count; i++)
                panes[i].Open = i == SelectedIndex;
            base.Render(writer);
        }
    }

    /// <summary>The panes of an accordion; a pane added here becomes a child control of the accordion.</summary>
    public class AccordionPaneCollection : IEnumerable<AccordionPane>
    {
        private readonly Accordion owner;
        private readonly List<AccordionPane> items = new List<AccordionPane>();

        internal AccordionPaneCollection(Accordion owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public AccordionPane this[int index]
        {
            get { return items[index]; }
        }

        public void Add(AccordionPane pane)
        {
            items.Add(pane);
            owner.Controls.Add(pane);
        }

        public IEnumerator<AccordionPane> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
