namespace Perception.UserKeys.Usercontrols
{
    using Perception.Common;
    using Perception.Interfaces;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a control capable of layocating more than one user key.
    /// </summary>
    internal class UserKeyGroupPanel : FlowLayoutPanel
    {
        private bool m_bDisposed = false;
        private IUserKeyGroup m_UserKeyGroup = null;
        /// <summary>
        /// Width, in pixels, of the blue bar that shows where a dragged key will be dropped.
        /// </summary>
        private int m_nDropIndicationWidth = 6;
        private UserKeyControl m_ActiveUserKeyControl = null;
        /// <summary>
        /// True from a valid drag enter until the drop or drag leave; only while it is set does
        /// OnPaint draw the drop indicator.
        /// </summary>
        private bool m_bDraggingMeter = false;

        /// <summary>
        /// Occurs when the active user key has changed.
        /// </summary>
        internal event EventHandler ActiveUserKeyControlChanged;

        /// <summary>
        /// Represents a control capable of layocating more than one user key.
        /// </summary>
        public UserKeyGroupPanel() : base()
        {
            // Double buffering keeps the drop indicator from flickering, because each drag-over
            // event redraws the whole panel.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            this.AllowDrop = true;
            SetupMode = false;
        }

        #region Drag and Drop

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            // The indicator flag is cleared before any early return, so the indicator never stays
            // visible after a rejected drop.
            this.m_bDraggingMeter = false;

            if (this.m_UserKeyGroup == null)
                return;

            if (drgevent.Data.GetDataPresent(typeof(UserKeyControl)))
            {
                if (drgevent.Data.GetData(typeof(UserKeyControl)) is UserKeyControl userKeyControl)
                {
                    // The drop point comes from the current mouse position, not from the event's
                    // screen coordinates, so it matches what the indicator showed.
                    Point ptClient = this.PointToClient(Control.MousePosition);
                    int nDropIndex = GetDropIndex(ptClient);

                    if (nDropIndex < 0)
                        return;

                    // The tile comes from this panel, so this is a reorder within the group.
                    if (this.Controls.Contains(userKeyControl))
                    {
                        // The index is reduced by one because taking the tile out of its old place
                        // shifts later tiles to the left. For example, moving a tile from index 1
                        // to drop index 4 puts it at index 3.
                        if (this.Controls.GetChildIndex(userKeyControl) < nDropIndex)
                            nDropIndex--;
                        SetUserKeyControlIndex(userKeyControl, nDropIndex);
                    }
                    else
                    {
                        // The tile comes from another panel. A new tile is created here, and the
                        // dragged tile stays with its own panel, which drops it when its group
                        // raises UserKeyRemoved.
                        UserKeyControl newUserKeyControl = AddUserKey(userKeyControl.UserKey);

                        // The key is removed from every group that holds it, so it ends up in only
                        // one group after the move.
                        foreach (var group in UserKeyManager.Instance.UserKeyGroups)
                        {
                            if (group.UserKeys.Contains(userKeyControl.UserKey))
                            {
                                group.RemoveUserKey(userKeyControl.UserKey);
                            }
                        }
                        // The tile is added before the key joins the group, so the resulting
                        // UserKeyAdded event finds this tile and does not create a second one.
                        this.m_UserKeyGroup.AddUserKey(newUserKeyControl.UserKey);

                        SetUserKeyControlIndex(newUserKeyControl, nDropIndex);
                    }

                    Invalidate();
                }
            }
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Every drag is refused unless it carries a user key tile.
            drgevent.Effect = DragDropEffects.None;
            if (drgevent.Data.GetDataPresent(typeof(UserKeyControl)))
            {
                if (drgevent.Data.GetData(typeof(UserKeyControl)) is UserKeyControl)
                {
                    drgevent.Effect = DragDropEffects.Move;
                    this.m_bDraggingMeter = true;
                }
            }

            base.OnDragEnter(drgevent);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawDragDropOverlay(e);
        }

