namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Which option groups an export dialog shows.</summary>
    public interface IExportDialogSetupCallback
    {
        bool PartsOptionVisible { get; }

        bool ChannelsOptionVisible { get; }

        bool StatisticsVisible { get; }
    }
}
