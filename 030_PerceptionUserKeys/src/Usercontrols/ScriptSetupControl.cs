/*
 * Edits one script through a name box, a read-only list of where the script is used, and an
 * embedded ScriptActionSetupControl for its statements. SetScript subscribes to the script's
 * PropertyChanged, so a rename made elsewhere updates the box, while validating the box writes the
 * name back to the script. Both paths refresh the used-by text and raise ScriptNameChanged. Action
 * events from the child control are re-raised unchanged, and the setup context is passed down to
 * it.
 */
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Interfaces;
using Perception.UserKeys.Scripts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Perception.UserKeys.Usercontrols
{
  internal class ScriptSetupControl : UserControl
  {
    private bool m_bDisposed; // = false;
    private IScript m_Script; // = null;
    /// <summary>
    /// Holds the selection forwarded to the child control; SetScript compares it by reference.
    /// </summary>
    private IScriptAction m_ActiveScriptAction; // = null;
    private ScriptSetupContext m_ScriptSetupContext; // = null;

    private IContainer components;
    private GroupBox gbActions;
    private Label lblName;
    private CUEBannerTextBox tbScriptName;
    private Label lblUsedBy;
    private ScriptActionSetupControl scriptActionSetupControl;
    private TextBox tbUsedBy;

    #region Events
    public event EventHandler ScriptActionsChanged;
    public event EventHandler ScriptNameChanged;
    public event EventHandler SelectedActionChanged;
    public event CancelEventHandler ConfigureActionRequested;
    #endregion

    #region Constructor

    public ScriptSetupControl()
    {
      InitializeComponent();
    }

    #region Control Events Handling

    private void script_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only Name changes matter here; all other property notifications are ignored.
      if (0 != string.Compare(e.PropertyName, "Name"))
        return;

      IScript script = sender as IScript;
      if (script != null)
        script_NameChanged(script.Name);
    }

    private void script_NameChanged(string name)
    {
      string scriptName = tbScriptName.Text;
      // Stops the echo from tbScriptName_Validated: writing script.Name raises PropertyChanged,
      // but the box already holds that name, so the event is not raised a second time.
      if (0 == string.Compare(name, scriptName))
        return;

      tbScriptName.Text = name;
      UpdateUsedBy(GetScript());

      if (ScriptNameChanged != null)
        ScriptNameChanged(this, EventArgs.Empty);
    }

    private void tbScriptName_Validated(object sender, EventArgs e)
    {
      IScript script = GetScript();
      if (script == null)
        return;

      // When the text is unchanged the script is left alone, so losing focus without an edit does
      // nothing.
      if (0 == string.Compare(script.Name, tbScriptName.Text))
        return;

      script.Name = tbScriptName.Text;
      UpdateUsedBy(script);

      // The script is renamed even when Modified is false, but the event is raised only after the
      // user has edited the box.
      if (tbScriptName.Modified == false)
        return;

      if (ScriptNameChanged != null)
        ScriptNameChanged(this, EventArgs.Empty);
    }

    private void scriptActionSetupControl_ScriptActionsChanged(object sender, EventArgs e)
    {
      UpdateUsedBy(GetScript());

      if (ScriptActionsChanged != null)
        ScriptActionsChanged(sender, EventArgs.Empty);
    }

    private void scriptActionSetupControl_SelectedScriptActionChanged(object sender, EventArgs e)
    {
      if (SelectedActionChanged != null)
        SelectedActionChanged(sender, EventArgs.Empty);
    }

    private void scriptActionSetupControl_ConfigureScriptActionRequested(object sender, CancelEventArgs e)
    {
      if (ConfigureActionRequested != null)
        ConfigureActionRequested(sender, e);
    }

    #endregion

    #endregion

    internal IScript GetScript()
    {
      return m_Script;
    }

    /// <summary>
    /// The child control is updated only when the script reference or the selection reference has
    /// changed. A new script also resets the name box (to empty for null) and the used-by text.
    /// </summary>
    internal void SetScript(IScript script, IScriptAction selectedScriptAction)
    {
      bool bScriptChanged = false;
      if (m_Script != script)
      {
        UnhookScript(m_Script);
        m_Script = script;
        HookScript(m_Script);

        string scriptName = (m_Script != null) ? m_Script.Name : string.Empty;
        tbScriptName.Text = scriptName;

        UpdateUsedBy(GetScript());

        bScriptChanged = true;
      }

      if (m_ActiveScriptAction != selectedScriptAction)
      {
        m_ActiveScriptAction = selectedScriptAction;
        bScriptChanged = true;
      }

      // Passing both values keeps the child's selection in step even when only the script changed.
      if (bScriptChanged)
        scriptActionSetupControl.SetScript(m_Script, m_ActiveScriptAction);
    }

    internal IScriptAction GetSelectedScriptAction()
    {
      // Comes from the child composer's live selection, not from m_ActiveScriptAction.
      return scriptActionSetupControl.GetSelectedScriptAction();
    }

    #region Private Methods

    /// <summary>
    /// Paired with UnhookScript in SetScript, so only the current script can rename the box.
    /// </summary>
    private void HookScript(IScript script)
    {
      if (script == null)
        return;

      script.PropertyChanged += new PropertyChangedEventHandler(script_PropertyChanged);
    }

    private void UnhookScript(IScript script)
    {
      if (script == null)
        return;

      script.PropertyChanged -= new PropertyChangedEventHandler(script_PropertyChanged);
    }

    private void UpdateUsedBy(IScript script)
    {
      // Any exception while looking up users is swallowed, which leaves the previous used-by text
      // in place.
      try
      {
        string usedBy = GetUsedBy(script);

        tbUsedBy.Text = usedBy;
      }
      catch { }
    }

    private string GetUsedBy(IScript script)
    {
      if (script == null)
        return string.Empty;

      List<IScriptUserName> scriptUsers = null;
      IScriptManager scriptManager = null;
      // Picks the manager in this order: the context's cloned manager, then its original manager,
      // then the global manager when no context is set.
      if (m_ScriptSetupContext != null)
      {
        scriptManager = m_ScriptSetupContext.ScriptManagerCloned;
        if (scriptManager == null)
          scriptManager = m_ScriptSetupContext.ScriptManagerOriginal;
      }
      else
        scriptManager = UserKeyManager.Instance.ScriptManager;

      if (scriptManager != null)
        scriptManager.ScriptInUse(script, out scriptUsers);

      if ((scriptUsers == null) || (scriptUsers.Count == 0))
        return string.Empty;

      string strResult = string.Empty;
      // Users are joined by ItemName after removing entries that match in both ComponentName and
      // ItemName. For example, (A, Key1), (B, Key2), (A, Key1) gives "Key1, Key2", while (A,
      // Key1), (B, Key1) gives "Key1, Key1".
      scriptUsers = RemoveDuplicated(scriptUsers);
      foreach (IScriptUserName scriptUser in scriptUsers)
      {
        if (!string.IsNullOrEmpty(strResult))
          strResult += ", ";

        strResult += scriptUser.ItemName;
      }

      return strResult;
    }

    /// <summary>
    /// Keeps the first occurrence of each user in the original order; the linear search in Present
    /// makes this quadratic in the number of users.
    /// </summary>
    private List<IScriptUserName> RemoveDuplicated(List<IScriptUserName> users)
    {
      List<IScriptUserName> result = new List<IScriptUserName>();

      foreach (IScriptUserName user in users)
      {
        if (!Present(user, result))
          result.Add(user);
      }

      return result;
    }
    private bool Present(IScriptUserName scriptUserName, List<IScriptUserName> scriptUserNames)
    {
      foreach (IScriptUserName tempScriptUserName in scriptUserNames)
      {
        if (string.Equals(tempScriptUserName.ComponentName, scriptUserName.ComponentName)
        && string.Equals(tempScriptUserName.ItemName, scriptUserName.ItemName))
          return true;
      }

      return false;
    }

    #region Garbace Collect

    /// <summary>
    /// Runs only once. Clearing the script unhooks PropertyChanged, so the script no longer
    /// references this control; exceptions are swallowed.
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

    /// <summary>
    /// The child receives the same context, so both controls look up actions and users through it.
    /// </summary>
    internal void SetScriptSetupContext(ScriptSetupContext scriptSetupContext)
    {
      m_ScriptSetupContext = scriptSetupContext;
      scriptActionSetupControl.SetScriptSetupContext(m_ScriptSetupContext);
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
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptSetupControl));
      this.gbActions = new GroupBox();
      this.tbUsedBy = new TextBox();
      this.scriptActionSetupControl = new ScriptActionSetupControl();
      this.lblUsedBy = new Label();
      this.lblName = new Label();
      this.tbScriptName = new CUEBannerTextBox();
      this.gbActions.SuspendLayout();
      this.SuspendLayout();
      // 
      // gbActions
      // 
      this.gbActions.Controls.Add(this.tbUsedBy);
      this.gbActions.Controls.Add(this.scriptActionSetupControl);
      this.gbActions.Controls.Add(this.lblUsedBy);
      this.gbActions.Controls.Add(this.lblName);
      this.gbActions.Controls.Add(this.tbScriptName);
      resources.ApplyResources(this.gbActions, "gbActions");
      this.gbActions.Name = "gbActions";
      this.gbActions.TabStop = false;
      // 
      // tbUsedBy
      // 
      resources.ApplyResources(this.tbUsedBy, "tbUsedBy");
      this.tbUsedBy.Name = "tbUsedBy";
      this.tbUsedBy.ReadOnly = true;
      // 
      // scriptActionSetupControl
      // 
      resources.ApplyResources(this.scriptActionSetupControl, "scriptActionSetupControl");
      this.scriptActionSetupControl.Name = "scriptActionSetupControl";
      this.scriptActionSetupControl.ScriptActionsChanged += new EventHandler(this.scriptActionSetupControl_ScriptActionsChanged);
      this.scriptActionSetupControl.SelectedScriptActionChanged += new EventHandler(this.scriptActionSetupControl_SelectedScriptActionChanged);
      this.scriptActionSetupControl.ConfigureScriptActionRequested += new CancelEventHandler(this.scriptActionSetupControl_ConfigureScriptActionRequested);
      // 
      // lblUsedBy
      // 
      resources.ApplyResources(this.lblUsedBy, "lblUsedBy");
      this.lblUsedBy.BackColor = System.Drawing.Color.Transparent;
      this.lblUsedBy.Name = "lblUsedBy";
      // 
      // lblName
      // 
      resources.ApplyResources(this.lblName, "lblName");
      this.lblName.BackColor = System.Drawing.Color.Transparent;
      this.lblName.Name = "lblName";
      // 
      // tbScriptName
      // 
      resources.ApplyResources(this.tbScriptName, "tbScriptName");
      this.tbScriptName.CUEBannerText = "Enter the name of this macro";
      this.tbScriptName.Name = "tbScriptName";
      this.tbScriptName.Validated += new EventHandler(this.tbScriptName_Validated);
      // 
      // ScriptSetupControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.None;
      this.Controls.Add(this.gbActions);
      this.Name = "ScriptSetupControl";
      this.gbActions.ResumeLayout(false);
      this.gbActions.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
