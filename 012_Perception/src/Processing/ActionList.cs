/*
 * Holds one list of script actions with its on/off switch and start moment, and stores all three
 * through ISerializable under fixed field names. Readers and writers synchronize on SyncRoot.
 * CopyFrom replaces the contents of a live list with those of a loaded one under that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.Interfaces;

namespace Perception.Processing
{
    /// <summary>
    /// An ordered list of script actions that the automated processing runs, with its switch and
    /// start moment. Saved with the workbench.
    /// </summary>
    [Serializable]
    public class ActionList : ISerializable
    {
        /// <summary>
        /// Names shared by GetObjectData and the serialization constructor; renaming one stops
        /// earlier saved data from being read back.
        /// </summary>
        private const string FIELD_ENABLED = "Enabled";
        private const string FIELD_MOMENT = "StartMoment";
        private const string FIELD_ACTIONS = "Actions";

        [NonSerialized]
        private readonly object m_SyncRoot = new object();

        public ActionList()
        {
            Actions = new List<IScriptAction>();
        }

        protected ActionList(SerializationInfo info, StreamingContext context) : this()
        {
            // The third argument of each Tools.GetValue call is the fallback passed for that
            // field.
            Enabled = Tools.GetValue(info, FIELD_ENABLED, false);
            // The moment is stored as its int value, matching GetObjectData.
            StartMoment = (RecordingStartMoment)Tools.GetValue(info, FIELD_MOMENT, (int)RecordingStartMoment.AfterRecordingCompleted);
            IScriptAction[] actions = Tools.GetValue<IScriptAction[]>(info, FIELD_ACTIONS, null);
            // Null entries in the stored array are dropped.
            if (actions != null) Actions.AddRange(actions.Where(a => a != null));
        }

        /// <summary>Lock object of the list, taken by ActionListLock.</summary>
        public object SyncRoot { get { return m_SyncRoot; } }

        public bool Enabled { get; set; }

        public RecordingStartMoment StartMoment { get; set; } = RecordingStartMoment.AfterRecordingCompleted;

        public List<IScriptAction> Actions { get; private set; }

        /// <summary>Takes over the settings of another list (a loaded workbench).</summary>
        internal void CopyFrom(ActionList other)
        {
            lock (m_SyncRoot)
            {
                Enabled = other.Enabled;
                StartMoment = other.StartMoment;
                // A new List is built, so the two lists no longer share one collection, though
                // they share the action objects; code still holding the old Actions list keeps the
                // old contents.
                Actions = new List<IScriptAction>(other.Actions);
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELD_ENABLED, Enabled);
            info.AddValue(FIELD_MOMENT, (int)StartMoment);
            info.AddValue(FIELD_ACTIONS, Actions.ToArray(), typeof(IScriptAction[]));
        }
    }
}
