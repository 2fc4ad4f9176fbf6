// Stand-in for the maker's TreeViewPlus: a tree of nodes rendered as nested lists. Clicking a node sends a callback
// "node=<index path>" (e.g. "0_2"); the server then selects that node and raises NodeSelected. Refresh adds a
// callback result that redraws the tree in the browser. A node with a check box sends "check=<index path>&checked=
// true|false", which sets it and raises NodeChecked. The nodes (and the selected one) are kept in the user's session
// between requests.
using System.Web;
using System.Web.UI;
using System.Collections.Specialized;
using System.Text;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class TreeViewPlus : WebControl
    {
        private TreeViewPlusNodeCollection nodes = new TreeViewPlusNodeCollection();

        public TreeViewPlus() : base(HtmlTextWriterTag.Div)
        {
            nodes.Tree = this;
        }

        public event TreeViewPlusNodeSelectedEventHandler NodeSelected;
        public event TreeViewPlusNodeCheckedEventHandler NodeChecked;

        public string ClearImage { get; set; }
        public int ExpandDepth { get; set; }

        private string SessionKey
        {
            get { return "TreeViewPlus:" + Page.AppRelativeVirtualPath + ":" + UniqueID; }
        }

        /// <summary>On a postback or callback, the nodes are the ones the last request left.</summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            TreeViewPlusNodeCollection kept = Page.IsPostBack && Page.Session != null ? Page.Session[SessionKey] as TreeViewPlusNodeCollection : null;
            if (kept != null)
            {
                nodes = kept;
                foreach (TreeViewPlusNode node in nodes)
                    node.Tree = nodes.Tree = this;
                selectedNode = Page.Session[SessionKey + ":selected"] as TreeViewPlusNode;
            }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Session != null)
                Page.Session[SessionKey] = nodes;
        }

        public TreeViewPlusNodeCollection Nodes
        {
            get { return nodes; }
        }

        private TreeViewPlusNode selectedNode;

        /// <summary>The selected node, kept with the nodes.</summary>
        public TreeViewPlusNode SelectedNode
        {
            get { return selectedNode; }
            set
            {
                selectedNode = value;
                if (Page != null && Page.Session != null)
                    Page.Session[SessionKey + ":selected"] = value;
            }
        }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            NameValueCollection values = CallbackUtility.ParseStringIntoNameValueCollection(eventArgument);
            if (Page.Session != null)
                Page.Session[SessionKey] = nodes;
            TreeViewPlusNode node = Find(values["check"]);
            if (node != null)
            {
                node.Checked = values["checked"] == "true";
                if (NodeChecked != null)
                    NodeChecked(this, new TreeViewPlusNodeEventArgs(node));
                return;
            }
            node = Find(values["node"]);
            if (node == null)
                return;
            SelectedNode = node;
            if (NodeSelected != null)
                NodeSelected(this, new TreeViewPlusNodeEventArgs(node));
        }

        /// <summary>The node at an index path such as "0_2", or null.</summary>
        public TreeViewPlusNode Find(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            TreeViewPlusNodeCollection level = nodes;
            TreeViewPlusNode node = null;
            foreach (string part in path.Split('_'))
            {
                int index;
                if (!int.TryParse(part, out index) || index < 0 || index >= level.Count)
                    return null;
                node = level[index];
                node.Tree = this;
                level = node.Nodes;
            }
            return node;
        }

        /// <summary>Sends the tree's current nodes to the browser with the callback's results.</summary>
        public void Refresh()
        {
            CallbackResults.Add(CallbackResult.CreateSetInnerContent(ClientID, NodesHtml()));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(NodesHtml());
        }

        private string NodesHtml()
        {
            StringBuilder html = new StringBuilder();
            AppendNodes(html, nodes, "");
            return html.ToString();
        }

        private void AppendNodes(StringBuilder html, TreeViewPlusNodeCollection level, string prefix)
        {
            if (level.Count == 0)
                return;
            html.Append("<ul>");
            for (int i = 0; i < level.Count; i++)
            {
                TreeViewPlusNode node = level[i];
                string path = prefix + i;
                html.Append("<li");
                if (node == SelectedNode)
                    html.Append(" class=\"selected\"");
                html.Append(">");
                if (node.ShowCheckBox)
                    html.Append("<input type=\"checkbox\"" + (node.Checked ? " checked=\"checked\"" : "") + " onclick=\"" + HttpUtility.HtmlAttributeEncode(
                        CallbackScript.For(this, "'check=" + path + "&checked='+this.checked", "null")) + "\" />");
                html.Append("<a href=\"#\" onclick=\"");
                html.Append(HttpUtility.HtmlAttributeEncode(CallbackScript.For(this, "'node=" + path + "'", "null") + ";return false;"));
                html.Append("\">");
                html.Append(HttpUtility.HtmlEncode(node.Text));
                html.Append("</a>");
                if (node.Expanded)
                    AppendNodes(html, node.Nodes, path + "_");
                html.Append("</li>");
            }
            html.Append("</ul>");
        }
    }
}
