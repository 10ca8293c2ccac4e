namespace Perception.Interfaces
{
    using System;
    using System.ComponentModel;
    using TimeView;

    /// <summary>
    /// A trace of a spectral display: its data source in the pool and the time-display trace it is
    /// linked to. It sits beside Display because it names the display's trace type.
    /// </summary>
    public interface IWPFBaseTrace : INotifyPropertyChanged, IDisposable
    {
        string Name { get; set; }

        /// <summary>
        /// The trace of the linked time display; null when not linked.
        /// </summary>
        DTrace LinkedTrace { get; }

        /// <summary>
        /// The name of the trace's pool entry.
        /// </summary>
        string PoolEntry { get; set; }

        string DataSourcePath { get; }

        /// <summary>
        /// The start of the signal (the trigger point); NaN when unknown.
        /// </summary>
        double SignalStartTime { get; }

        int SortOrder { get; set; }

        void OnDataInvalidated();

        void SetComponentVisible(bool visible);
    }
}
