/*
 * Lets the user edit a group of user keys on a cloned working copy and then push the edits back to
 * the original group. UserKeyGroupSetupContext holds the clone; the list box shows the clone's
 * keys, and each selection goes through SetupUserKey, which binds the editing controls and a
 * PropertyChanged subscription to one active key. Edits are written straight into the clone and
 * set SettingsChanged, which enables Apply. OK and Apply copy the clone back and, when something
 * changed, notify the original group; Apply then builds a fresh clone, and Cancel discards it. The
 * form is also its search control's provider, listing and creating script actions to assign to the
 * active key, while image lists are cached statically and the window's size and location persist
 * in settings.
 */
namespace Perception.UserKeys.Usercontrols
{
    #region Using Directives

    using Perception.Common.Helpers;
    using Perception.Controls;
    using Perception.Controls.Search;
    using Perception.DXperience;
    using Perception.Interfaces;
    using Perception.UserKeys.Properties;
    using Perception.UserKeys.Scripts;
    using Perception.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Action = Perception.Interfaces.IScriptAction;

    #endregion

    internal partial class UserKeyGroupSetupForm : PerceptionForm, ISearchControlInfoProvider
    {
        #region Fields
        /// <summary>
        /// Set once CleanUp has run, so later Dispose calls skip the cleanup.
        /// </summary>
        private bool m_bDisposed = false;
        /// <summary>
        /// Original group passed in; it stays untouched until ApplyWorkingCopy and receives the
        /// refresh notification after OK or Apply.
        /// </summary>
        private IUserKeyGroup m_UserKeyGroup;
        /// <summary>
        /// Backing value for SettingsChanged; write it through the property so the Apply button
        /// stays in step.
        /// </summary>
        private bool m_bSettingsChanged;
        /// <summary>
        /// Key currently shown in the editor, taken from the cloned group; its PropertyChanged
        /// event is hooked only while it is active.
        /// </summary>
        private IUserKey m_ActiveUserKey;

        /// <summary>
        /// Stays null when the constructor gets a null group, which GetAvailableActions checks for.
        /// </summary>
        UserKeyGroupSetupContext m_UserKeyGroupChanges = null;

        /// <summary>
        /// Shared by every instance of the form, so the action images are collected once per
        /// process.
        /// </summary>
        static List<Image> s_Images;
        static List<Image> s_CustomImages;
        #endregion

        #region Properties

        /// <summary>
        /// Built on first use from the script manager's available actions, and reused as is by
        /// every later form even if the actions change.
        /// </summary>
        static List<Image> Images
        {
            get
            {
                if (s_Images == null)
                {
                    var availableActions = UserKeyManager.Instance.ScriptManager.AvailableActions;

                    s_Images = new List<Image>();
                    foreach (var action in availableActions)
                    {
                        var actionInfo = action as IScriptActionInfo;
                        if (actionInfo != null)
                        {
                            Image img = actionInfo.Image;
                            // ImageComparer decides equality here, so an image that the comparer
                            // matches with one already in the list is skipped, not only the same
                            // reference.
                            if ((img != null) && (!s_Images.Contains(img, new ImageComparer())))
                            {
                                s_Images.Add(img);
                            }
                        }
                    }
                }

                return s_Images;
            }
        }

        /// <summary>
        /// Never returns null: after ApplyWorkingCopy stores null, the next read creates a fresh
        /// empty list.
        /// </summary>
        static List<Image> CustomImages
        {
            get
            {
                if (s_CustomImages == null)
                {
                    s_CustomImages = new List<Image>();
                }

                return s_CustomImages;
            }
            set { s_CustomImages = value; }
        }
        #endregion

