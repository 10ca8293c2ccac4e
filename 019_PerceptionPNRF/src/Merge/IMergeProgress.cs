/*
 * Read-only view of a merge's size, progress, error, state and description, with change
 * notifications and the storage layer's progress hooks.
 */
using System.ComponentModel;

using Perception.StructuredStorage.NSS;

namespace Perception.PNRF.Merge
{
    public interface IMergeProgress : INotifyPropertyChanged, INSSProgress
    {
        long TotalSize { get; }
        long Processed { get; }
        string Error { get; }
        ProgressState State { get; }
        string Description { get; }
    }
}
