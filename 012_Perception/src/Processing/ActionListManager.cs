using System;
using System.Runtime.Serialization;

namespace Perception.Processing
{
    /// <summary>
    /// The program's action lists: the recording automated processing, the display processing and
    /// the file post-processing. One instance; the primary workbook saves it with the workbench,
    /// and a loaded workbench hands its lists over to that instance.
    /// </summary>
    [Serializable]
    public class ActionListManager : ISerializable
    {
        private const string FIELD_RECORDING = "RecordingAutomatedProcessing";
        private const string FIELD_DISPLAY = "DisplayProcessing";
        private const string FIELD_FILE = "FilePostProcessing";

        private static ActionListManager s_Instance;
        private static readonly object s_Lock = new object();

        public static ActionListManager Instance
        {
            get
            {
                lock (s_Lock)
                {
                    return s_Instance ?? (s_Instance = new ActionListManager());
                }
            }
        }

        private ActionListManager()
        {
            RecordingAutomatedProcessingActions = new ActionList();
            DisplayProcessingActions = new ActionList();
            FilePostProcessingActions = new ActionList();
        }

        /// <summary>
        /// Deserialization: the lists read from the workbench go to the program's instance.
        /// </summary>
        protected ActionListManager(SerializationInfo info, StreamingContext context) : this()
        {
            ActionListManager target = Instance;
            Take(info, FIELD_RECORDING, target.RecordingAutomatedProcessingActions);
            Take(info, FIELD_DISPLAY, target.DisplayProcessingActions);
            Take(info, FIELD_FILE, target.FilePostProcessingActions);
            AutomationProcess.Instance.UpdateState();
        }

        private static void Take(SerializationInfo info, string name, ActionList target)
        {
            ActionList loaded = Tools.GetValue<ActionList>(info, name, null);
            if (loaded != null) target.CopyFrom(loaded);
        }

        public ActionList RecordingAutomatedProcessingActions { get; private set; }

        public ActionList DisplayProcessingActions { get; private set; }

        public ActionList FilePostProcessingActions { get; private set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELD_RECORDING, RecordingAutomatedProcessingActions, typeof(ActionList));
            info.AddValue(FIELD_DISPLAY, DisplayProcessingActions, typeof(ActionList));
            info.AddValue(FIELD_FILE, FilePostProcessingActions, typeof(ActionList));
        }
    }
}