        #region CTors
        /// <summary>
        /// InitializeComponent must run first because it creates the controls and wires their
        /// handlers, including the Validated and Click handlers below.
        /// </summary>
        public UserKeyGroupSetupForm(IUserKeyGroup userKeyGroup, IUserKey activeUserKey)
        {
            InitializeComponent();

            // Border and text colors come from ColorHelper constants instead of the resource
            // settings.
            lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

            m_UserKeyGroup = userKeyGroup;

            // With no group the form is left unbound: no working copy, no search provider and no
            // image lists.
            if (m_UserKeyGroup == null)
            {
                return;
            }

            m_UserKeyGroupChanges = new UserKeyGroupSetupContext(m_UserKeyGroup);

            // Fills the list from the clone and selects its first key, so a key is already being
            // edited before the requested one is picked.
            CreateWorkingCopy();

            // The caller's key belongs to the original group, so it is mapped to its clone before
            // it is selected.
            var userKeyClone = m_UserKeyGroupChanges.GetClone(activeUserKey);
            if (userKeyClone != null)
            {
                // Selecting fires SelectedIndexChanged, which SetupForm hooked, and that runs
                // SetupUserKey; if this clone is already the selected first item, the earlier
                // setup already covers it.
                lbUserKeys.SelectedItem = userKeyClone;
            }
            else
            {
                // userKeyClone is null here, so this unhooks whatever key SetupForm selected and
                // disables the editing controls.
                SetupUserKey(userKeyClone);
            }

            searchControl.SearchControlInfoProvider = this;
            imageSelector.Images = Images.ToArray();
            imageSelector.CustomImages = CustomImages.ToArray();

            // hide macro manager button if macros are not supported
            btnMacroManager.Visible = UserKeyManager.Instance.MacrosAllowed;
        }

        #endregion

        #region Working copy management

        /// <summary>
        /// Order matters: SetupForm's selection runs SetupUserKey, which keeps the flag, so the
        /// reset to false must come last to leave Apply disabled.
        /// </summary>
        private void CreateWorkingCopy()
        {
            m_UserKeyGroupChanges.CreateWorkingCopy();

            SetupForm(m_UserKeyGroupChanges.UserKeyGroupCloned);
            SettingsChanged = false;
        }

        /// <summary>
        /// The clone's changes go to the original group first, then the selector's custom images
        /// are copied to the static list so later forms offer them.
        /// </summary>
        private void ApplyWorkingCopy()
        {
            m_UserKeyGroupChanges.ApplyWorkingCopy();

            // apply changes to static custom images
            if (imageSelector.CustomImages != null)
            {
                CustomImages = new List<Image>(imageSelector.CustomImages);
            }
            else
            {
                CustomImages = null;
            }
        }

        private void DestroyWorkingCopy()
        {
            m_UserKeyGroupChanges.DestroyWorkingCopy();
        }

        private void CancelWorkingCopy()
        {
            m_UserKeyGroupChanges.CancelWorkingCopy();
        }
        #endregion

        #region Clean up
        /// <summary>
        /// Reached from Dispose(true); it frees the working copy and unhooks the active key, and
        /// because errors are swallowed it still sets m_bDisposed.
        /// </summary>
        private void CleanUp()
        {
            if (m_bDisposed)
            {
                return;
            }

            try
            {
                DestroyWorkingCopy();

                // Passing null unhooks PropertyChanged from the active key so the key no longer
                // calls back into a disposed form.
                SetupUserKey(null);

                m_UserKeyGroup = null;
            }
            catch
            {
                // swallow all errors during cleanup
            };

            m_bDisposed = true;
        }
        #endregion

        /// <summary>
        /// Only the title and name box use the parameter; the list is filled from the context's
        /// cloned group, which is what the only caller passes.
        /// </summary>
        private void SetupForm(IUserKeyGroup userKeyGroup)
        {
            if (userKeyGroup == null)
            {
                return;
            }

            // window title
            Text = string.Format(Resources.IDS_SETUP_USERKEYS, userKeyGroup.Name);

            // setup userkey group settings
            tbGroupName.Text = userKeyGroup.Name;

            // Unhooked while the items are rebuilt so clearing and adding don't run SetupUserKey
            // for intermediate selections.
            UnhookListBox();

            lbUserKeys.Items.Clear();

            foreach (var userKey in m_UserKeyGroupChanges.UserKeyGroupCloned.UserKeys)
            {
                lbUserKeys.Items.Add(userKey);
            }

            // Re-hooked before the selection below so that selecting the first key does run
            // SetupUserKey.
            HookListBox();

            if (lbUserKeys.Items.Count > 0)
            {
                lbUserKeys.SelectedItem = lbUserKeys.Items[0] as IUserKey;
            }
            else
            {
                lbUserKeys.SelectedItem = null;
            }
        }

