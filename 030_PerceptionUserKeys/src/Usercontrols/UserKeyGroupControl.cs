namespace Perception.UserKeys.Usercontrols
{
    using Perception.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Controls;
    using Perception.UserKeys.Properties;

    /// <summary>
    /// Represents a UI component for a single group of user keys.
    /// </summary>
    public class UserKeyGroupControl : UserControl
    {
        /// <summary>
        /// Set once CleanUp has run, so a second Dispose call does no unsubscribe or group reset
        /// again.
        /// </summary>
        private bool m_bDisposed = false;
        /// <summary>
        /// Represents a UI component for a single group of user keys.
        /// </summary>
        public UserKeyGroupControl()
        {
            this.InitializeComponent();
            // Subscribe before reading the active key so the delete button follows every later
            // change as well as the state at construction.
            this.userKeyGroupPanel.ActiveUserKeyControlChanged += new EventHandler(this.userKeyGroupPanel_ActiveUserKeyControlChanged);
            // At construction the panel has no group yet, so this normally starts the delete
            // button disabled.
            this.btnDeleteUserKey.Enabled = this.userKeyGroupPanel.GetActiveUserKeyControl() != null;
        }
        #region Control Properies
        /// <summary>
        /// Gets or sets the user key group.
        /// </summary>
        public IUserKeyGroup UserKeyGroup
        {
            get => this.userKeyGroupPanel.UserKeyGroup;

            set => this.userKeyGroupPanel.UserKeyGroup = value;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the auto size and wrap behaviour.
        /// </summary>
        /// <param name="autoSize">if set to <c>true</c> [automatic size].</param>
        /// <param name="numberOfKeys">The number of user keys.</param>
        public void SetAutoSizeAndWrapBehaviour(bool autoSize, int numberOfKeys)
        {
            // Both this control and the inner panel must auto-size; otherwise one of them clips
            // the other.
            this.AutoSize = autoSize;
            this.userKeyGroupPanel.AutoSize = autoSize;

            if (autoSize)
            {
                // A temporary tile is created only to read the default tile size and margins.
                UserKeyControl control = new UserKeyControl();
                int width = control.Size.Width + control.Margin.Left + control.Margin.Right;
                // Caps the width at exactly numberOfKeys tiles so the flow layout wraps after that
                // many. For example, a 100 px tile with 3 px margins on each side and 4 keys gives
                // 4 * 106 = 424 px. A height of 0 leaves the height unbounded.
                this.userKeyGroupPanel.MaximumSize = new Size(numberOfKeys * width, 0);
            }
            else
            {
                // A zero size removes the limit, so the panel lays out freely when auto-size is
                // off.
                this.userKeyGroupPanel.MaximumSize = new Size(0, 0);
            }
        }
        /// <summary>
        /// Gets the dynamic menu.
        /// </summary>
        /// <returns>
        /// Returns the dynamic menu.
        /// </returns>
        public ToolStripItem[] GetDynamicMenu()
        {
            // The host can ask for the menu while this control is being torn down; it gets null,
            // not an empty array, and must handle that.
            if (this.IsDisposed || this.Disposing)
            {
                return null;
            }

            List<ToolStripItem> toolStripItems = new List<ToolStripItem>();

            for (int index = 0; index < this.contextMenuStrip.Items.Count; index++)
            {
                // Only clonable menu items and separators are passed to the host; any other item
                // type is skipped.
                if (!(this.contextMenuStrip.Items[index] is ClonableToolStripMenuItem item))
                {
                    if (this.contextMenuStrip.Items[index] is ToolStripSeparator)
                    {
                        // A new separator is created for the host instead of handing over the
                        // designer's instance, so that instance stays in this control's own
                        // context menu.
                        toolStripItems.Add(new ToolStripSeparator());
                    }
                    continue;
                }

                // A clone is returned so the item stays in this control's own context menu; the
                // clone carries the item's Click handlers, so the methods of this control still run.
                toolStripItems.Add(item.Clone());
            }

            return toolStripItems.ToArray();
        }
        /// <summary>
        /// Updates the dynamic menu status.
        /// </summary>
        /// <param name="toolStripItemCollection">The tool strip item collection.</param>
        public void UpdateDynamicMenuStatus(ToolStripItemCollection toolStripItemCollection)
        {
            // The host may call this from a worker thread. The update is queued to the UI thread
            // and this call returns before the menu has changed.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<ToolStripItemCollection>(this.UpdateDynamicMenuStatus), toolStripItemCollection);
                return;
            }

            UserKeyControl userKeyControl = this.userKeyGroupPanel.GetActiveUserKeyControl();

            //Find Delete menu item and update its enable/disable and text control
            var toolStripItem = toolStripItemCollection[this.tsmiDeleteCurrentKey.Name];
            if (toolStripItem != null)
            {
                toolStripItem.Enabled = userKeyControl != null;

                if (userKeyControl != null)
                {
                    // The formatted text shows the active key's text. With no active key, the
                    // plain text is used and the item is disabled.
                    toolStripItem.Text = string.Format(Resources.IDS_DELETEKEY_FORMATTED, userKeyControl.Text);
                }
                else
                {
                    toolStripItem.Text = Resources.IDS_DELETEKEY;
                }
            }
            //Find duplicate menu item and update its enable/disable and text controls
            toolStripItem = toolStripItemCollection[this.tsmiDuplicateCurrentKey.Name];
            if (toolStripItem != null)
            {
                toolStripItem.Enabled = userKeyControl != null;

                if (userKeyControl != null)
                {
                    toolStripItem.Text = string.Format(Resources.IDS_DUPLICATEKEY_FORMATTED, userKeyControl.Text);
                }
                else
                {
                    toolStripItem.Text = Resources.IDS_DUPLICATEKEY;
                }
            }
        }
        /// <summary>
        /// Sets the restrictions.
        /// </summary>
        /// <param name="restricted">if set to <c>true</c> [restricted].</param>
        public void SetRestrictions(bool restricted)
        {
            // Restricted mode only hides the add and delete buttons. The context menu entries are
            // still available.
            this.pnlButtons.Visible = !restricted;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the Click event of the btnAddUserKey control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnAddUserKey_Click(object sender, EventArgs e)
        {
            this.AddNewUserKeyControl();
        }
        /// <summary>
        /// Adds the new user key control.
        /// </summary>
        private void AddNewUserKeyControl()
        {
            // The form is created with no selected key and is told to add one right away. The key
            // is created by the form, not by this control.
            using (UserKeyGroupSetupForm userKeyGroupSetupForm = new UserKeyGroupSetupForm(this.userKeyGroupPanel.UserKeyGroup, null))
            {
                userKeyGroupSetupForm.AddNewUserKey();
                // Marks the form as changed so that the newly added key is treated as a pending
                // change even if the user edits nothing.
                userKeyGroupSetupForm.SettingsChanged = true;
                userKeyGroupSetupForm.ShowDialog(this);
            }
        }
        /// <summary>
        /// Duplicates the current user key control.
        /// </summary>
        private void DuplicateCurrentUserKeyControl()
        {
            Control control = this.userKeyGroupPanel.GetActiveUserKeyControl();
            UserKeyControl userKeyControl = control as UserKeyControl;

            // A null active key is passed through; the panel does nothing in that case. A null
            // context means no setup session is recorded.
            this.userKeyGroupPanel.DuplicateUserKeyControl(userKeyControl, null);
        }
        /// <summary>
        /// Deletes the current user key control.
        /// </summary>
        private void DeleteCurrentUserKeyControl()
        {
            Control control = this.userKeyGroupPanel.GetActiveUserKeyControl();
            UserKeyControl userKeyControl = control as UserKeyControl;

            // The panel asks the user to confirm, and the key is removed only if the user chooses
            // OK.
            this.userKeyGroupPanel.RemoveUserKeyControl(userKeyControl, null);
        }
        /// <summary>
        /// Handles the ActiveUserKeyControlChanged event of the userKeyGroupPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void userKeyGroupPanel_ActiveUserKeyControlChanged(object sender, EventArgs e)
        {
            this.btnDeleteUserKey.Enabled = this.userKeyGroupPanel.GetActiveUserKeyControl() != null;
        }
        /// <summary>
        /// Handles the Click event of the btnDeleteUserKey control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnDeleteUserKey_Click(object sender, EventArgs e)
        {
            this.DeleteCurrentUserKeyControl();
        }

        /// <summary>
        /// Handles the Click event of the tsmiSetup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tsmiSetup_Click(object sender, EventArgs e)
        {
            UserKeyControl control = this.userKeyGroupPanel.GetActiveUserKeyControl();
            // With no active key the form opens with no key selected.
            using (UserKeyGroupSetupForm userKeyGroupSetupForm = new UserKeyGroupSetupForm(this.userKeyGroupPanel.UserKeyGroup, control?.UserKey))
            {
                userKeyGroupSetupForm.ShowDialog(this);
            }
        }
        /// <summary>
        /// Handles the Click event of the tsmiAddNewUserKey control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tsmiAddNewUserKey_Click(object sender, EventArgs e)
        {
            AddNewUserKeyControl();
        }
        /// <summary>
        /// Handles the Click event of the tsmiDeleteCurrentKey control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tsmiDeleteCurrentKey_Click(object sender, EventArgs e)
        {
            DeleteCurrentUserKeyControl();
        }
        /// <summary>
        /// Handles the Click event of the tsmiDuplicateCurrentKey control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tsmiDuplicateCurrentKey_Click(object sender, EventArgs e)
        {
            DuplicateCurrentUserKeyControl();
        }


        #endregion

        #region Clean up
        private void CleanUp()
        {
            if (m_bDisposed)
                return;

            try
            {
                // Unsubscribe first, so that resetting the group below cannot call back into this
                // control while it is being disposed.
                this.userKeyGroupPanel.ActiveUserKeyControlChanged -= this.userKeyGroupPanel_ActiveUserKeyControlChanged;
                // Setting the group to null makes the panel unhook from the group and dispose all
                // of its tiles.
                this.userKeyGroupPanel.UserKeyGroup = null;
            }
            catch
            {
            }

            m_bDisposed = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Managed cleanup runs only on an explicit Dispose, never from the finalizer.
                CleanUp();
                if (this.components != null)
                    this.components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private ActiveTraceControl activeTraceControl;
        private UserKeyGroupPanel userKeyGroupPanel;
        private ContextMenuStrip contextMenuStrip;
        private ClonableToolStripMenuItem tsmiSetup;
        private ClonableToolStripMenuItem tsmiAddNewUserKey;
        private ClonableToolStripMenuItem tsmiDeleteCurrentKey;
        private ToolStripSeparator toolStripSeparator1;
        private Panel pnlButtons;
        private Button btnDeleteUserKey;
        private ToolTip toolTip1;
        private Button btnAddUserKey;
        private ClonableToolStripMenuItem tsmiDuplicateCurrentKey;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserKeyGroupControl));
            this.userKeyGroupPanel = new UserKeyGroupPanel();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.tsmiAddNewUserKey = new Perception.Controls.ClonableToolStripMenuItem();
            this.tsmiDeleteCurrentKey = new Perception.Controls.ClonableToolStripMenuItem();
            this.tsmiDuplicateCurrentKey = new Perception.Controls.ClonableToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tsmiSetup = new Perception.Controls.ClonableToolStripMenuItem();
            this.activeTraceControl = new ActiveTraceControl();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnDeleteUserKey = new System.Windows.Forms.Button();
            this.btnAddUserKey = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // userKeyGroupPanel
            // 
            resources.ApplyResources(this.userKeyGroupPanel, "userKeyGroupPanel");
            this.userKeyGroupPanel.AllowDrop = true;
            this.userKeyGroupPanel.Name = "userKeyGroupPanel";
            // 
            // contextMenuStrip1
            // 
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this.tsmiAddNewUserKey, this.tsmiDeleteCurrentKey, this.tsmiDuplicateCurrentKey,
            this.toolStripSeparator1, this.tsmiSetup});
            this.contextMenuStrip.Name = "contextMenuStrip1";
			// 
			// tsmiAddNewUserKey
			// 
            resources.ApplyResources(this.tsmiAddNewUserKey, "tsmiAddNewUserKey");
            this.tsmiAddNewUserKey.Name = "tsmiAddNewUserKey";
            this.tsmiAddNewUserKey.Click += new System.EventHandler(this.tsmiAddNewUserKey_Click);
            // 
            // tsmiDeleteCurrentKey
            // 
            resources.ApplyResources(this.tsmiDeleteCurrentKey, "tsmiDeleteCurrentKey");
            this.tsmiDeleteCurrentKey.Name = "tsmiDeleteCurrentKey";
            this.tsmiDeleteCurrentKey.Click += new System.EventHandler(this.tsmiDeleteCurrentKey_Click);
            // 
            // tsmiDuplicateCurrentKey
            // 
            resources.ApplyResources(this.tsmiDuplicateCurrentKey, "tsmiDuplicateCurrentKey");
            this.tsmiDuplicateCurrentKey.Name = "tsmiDuplicateCurrentKey";
            this.tsmiDuplicateCurrentKey.Click += new System.EventHandler(this.tsmiDuplicateCurrentKey_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // tsmiSetup
            // 
            resources.ApplyResources(this.tsmiSetup, "tsmiSetup");
            this.tsmiSetup.Name = "tsmiSetup";
            this.tsmiSetup.Click += new System.EventHandler(this.tsmiSetup_Click);
            // 
            // activeTraceControl
            // 
            resources.ApplyResources(this.activeTraceControl, "activeTraceControl");
            this.activeTraceControl.Name = "activeTraceControl";
            // 
            // pnlButtons
            // 
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnlButtons.Controls.Add(this.btnDeleteUserKey);
            this.pnlButtons.Controls.Add(this.btnAddUserKey);
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnDeleteUserKey
            // 
            this.btnDeleteUserKey.Image = global::Perception.UserKeys.Properties.Resources.add_minus_simple_blue_16x16;
            resources.ApplyResources(this.btnDeleteUserKey, "btnDeleteUserKey");
            this.btnDeleteUserKey.Name = "btnDeleteUserKey";
            this.toolTip1.SetToolTip(this.btnDeleteUserKey, resources.GetString("btnDeleteUserKey.ToolTip"));
            this.btnDeleteUserKey.Click += new System.EventHandler(this.btnDeleteUserKey_Click);
            // 
            // btnAddUserKey
            // 
            this.btnAddUserKey.Image = global::Perception.UserKeys.Properties.Resources.add_simple_blue_16x16;
            resources.ApplyResources(this.btnAddUserKey, "btnAddUserKey");
            this.btnAddUserKey.Name = "btnAddUserKey";
            this.toolTip1.SetToolTip(this.btnAddUserKey, resources.GetString("btnAddUserKey.ToolTip"));
            this.btnAddUserKey.Click += new System.EventHandler(this.btnAddUserKey_Click);
            // 
            // UserKeyGroupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.userKeyGroupPanel);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.activeTraceControl);
            this.Name = "UserKeyGroupControl";
            this.contextMenuStrip.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
