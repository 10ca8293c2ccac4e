namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// State of an exporter.
    /// </summary>
    public enum ExportStatus
    {
        Unknown,
        Running,
        Finished,
        Aborted,
        Error
    }
}
