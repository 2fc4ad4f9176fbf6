// Stand-in for the maker's generic tree node: a node with its text, its data and its child nodes.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.Web.Display
{
    [Serializable]
    public class TreeNode<T>
    {
        private readonly List<TreeNode<T>> nodes = new List<TreeNode<T>>();

        public TreeNode(string text, T data)
        {
            Text = text;
            Data = data;
        }

        public string Text { get; set; }
        public T Data { get; set; }

        public List<TreeNode<T>> Nodes
        {
            get { return nodes; }
        }
    }
}