        /// <summary>
        /// HookListBox and UnhookListBox must stay paired; removal with a new delegate works
        /// because delegates with the same target and method are equal, while a second hook would
        /// run the handler twice.
        /// </summary>
        private void HookListBox()
        {
            this.lbUserKeys.SelectedIndexChanged += new EventHandler(lbUserKeys_SelectedIndexChanged);
        }

        private void UnhookListBox()
        {
            this.lbUserKeys.SelectedIndexChanged -= new EventHandler(lbUserKeys_SelectedIndexChanged);
        }

        /// <summary>
        /// The new key is created by the cloned group and then registered with the context; if it
        /// is not a concrete UserKey, null is registered instead.
        /// </summary>
        internal void AddNewUserKey()
        {
            var userKey = m_UserKeyGroupChanges.UserKeyGroupCloned.CreateNewUserKey();
            m_UserKeyGroupChanges.AddUserKey(userKey as UserKey);

            // Add new item to list box and select it
            lbUserKeys.Items.Add(userKey);
            // The list box is hooked, so this selection runs SetupUserKey and the new key becomes
            // the active one.
            lbUserKeys.SelectedItem = userKey;
        }

        /// <summary>
        /// Does nothing without an active key; otherwise it removes the key from the working copy
        /// and the list, then selects the key that took its place.
        /// </summary>
        private void DeleteCurrentUserKey()
        {
            if (m_ActiveUserKey == null)
            {
                return;
            }

            // store deleted button index
            int deletedButtonIndex = this.lbUserKeys.Items.IndexOf(m_ActiveUserKey);

            // remove button from group
            m_UserKeyGroupChanges.RemoveUserKey(m_ActiveUserKey);

            // Unhooked so that removing the selected item doesn't call SetupUserKey while the
            // deleted key is still active.
            UnhookListBox();

            lbUserKeys.Items.Remove(m_ActiveUserKey);

            HookListBox();

            // select next button in list
            if (lbUserKeys.Items.Count > 0)
            {
                // Example: with 3 keys, deleting index 2 leaves 2 keys, and Math.Min(2, 1) selects
                // the new last key at index 1; deleting index 0 selects the former second key, now
                // at 0.
                deletedButtonIndex = Math.Min(deletedButtonIndex, lbUserKeys.Items.Count - 1);
                lbUserKeys.SelectedItem = lbUserKeys.Items[deletedButtonIndex];
            }
            else
            {
                // No event fires for an empty list, so the editor is cleared directly.
                SetupUserKey(null);
            }
        }

        /// <summary>
        /// The copy is made by the cloned group from the active key, registered like a new key,
        /// appended at the end of the list and selected.
        /// </summary>
        private void DuplicateCurrentUserKey()
        {
            if (m_ActiveUserKey == null)
            {
                return;
            }

            var userKeyDuplicate = m_UserKeyGroupChanges.UserKeyGroupCloned.DuplicateUserKey(m_ActiveUserKey);
            m_UserKeyGroupChanges.AddUserKey(userKeyDuplicate as UserKey);

            // Add new item to list box and select it
            lbUserKeys.Items.Add(userKeyDuplicate);
            lbUserKeys.SelectedItem = userKeyDuplicate;
        }

        #region Event Handlers

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, which clears the editor; an item that is
        /// not a UserKey also ends up as null.
        /// </summary>
        private void lbUserKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = lbUserKeys.SelectedIndex;

            // update button setup
            if (index >= 0)
            {
                SetupUserKey(lbUserKeys.Items[index] as UserKey);
            }
            else
            {
                SetupUserKey(null);
            }
        }

        /// <summary>
        /// Runs when focus leaves the box, so the text is committed to the key once per edit rather
        /// than on every keystroke.
        /// </summary>
        private void tbButtonText_Validated(object sender, System.EventArgs e)
        {
            var userKey = m_ActiveUserKey;
            if (userKey == null)
            {
                return;
            }

            // restore button text if it's empty
            if (string.IsNullOrEmpty(tbButtonText.Text))
            {
                // An empty name is not accepted: the box falls back to the key's current text, and
                // Modified is cleared so this revert alone doesn't set the flag.
                tbButtonText.Text = userKey.Text;
                tbButtonText.Modified = false;
            }
            else
            {
                userKey.Text = tbButtonText.Text;
                // The list shows the key's text, so its entry is redrawn; unhooking around the
                // refresh keeps any selection event it raises from rerunning SetupUserKey.
                if (this.lbUserKeys.Items.Contains(m_ActiveUserKey))
                {
                    UnhookListBox();

                    lbUserKeys.RefreshItem(lbUserKeys.Items.IndexOf(m_ActiveUserKey));

                    HookListBox();
                }
            }

            // setup changed flag
            SettingsChanged = SettingsChanged || (tbButtonText.Modified);
        }

