namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>The export's state changed.</summary>
    public delegate void ProgressStatusChangedEventHandler(ExportStatus status);
}
