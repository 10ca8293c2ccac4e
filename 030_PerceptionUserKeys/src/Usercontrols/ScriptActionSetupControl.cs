/*
 * Hosts an ActionListComposer that edits the statement list of one script, and supplies the
 * composer's search, naming and creation callbacks. SetScript loads the script's non-null
 * statements into the composer. When the user edits the list, the edited items are converted back
 * and the script is asked to apply them; if it refuses, the script's own list is restored.
 * Selection and configure requests from the composer are re-raised with the selected action as
 * sender. Available actions come from the setup context when one is set, otherwise from the global
 * script manager.
 */
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Search;
using Perception.Interfaces;
using Perception.UserKeys.Properties;
using Perception.UserKeys.Scripts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Perception.UserKeys.Usercontrols
{
  internal class ScriptActionSetupControl : UserControl, ActionListComposerInfoProvider
  {
    private bool m_bDisposed; // = false;
    private IScript m_Script; // = null;
    /// <summary>
    /// Holds the last selection passed to SetScript. It is compared by reference, so repeated calls
    /// with the same action don't reset the composer's selection.
    /// </summary>
    private IScriptAction m_SelectedScriptAction; // = null;
    /// <summary>
    /// Null until SetScriptSetupContext is called; while it is null, searches use the global
    /// manager's actions.
    /// </summary>
    private ScriptSetupContext m_ScriptSetupContext; // = null;

    private IContainer components;
    private ActionListComposer alcActions;

    #region Events
    public event EventHandler ScriptActionsChanged;
    public event EventHandler SelectedScriptActionChanged;
    public event CancelEventHandler ConfigureScriptActionRequested;
    #endregion

    #region Constructor

    public ScriptActionSetupControl()
    {
      InitializeComponent();

      // Registers this control as the composer's source of search results, action names and new
      // actions.
      alcActions.ActionListComposerInfoProvider = this;
    }

    #region Control Events Handling

    private void alcActions_ActionListChanged(object sender, EventArgs e)
    {
      IScript script = GetScript();
      List<IScriptAction> actions = null;
      if (script != null)
      {
        List<object> objects = alcActions.CurrentActionList;
        actions = ConvertObjectsToScriptActions(objects);
        // Requires the current script to be the concrete Script class, or the cast throws; a false
        // result means the script rejected the new list.
        if (false == ((Script)script).ActionListChanged(actions))
        {
          // There was a problem applying the action. We need to restore the list...
          alcActions.CurrentActionList = ConvertScriptActionsToObjects(script);
          // Returning here keeps ScriptActionsChanged from firing for a rejected edit.
          return;
        }
        else
        {
          // Some actions may have changed within the list, we don't know it but we need to
          // refresh the control...
          alcActions.Refresh();
        }
      }

      // Also raised when no script is loaded, even though nothing was applied.
      if (ScriptActionsChanged != null)
        ScriptActionsChanged(this, EventArgs.Empty);
    }

    private void alcActions_SelectedActionChanged(object sender, EventArgs e)
    {
      if (SelectedScriptActionChanged != null)
        SelectedScriptActionChanged(alcActions.SelectedAction, EventArgs.Empty);
    }

    private void alcActions_ConfigureActionRequested(object sender, CancelEventArgs e)
    {
      if (ConfigureScriptActionRequested != null)
        ConfigureScriptActionRequested(alcActions.SelectedAction, e);
    }



    #endregion

    #endregion

    internal IScript GetScript()
    {
      return m_Script;
    }

    /// <summary>
    /// Reloads the composer only when the script reference changes, and reselects only when the
    /// action reference changes, so passing the current values does nothing. SetScript(null, null)
    /// empties the list.
    /// </summary>
    internal void SetScript(IScript script, IScriptAction selectedScriptAction)
    {
      if (m_Script != script)
      {
        UnhookScript(m_Script);
        m_Script = script;
        HookScript(m_Script);

        alcActions.CurrentActionList = ConvertScriptActionsToObjects(script);
      }

      if (m_SelectedScriptAction != selectedScriptAction)
      {
        m_SelectedScriptAction = selectedScriptAction;
        alcActions.SelectedAction = m_SelectedScriptAction;
      }
    }

    internal IScriptAction GetSelectedScriptAction()
    {
      // Reads the composer's live selection, which may differ from the one last passed to
      // SetScript; an item that is not an IScriptAction gives null.
      return alcActions.SelectedAction as IScriptAction;
    }

    #region Private Methods

    private void HookScript(IScript script)
    {
      if (script == null)
        return;
    }

    private void UnhookScript(IScript script)
    {
      if (script == null)
        return;
    }

    #region Conversion
    /// <summary>
    /// A null script or null Statements gives an empty list, and null entries are skipped, so the
    /// composer never receives nulls.
    /// </summary>
    private List<object> ConvertScriptActionsToObjects(IScript script)
    {
      List<object> list = new List<object>();

      ReadOnlyCollection<IScriptAction> actions = null;
      if (script != null)
        actions = script.Statements;

      if (actions != null)
      {
        foreach (IScriptAction action in actions)
        {
          if (action == null)
            continue;

          list.Add(action);
        }
      }

      return list;
    }

    /// <summary>
    /// Items that are not IScriptAction are dropped, so the script only ever receives actions.
    /// </summary>
    private List<IScriptAction> ConvertObjectsToScriptActions(List<object> objects)
    {
      List<IScriptAction> scriptActions = new List<IScriptAction>();

      if (objects != null)
      {
        foreach (object obj in objects)
        {
          IScriptAction action = obj as IScriptAction;
          if (action == null)
            continue;

          scriptActions.Add(action);
        }
      }

      return scriptActions;
    }
    #endregion

    #region Garbace Collect

    /// <summary>
    /// Runs only once. SetScript(null, null) releases the script, and any exception from it is
    /// swallowed so that disposal continues.
    /// </summary>
    private void CleanUp()
    {
      if (m_bDisposed == true)
        return;

      try
      {
        SetScript(null, null);
      }
      catch { }

      m_bDisposed = true;
    }

    #endregion

    #endregion

    #region ActionListComposerInfoProvider Members

    /// <summary>
    /// Matches case-insensitively by upper-casing both sides, so the query "cop" matches an action
    /// whose Text is "Copy", and an empty query matches every action. Actions that are neither
    /// IScriptActionInfo nor IScript never appear.
    /// </summary>
    public List<ISearchControlResultObject> GetObjects(string query)
    {
      List<ScriptActionSearchObject> searchObjects = new List<ScriptActionSearchObject>();
      foreach (IScriptAction scriptAction in GetAvailableActions())
      {
        IScriptActionInfo scriptActionInfo = scriptAction as IScriptActionInfo;
        if (scriptActionInfo != null)
        {
          if (scriptActionInfo.Text.ToUpper().Contains(query.ToUpper()))
          {
            ScriptActionSearchObject obj = new ScriptActionSearchObject(scriptAction);
            searchObjects.Add(obj);
          }
        }
        else
        {
          IScript script = scriptAction as IScript;
          if (script != null)
          {
            if (script.Name.ToUpper().Contains(query.ToUpper()))
            {
              ScriptActionSearchObject obj = new ScriptActionSearchObject(scriptAction);
              searchObjects.Add(obj);
            }
          }
        }
      }

      searchObjects.Sort();
      return new List<ISearchControlResultObject>(searchObjects);
    }

    private ReadOnlyCollection<IScriptAction> GetAvailableActions()
    {
      if (m_ScriptSetupContext == null)
        return UserKeyManager.Instance.ScriptManager.AvailableActions;

      return m_ScriptSetupContext.GetAvailableActions();
    }

    /// <summary>
    /// Results that are not ScriptActionSearchObject yield null. Otherwise the global script
    /// manager builds the new action from the wrapped one, even when a setup context is set.
    /// </summary>
    public object CreateAction(ISearchControlResultObject action)
    {
      ScriptActionSearchObject searchAction = action as ScriptActionSearchObject;
      if (searchAction == null)
        return null;

      return UserKeyManager.Instance.ScriptManager.CreateAction(searchAction.ScriptAction);
    }

    public bool IsMovableAction(object action)
    {
      return true;
    }

    /// <summary>
    /// Checks in the same order as ScriptActionSearchObject.ToString, but returns an empty string
    /// instead of the type name for unknown objects.
    /// </summary>
    public string GetActionName(object action)
    {
      IScriptActionInfo scriptActionInfo = action as IScriptActionInfo;
      if (scriptActionInfo != null)
        return scriptActionInfo.Text;

      IScript script = action as IScript;
      if (script != null)
        return script.Name;

      IScriptAction scriptAction = action as IScriptAction;
      if (scriptAction != null)
        return scriptAction.ToString();

      return string.Empty;
    }

    public string GetActionDescription(object action)
    {
      IScriptActionInfo scriptActionInfo = action as IScriptActionInfo;
      if (scriptActionInfo != null)
        return scriptActionInfo.HelpText;

      return string.Empty;
    }

    #endregion

    /// <summary>
    /// The context is also given to the composer as its configurable context; passing null switches
    /// searches back to the global manager.
    /// </summary>
    internal void SetScriptSetupContext(ScriptSetupContext scriptSetupContext)
    {
      m_ScriptSetupContext = scriptSetupContext;
      alcActions.ConfigurableContext = scriptSetupContext;
    }

    #region Form Methods

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Data.BindingOperations.ClearAllBindings(System.Windows.DependencyObject)")]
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

    #endregion

    #region Component Designer generated code

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptActionSetupControl));
      this.alcActions = new ActionListComposer();
      this.SuspendLayout();
      // 
      // alcActions
      // 
      this.alcActions.ConfigurableContext = null;
      this.alcActions.CurrentActionList = (List<object>)resources.GetObject("alcActions.CurrentActionList");
      resources.ApplyResources(this.alcActions, "alcActions");
      this.alcActions.Name = "alcActions";
      this.alcActions.ActionListChanged += new EventHandler(this.alcActions_ActionListChanged);
      this.alcActions.SelectedActionChanged += new EventHandler(this.alcActions_SelectedActionChanged);
      this.alcActions.ConfigureActionRequested += new CancelEventHandler(this.alcActions_ConfigureActionRequested);
      // 
      // ScriptActionSetupControl
      // 
      this.AutoScaleMode = AutoScaleMode.None;
      this.Controls.Add(this.alcActions);
      this.Name = "ScriptActionSetupControl";
      resources.ApplyResources(this, "$this");
      this.ResumeLayout(false);
    }

    #endregion
  }
}
