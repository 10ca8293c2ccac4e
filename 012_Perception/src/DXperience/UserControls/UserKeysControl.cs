namespace Perception.DXperience.UserControls
{
   using System;
   using System.ComponentModel;
   using System.Windows.Forms;
   using Perception.Common;
   using Perception.Core.Extensions;
   using Perception.Interfaces;

   /// <summary>
   /// UserControl for displaying and editing a collection of user keys.
   /// </summary>
   internal class UserKeysControl : UserControl
   {
      private bool m_bDisposed = false;
      private DXperience m_DXperience = null;
      /// <summary>
      /// Stays null until SetDockPanelPlus is called. Until then EditAllowed returns true and group
      /// name changes are not shown.
      /// </summary>
      private DockPanelPlus m_DockPanel = null;
      private IUserKeyGroup m_UserKeyGroup = null;

      private IContainer components = null;
      private ContextMenuStrip contextMenuStrip1;
      private ToolStripMenuItem tsmiDelete;
      private Perception.UserKeys.Usercontrols.UserKeyGroupControl userKeyGroupControl;


      /// <summary>
      /// Initializes a new instance of the <see cref="UserKeysControl"/> class.
      /// </summary>
      public UserKeysControl(DXperience DXperience, IUserKeyGroup userKeyGroup)
      {
         InitializeComponent();

         m_DXperience = DXperience;
         m_UserKeyGroup = userKeyGroup;

         this.userKeyGroupControl.UserKeyGroup = m_UserKeyGroup;
         HookUserKeyGroup(m_UserKeyGroup);

         // build contextmenu
         ContextMenuStrip cms = new ContextMenuStrip();
         cms.Items.AddRange(this.userKeyGroupControl.GetDynamicMenu());
         // Items[0] is tsmiDelete. Adding it to cms moves it out of contextMenuStrip1. Inserting
         // at Count - 1 places it before the last dynamic item: with dynamic items [A, B, C] the
         // result is [A, B, Delete, C]. GetDynamicMenu must return at least one item, or the index
         // is -1 and Insert throws.
         cms.Items.Insert(cms.Items.Count - 1, this.contextMenuStrip1.Items[0]);

         // Add another separator
         cms.Items.Insert(cms.Items.Count - 1, new ToolStripSeparator());
         
         // After the separator insert, the example menu reads [A, B, Delete, separator, C].
         this.ContextMenuStrip = cms;
         this.ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);

         // Must run after ContextMenuStrip is assigned, because SetRestrictions inside Hook
         // enables or disables it.
         Hook();

         // Disposed is raised from base.Dispose, so OnDisposed runs after CleanUp has cleared the
         // context menu and dock panel.
         this.Disposed += new EventHandler(OnDisposed);
      }

      #region Event handlers
      /// <summary>
      /// Called when the control is being disposed.
      /// </summary>
      /// <remarks>Free all allocated resources. Unhook from event handlers.</remarks>
      private void OnDisposed(object sender, EventArgs e)
      {
         // The managers are singletons. Unhooking stops them from keeping this control reachable
         // and calling SetRestrictions on it.
         Unhook();
         UnhookUserKeyGroup(m_UserKeyGroup);
         // The group passed to the constructor is owned by this control and is disposed with it.
         // Callers must not use it afterwards.
         IUserKeyGroup userKeys = m_UserKeyGroup;
         if (userKeys != null)
            userKeys.Dispose();
         m_UserKeyGroup = null;
      }

      /// <summary>
      /// Hook to global manager events.
      /// </summary>
      private void Hook()
      {
         // sign up to the global managers definer mode change event 
         PerceptionObjectManager.Instance.RestrictionsChanged += new EventHandler(Instance_RestrictionsChanged);
         GlobalManager.Instance.DefinerModeChanged += new EventHandler(Instance_DefinerModeChanged);
         SetRestrictions();
      }

      /// <summary>
      /// Unhook to global manager events.
      /// </summary>
      private void Unhook()
      {
         // unhook the global managers definer mode change event
         PerceptionObjectManager.Instance.RestrictionsChanged -= new EventHandler(Instance_RestrictionsChanged);
         GlobalManager.Instance.DefinerModeChanged -= new EventHandler(Instance_DefinerModeChanged);
      }

      /// <summary>
      /// Hook UserKeyGroup event handler for name changes.
      /// </summary>
      /// <param name="userKeyGroup"></param>
      private void HookUserKeyGroup(IUserKeyGroup userKeyGroup)
      {
         if (userKeyGroup != null)
            userKeyGroup.NameChanged += new Perception.Interfaces.UserKeyGroupStringPropertyEvent(userKeyGroup_NameChanged);
      }

      /// <summary>
      /// Unhook UserKeyGroup event handler for name changes.
      /// </summary>
      /// <param name="userKeyGroup"></param>
      private void UnhookUserKeyGroup(IUserKeyGroup userKeyGroup)
      {
         if (userKeyGroup != null)
            userKeyGroup.NameChanged -= new Perception.Interfaces.UserKeyGroupStringPropertyEvent(userKeyGroup_NameChanged);
      }

      /// <summary>
      /// Sets the restrictions.
      /// </summary>
      private void SetRestrictions()
      {
         // Definer mode grants editing regardless of restrictions. Otherwise editing needs an
         // unrestricted panel.
         bool isAdmin = GlobalManager.Instance.DefinerMode || EditAllowed();
         this.ContextMenuStrip.Enabled = isAdmin;
         // The inner control takes a "restricted" flag, which is the inverse of isAdmin.
         this.userKeyGroupControl.SetRestrictions(!isAdmin);
      }

      /// <summary>
      /// Returns true if user has edit permissions (restrictions not in effect)
      /// </summary>
      /// <returns></returns>
      internal bool EditAllowed()
      {
         // Editing is denied only when restrictions are in effect and this panel is restricted
         if (m_DockPanel != null && PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions &&
            PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(m_DockPanel.Id) != RestrictionsType.RESTRICTION_NONE)
            return false;
         // Editing is allowed when no panel is attached, when no restrictions are loaded, or when
         // this panel's restriction is None.
         return true;
      }
      #endregion

      #region Global Manager event handlers
      /// <summary>
      /// Called when the DefinerMode has been changed.
      /// </summary>
      /// <param name="sender">Sender object.</param>
      /// <param name="e">Event args.</param>
      private void Instance_DefinerModeChanged(object sender, EventArgs e)
      {
         SetRestrictions();
      }

      /// <summary>
      /// Called when restrictions have changed.
      /// </summary>
      /// <param name="sender">Sender object.</param>
      /// <param name="e">Event args.</param>
      private void Instance_RestrictionsChanged(object sender, EventArgs e)
      {
         SetRestrictions();
      }
      #endregion

      #region UserKeyGroup event handlers      
      void userKeyGroup_NameChanged(string name)
      {
         // NameChanged may arrive off the UI thread. The panel caption is only set on the
         // control's thread.
         if (this.InvokeRequired)
         {
            BeginInvoke(new Action<string>(userKeyGroup_NameChanged), new object[] { name });
            return;
         }

         // Update dockpanel name.
         if (m_DockPanel == null)
            return;

         m_DockPanel.Text = name;
      }
      #endregion

      /// <summary>
      /// Occurs when the context menu is opening.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
      {
         this.userKeyGroupControl.UpdateDynamicMenuStatus(this.ContextMenuStrip.Items);
      }

      private void tsmiDelete_Click(object sender, EventArgs e)
      {
         if (m_DXperience == null)
            return;

         System.Collections.Generic.List<DockPanelPlus> panels;
         // The panel to delete is found by scanning UserKeyGroup panels for the one hosting this
         // control. If there are no panels or none matches, nothing is deleted.
         if (!this.m_DXperience.DockingPanes.FindPanelsByType(PaneType.UserKeyGroup, out panels))
            return;

         foreach (DockPanelPlus panel in panels)
         {
            if (panel.Control == this)
            {
               // Show warning, can't undo afterwards
               IUserKeyGroup usergroup = userKeyGroupControl.UserKeyGroup;
               // The format string receives the group name as {0} and a line break as {1}.
               string txt = string.Format(Properties.Resources.IDS_USERKEYWINDOW_DELETE_MESSAGE, usergroup.Name, Environment.NewLine);

               if (PerceptionMessageBox.Show(this, txt, Properties.Resources.IDS_CONFIRM_DELETE, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                  return;

               // Delete the panel
               this.m_DXperience.DockingPanes.RemovePanel(panel);

               // Remove the user key group.
               UserKeys.UserKeyManager.Instance.RemoveUserKeyGroup(usergroup);

               // The loop stops at the first match, so the panel list is not enumerated again
               // after RemovePanel.
               break;
            }
         }
      }

      /// <summary>
      /// Join scripts into a delimited string.
      /// </summary>
      /// <param name="scripts"></param>
      /// <returns></returns>
      private string GetUsedBy(System.Collections.Generic.List<IScriptUserName> scripts)
      {
         // Joins names with ", ", e.g. ["A", "B", "C"] gives "A, B, C". Null or an empty list
         // gives an empty string. Leading empty names add no separator, since one is only added
         // once str is non-empty.
         string str = string.Empty;
         if (scripts == null)
            return str;

         foreach (IScriptUserName script in scripts)
         {
            if (!string.IsNullOrEmpty(str))
               str += ", ";
            str += script.ItemName;
         }

         return str;
      }

      /// <summary>
      /// Set the DockPanelPlus container reference for this control.
      /// </summary>
      /// <param name="dockPanel"></param>
      internal void SetDockPanelPlus(DockPanelPlus dockPanel)
      {
         m_DockPanel = dockPanel;
      }

      /// <summary>
      /// Get the user key group associated with this control
      /// </summary>
      internal IUserKeyGroup UserKeyGroup
      {
         get { return this.userKeyGroupControl.UserKeyGroup; }
      }

      /// <summary>
      /// Free all unmanaged resources
      /// </summary>
      private void CleanUp()
      {
         // The flag makes CleanUp run at most once, even if Dispose is called repeatedly.
         if (this.m_bDisposed == true)
            return;

         // Exceptions while detaching are swallowed, so disposal continues and the flag is still
         // set.
         try
         {
            if (this.ContextMenuStrip != null)
               this.ContextMenuStrip.Opening -= new CancelEventHandler(ContextMenuStrip_Opening);
            this.ContextMenuStrip = null;
            // Clearing the panel makes later name changes do nothing and makes EditAllowed return
            // true.
            SetDockPanelPlus(null);
         }
         catch { }

         this.m_bDisposed = true; 
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            CleanUp();

            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.components = new Container();
         ComponentResourceManager resources = new ComponentResourceManager(typeof(UserKeysControl));
         this.contextMenuStrip1 = new ContextMenuStrip(this.components);
         this.tsmiDelete = new ToolStripMenuItem();
         this.userKeyGroupControl = new Perception.UserKeys.Usercontrols.UserKeyGroupControl();
         this.contextMenuStrip1.SuspendLayout();
         this.SuspendLayout();
         // 
         // contextMenuStrip1
         // 
         this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.tsmiDelete });
         this.contextMenuStrip1.Name = "contextMenuStrip1";
         resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
         // 
         // tsmiDelete
         // 
         this.tsmiDelete.Name = "tsmiDelete";
         resources.ApplyResources(this.tsmiDelete, "tsmiDelete");
         this.tsmiDelete.Click += new EventHandler(this.tsmiDelete_Click);
         // 
         // userKeyGroupControl
         // 
         resources.ApplyResources(this.userKeyGroupControl, "userKeyGroupControl");
         this.userKeyGroupControl.Name = "userKeyGroupControl";
         this.userKeyGroupControl.UserKeyGroup = null;
         // 
         // UserKeysControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = AutoScaleMode.None;
         this.Controls.Add(this.userKeyGroupControl);
         this.Name = "UserKeysControl";
         this.contextMenuStrip1.ResumeLayout(false);
         this.ResumeLayout(false);
      }
   }
}
