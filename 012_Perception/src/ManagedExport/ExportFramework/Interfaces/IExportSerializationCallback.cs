/*
 * The contract that ExportDialog and the export script action share: the format name, that
 * format's settings text, and the part and channel choice.
 */
using System.Collections.Generic;

namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Where an export dialog reads and keeps its choices.</summary>
    public interface IExportSerializationCallback
    {
        string SelectedExportFormat { get; set; }

        string SelectedExportSetup { get; set; }

        ExportPartStyle PartStyle { get; set; }

        ExportChannelsStyle ChannelsStyle { get; set; }

        IReadOnlyCollection<string> SelectedChannels { get; set; }
    }
}
