// Stand-in for the maker's TreeViewPlus: a tree of nodes rendered as nested lists. Clicking a node sends a callback
// "node=<index path>" (e.g. "0_2"); the server then selects that node and raises NodeSelected and NodeClicked.
// Expanding one sends "expand=<index path>", which raises NodeExpanded (collapsing, "collapse=", NodeCollapsed). Refresh adds a callback result that redraws
// the tree in the browser. A node with a check box sends "check=<index path>&checked=true|false", which sets it and
// raises NodeChecked. The nodes and the selected node are kept in the user's session between requests.
using System.Web;
using System.Web.UI;
using System.Collections.Specialized;
using System.Text;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    /// <summary>What holds tree nodes: the tree itself or a node.</summary>
    public interface ITreeViewPlusNodeContainer
    {
        TreeViewPlusNodeCollection Nodes { get; }
    }

    public class TreeViewPlus : WebControl, ITreeViewPlusNodeContainer
    {
        /// <summary>The nodes and the selected one, as the session keeps them.</summary>
        private class TreeState
        {
            public TreeViewPlusNodeCollection Nodes;
            public TreeViewPlusNode Selected;
        }

        private TreeState state = new TreeState();

        public TreeViewPlus() : base(HtmlTextWriterTag.Div)
        {
            state.Nodes = new TreeViewPlusNodeCollection(this);
        }

        public event TreeViewPlusNodeSelectedEventHandler NodeSelected;
        public event TreeViewPlusNodeCheckedEventHandler NodeChecked;
        public event TreeViewPlusNodeExpandedEventHandler NodeExpanded;
        public event TreeViewPlusNodeExpandedEventHandler NodeCollapsed;
        public event TreeViewPlusNodeClickedEventHandler NodeClicked;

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
            TreeState kept = Page.IsPostBack && Page.Session != null ? Page.Session[SessionKey] as TreeState : null;
            if (kept != null)
            {
                state = kept;
                state.Nodes.Adopt(this);
            }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Session != null)
                Page.Session[SessionKey] = state;
        }

        public TreeViewPlusNodeCollection Nodes
        {
            get { return state.Nodes; }
        }

        public TreeViewPlusNode SelectedNode
        {
            get { return state.Selected; }
            set { state.Selected = value; }
        }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            NameValueCollection values = CallbackUtility.ParseStringIntoNameValueCollection(eventArgument);
            if (Page.Session != null)
                Page.Session[SessionKey] = state;
            TreeViewPlusNode node = Find(values["check"]);
            if (node != null)
            {
                node.Checked = values["checked"] == "true";
                if (NodeChecked != null)
                    NodeChecked(this, new TreeViewPlusNodeEventArgs(node));
                return;
            }
            node = Find(values["expand"]);
            if (node != null)
            {
                node.Expanded = true;
                if (NodeExpanded != null)
                    NodeExpanded(this, new TreeViewPlusNodeEventArgs(node));
                return;
            }
            node = Find(values["collapse"]);
            if (node != null)
            {
                node.Expanded = false;
                if (NodeCollapsed != null)
                    NodeCollapsed(this, new TreeViewPlusNodeEventArgs(node));
                return;
            }
            node = Find(values["node"]);
            if (node == null)
                return;
            SelectedNode = node;
            if (NodeSelected != null)
                NodeSelected(this, new TreeViewPlusNodeEventArgs(node));
            if (NodeClicked != null)
                NodeClicked(this, new TreeViewPlusNodeEventArgs(node));
        }

        /// <summary>The node at an index path such as "0_2", or null.</summary>
        public TreeViewPlusNode Find(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            TreeViewPlusNodeCollection level = Nodes;
            TreeViewPlusNode node = null;
            foreach (string part in path.Split('_'))
            {
                int index;
                if (!int.TryParse(part, out index) || index < 0 || index >= level.Count)
                    return null;
                node = level[index];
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
            AppendNodes(html, Nodes, "");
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
                html.Append("<li id=\"" + HttpUtility.HtmlAttributeEncode(node.NodeID) + "\"");
                if (node == SelectedNode)
                    html.Append(" class=\"selected\"");
                html.Append(">");
                if (node.Nodes.Count > 0)
                    html.Append("<a href=\"#\" onclick=\"" + HttpUtility.HtmlAttributeEncode(CallbackScript.For(this, "'" + (node.Expanded ? "collapse=" : "expand=") + path + "'", "null") + ";return false;") + "\">" + (node.Expanded ? "-" : "+") + "</a> ");
                if (node.ShowCheckBox)
                    html.Append("<input type=\"checkbox\"" + (node.Checked ? " checked=\"checked\"" : "") + " onclick=\"" + HttpUtility.HtmlAttributeEncode(
                        CallbackScript.For(this, "'check=" + path + "&checked='+this.checked", "null")) + "\" />");
                html.Append("<a href=\"#\" title=\"" + HttpUtility.HtmlAttributeEncode(node.ToolTip ?? "") + "\" onclick=\"");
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
