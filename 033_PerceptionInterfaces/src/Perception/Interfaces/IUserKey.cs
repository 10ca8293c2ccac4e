namespace Perception.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;

    /// <summary>
    /// A user key: a button that runs a script action.
    /// </summary>
    public interface IUserKey : INotifyPropertyChanged, ISerializable
    {
        string Text { get; set; }

        string TooltipText { get; set; }

        Image Image { get; set; }

        IScriptAction ScriptAction { get; set; }

        bool ScriptInUse(IScript script, ref List<IScriptUserName> users);
    }
}
