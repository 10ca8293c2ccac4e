namespace Perception.EngineCommon.EventSubscribers.EventArgs
{
    using Perception.ILO.Engine;

    /// <summary>
    /// A recorder that joined or left a group.
    /// </summary>
    public class GroupRecorderEventArgs : System.EventArgs
    {
        public GroupRecorderEventArgs(CtrlRecorder recorder)
        {
            Recorder = recorder;
        }

        public CtrlRecorder Recorder { get; private set; }
    }
}