        /// <summary>
        /// Unlike the button text, empty help text is accepted and stored.
        /// </summary>
        private void tbButtonHelpText_Validated(object sender, System.EventArgs e)
        {
            var userKey = m_ActiveUserKey;
            if (userKey != null)
            {
                userKey.TooltipText = tbButtonHelpText.Text;
            }

            // setup changed flag
            SettingsChanged = SettingsChanged || (tbButtonHelpText.Modified);
        }

        /// <summary>
        /// Any image choice, including no image, is written to the active key and counts as a
        /// change.
        /// </summary>
        private void imageSelector_ValueChanged(object sender, ImageEventArgs e)
        {
            var userKey = m_ActiveUserKey;
            if (userKey == null)
            {
                return;
            }

            userKey.Image = e.Image;

            // setup changed flag
            SettingsChanged = true;
        }

        /// <summary>
        /// The name goes into the clone even when unchanged; the window title only shows the new
        /// name after Apply rebuilds the form through SetupForm.
        /// </summary>
        private void tbGroupName_Validated(object sender, System.EventArgs e)
        {
            m_UserKeyGroupChanges.UserKeyGroupCloned.Name = tbGroupName.Text;
            // setup changed flag
            SettingsChanged = SettingsChanged || (tbGroupName.Modified);
        }

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            AddNewUserKey();

            // setup changed flag
            SettingsChanged = true;
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            DeleteCurrentUserKey();

