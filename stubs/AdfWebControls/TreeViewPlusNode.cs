// Stand-in for the maker's TreeViewPlusNode: a node of a TreeViewPlus, with its text, value, data and child nodes.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public enum TreeViewPlusNodeClickBehavior
    {
        None,
        Select,
        SelectAndClick,
        ToggleExpand,
        DisplayPropertiesPanel,
        CheckBox,
        CheckBoxAndExpandable,
        Selectable,
        Unselectable
    }

    public class TreeViewPlusNode : ITreeViewPlusNodeContainer
    {
        private readonly TreeViewPlusNodeCollection nodes;
        private readonly Dictionary<string, string> textCellAttributes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> textCellStyleAttributes = new Dictionary<string, string>();
        private string value;

        public TreeViewPlusNode()
        {
            nodes = new TreeViewPlusNodeCollection(this);
            NodeID = "n" + Guid.NewGuid().ToString("N");
            ShowCheckBox = ShowClearButton = AlwaysShowExpandCollapseButton = false;
            ClickBehavior = TreeViewPlusNodeClickBehavior.Select;
        }

        public TreeViewPlusNode(string text)
            : this()
        {
            Text = text;
        }

        /// <summary>A node with its value (the key its tree's users read back) and text.</summary>
        public TreeViewPlusNode(string value, string text)
            : this(text)
        {
            Value = value;
        }

        /// <summary>Redraws the node's tree in the browser (with the callback's results).</summary>
        public void Refresh()
        {
            if (TreeViewPlus != null)
                TreeViewPlus.Refresh();
        }

        /// <summary>The tree the node is in (through its top node), or null.</summary>
        public TreeViewPlus TreeViewPlus
        {
            get
            {
                ITreeViewPlusNodeContainer container = Parent;
                while (container is TreeViewPlusNode)
                    container = ((TreeViewPlusNode)container).Parent;
                return container as TreeViewPlus;
            }
        }

        /// <summary>Takes the node out of its parent's (or its tree's) nodes.</summary>
        public void Remove()
        {
            if (Parent != null)
                Parent.Nodes.Remove(this);
        }

        public string Text { get; set; }

        /// <summary>The node's value; its text when none was given.</summary>
        public string Value
        {
            get { return value ?? Text; }
            set { this.value = value; }
        }

        public object Data { get; set; }
        public string ToolTip { get; set; }
        public bool Expanded { get; set; }
        public bool Checked { get; set; }
        public bool ShowCheckBox { get; set; }
        public bool ShowClearButton { get; set; }
        public bool AlwaysShowExpandCollapseButton { get; set; }
        public string LegendCollapsedImage { get; set; }
        public string LegendExpandedImage { get; set; }
        public TreeViewPlusNodeClickBehavior ClickBehavior { get; set; }

        /// <summary>The node's id in the page (unique).</summary>
        public string NodeID { get; private set; }

        /// <summary>Attributes and style attributes of the node's text in the page.</summary>
        public Dictionary<string, string> TextCellAttributes
        {
            get { return textCellAttributes; }
        }

        public Dictionary<string, string> TextCellStyleAttributes
        {
            get { return textCellStyleAttributes; }
        }

        public TreeViewPlusNodeCollection Nodes
        {
            get { return nodes; }
        }

        /// <summary>The node or tree that holds the node.</summary>
        public ITreeViewPlusNodeContainer Parent { get; internal set; }

        /// <summary>1 for a node of the tree's first level, 2 for its children...</summary>
        public int Depth
        {
            get { return Parent is TreeViewPlusNode ? ((TreeViewPlusNode)Parent).Depth + 1 : 1; }
        }

        /// <summary>The values of the node's ancestors and its own, "/"-separated.</summary>
        public string ValuePath
        {
            get { return Parent is TreeViewPlusNode ? ((TreeViewPlusNode)Parent).ValuePath + "/" + Value : Value; }
        }
    }

    public class TreeViewPlusNodeCollection : List<TreeViewPlusNode>
    {
        private ITreeViewPlusNodeContainer owner;

        public TreeViewPlusNodeCollection() { }

        internal TreeViewPlusNodeCollection(ITreeViewPlusNodeContainer owner)
        {
            this.owner = owner;
        }

        public new void Add(TreeViewPlusNode node)
        {
            node.Parent = owner;
            base.Add(node);
        }

        /// <summary>Gives the nodes another holder (a tree that takes the nodes a former request's tree had).</summary>
        internal void Adopt(ITreeViewPlusNodeContainer container)
        {
            owner = container;
            foreach (TreeViewPlusNode node in this)
                node.Parent = container;
        }

        public new void Insert(int index, TreeViewPlusNode node)
        {
            node.Parent = owner;
            base.Insert(index, node);
        }

        /// <summary>The first node (of these or their descendants) of the value, or null.</summary>
        public TreeViewPlusNode FindByValue(string value)
        {
            foreach (TreeViewPlusNode node in this)
            {
                TreeViewPlusNode found = node.Value == value ? node : node.Nodes.FindByValue(value);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class TreeViewPlusNodeEventArgs : EventArgs
    {
        public TreeViewPlusNodeEventArgs(TreeViewPlusNode node)
        {
            Node = node;
        }

        public TreeViewPlusNode Node { get; private set; }
    }

    public delegate void TreeViewPlusNodeSelectedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
    public delegate void TreeViewPlusNodeCheckedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
    public delegate void TreeViewPlusNodeExpandedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
    public delegate void TreeViewPlusNodeClickedEventHandler(object sender, TreeViewPlusNodeEventArgs args);
}