        /// <summary>
        /// Draws the drag drop overlay.
        /// </summary>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        private void DrawDragDropOverlay(PaintEventArgs e)
        {
            if (this.m_bDraggingMeter)
            {
                Point ptClient = PointToClient(Control.MousePosition);
                int nDropIndex = GetDropIndex(ptClient);

                if (nDropIndex < 0)
                    return;

                // The indicator is always one default tile high, whatever the actual height of the
                // tiles.
                Size size = UserKeyControl.s_UserKeySize;

                Rectangle rectIndicator = Rectangle.Empty;
                // Drop indices below Count put the bar at the left edge of that tile; Count puts
                // it after the right edge of the last tile.
                if (nDropIndex < Controls.Count)
                {
                    var child = Controls[nDropIndex];
                    if (child == null)
                        return;

                    rectIndicator = new Rectangle(child.Left - this.m_nDropIndicationWidth, child.Top, m_nDropIndicationWidth, size.Height);
                }
                else if (nDropIndex == 0)
                {
                    rectIndicator = new Rectangle(0, 0, m_nDropIndicationWidth, size.Height);
                }
                else
                {
                    var child = Controls[Controls.Count - 1];
                    if (child == null)
                        return;

                    rectIndicator = new Rectangle(child.Right, child.Top, m_nDropIndicationWidth, size.Height);
                }

                e.Graphics.FillRectangle(Brushes.Blue, rectIndicator);
            }
        }

