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
        ToggleExpand
    }

    public class TreeViewPlusNode
    {
        private readonly TreeViewPlusNodeCollection nodes;

        public TreeViewPlusNode()
        {
            nodes = new TreeViewPlusNodeCollection(this);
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
            if (Tree != null)
                Tree.Refresh();
        }

        internal TreeViewPlus Tree { get; set; }

        /// <summary>The tree the node is in (through its top node), or null.</summary>
        public TreeViewPlus TreeViewPlus
        {
            get { return Parent != null ? Parent.TreeViewPlus : Tree; }
        }

        /// <summary>Takes the node out of its parent's (or its tree's) nodes.</summary>
        public void Remove()
        {
            if (Parent != null)
                Parent.Nodes.Remove(this);
            else if (TreeViewPlus != null)
                TreeViewPlus.Nodes.Remove(this);
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public object Data { get; set; }
        public bool Expanded { get; set; }
        public bool Checked { get; set; }
        public bool ShowCheckBox { get; set; }
        public bool ShowClearButton { get; set; }
        public bool AlwaysShowExpandCollapseButton { get; set; }
        public string LegendCollapsedImage { get; set; }
        public TreeViewPlusNodeClickBehavior ClickBehavior { get; set; }

        public TreeViewPlusNodeCollection Nodes
        {
            get { return nodes; }
        }

        public TreeViewPlusNode Parent { get; internal set; }
    }

    public class TreeViewPlusNodeCollection : List<TreeViewPlusNode>
    {
        private readonly TreeViewPlusNode owner;

        public TreeViewPlusNodeCollection() { }

        internal TreeViewPlusNodeCollection(TreeViewPlusNode owner)
        {
            this.owner = owner;
        }

        /// <summary>The tree whose top nodes these are (none for a node's children).</summary>
        internal TreeViewPlus Tree { get; set; }

        public new void Add(TreeViewPlusNode node)
        {
            Insert(Count, node);
        }

        public new void Insert(int index, TreeViewPlusNode node)
        {
            node.Parent = owner;
            node.Tree = Tree;
            base.Insert(index, node);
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
}
