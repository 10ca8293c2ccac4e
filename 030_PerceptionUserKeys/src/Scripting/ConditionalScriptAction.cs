using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Perception.Common;
using Perception.Interfaces;
using Perception.Win32;

using Perception.UserKeys.Properties;

namespace Perception.UserKeys.Scripting
{
  /// <summary>
  /// Represents the contents of a macro.
  ///   If( source compare compareValue ) TrueAction Else FalseAction
  ///   source can be a variable
  ///   compare can be one of (compare, !compare, lt , lteq, gt, gteq)
  ///   TrueAction can be a key, mouse stock or script
  ///   FalseAction can be a key, mouse stock or script
  /// </summary>
  [Serializable()]
  public class ConditionalScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurableEx, IDeserializationCallback, IScriptUser, IScriptUserName
  {
    #region SERIALIZATION CONSTANTS
    /// <summary>
    /// These keys are stored in saved macros; renaming one stops older data from loading that
    /// field.
    /// </summary>
    private const string FIELDNAME_DATASOURCE_NAME = "DataSourceName";
    private const string FIELDNAME_COMPARATOR = "Comparator";
    private const string FIELDNAME_COMPARE_VALUE = "CompareValue";
    private const string FIELDNAME_TRUE_SCRIPTNAME = "TrueScriptName";
    private const string FIELDNAME_TRUE_SCRIPTACTION = "TrueScriptAction";
    private const string FIELDNAME_FALSE_SCRIPTNAME = "FalseScriptName";
    private const string FIELDNAME_FALSE_SCRIPTACTION = "FalseScriptAction";
    #endregion
    #region MEMBER VARIABLES
    private string m_strDatasourceName = String.Empty;
    private ComparisionOperator m_Comparision;
    /// <summary>
    /// A new step compares against "0". A stored step missing this field loads with an empty value,
    /// which makes HelpText show the generic help.
    /// </summary>
    private string m_strCompareValue = "0";
    private IScriptAction m_TrueScriptAction;
    private IScriptAction m_FalseScriptAction;
    private string m_LoadedTrueScriptName = string.Empty;
    private string m_LoadedFalseScriptName = string.Empty;
    #endregion
    #region CONSTRUCTORS
    /// <summary>
    /// Constructor for the conditional action
    /// </summary>
    public ConditionalScriptAction()
    {
      this.m_strDatasourceName = String.Empty;
      this.m_Comparision = ComparisionOperator.Equals;
      this.m_strCompareValue = "0";
      this.m_TrueScriptAction = null;
      this.m_FalseScriptAction = null;
    }

    /// <summary>
    /// Constructor used for de-serializing macros.
    /// </summary>
    /// <param name="info"> Serializing information </param>
    /// <param name="context"> StreamingContext object </param>
    public ConditionalScriptAction(SerializationInfo info, StreamingContext context)
    {
      this.m_strDatasourceName = Tools.GetValue<string>(info, ConditionalScriptAction.FIELDNAME_DATASOURCE_NAME, String.Empty);
      // The comparator is stored as an int, and a missing field gives 0.
      int nComparator = Tools.GetValue<int>(info, ConditionalScriptAction.FIELDNAME_COMPARATOR, 0);
      this.m_Comparision = (ComparisionOperator)nComparator;
      this.m_strCompareValue = Tools.GetValue<string>(info, ConditionalScriptAction.FIELDNAME_COMPARE_VALUE, String.Empty);
      this.m_LoadedTrueScriptName = Tools.GetValue<string>(info, ConditionalScriptAction.FIELDNAME_TRUE_SCRIPTNAME, string.Empty);
      // Each branch has either a script name or an inline action stored. The unused field loads as
      // its default and is resolved in OnDeserialization.
      this.m_TrueScriptAction = Tools.GetValue<IScriptAction>(info, ConditionalScriptAction.FIELDNAME_TRUE_SCRIPTACTION, null);
      this.m_LoadedFalseScriptName = Tools.GetValue<string>(info, ConditionalScriptAction.FIELDNAME_FALSE_SCRIPTNAME, string.Empty);
      this.m_FalseScriptAction = Tools.GetValue<IScriptAction>(info, ConditionalScriptAction.FIELDNAME_FALSE_SCRIPTACTION, null);
    }

