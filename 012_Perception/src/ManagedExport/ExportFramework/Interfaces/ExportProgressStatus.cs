namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// State of a running export, as its progress object reports it.
    /// </summary>
    public enum ExportProgressStatus
    {
        exportProgressRunning,
        exportProgressFinished,
        exportProgressAborted,
        exportProgressCancelled,
        exportProgressError
    }
}
