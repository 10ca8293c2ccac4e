/*
 * Setup dialog for one kind of restriction. The subclass's InitializeInternal fills the left list
 * with top-level items through CreateItem. Selecting an entry rebuilds the tree from that item's
 * hierarchy, and the tree's checkboxes edit each item's Restriction in memory. OK and Apply write
 * every item back to the restrictions manager with its events suspended. Each time the form
 * becomes visible, everything is rebuilt from the manager, which drops edits that were never
 * applied. Checking a node pushes the value down to its descendants and recomputes its ancestors.
 * A state image list then shows unchecked, checked or mixed boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Common.Helpers;
using Perception.DXperience;
using Perception.Win32;

namespace Perception.Restrictions
{
    abstract partial class BaseRestrictionsSetupForm : PerceptionForm
    {
        /// <summary>
        /// Stays null in design mode, and then Initialize and ApplyRestrictions both return early.
        /// </summary>
        protected RestrictionsObjectManager m_RestrictionsObjectManager;
        /// <summary>
        /// Set by any checkbox change and cleared only once all items have been written back.
        /// </summary>
        bool m_bDirty;
        bool m_bResetAll = false;

        protected abstract void InitializeInternal();

        /// <summary>
        /// Keyed by the combined id BaseID + ID. CreateItem refuses a second item with the same
        /// key.
        /// </summary>
        Dictionary<int, RestrictionItem> m_RestrictionItems = new Dictionary<int, RestrictionItem>();

        /// <summary>
        /// An empty type skips the caption and help-text formatting, so the texts from the
        /// resources stay in place.
        /// </summary>
        public BaseRestrictionsSetupForm() : this(string.Empty) {} // For CodeAnalysis

        public BaseRestrictionsSetupForm(string RestrictionType)
        {
            InitializeComponent();

            this.lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            this.lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

            if (!string.IsNullOrEmpty(RestrictionType))
            {
                this.Text = string.Format(Properties.Resources.IDS_RESTRICTIONS_CAPTION, RestrictionType);
                this.lblRestrictionItem.Text = RestrictionType;
                this.lblDescription.Text = string.Format(Properties.Resources.IDS_RESTRICTIONS_HELP, RestrictionType.ToLower(), Environment.NewLine);
                this.btnResetAll.Text = string.Format(Properties.Resources.IDS_RESTRICTIONS_RESET, RestrictionType.ToLower());
            }
            if (!DesignMode)
            {
                m_RestrictionsObjectManager = PerceptionObjectManager.Instance.RestrictionsObjectManager;
            }
            // With a single, hidden-header column sized to the client width, the list looks like a
            // plain list.
            listViewMenus.HeaderStyle = ColumnHeaderStyle.None;
            InitializeTristateTreeview();
            UpdateSizes();
        }

        protected new bool DesignMode
        {
            get
            {
                // For whatever reason, DesignMode="true" doesn't work when this is a separate DLL 
                // (Happily true when ContextMenuStripSetupForm is part of the same DLL as the Perception project.)
                if (base.DesignMode)
                    return true;
                // Covers the case where base.DesignMode reports false while the designer is
                // hosting the form.
                return LicenseUsageMode.Designtime == LicenseManager.UsageMode;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // Runs on every show, not only the first, so a reopened dialog reflects the
                // manager's current values.
                Initialize();
            }
        }
        void Initialize()
        {
            // A Reset All that was never applied is dropped with the other unapplied values.
            m_bResetAll = false;
            // 0 stands for "no remembered item". If no rebuilt item has id 0, the fallback below
            // selects the first entry.
            int menuitemSelected = 0;

            // Only a form that was filled before has a selection to remember and controls to
            // clear.
            if (m_RestrictionItems.Count > 0)
            {
                // remember where we were
                if (listViewMenus.SelectedItems.Count > 0)
                {
                    if (listViewMenus.SelectedItems[0].Tag is RestrictionItem item)
                    {
                        menuitemSelected = item.RestrictionId;
                    }
                }

                // clear everything
                m_RestrictionItems.Clear();
                listViewMenus.Items.Clear();
                treeViewMenuItems.Nodes.Clear();

                User32.SetWindowTheme(treeViewMenuItems, "Explorer");
            }

            if (m_RestrictionsObjectManager == null)
                return;

            // The subclass is expected to add its items through CreateItem here.
            InitializeInternal();

            // restore selection
            foreach (ListViewItem  listViewItem in listViewMenus.Items)
            {
                if (listViewItem.Tag is RestrictionItem item && menuitemSelected == item.RestrictionId)
                {
                    listViewItem.Selected = true;
                    break;
                }
            }

            // fallback selection
            if (listViewMenus.SelectedItems.Count <= 0 && listViewMenus.Items.Count > 0)
            {
                // Selecting an item raises SelectedIndexChanged, which fills the tree.
                listViewMenus.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Returns null for a negative ID or for an id already registered. The current value and
        /// exception flag are read for the combined id: BaseID 0x100 with ID 5 reads entry 0x105.
        /// </summary>
        internal RestrictionItem CreateItem(RestrictionItem parent, string Name, int BaseID, int ID)
        {
            if (ID < 0)
                return null; 

            RestrictionsType restriction = m_RestrictionsObjectManager.GetRestriction(BaseID + ID);
            bool isException = m_RestrictionsObjectManager.IsExeption(BaseID + ID);

            RestrictionItem item = new RestrictionItem(parent, BaseID, ID, Name, restriction, isException);

            // Only top-level items go into the list. Children are reached through their parent's
            // ChildItems when the tree is built.
            if (!m_RestrictionItems.ContainsKey(item.RestrictionId))
            {
                if (parent == null)
                {
                    ListViewItem listViewItem = new ListViewItem();
                    listViewItem.Text = item.Text;
                    listViewItem.Tag = item;

                    listViewMenus.Items.Add(listViewItem);
                }

                m_RestrictionItems.Add(item.RestrictionId, item);
                return item;
            }

            return null;
        }

        void ApplyRestrictions()
        {
            if(m_RestrictionsObjectManager == null)
                return;

            // The subclass's reset runs before the per-item writes, so values edited after Reset
            // All are written over the reset.
            if (m_bResetAll)
            {
                ResetAllItems();
                m_bResetAll = false;
            }

            if (m_bDirty)
            {
                try
                {
                    // Every item is written, changed or not. The finally block resumes events even
                    // if a write throws, and in that case m_bDirty stays set.
                    m_RestrictionsObjectManager.SuspendEvents();
                    foreach (var item in m_RestrictionItems.Values)
                    {
                        m_RestrictionsObjectManager.SetRestriction(item.RestrictionId, item.Restriction);
                    }
                }
                finally
                {
                    m_RestrictionsObjectManager.ResumeEvents();
                }
                m_bDirty = false;
            }
        }

        void ResetAllItems()
        {
            try
            {
                m_RestrictionsObjectManager.SuspendEvents();
                ResetAllItemsAbstract();
            }
            finally
            {
                m_RestrictionsObjectManager.ResumeEvents();
            }
        }

        /// <summary>
        /// Specific classes need to reset their restrictions
        /// </summary>
        protected virtual void ResetAllItemsAbstract()
        {

        }

        /// <summary>
        /// The button's DialogResult closes the dialog after this handler has applied the changes.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            ApplyRestrictions();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyRestrictions();
        }

        private void btnResetAll_Click(object sender, EventArgs e)
        {
            if (m_RestrictionItems != null)
            {
                foreach (var item in m_RestrictionItems)
                {
                    // A value of 0 makes Restricted false. These values only reach the manager
                    // through ApplyRestrictions, together with the subclass reset.
                    item.Value.Restriction = 0;
                }
            }
            // The tree is built again from the items, so its checks show the reset as well.
            FillMenuItems();
            m_bResetAll = true; 
        }

        private void listViewMenus_SizeChanged(object sender, EventArgs e)
        {
            UpdateSizes();
        }

        void UpdateSizes()
        {
            // Called from the constructor and on every resize, keeping the only column as wide as
            // the list.
            listViewMenus.Columns[0].Width = listViewMenus.ClientSize.Width;
        }

        private void listViewMenus_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillMenuItems();
        }
        /// <summary>
        /// With no selection the tree is left unchanged.
        /// </summary>
        void FillMenuItems()
        {
            if (listViewMenus.SelectedItems.Count > 0)
            {
                if (listViewMenus.SelectedItems[0].Tag is RestrictionItem item)
                {
                    treeViewMenuItems.Nodes.Clear();
                    AddItem(treeViewMenuItems.Nodes, item);
                    UpdateCheckboxImages(treeViewMenuItems.Nodes);
                }
            }
        }

        /// <summary>
        /// Builds the subtree depth-first. Items with a negative id are skipped along with their
        /// children, and exception items are shaded gray.
        /// </summary>
        void AddItem(TreeNodeCollection parentCollection, RestrictionItem item)
        {
            if (item != null && item.RestrictionId >= 0)
            {
                TreeNode node = new TreeNode();
                node.Text = item.Text;
                node.Tag = item;
                // The node is not in the tree yet when Checked is set, so building the tree
                // changes no item.
                node.Checked = item.Restricted;
                node.BackColor = item.IsException ? Color.LightGray : Color.Transparent;

                foreach (var childItem in item.ChildItems)
                {
                    AddItem(node.Nodes, childItem);
                }
                node.ExpandAll();
                parentCollection.Add(node);
            }
        }

        /// <summary>
        /// The handlers below set node.Checked, which raises AfterCheck again. This flag stops
        /// those nested events from changing items a second time.
        /// </summary>
        bool inAfterCheck;
        private void treeViewMenuItems_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (inAfterCheck) // ignore recursive calls
                return;
            try
            {
                inAfterCheck = true;

                // Example: a parent with a plain child A and an exception child B is checked. A
                // becomes restricted and checked. B stays unrestricted, and UpdateChildren then
                // recomputes the parent as unrestricted and unchecked. Its box shows the mixed
                // image.
                if (e.Node.Tag is RestrictionItem item)
                {
                    m_bDirty = true;

                    RestrictionsType restriction = RestrictionsType.RESTRICTION_NONE;
                    if (e.Node.Checked)
                    {
                        restriction = RestrictionsType.RESTRICTION_RESTRICTED;
                    }
                    item.Restriction = restriction;

                    UpdateChildren(e.Node.Nodes, restriction);

                    if (restriction != RestrictionsType.RESTRICTION_NONE && item.IsException)
                    {
                        // an enabled exception is a child of restricted item
                        item.Restriction = RestrictionsType.RESTRICTION_NONE;
                    }

                    UpdateParent(e.Node.Parent);

                    UpdateTreeView();
                }
            }
            finally
            {
                inAfterCheck = false;
            }
        }

        /// <summary>
        /// Sets the given value on every descendant. When restricting, an exception item stays
        /// unrestricted, and its parent is recomputed afterwards. Nodes without an item are still
        /// descended into.
        /// </summary>
        void UpdateChildren(TreeNodeCollection nodes, RestrictionsType restriction)
        {
            // Update child nodes recursively
            foreach (TreeNode node in nodes)
            {
                bool updatedParent = false;

                var item = node.Tag as RestrictionItem;
                if (item != null)
                {
                    if (restriction != RestrictionsType.RESTRICTION_NONE
                        && item.IsException)
                    {
                        // an enabled exception is a child of restricted item
                        item.Restriction = RestrictionsType.RESTRICTION_NONE;
                        updatedParent = true;
                    }
                    else
                    {
                        item.Restriction = restriction;
                    }
                    node.Checked = item.Restricted;
                }

                UpdateChildren(node.Nodes, restriction);
                if (updatedParent)
                {
                    UpdateParent(node.Parent);
                }
            }
        }

        /// <summary>
        /// A parent is restricted only if every direct child is restricted. Any unrestricted child
        /// leaves it unrestricted, and the check is repeated up to the root.
        /// </summary>
        void UpdateParent(TreeNode parentNode)
        {
            if (parentNode == null)
                return;

            RestrictionItem item = parentNode.Tag as RestrictionItem;
            if (item == null)
                return;

            bool checkChildren = true;

            foreach (var childNode in parentNode.Nodes)
            {
                RestrictionItem childItem = ((TreeNode)childNode).Tag as RestrictionItem;
                bool isChecked = childItem.Restricted;
                if (!isChecked)
                {
                    checkChildren = false;
                    break;
                }
            }
            if (checkChildren)
            {
                item.Restriction = RestrictionsType.RESTRICTION_RESTRICTED;
            }
            else
            {
                item.Restriction = RestrictionsType.RESTRICTION_NONE;
            }
            parentNode.Checked = item.Restricted;

            UpdateParent(parentNode.Parent);
        }

        void UpdateTreeView()
        {
            UpdateCheckboxImages(treeViewMenuItems.Nodes);
        }

        /// <summary>
        /// A click on the state image toggles Checked, which raises AfterCheck and updates the
        /// items. Clicks anywhere else on the node are ignored.
        /// </summary>
        private void treeViewMenuItems_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var info = treeViewMenuItems.HitTest(e.X, e.Y);
            if (info == null || info.Location != TreeViewHitTestLocations.StateImage)
                return;
            e.Node.Checked = !e.Node.Checked;
        }

        Bitmap CreateCheckbox(System.Windows.Forms.VisualStyles.CheckBoxState state)
        {
            Bitmap b = new Bitmap(16,16);
            using (Graphics g = Graphics.FromImage(b))
            {
                CheckBoxRenderer.DrawCheckBox(g, new Point(0, 2), state);
            }
            return b;
        }

        /// <summary>
        /// The order of these images sets the indexes used in UpdateCheckboxImages: 0 unchecked, 1
        /// checked, 2 mixed.
        /// </summary>
        void InitializeTristateTreeview()
        {
            treeViewMenuItems.StateImageList = new ImageList();
            treeViewMenuItems.StateImageList.Images.Add(CreateCheckbox(System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal)); // enabled
            treeViewMenuItems.StateImageList.Images.Add(CreateCheckbox(System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal)); // disabled
            treeViewMenuItems.StateImageList.Images.Add(CreateCheckbox(System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal)); // mixed mode
        }

        void UpdateCheckboxImages(TreeNodeCollection nodes)
        {
            foreach (var node in nodes)
            {
                UpdateCheckboxImages((TreeNode)node);
            }
        }

        /// <summary>
        /// Children are handled first. A restricted item gets the checked image. An unrestricted
        /// item with no restricted descendant gets the unchecked image, and any other unrestricted
        /// item gets the mixed image.
        /// </summary>
        void UpdateCheckboxImages(TreeNode node)
        {
            if (node == null)
                return;

            UpdateCheckboxImages(node.Nodes);

            var item = node.Tag as RestrictionItem;
            if (item != null)
            {
                // Asserts that the node's checkbox matches its item.
                percLib32.PERC_ASSERT_ERROR(node.Checked == item.Restricted, item.ToString());
                if (item.Restricted)
                {
                    node.StateImageIndex = 1;
                }
                else if (item != null && item.AllChildrenEnabled())
                {
                    node.StateImageIndex = 0;
                }
                else 
                {
                    node.StateImageIndex = 2;
                }
            }
        }
    }
}
