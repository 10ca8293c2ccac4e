/*
 * A script is a named, ordered list of actions that is itself an action, so scripts can nest
 * inside other scripts. Running it first checks that macros are allowed and that the script is not
 * recursive, then runs a snapshot of the list in order and halts only when an action returns Stop.
 * List edits go through Add and Remove under one static lock shared by every Script, and then
 * raise PropertyChanged for "Statements"; a real rename raises it for "Name". Synchronize and
 * ActionListChanged replace the whole list and leave out any nested script that would form a
 * cycle. Equality and hashing use the Guid, not the name, and serialization stores the list, name
 * and Guid under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.Win32;

namespace Perception.UserKeys.Scripts
{
    class Script : IScript, IScriptUserName, IScriptAction, ISerializable, INotifyPropertyChanged, IDisposable, IScriptActionInfo
    {
        #region Fields
        /// <summary>
        /// Shared by all scripts and only raised by GetNewDefaultScriptName, so default names keep
        /// counting up for the whole process.
        /// </summary>
        internal static int s_ScriptCounter = 0;
        /// <summary>
        /// Almost every access to this list takes s_Lock first, so readers and writers in different
        /// scripts never see it mid-edit.
        /// </summary>
        List<IScriptAction> m_ScriptActions;
        string m_Name;
        /// <summary>
        /// The basis of IsSame, Equals and GetHashCode, so two scripts with the same name are still
        /// different unless their Guids match.
        /// </summary>
        Guid m_Identifier;
        /// <summary>
        /// These keys serve both as serialization names and as the property names sent in
        /// PropertyChanged events.
        /// </summary>
        const string Field_Statements = "Statements";
        const string Field_Name = "Name";
        const string Field_Identifier = "Identifier";
        /// <summary>
        /// Static, so one lock guards every script's list; C# locks are reentrant, so a method that
        /// holds it can still call Add or Remove, which lock it again.
        /// </summary>
        static object s_Lock = new object();
        #endregion
        #region Constructors
        public Script():
            this(string.Empty)
        {
            // do nothing
        }
        public Script(string name)
        {
            m_ScriptActions = new List<IScriptAction>();
            m_Name = name;
            m_Identifier = Guid.NewGuid();
        }

        internal static string GetNewDefaultScriptName()
        {
            // Pre-increment, so with the counter at 0 the first name is formatted with 1 and the
            // next with 2.
            return string.Format(Properties.Resources.IDS_SCRIPTNAME_FORMAT, ++ s_ScriptCounter);
        }

        protected Script(SerializationInfo info, StreamingContext context)
        {
            // Each field is read through Tools.GetValue, which is given a default value for that
            // field.
            m_ScriptActions = Tools.GetValue(info, Field_Statements, new List<IScriptAction>());
            m_Name = Tools.GetValue(info, Field_Name, "");
            m_Identifier = Tools.GetValue(info, Field_Identifier, new Guid());
        }
        #endregion
        #region ISerializable Members
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Holding the lock makes sure the list is not written while another thread is editing
            // it.
            lock (s_Lock)
            {
                info.AddValue(Field_Statements, m_ScriptActions);
                info.AddValue(Field_Name, m_Name);
                info.AddValue(Field_Identifier, m_Identifier);
            }
        }
        #endregion
        #region IScript Members
        /// <summary>
        /// The private Add drops a null action, but the change event is raised anyway.
        /// </summary>
        void IScript.Add(IScriptAction action)
        {
            Add(action);
            FireStatementsChanged();
        }
        void IScript.Insert(int index, IScriptAction action)
        {
            lock (s_Lock)
            {
                // Unlike Add, this does not filter out null; RunAction later skips null entries.
                m_ScriptActions.Insert(index, action);
            }
            FireStatementsChanged();
        }
        void IScript.Remove(IScriptAction action)
        {
            Remove(action);
            FireStatementsChanged();
        }
        ReadOnlyCollection<IScriptAction> IScript.Statements
        {
            get
            {
                lock(s_Lock)
                {
                    // A copy, so callers can go through it without the lock and later edits do not
                    // change it.
                    return new ReadOnlyCollection<IScriptAction>(new List<IScriptAction>(m_ScriptActions));
                }
            }
        }
        string IScript.Name
        {
            get
            {
                return Name;
            }

            set
            {
                Name = value;
            }
        }
        #endregion

        #region IScriptUserName Members

        string IScriptUserName.ItemName
        {
            get
            {
                return Name;
            }
        }


        string IScriptUserName.ComponentName
        {
            get
            {
                return Properties.Resources.IDS_ACTIONLIST_COMPONENT;
            }
        }

        #endregion

        #region IScript Members

        /// <summary>
        /// Looks through nested scripts at their final leaf: with A = [x, B] and B = [y],
        /// A.IsLastAction(y) is true, A.IsLastAction(B) is false, and an empty script gives false.
        /// </summary>
        bool IScript.IsLastAction(IScriptAction action)
        {
            lock(s_Lock)
            {
                IScriptAction actionToMatch = m_ScriptActions.LastOrDefault();
                if (null == actionToMatch)
                {
                    return false;
                }
                if (actionToMatch is IScript)
                {
                    return (actionToMatch as IScript).IsLastAction(action);
                }

                return actionToMatch == action;
            }
        }
        #endregion
        #region IAction Members
        /// <summary>
        /// Runs each action in order. Only a Stop result stops the run; Error lets the next
        /// action run. Any exception is reported as Error instead of propagating.
        /// </summary>
        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            try
            {
                // Returns Stop so any enclosing script also halts rather than going on to its next
                // action.
                if(!UserKeyManager.Instance.MacrosAllowed)
                {
                    var message = string.Format(Properties.Resources.IDS_SCRIPT_NOT_ALLOWED,
                        Environment.NewLine);
                    return HandleError(context, message, ScriptActionResult.Stop);
                }

                IScript script = this;
                List<IScript> callStack;
                // A recursion found by ScriptManager.IsRecursive gives Error, not Stop, so an
                // enclosing script goes on with its next action.
                if(ScriptManager.IsRecursive(this, out callStack))
                {
                    var name = script.Name;
                    var message = string.Format(Properties.Resources.IDS_SCRIPT_RECURSIVE_ERROR, name);
                    return HandleError(context, message, ScriptActionResult.Error);
                }
                // Runs over a snapshot so that changes to the list made while actions run cannot
                // break the loop.
                List<IScriptAction> statements = script.Statements.ToList();
                foreach (IScriptAction action in statements)
                {
                    // Null entries can come from Insert or from deserialized data.
                    if(null == action)
                    {
                        continue;
                    }

                    ScriptActionResult stepResult = action.RunAction(context);
                    // A Stop from a nested script is passed back up as its return value, so it
                    // unwinds every enclosing script.
                    if(ResultIsFatal(stepResult))
                    {
                        return stepResult;
                    }
                }
                return ScriptActionResult.Success;
            }
            catch (Exception exc)
            {
                // Exceptions from any nested action end up here and become Error, so an outer
                // script keeps running.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                return HandleError(context, Properties.Resources.IDS_SCRIPT_UNKNOWN_ERROR, ScriptActionResult.Error);
            }
        }

        /// <summary>
        /// Any value other than Success, Error or Stop raises a warning assertion and is treated as
        /// not fatal, so the run continues.
        /// </summary>
        private bool ResultIsFatal(ScriptActionResult res)
        {
            switch (res)
            {
                case ScriptActionResult.Stop:
                    {
                        return true;
                    }
                case ScriptActionResult.Success:
                case ScriptActionResult.Error:
                    {
                        return false;
                    }
            }

            // Reached only for enum values not named in the switch.
            string message = "ResultIsFatal: Unsupported value for ScriptActionResult";
            percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.Warning);
            return false;
        }

        /// <summary>
        /// With a context, NotifyUser decides the result that is returned; without one, the message
        /// goes to an error assertion and the given result comes back unchanged.
        /// </summary>
        private ScriptActionResult HandleError(IScriptContext context, string message,
            ScriptActionResult actionResult)
        {
            if(null != context)
            {
                return context.NotifyUser(this, message, actionResult);
            }

            percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            return actionResult;
        }

        #endregion IAction Members
        #region Private methods
        private void Add(IScriptAction action)
        {
            lock (s_Lock)
            {
                if (null != action)
                {
                    m_ScriptActions.Add(action);
                }
            }
        }

        private void FireStatementsChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Field_Statements));
        }

        private void FireNameChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Field_Name));
        }

        private void Remove(IScriptAction action)
        {
            lock (s_Lock)
            {
                // List.Remove drops the first entry that Equals the action; for nested scripts
                // that means the first with the same Guid.
                m_ScriptActions.Remove(action);
            }
        }

        /// <summary>
        /// Copies the setup clone's statements back onto this script. Nested scripts become their
        /// originals, and other actions are cloned again. It returns false if any nested script was
        /// left out because of a cycle, and true with no change when there is no clone.
        /// </summary>
        internal bool Synchronize(ScriptSetupContext context)
        {
            bool circularDetected = false;
            IScript script = this;
            IScript source = context.GetClone(this);
            if (null == source)
            {
                return !circularDetected;
            }

            lock (s_Lock)
            {
                // Goes over a snapshot, so every entry is removed, duplicates included, one per
                // pass.
                foreach (IScriptAction action in script.Statements)
                {
                    Remove(action);
                }
                foreach (IScriptAction iAction in source.Statements)
                {
                    var action = iAction;

                    if (action is Script)
                    {
                        // Maps the setup clone back to the script it was made from.
                        action = context.GetOriginal(iAction as IScript);

                        List<IScript> callStackOuter = new List<IScript>();
                        List<IScript> callStackInner = new List<IScript>();
                        // A cyclic script gets a warning and is left out, and the loop goes on;
                        // the answer to the Yes/No box is not used.
                        if (ScriptManager.IsUsing(action as Script, script, callStackOuter, callStackInner))
                        {
                            string callStack = GetCallStack(callStackOuter, script);
                            string message = string.Format(Properties.Resources.IDS_CIRCULAR_MESSAGE, ((IScript) action).Name, script.Name, System.Environment.NewLine, callStack);
                            PerceptionMessageBox.Show(null, message, Application.ProductName,
                                PerceptionMessageBoxButtons.YesNo, PerceptionMessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1);
                            circularDetected = true;
                        }
                        else
                        {
                            if (action == iAction)
                            {
                                // Created a new clone so add to setup script manager
                                UserKeyManager.Instance.ScriptManager.AddScript(action as IScript);
                            }

                            Add(action);
                        }
                    }
                    else
                    {
                        // Cloned so this script and the setup copy do not share action instances.
                        IScriptAction clone = ScriptSetupContext.Clone<IScriptAction>(action);
                        Add(clone);
                    }
                }
            }
            FireStatementsChanged();
            return !circularDetected;
        }

        /// <summary>
        /// Builds a chain such as "A --&gt; B --&gt; C" from current script A and stack [B, null,
        /// C], skipping null entries; a null stack or script gives an empty string.
        /// </summary>
        private static string GetCallStack(List<IScript> callStack, IScript currentScript)
        {
            var retVal = string.Empty;

            if (null == callStack)
            {
                return retVal;
            }

            if (null == currentScript)
            {
                return retVal;
            }

            retVal += currentScript.Name;

            foreach (IScript script in callStack)
            {
                if (null == script)
                {
                    continue;
                }

                retVal += " --> ";
                retVal += script.Name;
            }
            return retVal;
        }

        #endregion
        #region internal methods
        /// <summary>
        /// Makes a script unique
        /// </summary>
        internal static void MakeUnique(Script script)
        {
            if (null == script)
            {
                return;
            }

            // A new Guid makes the script unequal to any copy it was made from, even if the name
            // is the same.
            script.m_Identifier = Guid.NewGuid();
        }

        /// <summary>
        /// The name is set before Synchronize, so a rename event comes before the statements event.
        /// The result of Synchronize is not used.
        /// </summary>
        internal void Loaded(Script loadedScript, ScriptSetupContext context)
        {
            if (null == loadedScript)
            {
                return; // no update
            }
            Name = loadedScript.Name;
            Synchronize(context);
        }
        #endregion

        /// <summary>
        /// Swaps in an empty list without taking the lock and hands the old list to the caller.
        /// </summary>
        private List<IScriptAction> DetachScriptActions()
        {
            var retVal = m_ScriptActions;
            m_ScriptActions = new List<IScriptAction>();
            return retVal;
        }

        #region Public properties
        public event PropertyChangedEventHandler PropertyChanged;

        string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                // string.Compare is case-sensitive and treats two nulls as equal, so setting the
                // same name raises no event.
                if (string.Compare(m_Name, value) == 0)
                {
                    return; // no changes
                }
                m_Name = value;
                FireNameChanged();
            }
        }

        #endregion

        #region IScriptActionInfo Members

        Image IScriptActionInfo.Image
        {
            get
            {
                return UserKeys.Properties.Resources.userkey_macro_icon_32x32;
            }
        }

        string IScriptActionInfo.Text
        {
            get
            {
                return Name;
            }
        }

        string IScriptActionInfo.HelpText
        {
            get
            {
                return string.Format(UserKeys.Properties.Resources.IDS_RUN_MACRO_FORMAT, Name);
            }
        }

        string IScriptActionInfo.Category
        {
            get
            {
                return UserKeys.Properties.Resources.IDS_RUNEXISTINGSCRIPTCTION_CATEGORY;
            }
        }

        #endregion
        #region IDisposable Members
        /// <summary>
        /// Disposes nested scripts in turn, because a Script is IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            DisposeScripts();
        }

        private void DisposeScripts()
        {
            var scripts = DetachScriptActions();
            if(null == scripts)
            {
                return;
            }

            foreach (var script in scripts)
            {
                // Actions still listed in AvailableActions are shared, so they are left alive.
                if (!UserKeyManager.Instance.ScriptManager.AvailableActions.Contains(script))
                {
                    DisposeObject(script);
                }
            }
        }

        private void DisposeObject(object item)
        {
            if(item is IDisposable disposableObject)
            {
                disposableObject.Dispose();
            }
        }
        #endregion IDisposable Members

        /// <summary>
        /// Like Synchronize, but it adds the given instances directly with no cloning or mapping.
        /// It leaves out every script that would form a cycle and returns false if any was left
        /// out.
        /// </summary>
        internal bool ActionListChanged(List<IScriptAction> scriptActions)
        {
            bool circularDetected = false;
            IScript script = this;
            lock (s_Lock)
            {
                foreach (IScriptAction action in script.Statements)
                {
                    Remove(action);
                }
                foreach (IScriptAction scriptToAdd in scriptActions)
                {
                    if (!IsCircular(scriptToAdd))
                    {
                        Add(scriptToAdd);
                    }
                    else
                    {
                        circularDetected = true;
                    }
                }
            }
            FireStatementsChanged();
            return !circularDetected;
        }

        private bool IsCircular(IScriptAction scriptToAdd)
        {
            IScript script = this;
            // Only nested Script instances can make a cycle; any other action always passes.
            if (scriptToAdd is Script)
            {
                List<IScript> callStackOuter = new List<IScript>();
                List<IScript> callStackInner = new List<IScript>();
                if (ScriptManager.IsUsing(scriptToAdd as Script, script, callStackOuter, callStackInner))
                {
                    string callStack = GetCallStack(callStackOuter, script);
                    string message = string.Format(Properties.Resources.IDS_CIRCULAR_MESSAGE, ((IScript)scriptToAdd).Name, script.Name, System.Environment.NewLine, callStack);
                    PerceptionMessageBox.Show(null, message, Application.ProductName,
                        PerceptionMessageBoxButtons.YesNo, PerceptionMessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);

                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return Name;
        }


        public bool IsSame(IScript other)
        {
            var otherScript = other as Script;
            // A null value or any IScript that is not a Script gives false.
            return otherScript != null && m_Identifier == otherScript.m_Identifier;
        }

        public override bool Equals(object obj)
        {
            return IsSame(obj as IScript);
        }

        public override int GetHashCode()
        {
            // Hashes the same Guid that Equals compares, so equal scripts hash the same in sets
            // and dictionaries.
            return m_Identifier.GetHashCode();
        }
    }
}
