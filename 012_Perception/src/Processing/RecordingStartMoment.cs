namespace Perception.Processing
{
    /// <summary>
    /// When the recording automated processing runs.
    /// </summary>
    public enum RecordingStartMoment
    {
        AfterRecordingStarted,
        AfterRecordingCompleted
    }
}