            // setup changed flag
            SettingsChanged = true;
        }

        private void btnDuplicate_Click(object sender, System.EventArgs e)
        {
            DuplicateCurrentUserKey();

            // setup changed flag
            SettingsChanged = true;
        }

        /// <summary>
        /// The flag is read before ApplyWorkingCopy; the button's DialogResult is OK, so the form
        /// closes after this handler returns.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            bool bSettingsChanged = SettingsChanged;

            ApplyWorkingCopy();

            if (bSettingsChanged)
            {
                // force refresh of user key group on screen
                m_UserKeyGroup.OnUserKeyChanged(null);
            }
        }

        /// <summary>
        /// The original of the active key is looked up first because CreateWorkingCopy replaces
        /// every clone, so the old clone could not be found in the new list.
        /// </summary>
        private void btnApply_Click(object sender, System.EventArgs e)
        {
            bool bSettingsChanged = this.SettingsChanged;
            var userKeyOriginal = m_UserKeyGroupChanges.GetOriginal(m_ActiveUserKey);

            ApplyWorkingCopy();

            // A fresh clone lets editing go on, and its SetupForm call clears the flag, which is
            // why the flag was saved at the start.
            CreateWorkingCopy();
            // Maps the original back to its new clone so the same key stays selected after Apply.
            lbUserKeys.SelectedItem = m_UserKeyGroupChanges.GetClone(userKeyOriginal);

            if (bSettingsChanged)
            {
                // force refresh of user key group on screen
                m_UserKeyGroup.OnUserKeyChanged(null);
            }
        }

        /// <summary>
        /// The button's DialogResult is Cancel, so the form closes after the working copy is
        /// discarded.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            CancelWorkingCopy();
        }

        /// <summary>
        /// The macro manager opens on the active key's action when it is a macro, and on null
        /// otherwise.
        /// </summary>
        private void btnMacroManager_Click(object sender, EventArgs e)
        {
            IScript macro = m_ActiveUserKey?.ScriptAction as IScript;
            using (ScriptManagerForm scriptManagerForm = new ScriptManagerForm(macro))
            {
                scriptManagerForm.ShowDialog(this);
            }

            // reset Dlg result from macro manager close
            this.DialogResult = DialogResult.None;

            // After possible modifications of macros inside macro manager, refresh UI
            if (m_ActiveUserKey != null)
            {
                // The action shown for the key is refreshed, since its name or help text may have
                // changed in the macro manager.
                SetScriptActionInfo(m_ActiveUserKey.ScriptAction);
            }
        }

        #endregion

        #region User key events
        /// <summary>
        /// Changes that come from the key itself update the selector; the flag is set only when the
        /// key's image differs from what the selector shows.
        /// </summary>
        private void userKey_ImageChanged(Image image)
        {
            // Image is the same, no need to do anything
            if (ImageComparer.AreEqual(this.imageSelector.Value, image))
            {
                return;
            }

            this.imageSelector.Value = image;
            SettingsChanged = true;
        }

        /// <summary>
        /// A change to the key's tooltip marks the settings only when it differs from the box, so
        /// echoes of the box's own edits are ignored.
        /// </summary>
        private void userKey_TooltipTextChanged(String tooltipText)
        {
            // Same tooltip, no need to do anything
            if (string.Compare(tbButtonHelpText.Text, tooltipText) == 0)
            {
                return;

            }

            tbButtonHelpText.Text = tooltipText;
            SettingsChanged = true;
        }

        /// <summary>
        /// Same as the tooltip case: when the key's text matches the box, nothing is marked.
        /// </summary>
        private void userKey_TextChanged(String text)
        {
            // Same text, no need to do anything
            if (string.Compare(tbButtonText.Text, text) == 0)
            {
                return;
            }

            tbButtonText.Text = text;
            SettingsChanged = true;
        }

        /// <summary>
        /// Each event carries one property name, so at most one of the three branches below runs;
        /// other property names are ignored.
        /// </summary>
        private void userKey_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var userKey = sender as IUserKey;
            if (userKey == null)
            {
                return;
            }

            // Check to see if we are getting update from the proper source.
            var curUK = this.m_ActiveUserKey;
            // Reference comparison: events from keys that were active before, or from other keys,
            // change nothing in the editor.
            if (userKey != curUK)
            {
                // Not of interest if not active user key.
                return;
            }

            // Check for each property we respond to and handle relevant change event.
            if (string.Compare(e.PropertyName, "Text") == 0)
            {
                userKey_TextChanged(userKey.Text);
            }

            if (string.Compare(e.PropertyName, "TooltipText") == 0)
            {
                userKey_TooltipTextChanged(userKey.TooltipText);
            }

            if (string.Compare(e.PropertyName, "Image") == 0)
            {
                userKey_ImageChanged(userKey.Image);
            }
        }

        #endregion
        /// <summary>
        /// The old key is unhooked before the field is replaced, so only the active key ever calls
        /// userKey_PropertyChanged.
        /// </summary>
        private void SetupUserKey(IUserKey userKey)
        {
            // unhook user key events
            UnhookUserKey(m_ActiveUserKey);

            m_ActiveUserKey = userKey;

            // setup user key events
            HookUserKey(m_ActiveUserKey);

            // A null key disables every editing control; for a real key the Configure button is
            // left to SetScriptActionInfo.
            bool bValidUserKey = (userKey != null);

            // disable/enable controls
            btnDelete.Enabled = bValidUserKey;
            btnDuplicate.Enabled = bValidUserKey;
            imageSelector.Enabled = bValidUserKey;
            tbButtonText.Enabled = bValidUserKey;
            tbButtonHelpText.Enabled = bValidUserKey;
            searchControl.Enabled = bValidUserKey;
            userKeyPreview.Enabled = bValidUserKey;

            // setup user key preview
            userKeyPreview.UserKey = userKey;

            // setup button settings
            if (!bValidUserKey)
            {
                tbButtonText.Text = string.Empty;
                tbButtonHelpText.Text = string.Empty;
                imageSelector.Value = null;
                searchControl.Text = string.Empty;
                // Configure is disabled here directly because SetScriptActionInfo is not called
                // for a null key.
                btnConfigure.Enabled = false;
                lblAction.Text = string.Empty;

                return;
            }

            tbButtonText.Text = userKey.Text;
            tbButtonHelpText.Text = userKey.TooltipText;
            imageSelector.Value = userKey.Image;
            // Displaying a key is not an edit: the saved flag is put back after the action
            // display, so switching keys never enables Apply on its own.
            bool bSettingsChanged = SettingsChanged; // don't cause settings change
            SetScriptActionInfo(userKey.ScriptAction);
            SettingsChanged = bSettingsChanged;
        }

        /// <summary>
        /// Configure is enabled only for IConfigurable actions; the switch checks IScriptActionInfo
        /// before IScript, so an action that is both shows its info text, and null falls to
        /// default.
        /// </summary>
        private void SetScriptActionInfo(IScriptAction scriptAction)
        {
            btnConfigure.Enabled = (scriptAction is IConfigurable);

            switch (scriptAction)
            {
                case IScriptActionInfo actionInfo:
                    searchControl.SetText(actionInfo.Text);
                    lblAction.Text = actionInfo.HelpText;
                    break;
                case IScript macro:
                    searchControl.SetText(macro.Name);
                    lblAction.Text = String.Format(Resources.IDS_RUN_MACRO_FORMAT, macro.Name);
                    break;
                default:
                    searchControl.SetText(string.Empty);
                    lblAction.Text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Null is ignored so that SetupUserKey can pass the active key whether or not one exists.
        /// </summary>
        private void HookUserKey(IUserKey userKey)
        {
            if (userKey == null)
            {
                return;
            }

            userKey.PropertyChanged += new PropertyChangedEventHandler(userKey_PropertyChanged);
        }

        private void UnhookUserKey(IUserKey userKey)
        {
            if (userKey == null)
            {
                return;
            }

            userKey.PropertyChanged -= new PropertyChangedEventHandler(userKey_PropertyChanged);
        }

        /// <summary>
        /// Every write also sets Apply's Enabled, so Apply is available only while there are
        /// unapplied changes.
        /// </summary>
        internal bool SettingsChanged
        {
            get { return m_bSettingsChanged; }

            set
            {
                m_bSettingsChanged = value;
                btnApply.Enabled = m_bSettingsChanged;
            }
        }

        /// <summary>
        /// The text box gets focus first; when no size was saved yet, the layout from the resources
        /// is kept.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set active control
            this.ActiveControl = tbButtonText;

            Size size = Settings.Default.UserKeyGroupSetupForm_Size;

            if (size.IsEmpty)
            {
                return;
            }

            // The saved location is used only if it is on a screen, while the saved size is
            // applied either way.
            if (WindowsHelper.IsOnScreen(Settings.Default.UserKeyGroupSetupForm_Location))
            {
                Location = Settings.Default.UserKeyGroupSetupForm_Location;
            }

            Size = size;
        }

        /// <summary>
        /// Location and size are saved on every close, including Cancel.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            Settings.Default.UserKeyGroupSetupForm_Location = Location;
            Settings.Default.UserKeyGroupSetupForm_Size = Size;
            Settings.Default.Save();
        }

        #region ISearchControl members
        /// <summary>
        /// Matching is case-insensitive by upper-casing both sides, and an empty query matches
        /// every action; macros are listed only when macros are allowed.
        /// </summary>
        public List<ISearchControlResultObject> GetObjects(string query)
        {
            List<ScriptActionSearchObject> list = new List<ScriptActionSearchObject>();
            foreach (var action in GetAvailableActions())
            {
                var actionInfo = action as IScriptActionInfo;
                if (actionInfo != null)
                {
                    if (actionInfo.Text.ToUpper().Contains(query.ToUpper()))
                    {
                        list.Add(new ScriptActionSearchObject(action));
                    }
                }
                else
                {
                    if (UserKeyManager.Instance.MacrosAllowed)
                    {
                        var macro = action as IScript;
                        if (macro != null)
                        {
                            if (macro.Name.ToUpper().Contains(query.ToUpper()))
                            {
                                list.Add(new ScriptActionSearchObject(action));
                            }
                        }
                    }
                }
            }

            // Sort takes the default ordering of ScriptActionSearchObject; the result is then
            // copied into a list of the interface type the search control expects.
            list.Sort();
            return new List<ISearchControlResultObject>(list);
        }

        /// <summary>
        /// Without a working copy the script manager's list is used; otherwise the context supplies
        /// it.
        /// </summary>
        private ReadOnlyCollection<Action> GetAvailableActions()
        {
            if (m_UserKeyGroupChanges == null)
            {
                return UserKeyManager.Instance.ScriptManager.AvailableActions;
            }
            else
            {
                return m_UserKeyGroupChanges.GetAvailableActions();
            }
        }

        public ISearchControlResultObject SelectedObject
        {
            set { SetSelectedObject(value); }
        }

        /// <summary>
        /// A new action instance is created from the chosen entry; an entry that is not a
        /// ScriptActionSearchObject produces null.
        /// </summary>
        void SetSelectedObject(ISearchControlResultObject value)
        {
            IScriptAction action = CreateAction(value) as IScriptAction;

            SetSelectedScriptAction(action);
        }

        /// <summary>
        /// Example: with a null action and a key that already has an action, the old action is
        /// disposed and the key is left with none; with no active key nothing happens.
        /// </summary>
        private void SetSelectedScriptAction(IScriptAction scriptAction)
        {
            var cloneUK = m_ActiveUserKey;
            if (cloneUK == null)
            {
                return;
            }

            // Exit if the script action of the current user key matches the incoming one
            if (cloneUK.ScriptAction == scriptAction)
            {
                return;
            }

            // Do not dispose macro, it handles its own disposable logic.
            if (!(cloneUK.ScriptAction is IScript))
            {
                // dispose current script action (if possible)
                this.DisposeObject(cloneUK.ScriptAction);
            }

            // Set up incoming script action and update GUI
            cloneUK.ScriptAction = scriptAction;
            SetScriptActionInfo(scriptAction);

            // setup changed flag
            SettingsChanged = true;

        }

        /// <summary>
        /// Items that are null or not IDisposable are left alone.
        /// </summary>
        private void DisposeObject(object item)
        {
            IDisposable disposable = item as IDisposable;
            disposable?.Dispose();
        }

        /// <summary>
        /// Returns null for entries that did not come from GetObjects; otherwise the script manager
        /// builds a new action from the stored one.
        /// </summary>
        public object CreateAction(ISearchControlResultObject action)
        {
            var actionObject = action as ScriptActionSearchObject;
            if (actionObject == null) return null;

            return UserKeyManager.Instance.ScriptManager.CreateAction(actionObject.ScriptAction);
        }

        /// <summary>
        /// Choosing from the drop-down list takes the same path as choosing a search result.
        /// </summary>
        public ISearchControlResultObject SelectedListObject
        {
            set { this.SelectedObject = value; }
        }
        #endregion

        /// <summary>
        /// Only a configurable action on the active key opens a dialog; every result other than
        /// Cancel counts as a change and refreshes the action display.
        /// </summary>
        private void btnConfigure_Click(object sender, System.EventArgs e)
        {
            var userKey = m_ActiveUserKey;
            if (userKey == null)
            {
                return;
            }

            IConfigurable configurableAction = userKey.ScriptAction as IConfigurable;
            if (configurableAction == null)
            {
                return;
            }

            try
            {
                DialogResult res = SetupDialog(configurableAction, this, m_UserKeyGroupChanges);
                if (res != DialogResult.Cancel)
                {
                    SettingsChanged = true;
                    this.SetScriptActionInfo(userKey.ScriptAction);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog are reported through percLib32 and leave the flag and
                // display as they were.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Static action setup dialog.
        /// </summary>
        /// <param name="configurableAction">configurable action.</param>
        /// <param name="parentControl">Owner control.</param>
        /// <param name="configurableContext">configuration context.</param>
        /// <returns>dialog result.</returns>
        static internal DialogResult SetupDialog(IConfigurable configurableAction, Control parentControl, IConfigurableContext configurableContext)
        {
            // IConfigurableEx is checked first and also receives the context; a plain
            // IConfigurable gets only the owner, and a null action or any exception returns
            // Cancel, so callers treat it as no change.
            try
            {
                if (configurableAction is IConfigurableEx)
                {
                    return ((IConfigurableEx)configurableAction).Configure(parentControl, configurableContext);
                }
                else if (configurableAction != null)
                {
                    return configurableAction.Configure(parentControl);
                }
                else
                {
                    return DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return DialogResult.Cancel;
            }
        }
    }
}