    /// <summary>
    /// OnDeserialization interface for finding registered macros.
    /// </summary>
    /// <param name="sender"> sender </param>
    void IDeserializationCallback.OnDeserialization(Object sender)
    {
      // Script references are resolved after loading, by name against the live manager's available
      // actions. This happens only when no inline action was stored.
      if (this.m_TrueScriptAction == null)
      {
        this.m_TrueScriptAction = this.GetScriptByName(ref this.m_LoadedTrueScriptName);
      }
      if (this.m_FalseScriptAction == null)
      {
        this.m_FalseScriptAction = this.GetScriptByName(ref this.m_LoadedFalseScriptName);
      }
    }

    /// <summary>
    /// Gets a script from its name.
    /// </summary>
    /// <param name="scriptName"></param>
    /// <returns></returns>
    private IScriptAction GetScriptByName(ref string scriptName)
    {
      if (string.IsNullOrEmpty(scriptName))
      {
        return null;
      }

      foreach (IScriptAction scriptAction in UserKeyManager.Instance.ScriptManager.AvailableActions)
      {
        if (scriptAction is IScript)
        {
          IScript script = scriptAction as IScript;
          if (string.Compare(scriptName, script.Name) == 0)
          {
            scriptName = string.Empty;
            return scriptAction;
          }
        }
      }

      return null;
    }

    #endregion
    #region ISERIALIZATION MEMBERS
    /// <summary>
    /// Serializes the object.
    /// </summary>
    /// <param name="info"> Serializing information </param>
    /// <param name="context"> StreamingContext </param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(ConditionalScriptAction.FIELDNAME_DATASOURCE_NAME, this.m_strDatasourceName);
      info.AddValue(ConditionalScriptAction.FIELDNAME_COMPARATOR, (int)this.m_Comparision);
      info.AddValue(ConditionalScriptAction.FIELDNAME_COMPARE_VALUE, this.m_strCompareValue);
      // Referenced scripts are saved by name so they are not stored as copies inside this step;
      // other actions are saved inline, including null.
      if (this.m_TrueScriptAction is IScript)
      {
        // Serialize it by name.
        info.AddValue(ConditionalScriptAction.FIELDNAME_TRUE_SCRIPTNAME, (this.m_TrueScriptAction as IScript).Name);
      }
      else
      {
        info.AddValue(ConditionalScriptAction.FIELDNAME_TRUE_SCRIPTACTION, this.m_TrueScriptAction);
      }

      if (this.m_FalseScriptAction is IScript)
      {
        // Serialize it by name.
        info.AddValue(ConditionalScriptAction.FIELDNAME_FALSE_SCRIPTNAME, (this.m_FalseScriptAction as IScript).Name);
      }
      else
      {
        info.AddValue(ConditionalScriptAction.FIELDNAME_FALSE_SCRIPTACTION, this.m_FalseScriptAction);
      }
    }

    #endregion
    #region IMacro MEMBERS
    /// <summary>
    /// Gets a string to be displayed when showing this macro menu text
    /// </summary>
    public string Text
    {
      get { return Resources.IDS_ACTION_CONDITIONAL_TEXT; }
    }

    /// <summary>
    /// Gets a string to describe what category of action is being displayed in the drop down menu.
    /// </summary>
    public string Category
    {
      get { return Resources.IDS_ACTION_CONDITIONAL_CATAGORY; }
    }

    /// <summary>
    /// Gets a string to be displayed when showing this macro menu text
    /// </summary>
    public string HelpText
    {
      get
      {
        // Generic help is shown until both a source and a compare value are set.
        if (String.IsNullOrEmpty(this.m_strDatasourceName) || String.IsNullOrEmpty(this.m_strCompareValue))
        {
          return Resources.IDS_ACTION_CONDITIONAL_HELP;
        }

        string strTrueText = String.Empty;
        if (this.m_TrueScriptAction != null)
        {
          if (this.m_TrueScriptAction is IScriptActionInfo)
          {
            strTrueText = (this.m_TrueScriptAction as IScriptActionInfo).HelpText;
          }
        }
        string strFalseText = String.Empty;
        if (this.m_FalseScriptAction != null)
        {
          if (this.m_FalseScriptAction is IScriptActionInfo)
          {
            strFalseText = (this.m_FalseScriptAction as IScriptActionInfo).HelpText;
          }
        }

        // Without a false action the "else" part is left out.
        if (this.m_FalseScriptAction == null)
        {
          return "If( " + this.m_strDatasourceName + "  " + this.m_Comparision.ToString() + "  " + this.m_strCompareValue + ") then " + strTrueText;
        }

        return "If( " + this.m_strDatasourceName + "  " + this.m_Comparision.ToString() + "  " + this.m_strCompareValue + ") then " + strTrueText + " else " + strFalseText;
      }
    }

