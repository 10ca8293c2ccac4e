/*
 * Wraps a script action as a search result whose display text, unique name and sort order all come
 * from ToString, which prefers the info text, then the script name, then the action's own string.
 * Category makes the same type checks but falls back to an empty string.
 */
using Perception.Controls.Search;
using Perception.Interfaces;
using Perception.UserKeys.Properties;
using System;

namespace Perception.UserKeys.Usercontrols
{
  internal class ScriptActionSearchObject : IComparable, ISearchControlResultObject
  {
    public ScriptActionSearchObject(IScriptAction scriptAction)
    {
      ScriptAction = scriptAction;
    }

    public IScriptAction ScriptAction { get; set; }

    public string Category
    {
      get
      {
        IScriptActionInfo scriptActionInfo = ScriptAction as IScriptActionInfo;
        if (scriptActionInfo != null)
          return scriptActionInfo.Category;

        // Scripts that are not IScriptActionInfo all share one category string from the resources.
        if (ScriptAction is IScript)
          return Resources.IDS_RUNEXISTINGSCRIPTCTION_CATEGORY;

        return string.Empty;
      }
    }

    public override string ToString()
    {
      IScriptActionInfo scriptActionInfo = ScriptAction as IScriptActionInfo;
      if (scriptActionInfo != null)
        return scriptActionInfo.Text;

      IScript script = ScriptAction as IScript;
      if (script != null)
        return script.Name;

      IScriptAction scriptAction = ScriptAction;
      if (scriptAction != null)
        return scriptAction.ToString();

      return base.ToString();
    }

    #region ISearchControlResultObject Members

    public string UniqueName
    {
      get { return ToString(); }
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// Orders by display text with a culture-sensitive comparison, so sorting a result list puts it
    /// in alphabetical order.
    /// </summary>
    public int CompareTo(object obj)
    {
      return string.Compare(ToString(), obj.ToString());
    }

    #endregion

    public bool OnTop
    {
      get { return false; }
    }
  }
}
