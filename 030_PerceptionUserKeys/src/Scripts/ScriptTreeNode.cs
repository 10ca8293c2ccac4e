/*
 * Builds the script manager's tree nodes: one node per script, titled with its name, and one child
 * node per statement. The script node listens to its script's PropertyChanged from construction
 * on. A Name change retitles the node and a Statements change rebuilds its children. The form
 * detaches and reattaches this listener with UnhookScript and HookScript.
 */
using Perception.Interfaces;
using Perception.UserKeys.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripts
{
  internal class ScriptTreeNode : TreeNode
  {
    public ScriptTreeNode(IScript script)
      : base(script.Name)
    {
      this.Script = script;

      this.HookScript();
      this.Expand();

      this.RebuildChildren(this.Script);
    }

    public void HookScript()
    {
      if (this.Script != null)
      {
        this.Script.PropertyChanged += Script_PropertyChanged;
      }
    }

    public void UnhookScript()
    {
      if (this.Script != null)
      {
        this.Script.PropertyChanged -= Script_PropertyChanged;
      }
    }

    public IScript Script
    {
      get;
      private set;
    }

    void Script_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var script = sender as IScript;
      if (script == null)
      {
        return;
      }

      // The script changed
      if (e.PropertyName == nameof(script.Name))
      {
        this.Text = script.Name;
      }
      else if (e.PropertyName == nameof(script.Statements))
      {
        // Actions changed.
        this.RebuildChildren(script);
      }
    }

    private void RebuildChildren(IScript script)
    {
      // An empty node counts as expanded, so a script that had no statements shows its first
      // statements expanded. A collapsed node with children stays collapsed after the rebuild.
      bool wasExpanded = this.IsExpanded || Nodes.Count == 0;

      Nodes.Clear();
      this.BuildChildren(script);
      // TreeView is null while the node is not yet in a tree, as when this runs from the
      // constructor, so no refresh happens then.
      this.TreeView?.Refresh();

      if (wasExpanded)
      {
        this.Expand();
      }
    }

    private void BuildChildren(IScript script)
    {
      foreach (IScriptAction action in script.Statements)
      {
        Nodes.Add(new ScriptActionTreeNode(action));
      }
    }
  }


  internal class ScriptActionTreeNode : TreeNode
  {
    public ScriptActionTreeNode(IScriptAction scriptAction)
    {
      this.ScriptAction = scriptAction;

      // IScriptActionInfo text wins. A script without it is shown in the run-macro format with its
      // name, and an action matching neither type keeps empty text.
      if (this.ScriptAction is IScriptActionInfo)
      {
        this.Text = (this.ScriptAction as IScriptActionInfo).Text;
      }
      else if (this.ScriptAction is IScript)
      {
        this.Text = string.Format(
                      Resources.IDS_RUN_MACRO_FORMAT,
                      (this.ScriptAction as IScript).Name);
      }
    }

    public IScriptAction ScriptAction
    {
      get;
      private set;
    }
  }
}
