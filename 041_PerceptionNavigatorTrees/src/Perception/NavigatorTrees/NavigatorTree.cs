namespace Perception.NavigatorTrees
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Controls.Interfaces;

    /// <summary>
    /// The base of the navigator panes' trees: a tree whose active node is the pane's current item (its
    /// properties show in the properties pane), with several selected nodes (Ctrl+click adds and removes one),
    /// a context menu that the tree builds for the node under the mouse, and updates from other threads
    /// carried over to the tree's thread.
    /// </summary>
    public abstract class NavigatorTree : TreeView, IItemContainer
    {
        private List<TreeNode> m_SelectedNodes = new List<TreeNode>();
        private TreeNode m_ActiveNode;

        protected NavigatorTree()
        {
            HideSelection = false;
        }

        /// <summary>Raised when the active node or what it shows changed.</summary>
        public event EventHandler CurrentItemChanged;

        /// <summary>The node the user works with last; its properties are the tree's current item.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNode ActiveNode
        {
            get { return m_ActiveNode; }
            set
            {
                if (m_ActiveNode == value)
                {
                    return;
                }
                m_ActiveNode = value;
                if (value != null && SelectedNode != value)
                {
                    SelectedNode = value;
                }
                OnCurrentItemChanged();
            }
        }

        /// <summary>The selected nodes (several with Ctrl+click).</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TreeNode> SelectedNodes
        {
            get { return m_SelectedNodes; }
            set
            {
                m_SelectedNodes = value ?? new List<TreeNode>();
                Invalidate();
            }
        }

        /// <summary>The properties of the active node, null when no node is active or the node has none.</summary>
        public IItemProperties CurrentItem
        {
            get
            {
                IDictionary<string, string> properties = m_ActiveNode == null ? null : GetProperties(m_ActiveNode);
                return properties == null ? null : new NodeProperties(properties);
            }
        }

        /// <summary>The name/value pairs the properties pane shows for a node.</summary>
        protected virtual IDictionary<string, string> GetProperties(TreeNode node)
        {
            return null;
        }

        /// <summary>Adds the context menu items for the node under the mouse (null: the free area).</summary>
        protected virtual void BuildContextMenu(TreeNode node, ToolStripItemCollection items)
        {
        }

        /// <summary>Runs an update on the tree's thread; nothing when the tree is gone.</summary>
        protected void RunOnTreeThread(Action action)
        {
            if (IsDisposed || Disposing)
            {
                return;
            }
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(action);
                }
                catch (InvalidOperationException)
                {
                    // The handle was destroyed meanwhile.
                }
                return;
            }
            action();
        }

        /// <summary>The nodes and all their descendants, parents first.</summary>
        protected static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Builds the nodes again with addNodes, keeping the expanded nodes and the active node (by their paths).
        /// </summary>
        protected void Refill(Action addNodes)
        {
            HashSet<string> expanded = new HashSet<string>(AllNodes(Nodes).Where(n => n.IsExpanded).Select(n => n.FullPath));
            string active = ActiveNode == null ? null : ActiveNode.FullPath;
            TreeNode newActive = null;

            BeginUpdate();
            try
            {
                Nodes.Clear();
                SelectedNodes.Clear();
                addNodes();
                foreach (TreeNode node in AllNodes(Nodes))
                {
                    if (expanded.Contains(node.FullPath))
                    {
                        node.Expand();
                    }
                    if (node.FullPath == active)
                    {
                        newActive = node;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
            // The nodes are new even where the path stayed: the active node's properties are read again.
            ActiveNode = newActive;
        }

        protected virtual void OnCurrentItemChanged()
        {
            CurrentItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A menu item that runs an action.</summary>
        protected static ToolStripMenuItem MenuItem(string text, Action action, bool enabled = true, bool isChecked = false)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Enabled = enabled;
            item.Checked = isChecked;
            item.Click += delegate { action(); };
            return item;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if ((ModifierKeys & Keys.Control) == 0 || !m_SelectedNodes.Contains(e.Node))
            {
                if ((ModifierKeys & Keys.Control) == 0)
                {
                    m_SelectedNodes.Clear();
                }
                if (e.Node != null)
                {
                    m_SelectedNodes.Add(e.Node);
                }
            }
            else
            {
                m_SelectedNodes.Remove(e.Node);
            }
            Invalidate();
            ActiveNode = e.Node;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Button == MouseButtons.Right)
            {
                SelectedNode = e.Node;
                ShowContextMenu(e.Node, e.Location);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && GetNodeAt(e.Location) == null)
            {
                ShowContextMenu(null, e.Location);
            }
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            bool selected = m_SelectedNodes.Contains(e.Node) || (e.State & TreeNodeStates.Selected) != 0;
            if (!selected || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                return;
            }
            Font font = e.Node.NodeFont ?? Font;
            Rectangle bounds = new Rectangle(e.Bounds.Location, TextRenderer.MeasureText(e.Node.Text, font));
            e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, SystemColors.HighlightText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        private void ShowContextMenu(TreeNode node, Point location)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            BuildContextMenu(node, menu.Items);
            if (menu.Items.Count == 0)
            {
                menu.Dispose();
                return;
            }
            menu.Closed += delegate { BeginInvoke(new MethodInvoker(menu.Dispose)); };
            menu.Show(this, location);
        }

        /// <summary>The properties of one node as the properties pane reads them.</summary>
        private class NodeProperties : IItemProperties
        {
            private readonly IDictionary<string, string> m_Properties;

            internal NodeProperties(IDictionary<string, string> properties)
            {
                m_Properties = properties;
            }

            public event EventHandler PropertiesChanged
            {
                add { }
                remove { }
            }

            public IDictionary<string, string> Properties
            {
                get { return m_Properties; }
            }
        }
    }
}