        /// <summary>
        /// Gets the index of the drop.
        /// </summary>
        /// <param name="ptClient">The point in client coordinate system.</param>
        /// <returns>
        /// Returns the index of the drop.
        /// </returns>
        private int GetDropIndex(Point ptClient)
        {
            // An empty panel always accepts a drop at index 0.
            if (this.Controls.Count <= 0)
                return 0;

            Control child = GetChildAtPoint(ptClient);
            if (child != null)
            {
                int nIndex = this.Controls.GetChildIndex(child);
                // A point in the left half of a tile inserts before it; a point in the right half
                // inserts after it.
                if (ptClient.X - child.Left < child.Right - ptClient.X)
                {
                    return nIndex;
                }

                // The right half of the last tile returns that tile's own index, not Count.
                if (nIndex == this.Controls.Count - 1)
                    return nIndex;

                return nIndex + 1;
            }
            else
            {
                // A point over a gap is first clamped into the panel.
                if (ptClient.X < 0)
                    ptClient.X = 0;

                if (ptClient.X > this.Width)
                    ptClient.X = this.Width;

                if (ptClient.Y < 0)
                    ptClient.Y = 0;

                if (ptClient.Y > this.Height)
                    ptClient.Y = this.Height;

                child = this.Controls[this.Controls.Count - 1];
                // Below the last row, or to the right of the last tile on its row, means append at
                // the end.
                if (ptClient.Y > child.Bottom)
                {
                    return this.Controls.Count;
                }
                else if (ptClient.Y >= child.Top && ptClient.X > child.Right)
                {
                    return this.Controls.Count;
                }

                // Otherwise the search steps right by half a tile, moves to the next row when it
                // passes the panel width, and recurses until it reaches a tile or the end.
                ptClient.X = ptClient.X + UserKeyControl.s_UserKeySize.Width / 2;
                if (ptClient.X > this.Width)
                {
                    ptClient.X = UserKeyControl.s_UserKeySize.Width / 2;
                    ptClient.Y = ptClient.Y + UserKeyControl.s_UserKeySize.Height / 2;
                }

                return GetDropIndex(ptClient);
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            this.m_bDraggingMeter = false;
            Invalidate();
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            Invalidate();
        }
        #endregion

        #region Public Methods
        #region Props

        /// <summary>
        /// Gets or sets the user key group.
        /// </summary>
        internal IUserKeyGroup UserKeyGroup
        {
            get => this.m_UserKeyGroup;

            set
            {
                // Setting the same group again is ignored, so the tiles are not rebuilt.
                if (this.m_UserKeyGroup == value)
                    return;


                SetUserKeyGroup(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [setup mode].
        /// </summary>
        /// <value>
        /// <c>true</c> if [setup mode]; otherwise, <c>false</c>.
        /// </value>
        internal bool SetupMode { get; set; }
        #endregion
        #region Add and Remove User Key
        /// <summary>
        /// Sets the user key group and rebuilds the user key controls.
        /// </summary>
        /// <param name="userKeyGroup">The user key group.</param>
        private void SetUserKeyGroup(IUserKeyGroup userKeyGroup)
        {
            // The old group is unhooked before the tiles are torn down, so its events cannot add
            // tiles back during the rebuild.
            UnhookUserKeyGroup(this.m_UserKeyGroup);

            // Tiles are disposed before they are removed. A null group leaves the panel empty,
            // which is how disposal clears it.
            while (this.Controls.Count > 0)
            {
                Control control = this.Controls[0];
                UnhookUserKeyControl(control as UserKeyControl);

                if (control is IDisposable disposable)
                {
                    disposable.Dispose();
                }

                this.Controls.Remove(control);
            }

            this.m_UserKeyGroup = userKeyGroup;

            HookUserKeyGroup(this.m_UserKeyGroup);
            // Hooking happens before filling, so keys added to the group while it is being filled
            // are still handled; AddUserKey ignores any duplicates.
            InitUserKeyGroup(this.m_UserKeyGroup);
        }

        /// <summary>
        /// Hooks the user key control.
        /// </summary>
        /// <param name="userKeyControl">The user key control.</param>
        private void HookUserKeyControl(UserKeyControl userKeyControl)
        {
            if (userKeyControl == null)
                return;

            userKeyControl.Click += new EventHandler(this.userKeyControl_Click);
            userKeyControl.GotFocus += new EventHandler(this.userKeyControl_GotFocus);
        }
        /// <summary>
        /// Unhooks the user key control.
        /// </summary>
        /// <param name="userKeyControl">The user key control.</param>
        private void UnhookUserKeyControl(UserKeyControl userKeyControl)
        {
            if (userKeyControl == null)
                return;

            userKeyControl.Click -= new EventHandler(this.userKeyControl_Click);
            userKeyControl.LostFocus -= new EventHandler(this.userKeyControl_GotFocus);
        }
        /// <summary>
        /// Adds the new user key.
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <returns>Returns an instance of the user key control component.</returns>
        internal UserKeyControl AddUserKey(IUserKey userKey)
        {
            // There is at most one tile per key, so adding a key that is already shown returns its
            // existing tile.
            if (FindUserKeyControlByUserKey(userKey, out var userKeyControl))
                return userKeyControl;

            userKeyControl = new UserKeyControl(this.SetupMode);
            userKeyControl.UserKey = userKey;

            HookUserKeyControl(userKeyControl);

            this.Controls.Add(userKeyControl);

            // The first tile becomes active automatically. Later tiles do not change the
            // selection.
            if (this.Controls.Count == 1)
            {
                SetActiveUserKeyControl(userKeyControl);
            }

            return userKeyControl;
        }
        /// <summary>
        /// Adds the new user key control.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// Returns the new user key.
        /// </returns>
        internal IUserKey AddUserKeyControl(UserKeyGroupSetupContext context)
        {
            if (m_UserKeyGroup == null)
                return null;

            IUserKey userKey = m_UserKeyGroup.CreateNewUserKey();

            // The tile is created before the key is added to the group, so the group's
            // UserKeyAdded event finds that tile and does not add another.
            AddUserKey(userKey);//Add it to user control

            this.m_UserKeyGroup.AddUserKey(userKey);//Insert it to user key group

            if (context != null)
                context.AddUserKey(userKey as UserKey);

            return userKey;
        }
        /// <summary>
        /// Removes the user key.
        /// </summary>
        /// <param name="userKey">The user key.</param>
        internal void RemoveUserKey(IUserKey userKey)
        {
            if (!FindUserKeyControlByUserKey(userKey, out var userKeyControl))
                return;

            UnhookUserKeyControl(userKeyControl);
            this.Controls.Remove(userKeyControl);
            userKeyControl.Dispose();

            // If the removed tile was the active one, the first remaining tile becomes active, or
            // nothing does when the panel is empty.
            if (userKeyControl == m_ActiveUserKeyControl)
            {
                if (this.Controls.Count > 0)
                {
                    SetActiveUserKeyControl(this.Controls[0] as UserKeyControl);
                }
                else
                {
                    SetActiveUserKeyControl(null);
                }
            }
        }
        /// <summary>
        /// Duplicates the user key control.
        /// </summary>
        /// <param name="userKeyControl">The user key control.</param>
        /// <param name="context">The context.</param>
        /// <returns>Returns the new user key.</returns>
        internal IUserKey DuplicateUserKeyControl(UserKeyControl userKeyControl, UserKeyGroupSetupContext context)
        {
            if (m_UserKeyGroup == null)
                return null;

            if (userKeyControl == null)
                return null;

            IUserKey userKey = userKeyControl.UserKey;
            if (userKey == null)
                return null;

            IUserKey duplicateKey = this.m_UserKeyGroup.DuplicateUserKey(userKey);

            AddUserKey(duplicateKey);
            this.m_UserKeyGroup.AddUserKey(duplicateKey);

            if (context != null)
                context.AddUserKey(duplicateKey as UserKey);

            return duplicateKey;
        }
        /// <summary>
        /// Removes the user key control.
        /// </summary>
        /// <param name="userKeyControl">The user key control.</param>
        /// <param name="context">The context.</param>
        internal void RemoveUserKeyControl(UserKeyControl userKeyControl, UserKeyGroupSetupContext context)
        {
            if (userKeyControl == null)
            {
                return;
            }

            if (this.m_UserKeyGroup == null)
                return;

            IUserKey userKey = userKeyControl.UserKey;
            if (userKey == null)
                return;

            // The message is formatted with the key text and a line break as its two arguments.
            string strMessage = string.Format(Properties.Resources.IDS_USERKEY_DELETE_MESSAGE, userKey.Text, Environment.NewLine);

            // Cancel leaves both the tile and the group unchanged.
            if (PerceptionMessageBox.Show(this, strMessage, Properties.Resources.IDS_CONFIRM_DELETE, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                return;

            // The tile is removed first, so the group's UserKeyRemoved event finds nothing left to
            // remove.
            this.RemoveUserKey(userKey);
            this.m_UserKeyGroup.RemoveUserKey(userKey);

            if (context != null)
                context.RemoveUserKey(userKey as UserKey);

            // The key is disposed last, after the group and the setup context have let go of it.
            DisposeObject(userKey);
        }
        /// <summary>
        /// Gets the used by.
        /// </summary>
        /// <param name="scripts">List of scripts.</param>
        /// <returns>Returns the list of scripts.</returns>
        private string GetUsedBy(List<IScriptUserName> scripts)
        {
            string strUsage = string.Empty;

            if (scripts == null)
                return strUsage;

            foreach (var script in scripts)
            {
                if (!string.IsNullOrEmpty(strUsage))
                {
                    strUsage += ", ";
                }

                strUsage += script.ItemName;
            }

            return strUsage;
        }
        #endregion
        internal void SetActiveUserKey(IUserKey userKey)
        {
            // Can be called from any thread; the change is queued to the UI thread and takes
            // effect later.
            if (this.InvokeRequired)
            {
                BeginInvoke(new Action<IUserKey>(SetActiveUserKey), userKey);
                return;
            }

            if (!FindUserKeyControlByUserKey(userKey, out var userKeyControl))
            {
                // An unknown key clears the active tile instead of leaving the old one in place.
                userKeyControl = null;
            }

            SetActiveUserKeyControl(userKeyControl);
        }
        /// <summary>
        /// Sets the active user key control.
        /// </summary>
        /// <param name="activeUserKeyControl">The active user key control.</param>
        internal void SetActiveUserKeyControl(UserKeyControl activeUserKeyControl)
        {
            // The event fires only on a real change, so listeners are not called again for the
            // same tile.
            if (this.m_ActiveUserKeyControl == activeUserKeyControl)
                return;

            m_ActiveUserKeyControl = activeUserKeyControl;

            ScrollControlIntoView(this.m_ActiveUserKeyControl);

            if (ActiveUserKeyControlChanged != null)
            {
                ActiveUserKeyControlChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Gets the active user key control.
        /// </summary>
        /// <returns>
        /// Returns the active user key control.
        /// </returns>
        internal UserKeyControl GetActiveUserKeyControl()
        {
            return m_ActiveUserKeyControl;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Sets the index of the user key control.
        /// </summary>
        /// <param name="userKeyControl">The user key control.</param>
        /// <param name="newIndex">The new index.</param>
        internal void SetUserKeyControlIndex(UserKeyControl userKeyControl, int newIndex)
        {
            if (userKeyControl == null)
                return;

            if (!this.Controls.Contains(userKeyControl))
            {
                return;
            }
            // The tile is moved first; the group then moves the key to the same index, and the
            // resulting UserKeyMoved event finds the indices already equal.
            this.Controls.SetChildIndex(userKeyControl, newIndex);


            IUserKeyGroup userKeyGroup = this.UserKeyGroup;

            if (userKeyGroup == null)
                return;

            userKeyGroup.MoveUserKey(userKeyControl.UserKey, newIndex);
        }

        private void InitUserKeyGroup(IUserKeyGroup userKeyGroup)
        {
            if (userKeyGroup == null)
                return;

            var userKeys = userKeyGroup.UserKeys;
            if (userKeys == null)
                return;

            foreach (var userKey in userKeys)
            {
                AddUserKey(userKey);
            }
        }

        /// <summary>
        /// Finds the user key control using the specified user key.
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="userKeyControl">The user key control.</param>
        /// <returns>Returns true if succeeded; returns false if failed.</returns>
        private bool FindUserKeyControlByUserKey(IUserKey userKey, out UserKeyControl userKeyControl)
        {
            userKeyControl = null;

            foreach (var child in this.Controls)
            {
                if (!(child is UserKeyControl userKeyControlChild))
                    continue;

                // Keys are compared by reference, so an equal but separate key instance does not
                // match.
                if (userKeyControlChild.UserKey == userKey)
                {
                    userKeyControl = userKeyControlChild;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Hooks to the user key group.
        /// </summary>
        /// <param name="userKeyGroup">The user key group.</param>
        private void HookUserKeyGroup(IUserKeyGroup userKeyGroup)
        {
            if (userKeyGroup == null)
                return;

            userKeyGroup.UserKeyAdded += new UserKeyEvent(this.userKeyGroup_UserKeyAdded);
            userKeyGroup.UserKeyRemoved += new UserKeyEvent(this.userKeyGroup_UserKeyRemoved);
            userKeyGroup.UserKeyMoved += new UserKeyEvent(this.userKeyGroup_UserKeyMoved);
        }
        /// <summary>
        /// Unhooks from the user key group.
        /// </summary>
        /// <param name="userKeyGroup">The user key group.</param>
        private void UnhookUserKeyGroup(IUserKeyGroup userKeyGroup)
        {
            if (userKeyGroup == null)
                return;

            userKeyGroup.UserKeyAdded -= new UserKeyEvent(this.userKeyGroup_UserKeyAdded);
            userKeyGroup.UserKeyRemoved -= new UserKeyEvent(this.userKeyGroup_UserKeyRemoved);
            userKeyGroup.UserKeyMoved -= new UserKeyEvent(this.userKeyGroup_UserKeyMoved);
        }

        /// <summary>
        /// Gets the active control.
        /// </summary>
        /// <param name="controlCollection">The control collection.</param>
        /// <returns>
        /// Returns the active control.
        /// </returns>
        private Control GetActiveControl(Control.ControlCollection controlCollection)
        {
            if (controlCollection == null)
                return null;

            foreach (var child in controlCollection)
            {
                if (child is Control control)
                {
                    if (control.Focused)
                        return control;
                }
            }

            return null;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the GotFocus event of the userKeyControl class.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void userKeyControl_GotFocus(object sender, EventArgs e)
        {
            SetActiveUserKeyControl(sender as UserKeyControl);
        }
        /// <summary>
        /// Handles the Click event of the userKeyControl class.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void userKeyControl_Click(object sender, EventArgs e)
        {
            SetActiveUserKeyControl(sender as UserKeyControl);
        }
        /// <summary>
        /// Handles the UserKeyRemoved event of the userKeyGroup class.
        /// </summary>
        /// <param name="userKey">The user key.</param>
        private void userKeyGroup_UserKeyRemoved(IUserKey userKey)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<IUserKey>(userKeyGroup_UserKeyRemoved), userKey);
                return;
            }
            this.RemoveUserKey(userKey);
        }
        /// <summary>
        /// Handles the UserKeyAdded event of the userKeyGroup class.
        /// </summary>
        /// <param name="userKey">User key.</param>
        private void userKeyGroup_UserKeyAdded(IUserKey userKey)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<IUserKey>(userKeyGroup_UserKeyAdded), userKey);
                return;
            }
            this.AddUserKey(userKey);
        }
        /// <summary>
        /// Handles the UserKeyMoved event of the userKeyGroup class.
        /// </summary>
        /// <param name="userKey">User key.</param>
        private void userKeyGroup_UserKeyMoved(IUserKey userKey)
        {
            IUserKeyGroup userKeyGroup = this.UserKeyGroup;
            if (userKeyGroup == null)
                return;

            // The group's order is authoritative. The tile is moved to match it unless the key or
            // its tile is missing.
            int nUserKeyGroupIndex = userKeyGroup.UserKeys.IndexOf(userKey);
            if (nUserKeyGroupIndex < 0)
                return;

            this.FindUserKeyControlByUserKey(userKey, out var userKeyControl);

            int nUserKeyControlIndex = this.Controls.IndexOf(userKeyControl);
            if (nUserKeyControlIndex < 0)
                return;

            if (nUserKeyGroupIndex == nUserKeyControlIndex)
                return;

            this.Controls.SetChildIndex(userKeyControl, nUserKeyGroupIndex);
        }
        /// <summary>
        /// Handles the Click event of the tsmiProperties control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void tsmiProperties_Click(object sender, EventArgs e)
        {
            UserKeyControl control = this.GetActiveControl(this.Controls) as UserKeyControl;
            using (UserKeyGroupSetupForm userKeyGroupSetupForm = new UserKeyGroupSetupForm(this.m_UserKeyGroup, control?.UserKey))
            {
                userKeyGroupSetupForm.ShowDialog(this);
            }
        }
        #endregion
        #region Clean up
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanUp();
            }

            base.Dispose(disposing);
        }
        private void CleanUp()
        {
            // Repeated Dispose calls are no-ops once cleanup has run.
            if (m_bDisposed)
                return;

            try
            {
                // Detaches from the group and disposes every tile. Errors are ignored so that
                // disposal always finishes.
                SetUserKeyGroup(null);
            }
            catch
            {
            }

            m_bDisposed = true;
        }

        private void DisposeObject(object item)
        {
            if (item is IDisposable disposable)
                disposable.Dispose();
        }
        #endregion
    }
}
