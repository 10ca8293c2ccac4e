namespace Perception.Interfaces
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// A macro: a named list of script actions that runs as one action.
    /// </summary>
    public interface IScript : IScriptAction, IScriptUserName, INotifyPropertyChanged
    {
        string Name { get; set; }

        ReadOnlyCollection<IScriptAction> Statements { get; }

        void Add(IScriptAction action);

        void Insert(int index, IScriptAction action);

        void Remove(IScriptAction action);

        bool IsLastAction(IScriptAction action);

        /// <summary>
        /// True when other is this script or a copy of it.
        /// </summary>
        bool IsSame(IScript other);
    }
}
