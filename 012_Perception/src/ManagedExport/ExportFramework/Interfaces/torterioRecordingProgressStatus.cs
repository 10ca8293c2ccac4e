namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// State of a running recording copy, as its progress object reports it.
    /// </summary>
    public enum torterioRecordingProgressStatus
    {
        torterioRecordingProgressStatusRunning,
        torterioRecordingProgressStatusFinished,
        torterioRecordingProgressStatusAborted,
        torterioRecordingProgressStatusCancelled,
        torterioRecordingProgressStatusError
    }
}
