namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Progress of a running export: percentage and state.</summary>
    public interface IExportProgress
    {
        int Completion { get; }

        ExportProgressStatus Status { get; }
    }
}
