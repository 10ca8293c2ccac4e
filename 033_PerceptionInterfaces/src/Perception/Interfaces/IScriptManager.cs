namespace Perception.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// The script actions and macros on offer, and who uses them.
    /// </summary>
    public interface IScriptManager
    {
        /// <summary>
        /// One instance of each action type, and the macros.
        /// </summary>
        ReadOnlyCollection<IScriptAction> AvailableActions { get; }

        /// <summary>
        /// A new action of the type of objectType (an action or a type).
        /// </summary>
        IScriptAction CreateAction(object objectType);

        void AddScript(IScript script);

        void RemoveScript(IScript script);

        IScript DuplicateScript(IScript script);

        bool ScriptInUse(IScript script, out List<IScriptUserName> scriptUsers);

        bool IsRecursive(IScript itfScript, out List<IScript> callstack);

        bool IsUsing(IScript existingScript, IScript lookupScript, out List<IScript> callstack);

        void ExecuteDialog(IWin32Window owner);

        void RegisterSerializer(ISerializable serializableObject);

        void UnregisterSerializer(ISerializable serializableObject);

        IUserRegistrationObject RegisterScriptUser(IScriptUser user);
    }
}
