namespace Perception.NavigatorTrees.EventArguments
{
    using System;
    using Perception.ILO.Engine;

    /// <summary>
    /// The recording the recording explorer opened in the recording manager.
    /// </summary>
    public class RecordingOpenedEventArgs : EventArgs
    {
        public RecordingOpenedEventArgs(RmOpenRecording openRecording)
        {
            OpenRecording = openRecording;
        }

        public RmOpenRecording OpenRecording { get; }
    }
}
