using Perception.ManagedExport.ExportFramework.Enums;

namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Where an export dialog reads and keeps its resampling choices.</summary>
    public interface IExportResampleSerializationCallback
    {
        ExportResampleStyle SyncResampleStyle { get; set; }

        double SyncResampleCustomRate { get; set; }

        ExportResampleAsyncStyle AsyncResampleStyle { get; set; }

        double AsyncResampleCustomRate { get; set; }
    }
}