    /// <summary>
    /// Gets the image associated with the macro.
    /// </summary>
    public Image Image
    {
      get
      {
        return Resources.ConditionalUserkey_32x32;
      }
    }

    /// <summary>
    /// Displays options from the macro for UI
    /// </summary>
    /// <param name="owner"> Owning window </param>
    /// <returns> DialogResult.OK </returns>
    public DialogResult Configure(IWin32Window owner)
    {
      return Configure(owner, null);
    }

    /// <summary>
    /// Configure
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public DialogResult Configure(IWin32Window owner, IConfigurableContext context)
    {
      // Form values are copied back only on OK, yet OK is always returned.
      using (ConditionalScriptActionPropertiesForm form = new ConditionalScriptActionPropertiesForm(this.Text, context))
      {
        form.ComparisonSource = this.m_strDatasourceName;
        form.ComparisionOperator = this.m_Comparision;
        form.ComparisionValue = this.m_strCompareValue;
        form.TrueScriptAction = m_TrueScriptAction;
        form.FalseScriptAction = this.m_FalseScriptAction;

        if (form.ShowDialog(owner) == DialogResult.OK)
        {
          this.m_strDatasourceName = form.ComparisonSource;
          this.m_Comparision = form.ComparisionOperator;
          this.m_strCompareValue = form.ComparisionValue;
          this.m_TrueScriptAction = form.TrueScriptAction;
          this.m_FalseScriptAction = form.FalseScriptAction;
        }
      }

      return DialogResult.OK;
    }

    /// <summary>
    /// RunAction
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public ScriptActionResult RunAction(IScriptContext context)
    {
      string strMsg = string.Empty;
      if (!this.ExecuteAction(context, out strMsg, out ScriptActionResult branchResult))
      {
        return this.HandleError(context, strMsg, ScriptActionResult.Error);
      }

      return branchResult;
    }

    #endregion

    #region Implementation
    /// <summary>
    /// Runs the true or the false action, depending on the condition.
    /// </summary>
    /// <returns> True when the action was executed. </returns>
    private bool ExecuteAction(IScriptContext context, out string strMessage, out ScriptActionResult branchResult)
    {
      // A missing branch action means nothing runs. The result of the branch action that runs
      // is handed back, so a branch that stops the script stops it.
      bool retVal = this.EvaluationIsTrue();
      branchResult = ScriptActionResult.Success;

      if (retVal)
      {
        if (this.m_TrueScriptAction != null)
        {
          branchResult = this.m_TrueScriptAction.RunAction(context);
        }
      }
      else if (this.m_FalseScriptAction != null)
      {
        branchResult = this.m_FalseScriptAction.RunAction(context);
      }

      strMessage = string.Empty;
      return true;
    }

    /// <summary>
    /// Evaluates the condition of the data source against the compare value.
    /// </summary>
    private bool EvaluationIsTrue()
    {
      bool isTrue = ConditionEvaluator.GetEvaluationResult(this.m_strDatasourceName, this.m_Comparision, this.m_strCompareValue);

      return isTrue;
    }

    /// <summary>
    /// Handle an error from this script.
    /// </summary>
    /// <param name="context">some action context</param>
    /// <param name="message">Error message</param>
    /// <param name="actionResult">Result if any</param>
    /// <returns>result from context</returns>
    private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
    {
      // Without a context the message goes to PERC_ASSERT and the given result is returned
      // unchanged.
      if (context != null)
      {
        actionResult = context.NotifyUser(this, message, actionResult);
      }
      else
      {
        percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.Warning);
      }

      return actionResult;
    }

    #endregion

    #region IScriptUser
    /// <summary>
    /// This step counts as a user when either branch refers to the script by IsSame; it then
    /// appends itself to users. A null script returns false without touching the list.
    /// </summary>
    bool IScriptUser.ScriptInUse(IScript script, ref List<IScriptUserName> users)
    {
      if (script == null)
      {
        return false;
      }

      // Compare our script-referencing scripts with this script.
      bool using_TrueScript = script.IsSame(this.m_TrueScriptAction as IScript);
      bool using_FalseScript = script.IsSame(this.m_FalseScriptAction as IScript);
      bool inUse = using_TrueScript || using_FalseScript;

      if (inUse)
      {
        users.Add(this);
      }

      return inUse;
    }

    /// <summary>
    /// Both names are the step's fixed Text, so a delete warning names the step type rather than
    /// the macro that contains it.
    /// </summary>
    string IScriptUserName.ComponentName
    {
      get { return this.Text; }
    }

    string IScriptUserName.ItemName
    {
      get { return this.Text; }
    }
    #endregion
  }
}
