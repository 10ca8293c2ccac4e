/*
 * Draws its own check boxes as state images instead of using the TreeView's built-in ones: index 0
 * is unchecked, 1 is checked and 2 is mixed. It keeps each node's StateImageIndex and Checked in
 * step. A click on the box, or Space on the selected node, calls Toggle, which only sets Checked.
 * OnAfterCheck then pushes the new state down to every descendant and recomputes each ancestor.
 * Initialize and OnAfterCheck share the m_Updating flag so that the Checked changes they make
 * themselves are not propagated a second time.
 */
namespace Perception.Controls.UserControls.ChannelsInfo
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A tree with check boxes whose parents show three states: checked when all their leaves
    /// are, unchecked when none is, and a mixed mark in between. Checking a parent checks or
    /// clears all below it; checking a leaf updates the parents above it. Initialize brings the
    /// parents in line with leaves set before it was called.
    /// </summary>
    public class ThreeStateTreeView : TreeView
    {
        /// <summary>
        /// These values are indexes into the state image list and must match the order in which
        /// CreateStateImages adds the images.
        /// </summary>
        private const int c_Unchecked = 0;
        private const int c_Checked = 1;
        private const int c_Mixed = 2;

        /// <summary>
        /// Set while a propagation runs, so that the nested Checked changes it makes are not
        /// handled as user changes.
        /// </summary>
        private bool m_Updating;

        public ThreeStateTreeView()
        {
            CheckBoxes = false;
            StateImageList = CreateStateImages();
        }

        /// <summary>
        /// Sets every parent's state from its leaves.
        /// </summary>
        public void Initialize()
        {
            m_Updating = true;
            try
            {
                // Each root is computed from the leaves upwards. The flag stops any AfterCheck
                // raised by setting a parent's Checked from pushing that parent's state back down
                // onto its leaves.
                foreach (TreeNode node in Nodes)
                    UpdateFromChildren(node);
            }
            finally
            {
                m_Updating = false;
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            TreeViewHitTestInfo hit = HitTest(e.Location);
            // Only a left click on the box itself toggles; a click elsewhere on the node does not.
            if (e.Button == MouseButtons.Left && hit.Location == TreeViewHitTestLocations.StateImage)
                Toggle(e.Node);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && SelectedNode != null)
            {
                Toggle(SelectedNode);
                e.Handled = true;
            }
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (!m_Updating)
            {
                m_Updating = true;
                try
                {
                    // The node's own image follows its new Checked value before its children and
                    // ancestors are updated.
                    SetState(e.Node, e.Node.Checked ? c_Checked : c_Unchecked);
                    SetChildren(e.Node, e.Node.Checked);
                    // Ancestors are recomputed starting from the nearest one, because each
                    // parent's state depends on its children's updated images.
                    for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
                        UpdateOwnState(parent);
                }
                finally
                {
                    m_Updating = false;
                }
            }
            // The base event is raised in every case, including nested changes.
            base.OnAfterCheck(e);
        }

        private void Toggle(TreeNode node)
        {
            // A mixed node (2) is not 1, so it becomes checked; only a fully checked node becomes
            // unchecked.
            node.Checked = node.StateImageIndex != c_Checked;
        }

        private void SetChildren(TreeNode node, bool check)
        {
            foreach (TreeNode child in node.Nodes)
            {
                child.Checked = check;
                SetState(child, check ? c_Checked : c_Unchecked);
                SetChildren(child, check);
            }
        }

        private int UpdateFromChildren(TreeNode node)
        {
            // A leaf's image is taken from its Checked value.
            if (node.Nodes.Count == 0)
            {
                SetState(node, node.Checked ? c_Checked : c_Unchecked);
                return node.StateImageIndex;
            }
            foreach (TreeNode child in node.Nodes)
                UpdateFromChildren(child);
            UpdateOwnState(node);
            return node.StateImageIndex;
        }

        private void UpdateOwnState(TreeNode node)
        {
            bool all = true;
            bool any = false;
            foreach (TreeNode child in node.Nodes)
            {
                // Example: children in states 1 and 0 give all false and any true, so mixed.
                // Children 2 and 2 also give mixed. Children 0 and 0 give unchecked.
                all &= child.StateImageIndex == c_Checked;
                any |= child.StateImageIndex != c_Unchecked;
            }
            int state = all ? c_Checked : any ? c_Mixed : c_Unchecked;
            // A mixed parent reports Checked as false.
            node.Checked = state == c_Checked;
            SetState(node, state);
        }

        private static void SetState(TreeNode node, int state)
        {
            node.StateImageIndex = state;
        }

        private static ImageList CreateStateImages()
        {
            ImageList images = new ImageList();
            images.ImageSize = new Size(16, 16);
            // The third image is drawn checked and inactive, and serves as the mixed mark.
            images.Images.Add(DrawBox(ButtonState.Normal));
            images.Images.Add(DrawBox(ButtonState.Checked));
            images.Images.Add(DrawBox(ButtonState.Checked | ButtonState.Inactive));
            return images;
        }

        private static Bitmap DrawBox(ButtonState state)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                // The box is drawn flat, with a 1-pixel margin inside the 16-pixel image.
                ControlPaint.DrawCheckBox(g, new Rectangle(1, 1, 14, 14), state | ButtonState.Flat);
            }
            return bitmap;
        }
    }
}
