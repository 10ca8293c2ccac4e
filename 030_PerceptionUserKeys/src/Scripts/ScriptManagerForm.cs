/*
 * Lets the user add, delete, duplicate and edit scripts in a working copy of the script manager
 * instead of the live one. The constructor wraps the shared ScriptManager in a ScriptSetupContext,
 * opens a working copy and fills the tree with one top-level node per script from the cloned
 * manager. Selecting a node loads its script, and possibly one of its actions, into the
 * ScriptSetupControl. Events from that control either mark the settings as changed or move the
 * tree selection. OK and Apply commit the working copy and Cancel discards it; Apply then opens a
 * fresh copy and rebuilds the tree.
 */
using Perception.Common;
using Perception.DXperience;
using Perception.Common.Helpers;
using Perception.Interfaces;
using Perception.UserKeys.Properties;
using Perception.UserKeys.Usercontrols;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripts
{
  internal partial class ScriptManagerForm : PerceptionForm
  {
    #region Variables
    /// <summary>
    /// Guards CleanUp so that its teardown runs at most once.
    /// </summary>
    private bool m_bDisposed;
    /// <summary>
    /// Script loaded in the editor, taken from the working copy's clones. Null disables the editor,
    /// Delete and Duplicate.
    /// </summary>
    private IScript m_ActiveScript;
    /// <summary>
    /// Holds the working copy. Adds, removes and duplicates go through it, and nothing reaches the
    /// live manager until ApplyWorkingCopy.
    /// </summary>
    private ScriptSetupContext m_ScriptChanges;
    private bool m_bSettingsChanged;
    #endregion


    #region Constructors
    public ScriptManagerForm(IScript activeScript)
    {
      InitializeComponent();

      this.lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
      this.lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

      // Find the working copy also contains the current script.
      this.m_ScriptChanges = new ScriptSetupContext(UserKeyManager.Instance.ScriptManager);

      // The setup control gets the same context, so its edits land in the same working copy as the
      // tree's.
      this.scriptSetupControl.SetScriptSetupContext(this.m_ScriptChanges);

      // Creating the working copy also clears SettingsChanged, so Apply starts out disabled.
      this.CreateWorkingCopy();
      // Removing a handler that is not attached does nothing, so AfterSelect is surely detached
      // before InitAndHookTreeView attaches it.
      this.UnhookTreeView();

      this.InitAndHookTreeView(activeScript);
    }
    #endregion


    #region Implementation
    private void InitAndHookTreeView(IScript activeScript)
    {
      this.tvMacros.Nodes.Clear();

      // Copy all the top-level scripts 
      var availableActions = this.m_ScriptChanges.ScriptManagerCloned.AvailableActions;
      TreeNode nodeToSelect = null;
      foreach (IScriptAction action in availableActions)
      {
        // Only actions of the concrete Script type get top-level nodes. Other available actions
        // are skipped.
        var script = action as Script;
        if (script != null)
        {
          var node = new ScriptTreeNode(script);
          this.tvMacros.Nodes.Add(node);
          // IsSame is used instead of reference equality because the nodes wrap clones, which may
          // be different instances from activeScript.
          if (script.IsSame(activeScript))
          {
            // If found, we keep the clone of the active script.
            // This script might not be the same instance as in our working copy.
            nodeToSelect = node;
          }
        }
      }

      this.HookTreeView();

      // We start editing from the top level node, if we have a clone of it.
      if (nodeToSelect != null)
      {
        // Selection falls back in order: the matching script, then the first node, then nothing,
        // which disables the editor. SetupByNode is called directly so the editor is loaded from
        // the chosen node.
        this.tvMacros.SelectedNode = nodeToSelect;
        this.SetupByNode(this.tvMacros.SelectedNode);
      }
      else if (this.tvMacros.Nodes.Count > 0)
      {
        this.tvMacros.SelectedNode = this.tvMacros.Nodes[0];
        this.SetupByNode(this.tvMacros.SelectedNode);
      }
      else
      {
        this.SetupScript(null, null);
      }

      // Gives the tree view the Explorer visual style.
      User32.SetWindowTheme(this.tvMacros, "Explorer");
    }

    private void btnOk_Click(object sender, System.EventArgs e)
    {
      // The designer sets DialogResult.OK on this button, so the form closes once the working copy
      // is committed.
      this.ApplyWorkingCopy();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // The designer sets DialogResult.Cancel on this button, so the form closes after the working
      // copy is discarded.
      this.CancelWorkingCopy();
    }

    private void btnApply_Click(object sender, System.EventArgs e)
    {
      this.ApplyWorkingCopy();

      // Restart after apply, so you can keep editing scripts.
      this.CreateWorkingCopy();
      // m_ActiveScript belongs to the working copy that was just applied. InitAndHookTreeView
      // finds its counterpart in the new clone with IsSame, so the same script stays selected.
      this.InitAndHookTreeView(m_ActiveScript);
    }

    private void scriptSetupControl_ScriptActionsChanged(object sender, System.EventArgs e)
    {
      // Any edit in the setup control enables Apply through SettingsChanged.
      this.SettingsChanged = true;
    }

    private void scriptSetupControl_ScriptNameChanged(object sender, EventArgs e)
    {
      this.SettingsChanged = true;
    }

    private void scriptSetupControl_SelectedActionChanged(object sender, System.EventArgs e)
    {
      // The sender is the action that the control selected. The tree is searched for the node that
      // holds that same instance.
      TreeNode nodeToShow = this.GetScriptActionNode(sender as IScriptAction, this.tvMacros.Nodes);
      if (nodeToShow == null)
      {
        return;
      }

      // The editor is reloaded only when the selection actually moves to another node.
      if (this.tvMacros.SelectedNode != nodeToShow)
      {
        this.tvMacros.SelectedNode = nodeToShow;
        this.SetupByNode(this.tvMacros.SelectedNode);
      }
    }

    private void scriptSetupControl_ConfigureActionRequested(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // The selected action needs showing, but it could also be that a script was double-clicked.
      ScriptActionTreeNode nodeToShow = this.GetScriptActionNode(sender as IScriptAction, this.tvMacros.Nodes) as ScriptActionTreeNode;
      // When the action to configure is itself a script, the top-level node holding that same
      // instance is selected instead. e.Cancel then tells the control to skip its own configuring.
      // If no top-level node holds the instance, e is left uncancelled.
      if (nodeToShow != null && nodeToShow.ScriptAction is IScript)
      {
        // You want to edit a script.
        foreach (TreeNode node in tvMacros.Nodes)
        {
          var scriptNode = node as ScriptTreeNode;
          if (scriptNode != null && scriptNode.Script == nodeToShow.ScriptAction)
          {
            this.tvMacros.SelectedNode = node;
            this.SetupByNode(this.tvMacros.SelectedNode);
            e.Cancel = true;
            return;
          }
        }
      }
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      this.AddNewScript();

      this.SettingsChanged = true;
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      this.DeleteCurrentScript();

      this.SettingsChanged = true;
    }

    private void btnDuplicate_Click(object sender, EventArgs e)
    {
      this.DuplicateCurrentScript();

      this.SettingsChanged = true;
    }

    private void tvMacros_AfterSelect(object sender, TreeViewEventArgs e)
    {
      this.SetupByNode(e.Node);
    }

    /// <summary>
    /// A script node loads its whole script with no action selected. An action node loads its
    /// parent's script with that action selected. Any other node, including null, clears the
    /// editor.
    /// </summary>
    private void SetupByNode(TreeNode node)
    {
      if (node is ScriptTreeNode)
      {
        this.SetupScript((node as ScriptTreeNode)?.Script, null);
      }
      else if (node is ScriptActionTreeNode)
      {
        (node.Parent as ScriptTreeNode)?.UnhookScript();
        // The parent's PropertyChanged listener is detached while the editor loads. Name or
        // Statements changes raised meanwhile therefore do not retitle the parent or rebuild its
        // children, one of which is the node being shown.
        this.SetupScript((node.Parent as ScriptTreeNode)?.Script, (node as ScriptActionTreeNode)?.ScriptAction);
        (node.Parent as ScriptTreeNode)?.HookScript();
      }
      else
      {
        this.SetupScript(null, null);
      }
    }

    private void CreateWorkingCopy()
    {
      this.m_ScriptChanges.CreateWorkingCopy();
      this.SettingsChanged = false;
    }

    private void ApplyWorkingCopy()
    {
      m_ScriptChanges.ApplyWorkingCopy();
    }

    private void DestroyWorkingCopy()
    {
      m_ScriptChanges.DestroyWorkingCopy();
    }

    private void CancelWorkingCopy()
    {
      m_ScriptChanges.CancelWorkingCopy();
    }

    private void CleanUp()
    {
      if (m_bDisposed)
      {
        return;
      }

      // Exceptions from the teardown steps are swallowed, and m_bDisposed is set even when a step
      // failed, so a later call returns at once.
      try
      {
        this.UnhookTreeView();
        this.DestroyWorkingCopy();
        this.SetupScript(null, null);
      }
      catch
      {
        //
        // Suppress any exceptions during disposal, 
        // we can't really do anything about them anymore so we may as well ignore them.
        //
      }

      m_bDisposed = true;
    }

    /// <summary>
    /// Depth-first search by reference that returns the first ScriptActionTreeNode holding the
    /// given instance. Top-level script nodes are not matched themselves, but their children are
    /// searched. Returns null for null input or when nothing matches.
    /// </summary>
    private TreeNode GetScriptActionNode(IScriptAction scriptAction, TreeNodeCollection nodes)
    {
      if (scriptAction == null || nodes == null)
      {
        return null;
      }

      foreach (TreeNode node in nodes)
      {
        // Brute-force search the node to find.
        if (node is ScriptActionTreeNode && (node as ScriptActionTreeNode).ScriptAction == scriptAction)
        {
          return node;
        }

        TreeNode nodeFound = this.GetScriptActionNode(scriptAction, node.Nodes);
        if (nodeFound != null)
        {
          return nodeFound;
        }
      }

      return null;
    }

    private void HookTreeView()
    {
      this.tvMacros.AfterSelect += tvMacros_AfterSelect;
    }

    private void UnhookTreeView()
    {
      this.tvMacros.AfterSelect -= tvMacros_AfterSelect;
    }

    private void HookScriptSetupControl()
    {
      this.scriptSetupControl.ScriptActionsChanged += scriptSetupControl_ScriptActionsChanged;
      this.scriptSetupControl.ScriptNameChanged += scriptSetupControl_ScriptNameChanged;
      this.scriptSetupControl.SelectedActionChanged += scriptSetupControl_SelectedActionChanged;
      this.scriptSetupControl.ConfigureActionRequested += scriptSetupControl_ConfigureActionRequested;
    }

    private void UnhookScriptSetupControl()
    {
      this.scriptSetupControl.ScriptActionsChanged -= scriptSetupControl_ScriptActionsChanged;
      this.scriptSetupControl.ScriptNameChanged -= scriptSetupControl_ScriptNameChanged;
      this.scriptSetupControl.SelectedActionChanged -= scriptSetupControl_SelectedActionChanged;
      this.scriptSetupControl.ConfigureActionRequested -= scriptSetupControl_ConfigureActionRequested;
    }

    private void SetupScript(IScript script, IScriptAction selectedScriptAction)
    {
      // The setup control's events are detached while SetScript runs. Events raised while it loads
      // reach none of this form's handlers, so they do not mark settings as changed or move the
      // selection.
      this.UnhookScriptSetupControl();

      this.m_ActiveScript = script;
      this.scriptSetupControl.SetScript(this.m_ActiveScript, selectedScriptAction);
      this.scriptSetupControl.Enabled = (this.m_ActiveScript != null);

      // Delete and Duplicate act on whole scripts, so they are enabled only when a script node is
      // selected, not one of its actions.
      this.btnDelete.Enabled = (this.m_ActiveScript != null && selectedScriptAction == null);
      this.btnDuplicate.Enabled = (this.m_ActiveScript != null && selectedScriptAction == null);

      this.HookScriptSetupControl();
    }

    private void AddNewScript()
    {
      // Create a new script
      var script = new Script(Script.GetNewDefaultScriptName());

      // Feed it to the working copy, so it knows about it
      this.m_ScriptChanges.AddScript(script);

      // Add a top-level node
      var node = new ScriptTreeNode(script);
      // The new node is appended at the end; selecting it loads the new script into the editor.
      this.tvMacros.Nodes.Add(node);

      // Select the new node
      tvMacros.SelectedNode = node;
      this.SetupByNode(this.tvMacros.SelectedNode);
    }

    /// <summary>
    /// Deletes the currently selected script.
    /// </summary>
    private void DeleteCurrentScript()
    {
      if (this.m_ActiveScript == null)
      {
        return;
      }

      List<IScriptUserName> scriptsUsingIt;
      // The in-use check runs against the cloned manager, so references made in this session
      // count. If any user exists, a warning lists them and nothing is removed.
      if (this.m_ScriptChanges.ScriptManagerCloned.ScriptInUse(this.m_ActiveScript, out scriptsUsingIt))
      {
        // Get the names of the scripts and the items that use the script.
        string usedByStr = this.GetUsedBy(scriptsUsingIt);

        // It is used by one of the other scripts, so use a different message.
        string messageText = String.Format(
                      Resources.IDS_DELETE_SCRIPT_USED,
                      this.m_ActiveScript.Name,
                      Environment.NewLine,
                      usedByStr);

        PerceptionMessageBox.Show(this, messageText, Text,
                     PerceptionMessageBoxButtons.OK,
                     PerceptionMessageBoxIcon.Warning,
                     MessageBoxDefaultButton.Button1);
        return;
      }

      // The position is remembered so that a neighbour can be selected after the removal.
      var itemChanged = this.tvMacros.Nodes.IndexOf(this.tvMacros.SelectedNode);

      // Remove the script
      this.m_ScriptChanges.RemoveScript(this.m_ActiveScript);

      // Remove the node.
      this.UnhookTreeView();
      // AfterSelect is detached during the removal, so a selection change caused by removing the
      // node does not run SetupByNode. The next selection is set explicitly below.
      this.tvMacros.Nodes.Remove(this.tvMacros.SelectedNode);
      this.HookTreeView();

      // Select one node
      if (this.tvMacros.Nodes.Count > 0)
      {
        // Keeps the same position, clamped to the last node. Deleting index 2 of three leaves two
        // nodes, and Math.Min(2, 1) selects index 1. Deleting index 0 selects the former second
        // script, which is now at index 0.
        itemChanged = Math.Min(itemChanged, this.tvMacros.Nodes.Count - 1);
        this.tvMacros.SelectedNode = this.tvMacros.Nodes[itemChanged];
        this.SetupByNode(this.tvMacros.SelectedNode);
      }
      else
      {
        this.SetupScript(null, null);
      }
    }

    private void DuplicateCurrentScript()
    {
      if (this.m_ActiveScript == null)
      {
        return;
      }

      // Duplicate by ScriptManager, so we can make it a unique name.
      var duplication = this.m_ScriptChanges.ScriptManagerCloned.DuplicateScript(this.m_ActiveScript);
      // The copy comes from the cloned manager and goes through MakeUnique before it joins the
      // working copy and gets its tree node.
      Script.MakeUnique(duplication as Script);

      // Feed it to the working copy, so it knows about it
      this.m_ScriptChanges.AddScript(duplication);

      // Add a top-level node
      var node = new ScriptTreeNode(duplication);
      this.tvMacros.Nodes.Add(node);

      // Select the new node
      tvMacros.SelectedNode = node;
      this.SetupByNode(this.tvMacros.SelectedNode);
    }

    private string GetUsedBy(List<IScriptUserName> scripts)
    {
      // Build a string of all the scripts that reference this script.
      string usedByStr = string.Empty;

      if (scripts == null)
      {
        return usedByStr;
      }

      foreach (IScriptUserName script in scripts)
      {
        if (!string.IsNullOrEmpty(usedByStr))
        {
          // Add a comma between scripts.
          usedByStr += ", ";
        }

        // Joins each user's ItemName with ", ": users A and B give "A, B". A null list gives an
        // empty string.
        usedByStr += script.ItemName;
      }

      return usedByStr;
    }

    private bool SettingsChanged
    {
      get
      {
        return m_bSettingsChanged;
      }
      set
      {
        this.m_bSettingsChanged = value;
        // Apply's enabled state follows this flag, so Apply can be clicked only after an edit made
        // since the last working copy was created.
        this.btnApply.Enabled = this.m_bSettingsChanged;
      }
    }
    #endregion

  }
}
