/*
 * Shows one user key group in a UserKeyGroupControl and keeps it persisted as a string in the
 * PreferencePerceptionKeys setting. The constructor creates the group and builds the context menu.
 * On Load, the group is registered with UserKeyManager, bound to the inner control and filled from
 * settings. Only after that are its change events hooked, so every add, move, remove or change
 * re-saves the group unless BlockEvents is set. Teardown runs from the Disposed event: it unhooks,
 * unregisters and disposes the group at most once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.Extensions;
using Perception.Interfaces;
using Perception.Properties;
using Perception.UserKeys;

namespace Perception.DXperience.UserControls
{
    internal class PerceptionKeysControl : UserControl
    {
        private IUserKeyGroup _userKeyGroup;
        private bool _disposed;
        /// <summary>
        /// While true, key changes are not written to settings. Other code can set it during bulk
        /// edits, because the field is internal.
        /// </summary>
        internal bool BlockEvents;

        #region Constructor
        /// <summary>
        /// Constructor: create and initialize the control
        /// </summary>
        public PerceptionKeysControl()
        {

            // This creates userKeyGroupControl1, which InitContextMenu below reads.
            InitializeComponent();

            //No user keySetExists, create a default one
            _userKeyGroup = CreateNewUserKeyGroup();
            //init the context menu for the user control
            InitContextMenu();
            // Cleanup of the key group is tied to the Disposed event rather than the Dispose
            // override.
            this.Disposed += UserControlDisposed;
        }

        #region Context menu

        private void InitContextMenu()
        {
            var cm = new ContextMenuStrip();
            // The menu items are taken from GetDynamicMenu once, at construction.
            cm.Items.AddRange(userKeyGroupControl1.GetDynamicMenu());
            userKeyGroupControl1.ContextMenuStrip = cm;
        }
        #endregion

        /// <summary>
        /// The order matters: registering, binding and restoring all happen before
        /// HookToInitalUserKeyGroup, so keys loaded from settings do not trigger a save back.
        /// </summary>
        private void PerceptionKeysControl_Load(object sender, EventArgs e)
        {
            //add the key group to the manager
            UserKeyManager.Instance.AddUserKeyGroup(_userKeyGroup);
            //now init the control for the group
            userKeyGroupControl1.UserKeyGroup = _userKeyGroup;
            RestoreFromSettings();
            HookToInitalUserKeyGroup();
        }

        private IUserKeyGroup CreateNewUserKeyGroup()
        {
            // The group is created with the docking-pane caption resource and the manager's
            // ScriptManager. The string argument is passed through as it stands.
            return UserKeyManager.Instance.CreateNewUserKeyGroup(Resources.IDS_DOCK_PERCEPTIONKEYS,
                                                                "5058", UserKeyManager.Instance.ScriptManager);
        }

        /// <summary>
        /// Restore last selected user keys saved in settings
        /// </summary>
        private void RestoreFromSettings()
        {
            // Example: the saved string is non-empty but restores zero keys, so Count is 0. The
            // defaults are then written and saved, and the restore runs a second time. No further
            // retry happens if that second pass also yields no keys.
            DoRestoreFromSettings();
            if (userKeyGroupControl1.UserKeyGroup.UserKeys.Count < 1)
            {
                //if we restored an emnty user key group we need to load the default keys.
                Properties.Settings.Default.PreferencePerceptionKeys = Resources.DefaultPerceptionKeys;
                Properties.Settings.Default.Save();
                DoRestoreFromSettings();
            }
        }

        private void DoRestoreFromSettings()
        {
            // A null or empty saved string is first replaced with the defaults and saved, so the
            // parse below always has a value unless the default resource is itself empty.
            if (string.IsNullOrEmpty(Properties.Settings.Default.PreferencePerceptionKeys))
            {
                //if we have an empty group we need to load the default keys.
                Properties.Settings.Default.PreferencePerceptionKeys = Resources.DefaultPerceptionKeys;
                Properties.Settings.Default.Save();
            }

            if (!string.IsNullOrEmpty(Properties.Settings.Default.PreferencePerceptionKeys))
            {
                string message;
                // The out message from the restore is not used.
                Helper.RestoreUserKeyGroupFromString(_userKeyGroup,
                                                     Properties.Settings.Default.
                                                         PreferencePerceptionKeys, out message);
            }
        }

        private void HookToInitalUserKeyGroup()
        {
            if (_userKeyGroup == null) return;
            // Unhooking first keeps a repeated call from attaching each handler twice. Removing a
            // handler that was never added has no effect.
            UnHookfromInitalUserKeyGroup();
            _userKeyGroup.UserKeyAdded += UserKeyPanelChanged;
            _userKeyGroup.UserKeyMoved += UserKeyPanelChanged;
            _userKeyGroup.UserKeyRemoved += UserKeyPanelChanged;
            _userKeyGroup.UserKeyChanged += UserKeyPanelChanged;
        }

        private void UnHookfromInitalUserKeyGroup()
        {
            if (_userKeyGroup == null) return;
            try
            {
                _userKeyGroup.UserKeyAdded -= UserKeyPanelChanged;
                _userKeyGroup.UserKeyMoved -= UserKeyPanelChanged;
                _userKeyGroup.UserKeyRemoved -= UserKeyPanelChanged;
                _userKeyGroup.UserKeyChanged -= UserKeyPanelChanged;
            }
            catch
            {
            }
        }

        /// <summary>
        /// One handler serves all four group events. The changed key itself is not inspected; the
        /// whole group is saved.
        /// </summary>
        private void UserKeyPanelChanged(IUserKey userKey)
        {
            if(!BlockEvents)
            {
                SaveUserKeyGroup();
            }
        }

        private void SaveUserKeyGroup()
        {
            string restoreData, title;
            // Settings are only overwritten when serialization succeeds. The returned title is not
            // used.
            if (Helper.SaveUserKeyGroupStr(_userKeyGroup, out restoreData, out title))
            {
                Properties.Settings.Default.PreferencePerceptionKeys = restoreData;
                Properties.Settings.Default.Save();
            }
        }

        private void UserControlDisposed(object sender, EventArgs e)
        {
            // These two checks keep the cleanup from running again once IsDisposed is reported or
            // this handler has already completed.
            if (IsDisposed)
            {
                return;
            }
            if (_disposed)
            {
                return;
            }
            // Any exception while unhooking, unregistering or disposing is ignored. _disposed is
            // still set afterwards.
            try
            {
                UnHookfromInitalUserKeyGroup();
                UserKeyManager.Instance.RemoveUserKeyGroup(_userKeyGroup);
                IUserKeyGroup ukg = _userKeyGroup;
                if (ukg != null)
                {
                    ukg.Dispose();
                }
            }
            catch { } //silence
            _disposed = true;
        }
        #endregion



        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // This override releases only designer components. The key group is handled by
            // UserControlDisposed through the Disposed event.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.userKeyGroupControl1 = new Perception.UserKeys.Usercontrols.UserKeyGroupControl();
            this.SuspendLayout();
            // 
            // userKeyGroupControl1
            // 
            this.userKeyGroupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userKeyGroupControl1.Location = new System.Drawing.Point(0, 0);
            this.userKeyGroupControl1.Name = "userKeyGroupControl1";
            this.userKeyGroupControl1.Size = new System.Drawing.Size(223, 348);
            this.userKeyGroupControl1.TabIndex = 0;
            this.userKeyGroupControl1.UserKeyGroup = null;
            // 
            // PerceptionKeysControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.userKeyGroupControl1);
            this.Name = "PerceptionKeysControl";
            this.Size = new System.Drawing.Size(223, 348);
            this.Load += new System.EventHandler(this.PerceptionKeysControl_Load);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This is bound to _userKeyGroup in the Load handler. It stays null until then, as set in
        /// InitializeComponent.
        /// </summary>
        private Perception.UserKeys.Usercontrols.UserKeyGroupControl userKeyGroupControl1;

        #endregion
    }
}
